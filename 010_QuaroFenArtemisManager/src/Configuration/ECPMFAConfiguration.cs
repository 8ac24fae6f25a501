using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.ResX;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace QuaroFen.ArtemisManager.Configuration

{
    /// <summary>
    /// Multi-factor setting written as a raw hex value; a custom identifier from the device context
    /// is written with it when one is set.
    /// </summary>
    public class ECPMFAConfiguration : IReaderConfiguration
    {
        private IReaderConfigurationItem cfgItem;
        private const string DEFAULT_OID_VALUE = "030107017001";
        private const string DEFAULT_VALUE = "00";
        private const string ON_VALUE = "01";
        private DeviceContext _globalInfo;

        public string Id => "9d208d28-b709-4430-92fc-05f3b37964ee";

        public List<string> RequiredAssemblies => null;

        public bool SkipReading => true;

        /// <summary>
        /// OID properties.
        /// </summary>
        public Properties Props { get; private set; }

        public ECPMFAConfiguration()
        {
            Props = new Properties() { Raw = DEFAULT_VALUE };
        }

        public ECPMFAConfiguration(DeviceContext deviceContext)
        {
            _globalInfo = deviceContext;
            Props = new Properties() { Raw = DEFAULT_VALUE };
        }

        public ECPMFAConfiguration(ConfigurationItemInfo itemInfo, DeviceContext deviceContext)
        {
            _globalInfo = deviceContext;
            Props = itemInfo.Properties.ToObject<Properties>();
        }

        public List<IReaderConfigurationItem> OverwriteBuildReaderConfigurationItemList(ReaderInfo readerInfo)
        {
            throw new NotImplementedException();
        }

        public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo)
        {
            List<IReaderConfigurationItem> ret = new List<IReaderConfigurationItem>();
            //Create a new item if none was loaded from the file
            if (cfgItem == null)
                cfgItem = new GenericConfigurationItem(DEFAULT_OID_VALUE, Props.Raw);

            // _globalInfo is only set by the constructors taking a DeviceContext, so no custom
            // identifier item is added when the parameterless constructor was used.
            if (_globalInfo?.CustomTCIValue != null)
            {
                // The custom identifier item is added ahead of the setting itself, so it is
                // written first.
                GenericConfigurationItem cfgTciMFAItem = new GenericConfigurationItem("0301070170", _globalInfo.CustomTCIValue);
                ret.Add(cfgTciMFAItem);
            }

            ret.Add(cfgItem);
            return ret;
        }

        /// <summary>
        /// Only prepares cfgItem from the reader value; the returned list is always empty, so
        /// nothing is written from this overload.
        /// </summary>
        public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo, List<OidValue> currentOidValues, bool overwrite)
        {
            List<IReaderConfigurationItem> ret = new List<IReaderConfigurationItem>();

            //Create an item from the currently present from the reader if the item was not created
            if (cfgItem == null)
            {
                if (currentOidValues != null && currentOidValues.Count > 0)
                {
                    // Takes the first read value only; with no values the template or default "00"
                    // is kept.
                    Props.Raw = currentOidValues[0].Value;
                }
                cfgItem = new GenericConfigurationItem(DEFAULT_OID_VALUE, Props.Raw);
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
                Description = AppResources.ECPMFAConfiguration,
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

        }
    }
}
