/*
 * Holds one raw hex value for the end-report visual template and exposes it as a single OID and
 * value item. Props.Raw starts from DEFAULT_VALUE or from saved template JSON, and
 * ToConfigurationTemplateItemInfo serializes it back to JSON. Each instance builds its item once
 * and caches it. The plain build creates the item from Raw, while the overload that takes current
 * values creates it only from the first read value and otherwise returns an empty list.
 * OSDPConfiguration keeps one shared instance of this class for its Wiegand branch.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using QuaroFen.ArtemisManager.Models;

namespace QuaroFen.ArtemisManager.Configuration
{
    public class VisualEndReportConfiguration : IReaderConfiguration
     {

        #region const

        private const string DEFAULT_OID_VALUE = "0301070135";
        private const string DEFAULT_VALUE = "8701018502012C870100860109";

        #endregion


        public VisualEndReportConfiguration()
        {
            this.Props = new Properties
            {
                Raw = DEFAULT_VALUE
            };
        }


        /// <summary>
        /// ToObject builds Properties through its implicit parameterless constructor. JSON without
        /// Raw leaves Raw null, and that null is later passed to the item.
        /// </summary>
        public VisualEndReportConfiguration(ConfigurationItemInfo itemInfo)
        {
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
                // Returns null rather than an empty list.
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
        /// Once cfgItem exists, later values have no effect. With no cached item and a null or
        /// empty list, the result is empty.
        /// </summary>
        public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo, List<OidValue> currentOidValues, bool overwrite)
        {
            if ((this.cfgItem == null) && (currentOidValues != null) && (currentOidValues.Count > 0))
            {
                // Raw is overwritten as well, so a later ToConfigurationTemplateItemInfo reports
                // the reader's value.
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
                Description = ResX.AppResources.EndReportTemplateConfiguration,
                Properties = JObject.FromObject(this.Props)
            };
        }

        public string Id { get { return "c3cae33e-cab9-4213-9dfb-c3d681010aaf"; } }

        [JsonObject(MemberSerialization.OptIn)]
        public class Properties
        {
            [JsonProperty]
            public string Raw { get; set; }
        }

    }
}
