/*
 * Holds the raw value for one visual template OID and wraps it in a configuration item that is
 * built on first use and cached. The reading overload replaces Raw with the reader's first value
 * before building; once the item is cached, neither build changes it. Props round-trips through
 * templates under the fixed Id.
 */
using QuaroFen.ArtemisManager.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace QuaroFen.ArtemisManager.Configuration
{
    public class VisualMediaRefusedConfiguration : IReaderConfiguration
    {
        private const string DEFAULT_OID_VALUE = "0301070126";
        private const string DEFAULT_VALUE = "86010485020190860109";
        /// <summary>
        /// Set by whichever build method runs first; it is never cleared, so it pins the value
        /// sent.
        /// </summary>
        private IReaderConfigurationItem cfgItem;

        [JsonObject(MemberSerialization.OptIn)]
        public class Properties
        {
            [JsonProperty]
            public string Raw { get; set; }
        }

        /// <summary>
        /// The reference cannot be replaced, but the reading overload still changes Raw inside the
        /// object.
        /// </summary>
        public Properties Props { get; }

        public VisualMediaRefusedConfiguration()
        {
            Props = new Properties
            {
                Raw = DEFAULT_VALUE
            };
        }

        public VisualMediaRefusedConfiguration(ConfigurationItemInfo itemInfo)
        {
            // Raw comes straight from the template, with no check on its content.
            Props = itemInfo.Properties.ToObject<Properties>();
        }

        public bool SkipReading => true;

        public List<string> RequiredAssemblies => null;

        public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo)
        {
            if (cfgItem == null)
            {
                // Props.Raw is captured once; edits made after this point are not sent.
                cfgItem = new GenericConfigurationItem(DEFAULT_OID_VALUE, Props.Raw, "");
            }

            List<IReaderConfigurationItem> _cfgItemList = new List<IReaderConfigurationItem>();
            _cfgItemList.Add(cfgItem);

            return _cfgItemList;
        }

        public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo, List<OidValue> currentOidValues, bool overwrite)
        {
            // Only the first current value is used, and only when nothing is cached yet.
            if (cfgItem == null && currentOidValues != null && currentOidValues.Count > 0)
            {
                Props.Raw = currentOidValues[0].Value;
                cfgItem = new GenericConfigurationItem(DEFAULT_OID_VALUE, Props.Raw, "");
            }

            List<IReaderConfigurationItem> _cfgItemList = new List<IReaderConfigurationItem>();
            // With no cached item and an empty or null value list, the list stays empty.
            if (cfgItem != null)
                _cfgItemList.Add(cfgItem);

            return _cfgItemList;
        }

        public List<IReaderConfigurationItem> OverwriteBuildReaderConfigurationItemList(ReaderInfo readerInfo)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns the one OID that the built item uses.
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
                Description = ResX.AppResources.MediaRefusedTemplateConfiguration,
                Properties = JObject.FromObject(Props)
            };
        }

        /// <summary>
        /// Fixed identifier that ties saved templates to this class.
        /// </summary>
        public string Id => "97db89a0-08a7-4205-8ebd-19dab704a440";
    }
}
