/*
 * Builds the single reader configuration item for the keypad backlight setting. The payload is a
 * hex string whose first byte selects the colour and whose remaining bytes are a fixed tail. A
 * Properties instance is created from a hex string, from a template's JSON properties or from the
 * default value. Its Encode output is wrapped in one GenericConfigurationItem under a fixed OID.
 * That item is cached in cfgItem by the first build call, so whichever build overload runs first
 * decides the payload, and every later call returns the same instance.
 */
using System;
using System.Collections.Generic;
using System.Text;
using QuaroFen.ArtemisManager.Configuration.DataModel;
using QuaroFen.Asn1.ConfigurationItems;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.ResX;

namespace QuaroFen.ArtemisManager.Configuration
{
    public class EnhancedKeyPadConfiguration : IReaderConfiguration
    {
        /// <summary>
        /// Cached result of the first build call. Once it is set, neither build overload re-encodes
        /// Props, so changes made to Props afterwards are not reflected in the returned item.
        /// </summary>
        IReaderConfigurationItem cfgItem;

        private const string
        DEFAULT_OID_VALUE
        = "0301070175";

        /// <summary>
        /// Equals "01" followed by DEFAULT_VALUE_WITHOUT_BACKLIGHT_COLOR, so the parameterless
        /// constructor parses a leading byte of 0x01 through the Properties switch.
        /// </summary>
        private const string
         DEFAULT_VALUE
        = "01FF01000003FF050100000000000000";

        private const string
         DEFAULT_VALUE_WITHOUT_BACKLIGHT_COLOR
        = "FF01000003FF050100000000000000";

        public string Id {
            get {
                return "7639ea18-aa57-11ea-bb37-0242ac130002";
            }
        }

        public List<string> RequiredAssemblies
        {
            get
            {
                return null;
            }
        }

        public bool SkipReading{
            get{
                return true;
            }
        }
        public EnhancedKeyPadConfiguration()
        {
            Props = new Properties (DEFAULT_VALUE);
        }

        public EnhancedKeyPadConfiguration.Properties Props { get; private set; }

        public EnhancedKeyPadConfiguration(String value)
        {
            Props = new Properties (value);
        }

        public EnhancedKeyPadConfiguration(ConfigurationItemInfo itemInfo)
        {
            Props = itemInfo.Properties.ToObject<Properties>();
        }

        public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo)
        {
            if (cfgItem == null) {
                cfgItem = new GenericConfigurationItem(DEFAULT_OID_VALUE, Props.Encode(), "");
            }

            List<IReaderConfigurationItem> generics = new List<IReaderConfigurationItem> ();

            generics.Add(cfgItem);

            return generics;
        }

        public List<IReaderConfigurationItem> OverwriteBuildReaderConfigurationItemList(ReaderInfo readerInfo)
        {
            throw new NotImplementedException();
        }

        public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo, List<OidValue> currentOidValues, bool overwrite)
        {
            List<IReaderConfigurationItem> generics = new List<IReaderConfigurationItem>();

            // When nothing is cached and the reader reported current values, Props is rebuilt from
            // the first value only. The reader's colour byte is kept, while the rest of the
            // payload is replaced by the fixed tail when Encode runs.
            if (cfgItem == null && currentOidValues != null && currentOidValues.Count > 0) {
                this.Props = new Properties (currentOidValues [0].Value);
                cfgItem = new GenericConfigurationItem(DEFAULT_OID_VALUE, Props.Encode(), "");
            }

            // Without reported values, this falls back to the Props set by the constructor, so the
            // result always holds exactly one item.
            if (cfgItem == null) {
                cfgItem = new GenericConfigurationItem(DEFAULT_OID_VALUE, Props.Encode(), "");
            }

            generics.Add(cfgItem);

            return generics;
        }

        /// <summary>
        /// Lists only the one OID that both build methods write.
        /// </summary>
        public List<string> OIDsToRead(ReaderInfo readerInfo)
        {
            List<string> oids = new List<string>();
            oids.Add(DEFAULT_OID_VALUE);
            return oids;
        }

        public ConfigurationItemInfo ToConfigurationTemplateItemInfo()
        {
            // Uses the same Id as the Id property and serialises only the opted-in members of
            // Props into the template.
            return new ConfigurationItemInfo
            {
                Id = "7639ea18-aa57-11ea-bb37-0242ac130002",
                Description = AppResources.EnhancedKeyPadConfiguration,
                Properties = JObject.FromObject(Props),
            };
        }

        /// <summary>
        /// Only members marked JsonProperty are serialised, so the private value field stays out of
        /// the template JSON.
        /// </summary>
        [JsonObject(MemberSerialization.OptIn)]
        public class Properties
        {
            private String value;
            [JsonProperty]
            public String RAW { get; set; }
            [JsonProperty]
            public bool IsEnabled { get; set; }

            [JsonProperty]
            public BacklightColor KeypadBacklightColor { get; set; }

            /// <summary>
            /// Reads only the first byte of the hex string. Codes 0 to 7 pick a colour. Any other
            /// code, like a null string, leaves KeypadBacklightColor at its default. For example,
            /// "03FF..." gives a first byte of 3 and so Amber.
            /// </summary>
            public Properties(string value)
            {
                if(value != null) {
                    switch (value.HexToBytes() [0]) {
                        case 0: KeypadBacklightColor = BacklightColor.Black;    break;
                        case 1: KeypadBacklightColor = BacklightColor.Red;      break;
                        case 2: KeypadBacklightColor = BacklightColor.Green;    break;
                        case 3: KeypadBacklightColor = BacklightColor.Amber;    break;
                        case 4: KeypadBacklightColor = BacklightColor.Blue;     break;
                        case 5: KeypadBacklightColor = BacklightColor.Magenta;  break;
                        case 6: KeypadBacklightColor = BacklightColor.Cyan;     break;
                        case 7: KeypadBacklightColor = BacklightColor.White;    break;
                    };
                }                
            }

            public String Encode()
            {
                var sb = new StringBuilder();
                // Writes the colour's underlying enum value as two uppercase hex digits and then
                // the fixed 30-digit tail. The payload is therefore always one colour byte plus
                // the same 15 bytes, and the other bytes of a parsed input are never reproduced.
                sb.Append(((byte)KeypadBacklightColor).ToString("X2"));
                sb.Append(DEFAULT_VALUE_WITHOUT_BACKLIGHT_COLOR);

                return sb.ToString();
            }

        }
    }
}
