using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.ResX;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace QuaroFen.ArtemisManager.Configuration
{
    /// <summary>
    /// Custom identifier value setting that also carries the multi-factor and key-set settings
    /// inside its properties, so the template stores all three together.
    /// </summary>
    public class ECPTCIValueConfiguration : IReaderConfiguration
    {

        private IReaderConfigurationItem cfgItem;
        public ECPMFAConfiguration eCPMFAConfiguration;
        public SeosCardEdgeKeySetR8Configuration seosCardEdgeKeySetR8Configuration;
        private const string DEFAULT_OID_VALUE = "0301070170";
        private const string DEFAULT_MFA_OID_VALUE = "030107017001";
        private const string DEFAULT_VALUE = "00000000";


        public string Id => "6265867e-d781-4c11-8274-afbfadc2fe26";

        public List<string> RequiredAssemblies => null;

        public bool SkipReading => true;

        /// <summary>
        /// OID properties.
        /// </summary>
        public Properties Props { get; private set; }

        public ECPTCIValueConfiguration(DeviceContext deviceContext)
        {
            // These sub-settings are shared with Props so that serialising Props embeds their
            // current state.
            eCPMFAConfiguration = new ECPMFAConfiguration(deviceContext);
            seosCardEdgeKeySetR8Configuration = new SeosCardEdgeKeySetR8Configuration();
            Props = new Properties() { Raw = DEFAULT_VALUE };
            Props.eCPMFAConfiguration = eCPMFAConfiguration;
            Props.seosCardEdgeKeySetR8Configuration = seosCardEdgeKeySetR8Configuration;
        }

        public ECPTCIValueConfiguration(ConfigurationItemInfo itemInfo, DeviceContext deviceContext)
        {
            // Sub-settings come from the template JSON and are shared with Props. The multi-factor
            // one is rebuilt from its embedded properties so that it keeps the device context.
            Props = itemInfo.Properties.ToObject<Properties>();
            eCPMFAConfiguration = new ECPMFAConfiguration(new ConfigurationItemInfo { Properties = JObject.FromObject(Props.eCPMFAConfiguration.Props) }, deviceContext);
            Props.eCPMFAConfiguration = eCPMFAConfiguration;
            seosCardEdgeKeySetR8Configuration = Props.seosCardEdgeKeySetR8Configuration;
        }

        public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo)
        {
            // The multi-factor item is not added here; it is only written through the overload
            // that takes current reader values.
            List<IReaderConfigurationItem> ret = new List<IReaderConfigurationItem>();
            //Create a new item if none was loaded from the file
            if (cfgItem == null)
                cfgItem = new GenericConfigurationItem(DEFAULT_OID_VALUE, Props.Raw);

            ret.Add(cfgItem);

            return ret;
        }

        public List<IReaderConfigurationItem> OverwriteBuildReaderConfigurationItemList(ReaderInfo readerInfo)
        {
            throw new NotImplementedException();
        }

        public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo, List<OidValue> currentOidValues, bool overwrite)
        {
            // Items are returned only on the first call, while cfgItem is still null; later calls
            // return an empty list.
            List<IReaderConfigurationItem> ret = new List<IReaderConfigurationItem>();
            //Create an item from the currently present from the reader if the item was not created
            if (cfgItem == null)
            {
                if (currentOidValues != null && currentOidValues.Count > 0)
                {
                    Props.Raw = currentOidValues[0].Value;
                }
                cfgItem = new GenericConfigurationItem(DEFAULT_OID_VALUE, Props.Raw);
                ret.Add(cfgItem);
                // Written after the identifier value, using the multi-factor raw value held inside
                // Props; this throws if that embedded setting is null.
                ret.Add(new GenericConfigurationItem(DEFAULT_MFA_OID_VALUE, Props.eCPMFAConfiguration.Props.Raw));
            }

            return ret;
        }

        /// <summary>
        /// Returns the list of OIDs needed to be checked for this configuration.
        /// As it is read and write configuration, these OIDs will be used for checking
        /// the old/current configuration settings before writing the new configuration.
        /// </summary>
        public List<string> OIDsToRead(ReaderInfo readerInfo)
        {
            List<string> ret = new List<string> { DEFAULT_OID_VALUE };
            return ret;
        }

        /* 
         * Conversion methods
         * 
         * */

        /// <summary>
        /// Serializes itself to a <see cref="ConfigurationItemInfo"/>.
        /// </summary>
        public ConfigurationItemInfo ToConfigurationTemplateItemInfo()
        {
            return new ConfigurationItemInfo
            {
                Id = Id,
                Description = AppResources.ECPTCIValueConfiguration,
                Properties = JObject.FromObject(Props)
            };
        }

        [JsonObject(MemberSerialization.OptIn)]
        public class Properties
        {

            [JsonProperty]
            public string Raw { get; set; }

            [JsonProperty]
            public bool IsEnabled { get; set; }

            [JsonProperty]
            public ECPMFAConfiguration eCPMFAConfiguration { get; set; }

            [JsonProperty]
            public SeosCardEdgeKeySetR8Configuration seosCardEdgeKeySetR8Configuration { get; set; }
        }
    }
}
