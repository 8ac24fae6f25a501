/*
 * Holds one six-character reader setting for a single fixed OID and turns it into a configuration
 * item. Properties splits the value into three two-character fields (Format, FacilityCode,
 * RawCSN), and Encode joins them back in that order. The item is built on the first call to either
 * build method and cached in cfgItem, so later calls return that same item even if Props changes
 * afterwards. Templates round-trip through JSON: ToConfigurationTemplateItemInfo serializes Props,
 * and the ConfigurationItemInfo constructor reads it back and splits Raw again.
 */
using System;
using System.Collections.Generic;
using System.Text;
using QuaroFen.ArtemisManager.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace QuaroFen.ArtemisManager.Configuration
{
    public class CSNOutputConfiguration : IReaderConfiguration
    {
        /// <summary>
        /// Set by whichever build method runs first and reused afterwards; nothing in this class
        /// clears it.
        /// </summary>
        private IReaderConfigurationItem cfgItem;
        private const string DEFAULT_OID_VALUE = "0301070169";
        private const string DEFAULT_VALUE = "000000";

        public string Id => "91c8fecd-a326-43ef-bb5e-ab2a85a92605";

        public List<string> RequiredAssemblies => null;

        public bool SkipReading => true;

        public Properties Props { get; private set; }
        public CSNOutputConfiguration()
        {         
             // The default goes through the same split as any stored value, so Encode returns it
             // unchanged.
             Props = new Properties(DEFAULT_VALUE);
        }
        public CSNOutputConfiguration(ConfigurationItemInfo itemInfo)
        {
            // After deserialization, a non-empty Raw replaces the whole object with a fresh split
            // of Raw. The three fields are derived from Raw again, and any separately stored
            // Format, FacilityCode, RawCSN or IsEnabled value is discarded, leaving IsEnabled
            // false.
            Props= itemInfo.Properties.ToObject<Properties>();
            if (!string.IsNullOrEmpty(Props.Raw))
            {
                Props = new Properties(Props.Raw);
            }
        }

        public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo)
        {
            if (cfgItem == null)
            {
                // Encode runs only here, so the item holds the fields as they were at the first
                // build.
                cfgItem = new GenericConfigurationItem(DEFAULT_OID_VALUE, Props.Encode(), "");
            }

            List<IReaderConfigurationItem> _cfgItemList = new List<IReaderConfigurationItem>();
            _cfgItemList.Add(cfgItem);

            return _cfgItemList;
        }

        public List<IReaderConfigurationItem> OverwriteBuildReaderConfigurationItemList(ReaderInfo readerInfo)
        {
            throw new NotSupportedException();
        }
        public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo,
            List<OidValue> currentOidValues, bool overwrite)
        {
            // Props is replaced by a split of the first current value, and only when no item is
            // cached yet. Any further values in the list are not looked at.
            if (cfgItem == null && currentOidValues != null && currentOidValues.Count > 0)
            {
                Props = new Properties(currentOidValues[0].Value);
                cfgItem = new GenericConfigurationItem(DEFAULT_OID_VALUE, Props.Encode(), "");
            }

            List<IReaderConfigurationItem> _cfgItemList = new List<IReaderConfigurationItem>();
            // Stays empty when nothing was built yet and no values were supplied.
            if (cfgItem != null)
                _cfgItemList.Add(cfgItem);

            return _cfgItemList;
        }

        /// <summary>
        /// Returns the same single OID that the built item is written under.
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
                Description = ResX.AppResources.ISO14443AUIDOUTPUTFORMAT,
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
            [JsonProperty]
            public string Format { get; set; }
            [JsonProperty]
            public string FacilityCode { get; set; }
            [JsonProperty]
            public string RawCSN { get; set; }

            /// <summary>
            /// Needs at least six characters: "ABCDEF" gives Format "AB", FacilityCode "CD" and
            /// RawCSN "EF". A shorter string makes Substring throw ArgumentOutOfRangeException.
            /// Characters past the sixth stay in Raw, but Encode drops them. A null argument leaves
            /// every property at its default.
            /// </summary>
            public Properties(string configItemValue)
            {          
                if(configItemValue != null)
                {
                    Raw = configItemValue;
                    Format = configItemValue.Substring(0, 2);
                    FacilityCode = configItemValue.Substring(2, 2);
                    RawCSN = configItemValue.Substring(4, 2);
                }   
            }

            /// <summary>
            /// Concatenates the three fields in split order; a null field appends nothing.
            /// </summary>
            public string Encode()
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(Format);
                sb.Append(FacilityCode);
                sb.Append(RawCSN);
                return sb.ToString();
            }
        }        
    }
}
