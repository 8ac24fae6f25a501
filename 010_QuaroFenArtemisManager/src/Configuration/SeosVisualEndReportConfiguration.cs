/*
 * Holds one raw hex value for the SEOS end-report item and turns it into a single reader
 * configuration item at a fixed OID. The value comes from the default, from a caller-given string
 * or from a serialized template, and can later be replaced by a value read from the reader. The
 * first build caches the item, so every later build, by either overload, returns that same
 * instance even if Props.Raw changes afterwards. CredentialReadAVConfiguration creates one from
 * its stored raw string or, when the SEOS A/V is not distinct, from the value of the standard
 * end-report item.
 */
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.ResX;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace QuaroFen.ArtemisManager.Configuration
{
    public class SeosVisualEndReportConfiguration : IReaderConfiguration
    {
        private const string DEFAULT_OID_VALUE = "030107020203";
        private const string DEFAULT_VALUE = "870101850200968701008502004B8601028502004B8701018502009687010085020096860109";
        /// <summary>
        /// Created on the first call to either build overload and never reset, so it fixes both the
        /// OID and the value sent from then on.
        /// </summary>
        IReaderConfigurationItem cfgItem;


        public Properties Props { get; }

        public SeosVisualEndReportConfiguration() : this(DEFAULT_VALUE)
        {
        }

        public SeosVisualEndReportConfiguration(string value)
        {
            Props = new Properties
            {
                Raw = value,
            };
        }

        /// <summary>
        /// Expects the item's Properties to carry the raw value under a key that Json.NET maps onto
        /// Raw; if that key is missing, Raw stays null.
        /// </summary>
        public SeosVisualEndReportConfiguration(ConfigurationItemInfo itemInfo)
        {
            Props = itemInfo.Properties.ToObject<Properties>();
        }

        public bool SkipReading => true;

        public List<string> RequiredAssemblies => null;

        public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo)
        {
            if (cfgItem == null)
            {
                cfgItem = new GenericConfigurationItem(DEFAULT_OID_VALUE, Props.Raw);
            }

            List<IReaderConfigurationItem> configurationItemList = new List<IReaderConfigurationItem>();
            configurationItemList.Add(cfgItem);

            return configurationItemList;
        }

        public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo, List<OidValue> currentOidValues, bool overwrite)
        {
            // Only the first current value is adopted, and it is also written into Props.Raw, so a
            // later template export carries what the reader reported; once an item is cached, read
            // values are ignored.
            if (cfgItem == null && currentOidValues != null && currentOidValues.Count > 0)
            {
                Props.Raw = currentOidValues[0].Value;
                cfgItem = new GenericConfigurationItem(DEFAULT_OID_VALUE, Props.Raw);
            }
            if (cfgItem == null)
            {
                cfgItem = new GenericConfigurationItem(DEFAULT_OID_VALUE, Props.Raw);
            }

            List<IReaderConfigurationItem> configurationItemList = new List<IReaderConfigurationItem>();
            // Without a cached item or adopted value, the item is built from the configured value.
            configurationItemList.Add(cfgItem);

            return configurationItemList;
        }

        public List<IReaderConfigurationItem> OverwriteBuildReaderConfigurationItemList(ReaderInfo readerInfo)
        {
            throw new System.NotSupportedException();
        }

        public List<string> OIDsToRead(ReaderInfo readerInfo)
        {
            List<string> list = new List<string>();
            list.Add(DEFAULT_OID_VALUE);
            return list;
        }

        public ConfigurationItemInfo ToConfigurationTemplateItemInfo()
        {
            // Serializes Props as they are now, so the exported value is whatever was configured
            // or last adopted from the reader.
            return new ConfigurationItemInfo()
            {
                Id = Id,
                Description = AppResources.SeosEndReportTemplateConfiguration,
                Properties = JObject.FromObject(Props)
            };
        }

        public string Id => "c3cae33e-cab9-4213-9dfb-c3d681010aaf";

        [JsonObject(MemberSerialization.OptIn)]
        public class Properties
        {
            [JsonProperty]
            public string Raw { get; set; }
        }

    }
}
