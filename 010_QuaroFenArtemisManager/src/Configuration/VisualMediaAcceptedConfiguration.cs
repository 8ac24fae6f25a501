/*
 * Holds one raw hex value for the media-accepted visual template and exposes it as a single OID
 * and value item. Raw comes from DEFAULT_VALUE, from a caller's string, or from saved template
 * JSON, and ToConfigurationTemplateItemInfo serializes it back to JSON. Each instance builds its
 * item once and caches it. The plain build creates the item from Raw, while the overload that
 * takes current values creates it only from the first read value and otherwise returns an empty
 * list. OSDPConfiguration keeps one shared instance of this class for its Wiegand branch.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QuaroFen.ArtemisManager.Models;

namespace QuaroFen.ArtemisManager.Configuration
{
    public class VisualMediaAcceptedConfiguration : IReaderConfiguration
    {
        #region const

        private const string DEFAULT_OID_VALUE = "030107010B";

        private const string DEFAULT_VALUE = "860102";

        #endregion

        public VisualMediaAcceptedConfiguration()
        {
            this.Props = new Properties
            {
                Raw = DEFAULT_VALUE
            };
        }

        /// <summary>
        /// Stores value as Raw without parsing or checking it.
        /// </summary>
        public VisualMediaAcceptedConfiguration(string value)
        {
            this.Props = new Properties
            {
                Raw = value
            };
        }

        public VisualMediaAcceptedConfiguration(ConfigurationItemInfo itemInfo)
        {
            // A JSON object without Raw leaves Raw null, and that null is later passed to the
            // item.
            this.Props = itemInfo.Properties.ToObject<Properties>();
        }


        public Properties Props { get; }

        public bool SkipReading
        {
            get
            {
                // True, whereas OSDPConfiguration returns false.
                return true;
            }
        }

        public List<string> RequiredAssemblies
        {
            get
            {
                return null;
            }
        }
        private IReaderConfigurationItem cfgItem = null;

        public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo)
        {
            if (cfgItem == null)
            {
                cfgItem = new GenericConfigurationItem(DEFAULT_OID_VALUE, this.Props.Raw);
            }

            List<IReaderConfigurationItem> cfgItemList = new List<IReaderConfigurationItem>();

            cfgItemList.Add(cfgItem);

            return cfgItemList;
        }

        /// <summary>
        /// Only the first call that finds no cached item and a non-empty list builds the item from
        /// the first value. After that the cached item is returned, and with no cached item and no
        /// values the list is empty.
        /// </summary>
        public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo, List<OidValue> currentOidValues, bool overwrite)
        {
            if ((this.cfgItem == null) && (currentOidValues != null) && (currentOidValues.Count > 0))
            {
                // Raw changes too, so the template JSON later reflects the reader's value.
                this.Props.Raw = currentOidValues[0].Value;
                this.cfgItem = new GenericConfigurationItem(DEFAULT_OID_VALUE, this.Props.Raw);
            }
            List<IReaderConfigurationItem> cfgItemList = new List<IReaderConfigurationItem>();

            if (cfgItem != null)
                cfgItemList.Add(cfgItem);

            return cfgItemList;
        }

        public List<IReaderConfigurationItem> OverwriteBuildReaderConfigurationItemList(ReaderInfo readerInfo)
        {
            throw new System.NotSupportedException();
        }

        public List<string> OIDsToRead(ReaderInfo readerInfo)
        {
            List<string> oids = new List<string>();
            oids.Add(DEFAULT_OID_VALUE);

            return oids;
        }

        public ConfigurationItemInfo ToConfigurationTemplateItemInfo()
        {
            return new ConfigurationItemInfo
            {
                Id = this.Id,
                Description = ResX.AppResources.MediaAcceptedTemplatesConfiguration,
                Properties = JObject.FromObject(this.Props)
            };
        }

        public string Id { get { return "0dd68fa8-57d3-4c33-a9c2-6f7c815bf210"; } }


        /// <summary>
        /// Opt-in serialization means only Raw is carried in the template JSON.
        /// </summary>
        [JsonObject(MemberSerialization.OptIn)]
        public class Properties
        {

            [JsonProperty]
            public string Raw { get; set; }
        }
    }
}
