/*
 * Holds the raw value for one start-report template OID and wraps it in a configuration item that
 * is built once and cached. The reading overload seeds Raw from the reader's first value when
 * nothing is cached, and both builds return the cached item afterwards. HostProtocolConfiguration
 * keeps one static instance of this class, so in its Wiegand build this cached item is shared
 * across its instances.
 */
using QuaroFen.ArtemisManager.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;


namespace QuaroFen.ArtemisManager.Configuration
{
    public class VisualStartReportConfiguration : IReaderConfiguration
    {
        private const string DEFAULT_OID_VALUE = "0301070134";
        private const string DEFAULT_VALUE = "00";
        /// <summary>
        /// Set on the first build and never reset, so the first value used is the one sent from
        /// then on.
        /// </summary>
        private IReaderConfigurationItem cfgItem;

        [JsonObject(MemberSerialization.OptIn)]
        public class Properties
        {
            [JsonProperty]
            public string Raw { get; set; }
        }

        /// <summary>
        /// The reference is get-only, but Raw inside it is still overwritten by the reading
        /// overload.
        /// </summary>
        public Properties Props { get; }

        public VisualStartReportConfiguration()
        {
            Props = new Properties
            {
                Raw = DEFAULT_VALUE
            };
        }

        public VisualStartReportConfiguration(ConfigurationItemInfo itemInfo)
        {
            // Raw is used as stored in the template, without validation.
            Props = itemInfo.Properties.ToObject<Properties>();
        }

        public bool SkipReading => true;

        public List<string> RequiredAssemblies => null;

        public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo)
        {
            if (cfgItem == null)
            {
                // Captures Props.Raw at this moment; later changes to it are not sent.
                cfgItem = new GenericConfigurationItem(DEFAULT_OID_VALUE, Props.Raw, "");
            }

            List<IReaderConfigurationItem> _cfgItemList = new List<IReaderConfigurationItem>();
            _cfgItemList.Add(cfgItem);

            return _cfgItemList;
        }

        public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo, List<OidValue> currentOidValues, bool overwrite)
        {
            // Only the first current value is used, and only while no item is cached.
            if (cfgItem == null && currentOidValues != null && currentOidValues.Count > 0)
            {
                Props.Raw = currentOidValues[0].Value;
                cfgItem = new GenericConfigurationItem(DEFAULT_OID_VALUE, Props.Raw, "");
            }

            List<IReaderConfigurationItem> _cfgItemList = new List<IReaderConfigurationItem>();
            // If nothing was built yet and no values were given, this list stays empty.
            if (cfgItem != null)
                _cfgItemList.Add(cfgItem);

            return _cfgItemList;
        }

        public List<IReaderConfigurationItem> OverwriteBuildReaderConfigurationItemList(ReaderInfo readerInfo)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns the same single OID used by the built item.
        /// </summary>
        public List<string> OIDsToRead(ReaderInfo readerInfo)
        {
            var data = new List<string>();
            data.Add(DEFAULT_OID_VALUE);
            return data;
        }

        public ConfigurationItemInfo ToConfigurationTemplateItemInfo()
        {
            return new ConfigurationItemInfo
            {
                Id = Id,
                Description = ResX.AppResources.StartReportTemplateConfiguration,
                Properties = JObject.FromObject(Props)
            };
        }

        /// <summary>
        /// Fixed identifier under which templates for this setting are saved.
        /// </summary>
        public string Id => "7d4c2ab3-fe5d-47c6-b120-868307bac911";
    }
}
