/*
 * Produces the single configuration item for one OID, from either the stored raw value or a fixed
 * on value. The one-argument build sends ON_VALUE when Props.IsEnabled is true and Raw otherwise.
 * The overload taking current values sends the reader's first value as is. Whichever build runs
 * first creates the cached item that both return afterwards.
 */
using System;
using System.Collections.Generic;
using QuaroFen.ArtemisManager.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QuaroFen.ArtemisManager.ResX;

namespace QuaroFen.ArtemisManager.Configuration
{
    public class VelocityCheckingConfiguration : IReaderConfiguration
    {
        /// <summary>
        /// Cached after the first build, so later changes to IsEnabled or Raw are not reflected.
        /// </summary>
        private IReaderConfigurationItem cfgItem;
        private const string DEFAULT_OID_VALUE = "030107012E";
        /// <summary>
        /// DEFAULT_VALUE and ON_VALUE differ only in their first two characters, "00" versus "01".
        /// </summary>
        private const string DEFAULT_VALUE = "00011E1E001B774000002710";
        private const string ON_VALUE = "01011E1E001B774000002710";
        public string Id => "0f193ce9-c7cd-41f0-8a2a-a0ee0ff54cd9";

        public List<string> RequiredAssemblies => null;

        public bool SkipReading => true;

        [JsonObject(MemberSerialization.OptIn)]
        public class Properties
        {
            [JsonProperty]
            public string Raw { get; set; }
            [JsonProperty]
            public bool IsEnabled { get; set; }
        }

        public Properties Props { get; private set; }

        public VelocityCheckingConfiguration()
        {
            // IsEnabled defaults to false, so a new instance sends DEFAULT_VALUE.
            Props = new Properties
            {
                Raw = DEFAULT_VALUE
            };
        }

        /// <summary>
        /// Restoring from a template trusts Raw as saved. When IsEnabled is set, the on value is
        /// sent instead of Raw.
        /// </summary>
        public VelocityCheckingConfiguration(ConfigurationItemInfo itemInfo)
        {
            Props = itemInfo.Properties.ToObject<Properties>();
        }
        public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo)
        {
            if (cfgItem == null)
            {
                // With IsEnabled true, ON_VALUE is sent whatever Raw holds. With IsEnabled false,
                // Raw is sent as stored, which is null if the template had no Raw.
                cfgItem = new GenericConfigurationItem(DEFAULT_OID_VALUE, Props.IsEnabled ? ON_VALUE : Props.Raw, "");
            }

            List<IReaderConfigurationItem> _cfgItemList = new List<IReaderConfigurationItem>();
            _cfgItemList.Add(cfgItem);

            return _cfgItemList;
        }

        public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo, List<OidValue> currentOidValues, bool overwrite)
        {
            // This path does not look at IsEnabled. It uses the first current value verbatim and
            // also writes it into Props.Raw, so a later template save carries the reader's value.
            if (cfgItem == null && currentOidValues != null && currentOidValues.Count > 0)
            {
                Props.Raw = currentOidValues[0].Value;
                cfgItem = new GenericConfigurationItem(DEFAULT_OID_VALUE, Props.Raw, "");
            }

            List<IReaderConfigurationItem> _cfgItemList = new List<IReaderConfigurationItem>();
            // Stays empty if nothing was built yet and no current values were given.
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
            // Saves Raw and IsEnabled as they are now, including any value taken from the reader.
            return new ConfigurationItemInfo
            {
                Id = Id,
                Description = AppResources.VelocityChecking,
                Properties = JObject.FromObject(Props)
            };
        }      
    }
}
