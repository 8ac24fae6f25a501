using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.ResX;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace QuaroFen.ArtemisManager.Configuration

{
    /// <summary>
    /// Reader setting for one key set, passed through as the raw hex value with no decoding.
    /// </summary>
    public class SeosCardEdgeKeySetR8Configuration : IReaderConfiguration
    {
        private IReaderConfigurationItem cfgItem;
        private const string DEFAULT_OID_VALUE = "030107020205";
        private const string DEFAULT_VALUE = "00";
        private const string ON_VALUE = "01";


        public string Id => "efa18269-bc57-4072-8c63-d304f2504265";

        public List<string> RequiredAssemblies => null;

        public bool SkipReading => true;

        /// <summary>
        /// OID properties.
        /// </summary>
        public Properties Props { get; private set; }

        public SeosCardEdgeKeySetR8Configuration()
        {
            Props = new Properties() { Raw = DEFAULT_VALUE };            
        }

        public SeosCardEdgeKeySetR8Configuration(ConfigurationItemInfo itemInfo)
        {
            Props = itemInfo.Properties.ToObject<Properties>();
        }

        public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo)
        {
            //Create a new item if none was loaded from the file
            if (cfgItem == null)
                cfgItem = new GenericConfigurationItem(DEFAULT_OID_VALUE, Props.Raw);

            List<IReaderConfigurationItem> ret = new List<IReaderConfigurationItem>();
            ret.Add(cfgItem);
            return ret;
        }

        public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo, List<OidValue> currentOidValues, bool overwrite)
        {
            //Create an item from the currently present from the reader if the item was not created
            if (cfgItem == null && currentOidValues != null && currentOidValues.Count > 0)
            {
                Props.Raw = currentOidValues[0].Value;
              }
            // Rebuilt unconditionally, unlike the other settings, so the returned item always
            // reflects the current Props.Raw.
            cfgItem = new GenericConfigurationItem(DEFAULT_OID_VALUE, Props.Raw);

            List<IReaderConfigurationItem> ret = new List<IReaderConfigurationItem>();
            ret.Add(cfgItem);
            return ret;
        }

        public List<IReaderConfigurationItem> OverwriteBuildReaderConfigurationItemList(ReaderInfo readerInfo)
        {
            throw new NotImplementedException();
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
                Description = AppResources.SeosCardEdgeKeySetR8Configuration,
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
