/*
 * Holds one raw value for a single OID and wraps it in a configuration item. The item is created
 * on the first call to either build method and cached, so later calls return it unchanged. Props
 * travels through templates as JSON with Raw and IsEnabled, but the build methods send Raw alone.
 */
using QuaroFen.ArtemisManager.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace QuaroFen.ArtemisManager.Configuration
{
    public class IntelligentPowerManagementConfiguration : IReaderConfiguration
    {
        private const string DEFAULT_OID_VALUE = "0301070133";
        /// <summary>
        /// Set only by the parameterless constructor; an instance restored from a template leaves
        /// both DEFAULT_VALUE and ON_VALUE null.
        /// </summary>
        public string DEFAULT_VALUE { get; private set; }
        public string ON_VALUE { get; private set; }
        private IReaderConfigurationItem cfgItem;


        public string Id => "8bb5d8cc-bdaf-41c9-abcd-cb84d0f177d6";

        public List<string> RequiredAssemblies => null;

        public bool SkipReading => true;

        public Properties Props { get; private set; }
        public IntelligentPowerManagementConfiguration()
        {
            DEFAULT_VALUE = "0000753000000000";
            ON_VALUE = "00007530000003E8";
            // IsEnabled starts false here; it is carried through templates but does not change the
            // value sent.
            Props = new Properties
            {
                Raw = DEFAULT_VALUE
            };
        }
        public IntelligentPowerManagementConfiguration(ConfigurationItemInfo itemInfo)
        {
            // Raw is taken exactly as stored, with no length or format check; a missing Raw yields
            // an item with a null value.
            Props = itemInfo.Properties.ToObject<Properties>();
        }
        public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo)
        {
            if (cfgItem == null)
            {
                // Raw is read once here; later edits to Props.Raw do not reach the cached item.
                cfgItem = new GenericConfigurationItem(DEFAULT_OID_VALUE, Props.Raw, "");
            }

            List<IReaderConfigurationItem> _cfgItemList = new List<IReaderConfigurationItem>();
            _cfgItemList.Add(cfgItem);

            return _cfgItemList;
        }
        public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo, List<OidValue> currentOidValues, bool overwrite)
        {
            // Writes the first current value into Props.Raw only when no item is cached; the other
            // values are not looked at.
            if (cfgItem == null && currentOidValues != null && currentOidValues.Count > 0)
            {
                Props.Raw = currentOidValues[0].Value;
                cfgItem = new GenericConfigurationItem(DEFAULT_OID_VALUE, Props.Raw, "");
            }

            List<IReaderConfigurationItem> _cfgItemList = new List<IReaderConfigurationItem>();
            // Stays empty when no values exist and nothing was built.
            if (cfgItem != null)
                _cfgItemList.Add(cfgItem);

            return _cfgItemList;
        }
        public List<IReaderConfigurationItem> OverwriteBuildReaderConfigurationItemList(ReaderInfo readerInfo)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns the single OID that the built item uses.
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
                Description = ResX.AppResources.IntelligentPowerManagement,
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
