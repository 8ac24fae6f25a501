/*
 * Wraps one raw hex value for the SEOS media-accepted item and emits it as a single configuration
 * item at a fixed OID. The value comes from the default, a caller string or a serialized template.
 * CredentialReadAVConfiguration passes either its stored SEOS value or, when SEOS is not distinct,
 * the value chosen for the standard media-accepted item. The item is created once and cached, so
 * later builds return the same instance. Unlike the end-report counterpart, the overload that
 * takes current reader values returns an empty list when nothing is cached and no value is given.
 */
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.ResX;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace QuaroFen.ArtemisManager.Configuration
{
    public class SeosVisualMediaAcceptedConfiguration : IReaderConfiguration
    {
        private const string DEFAULT_OID_VALUE = "030107020201";
        private const string DEFAULT_VALUE = "860105";
        /// <summary>
        /// Null until a build runs; after that it pins the OID and value for every later call.
        /// </summary>
        IReaderConfigurationItem cfgItem;


        public Properties Props { get; }

        public SeosVisualMediaAcceptedConfiguration(string value)
        {
            Props = new Properties
            {
                Raw = value,
            };
        }

        public SeosVisualMediaAcceptedConfiguration() : this(DEFAULT_VALUE) { }

        public SeosVisualMediaAcceptedConfiguration(ConfigurationItemInfo itemInfo)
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
            // Adopts only the first read value and overwrites Props.Raw so that a template export
            // carries it; if the other overload has already built an item, the read value is
            // ignored.
            if (cfgItem == null && currentOidValues != null && currentOidValues.Count > 0)
            {
                Props.Raw = currentOidValues[0].Value;
                cfgItem = new GenericConfigurationItem(DEFAULT_OID_VALUE, Props.Raw);
            }

            List<IReaderConfigurationItem> configurationItemList = new List<IReaderConfigurationItem>();
            // If no value was cached and none was given, the list stays empty.
            if (cfgItem != null)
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

        /// <summary>
        /// Serializes the current Props, which include any raw value adopted from the reader.
        /// </summary>
        public ConfigurationItemInfo ToConfigurationTemplateItemInfo()
        {
            return new ConfigurationItemInfo()
            {
                Id = Id,
                Description = AppResources.SeosMediaAcceptedTemplateConfiguration,
                Properties = JObject.FromObject(Props)
            };
        }

        public string Id => "0dd68fa8-57d3-4c33-a9c2-6f7c815bf210";

        [JsonObject(MemberSerialization.OptIn)]
        public class Properties
        {
            [JsonProperty]
            public string Raw { get; set; }
        }

    }
}
