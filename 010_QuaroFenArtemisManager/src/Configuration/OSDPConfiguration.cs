/*
 * Turns a reader's OSDP settings into the list of OID and value items to write to that reader.
 * Properties holds eight fields that are parsed from, and encoded back to, one hex string stored
 * under DEFAULT_OID_VALUE. That string can come from hex, from saved template JSON, or from the
 * value read back from the reader. Props.IsEnabled chooses between two sets of shared static items
 * built once in the static constructor: fixed OSDP items, or Wiegand items, some of which come
 * from the visual template configuration classes. The item for the settings themselves is built on
 * an instance's first build call and reused after that, so later changes to Props are not encoded
 * again.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Text;
using QuaroFen.ArtemisManager.Models;

namespace QuaroFen.ArtemisManager.Configuration
{
    public class OSDPConfiguration : IReaderConfiguration
    {

        #region const

        /// <summary>
        /// The encoded Properties string is written under this OID, and it is the only OID that
        /// OIDsToRead lists.
        /// </summary>
        private const string DEFAULT_OID_VALUE = "0301070151";

        /// <summary>
        /// Parsed by the parameterless and template constructors. It is 11 bytes long, the length
        /// Encode produces: seven one-byte fields followed by a four-byte processing time.
        /// </summary>
        private const string DEFAULT_VALUE = "00010202010001000000B4";

        /// <summary>
        /// Encode writes this as eight hex digits, so 180 becomes 000000B4 and fills the four-byte
        /// trailing field.
        /// </summary>
        private const byte DEFAULT_PANEL_RESPONSE_TIME_AKA_PROCESSING_TIME = 180;

        /// <summary>
        /// These public OID and value pairs feed the shared items built in the static constructor.
        /// The OSDP branch writes them as they are, while the Wiegand branch reuses some of the
        /// OIDs with other values.
        /// </summary>
        public const string OID_OPTICAL_TAMPER_CHECK_CONFIGURATION = "0301070107";

        public const string OPTICAL_TAMPER_CHECK_CONFIGURATION_VALUE = "000003E805";

        /// <summary>
        /// The Wiegand keypad item reuses this OID with its own inline value, so the value that
        /// reaches the reader depends on Props.IsEnabled.
        /// </summary>
        public const string OID_KEYPAD_CONFIGURATION = "030107012F";

        public const string KEYPAD_CONFIGURATION_VALUE = "050F6405040D000400000202";

        public const string OID_STARTUP_DATA_TRANSFER = "0301070150";

        public const string STARTUP_DATA_TRANSFER_VALUE = "02";

        public const string OID_PIN_CONFIGURATION = "0301070159";

        public const string PIN_CONFIGURATION_VALUE = "0004";

        public const string OID_AUTONOMOUS_MODE_POLLING_CONFIGURATION = "0301070161";

        public const string AUTONOMOUS_MODE_POLLING_CONFIGURATION_VALUE = "0000004B0000000000";

        /// <summary>
        /// This OID has no matching value constant; the allowed-list item in the static constructor
        /// pairs it with an inline value.
        /// </summary>
        private const string OID_OEMADMIN_ALLOWED_LIST = "0301070132";

        public const string OID_SEOS_CARDEDGE_START_REPORT_AUDIO_VISUAL_TEMPLATE = "030107020202";

        public const string SEOS_CARDEDGE_START_REPORT_AUDIO_VISUAL_TEMPLATE_VALUE = "00";

        public const string OID_SEOS_CARDEDGE_END_REPORT_AUDIO_VISUAL_TEMPLATE = "030107020203";

        public const string SEOS_CARDEDGE_END_REPORT_AUDIO_VISUAL_TEMPLATE_VALUE = "00";

        public const string OID_OSDP_REVERSE_CRC = "030107030C00";

        public const string OSDP_REVERSE_CRC_VALUE = "00";

        public const string OID_SLAVE_MODE_RF_ACTIVITY_LED_COLOR = "0301070136";

        public const string SLAVE_MODE_RF_ACTIVITY_LED_COLOR_VALUE = "08";

        #endregion
        #region singletons

        /// <summary>
        /// Shared by every instance. The static constructor creates each item once, and each
        /// returned list holds references to these same objects, so all readers receive the same
        /// item instances.
        /// </summary>
        private static IReaderConfigurationItem _oemAdminWhiteList;
        private static IReaderConfigurationItem _optical_TAMPER_CHECK_CONFIGURATION;
        private static IReaderConfigurationItem _keypad_CONFIGURATION;
        private static IReaderConfigurationItem _startup_DATA_TRANSFER;
        private static IReaderConfigurationItem _pin_CONFIGURATION;
        private static IReaderConfigurationItem _autonomous_MODE_POLLING_CONFIGURATION;
        private static IReaderConfigurationItem _seos_CARDEDGE_START_REPORT_AUDIO_VISUAL_TEMPLATE;
        private static IReaderConfigurationItem _seos_CARDEDGE_END_REPORT_AUDIO_VISUAL_TEMPLATE;
        private static IReaderConfigurationItem _osdp_REVERSE_CRC_OID;

        /// <summary>
        /// These items are added only when IsEnabled is true. Several reuse the OIDs of the visual
        /// template classes but carry a fixed value instead of the template's.
        /// </summary>
        private static IReaderConfigurationItem _osdp_Slave_Mode_Rf_Activity_LED_Color;
        private static IReaderConfigurationItem _osdp_Default_LED_Color;
        private static IReaderConfigurationItem _osdp_Visual_Template_Start_Report;
        private static IReaderConfigurationItem _osdp_Visual_Template_End_Report;
        private static IReaderConfigurationItem _osdp_Visual_Template_Media_Accepted;
        private static IReaderConfigurationItem _osdp_Visual_Template_Media_Refused;
        private static IReaderConfigurationItem _osdp_Visual_Template_Seos_Media_Accepted;
        private static IReaderConfigurationItem _osdp_Visual_Template_Attack_Detected;

        /// <summary>
        /// These Wiegand-branch templates are full IReaderConfiguration objects whose own build
        /// methods supply the items. Because they are static, each one caches its item on first use
        /// and returns that item for every later reader.
        /// </summary>
        private static VisualStartReportConfiguration _wiegand_Visual_Template_Start_Report;
        private static VisualEndReportConfiguration _wiegand_Visual_Template_End_Report;
        private static VisualMediaAcceptedConfiguration _wiegand_Visual_Template_Media_Accepted;
        private static VisualMediaRefusedConfiguration _wiegand_Visual_Template_Media_Refused;
        private static SeosVisualMediaAcceptedConfiguration _wiegand_Visual_Template_Seos_Media_Accepted;
        private static IReaderConfigurationItem _wiegand_Visual_Template_Attack_Detected;
        private static IReaderConfigurationItem _wiegand_keypad_CONFIGURATION;
        private static IReaderConfigurationItem _wiegand_pin_CONFIGURATION;
        private static IReaderConfigurationItem _wiegand_Slave_Mode_Rf_Activity_LED_Color;
        private static IReaderConfigurationItem _wiegand_seos_CARDEDGE_START_REPORT_AUDIO_VISUAL_TEMPLATE;
        private static IReaderConfigurationItem _wiegand_seos_CARDEDGE_END_REPORT_AUDIO_VISUAL_TEMPLATE;


        /// <summary>
        /// Runs once, before the type is first used, so every shared item exists before any build
        /// call adds it.
        /// </summary>
        static OSDPConfiguration()
        {
            _oemAdminWhiteList = new GenericConfigurationItem(
                    OID_OEMADMIN_ALLOWED_LIST,
                    "05030107010105030107016105030107012705030107012005030107013005030107015F05030107014C05030107011A05030107013305030107012F05030107012A05030107010705030107015105030107015905030107012E05030107010A05030107013605030107012805030107013505030107010B05030107012605030107013A05030107013405030107013D05030107014605030107015705030107030505030107014406030107030C000603010702080005030107016C06030107030101"
                    );

            _optical_TAMPER_CHECK_CONFIGURATION = new GenericConfigurationItem(OID_OPTICAL_TAMPER_CHECK_CONFIGURATION, OPTICAL_TAMPER_CHECK_CONFIGURATION_VALUE);

            _keypad_CONFIGURATION = new GenericConfigurationItem(OID_KEYPAD_CONFIGURATION, KEYPAD_CONFIGURATION_VALUE);

            _pin_CONFIGURATION = new GenericConfigurationItem(OID_PIN_CONFIGURATION, PIN_CONFIGURATION_VALUE);

            _startup_DATA_TRANSFER = new GenericConfigurationItem(OID_STARTUP_DATA_TRANSFER, STARTUP_DATA_TRANSFER_VALUE);

            _autonomous_MODE_POLLING_CONFIGURATION = new GenericConfigurationItem(OID_AUTONOMOUS_MODE_POLLING_CONFIGURATION, AUTONOMOUS_MODE_POLLING_CONFIGURATION_VALUE);

            _seos_CARDEDGE_START_REPORT_AUDIO_VISUAL_TEMPLATE = new GenericConfigurationItem(OID_SEOS_CARDEDGE_START_REPORT_AUDIO_VISUAL_TEMPLATE, SEOS_CARDEDGE_START_REPORT_AUDIO_VISUAL_TEMPLATE_VALUE);
            _seos_CARDEDGE_END_REPORT_AUDIO_VISUAL_TEMPLATE = new GenericConfigurationItem(OID_SEOS_CARDEDGE_END_REPORT_AUDIO_VISUAL_TEMPLATE, SEOS_CARDEDGE_END_REPORT_AUDIO_VISUAL_TEMPLATE_VALUE);

            _osdp_REVERSE_CRC_OID = new GenericConfigurationItem(OID_OSDP_REVERSE_CRC, OSDP_REVERSE_CRC_VALUE);

            // Same OID as _keypad_CONFIGURATION but with a separate inline value. Only one of the
            // two goes into a given list, chosen by IsEnabled.
            _wiegand_keypad_CONFIGURATION = new GenericConfigurationItem(OID_KEYPAD_CONFIGURATION, "050F6405040D000000000202");
            _wiegand_pin_CONFIGURATION = new GenericConfigurationItem(OID_PIN_CONFIGURATION, PIN_CONFIGURATION_VALUE);
            _wiegand_Visual_Template_Start_Report = new VisualStartReportConfiguration();
            _wiegand_Visual_Template_End_Report = new VisualEndReportConfiguration();
            _wiegand_Visual_Template_Media_Accepted = new VisualMediaAcceptedConfiguration();
            _wiegand_Visual_Template_Media_Refused = new VisualMediaRefusedConfiguration();
            _wiegand_Visual_Template_Seos_Media_Accepted = new SeosVisualMediaAcceptedConfiguration();
            // Same OID as _osdp_Visual_Template_Attack_Detected but with an inline value. The
            // IsEnabled branch decides which of the two is written.
            _wiegand_Visual_Template_Attack_Detected = new GenericConfigurationItem(
                "0301070128",
                "860104850200C8860100850200C8860106850200C8860100850200C8860109"
                );

            // Reuses the slave-mode LED colour OID with an inline value instead of
            // SLAVE_MODE_RF_ACTIVITY_LED_COLOR_VALUE.
            _wiegand_Slave_Mode_Rf_Activity_LED_Color = new GenericConfigurationItem(OID_SLAVE_MODE_RF_ACTIVITY_LED_COLOR, "03");
            _wiegand_seos_CARDEDGE_START_REPORT_AUDIO_VISUAL_TEMPLATE = new GenericConfigurationItem(OID_SEOS_CARDEDGE_START_REPORT_AUDIO_VISUAL_TEMPLATE, SEOS_CARDEDGE_START_REPORT_AUDIO_VISUAL_TEMPLATE_VALUE);
            // Only the SEOS end-report item gets its own inline value here; the start-report item
            // above uses the same constant as the OSDP branch.
            _wiegand_seos_CARDEDGE_END_REPORT_AUDIO_VISUAL_TEMPLATE = new GenericConfigurationItem(OID_SEOS_CARDEDGE_END_REPORT_AUDIO_VISUAL_TEMPLATE,
                "870101850200968701008502004B8601028502004B8701018502009687010085020096860109");

            _osdp_Default_LED_Color = new GenericConfigurationItem("030107010A", "0508");

            // OSDP-branch visual items reuse the template classes' OIDs but each gets a fixed
            // value. For example, 0301070135 is VisualEndReportConfiguration's OID and 030107010B
            // is VisualMediaAcceptedConfiguration's.
            _osdp_Visual_Template_Start_Report = new GenericConfigurationItem(
                "0301070134", "00");

            _osdp_Visual_Template_End_Report = new GenericConfigurationItem("0301070135", "00");

            _osdp_Visual_Template_Media_Accepted = new GenericConfigurationItem("030107010B", "00");

            _osdp_Visual_Template_Media_Refused = new GenericConfigurationItem("0301070126", "00");

           
            _osdp_Visual_Template_Seos_Media_Accepted = new GenericConfigurationItem("030107020201", "00");

            _osdp_Visual_Template_Attack_Detected = new GenericConfigurationItem("0301070128", "00");

            _osdp_Slave_Mode_Rf_Activity_LED_Color = new GenericConfigurationItem(OID_SLAVE_MODE_RF_ACTIVITY_LED_COLOR, SLAVE_MODE_RF_ACTIVITY_LED_COLOR_VALUE);
            
          
        }

        #endregion 


        /// <summary>
        /// Starts from DEFAULT_VALUE parsed into Properties.
        /// </summary>
        public OSDPConfiguration()
        {
            this.Props = new Properties(DEFAULT_VALUE);
        }

        /// <summary>
        /// value is parsed as hex by Properties and must hold at least eight bytes, or indexing
        /// throws.
        /// </summary>
        public OSDPConfiguration(string value)
        {
            this.Props = new Properties(value);
        }

        /// <summary>
        /// This is the inverse of ToConfigurationTemplateItemInfo. Properties has no parameterless
        /// constructor, so an instance is first built from DEFAULT_VALUE. Only the [JsonProperty]
        /// members named in the JSON then overwrite it, and any member missing from the JSON keeps
        /// its parsed default.
        /// </summary>
        public OSDPConfiguration(ConfigurationItemInfo itemInfo)
        {
            // Takes the saved template's JSON, applied over the defaults.
            this.Props = new Properties(DEFAULT_VALUE);
            JsonConvert.PopulateObject(itemInfo.Properties.ToString(), this.Props);
        }

        /// <summary>
        /// Replaced by the constructors and by the overload that takes current OID values, but only
        /// before that overload builds cfgItem.
        /// </summary>
        public Properties Props { get; private set; }

        /// <summary>
        /// Always false here, whereas the visual template classes return true.
        /// </summary>
        public bool SkipReading
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Each read returns a new list, so a caller can change it without affecting later reads.
        /// </summary>
        public List<string> RequiredAssemblies
        {
            get
            {
                return new List<string>() {
                    "quarofen.osdpnodeimplementation"
                };
            }
        }
        /// <summary>
        /// Holds the settings item built from Props.Encode() on the first build call; both
        /// overloads reuse it afterwards.
        /// </summary>
        private IReaderConfigurationItem cfgItem = null;

        /// <summary>
        /// Builds the write list with the settings item first. Keypad and PIN items are added only
        /// when the hardware reports keypad support, and the IsEnabled branch adds either the OSDP
        /// set or the Wiegand set. Example: with IsEnabled true and keypad support, the list is the
        /// settings item, the allowed list, keypad and PIN, then fourteen fixed items, 18 in all
        /// (16 without a keypad).
        /// </summary>
        public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo)
        {
            List<IReaderConfigurationItem> cfgItemList = new List<IReaderConfigurationItem>();

            // A null cfgItem means no build has run on this instance yet.
            if ( cfgItem == null )
            {
                cfgItem = new GenericConfigurationItem(DEFAULT_OID_VALUE, this.Props.Encode());
            }

            cfgItemList.Add(cfgItem);

            // IsEnabled comes from byte 5 of the stored hex.
            if ( this.Props.IsEnabled )
            {
                cfgItemList.Add(_oemAdminWhiteList);

                // readerInfo and its HardwareInfo are dereferenced here, so a null in either
                // throws. Only the exact HasSupport state adds the keypad items.
                if (readerInfo.HardwareInfo.Keypad == FeatureState.HasSupport)
                {
                    cfgItemList.Add(_keypad_CONFIGURATION);
                    cfgItemList.Add(_pin_CONFIGURATION);

                }

                cfgItemList.Add(_optical_TAMPER_CHECK_CONFIGURATION);
                cfgItemList.Add(_startup_DATA_TRANSFER);
                cfgItemList.Add(_autonomous_MODE_POLLING_CONFIGURATION);
                cfgItemList.Add(_seos_CARDEDGE_START_REPORT_AUDIO_VISUAL_TEMPLATE);
                cfgItemList.Add(_seos_CARDEDGE_END_REPORT_AUDIO_VISUAL_TEMPLATE);
                cfgItemList.Add(_osdp_REVERSE_CRC_OID);
                //osdp template cfg
                cfgItemList.Add(_osdp_Default_LED_Color);
                cfgItemList.Add(_osdp_Visual_Template_Start_Report);
                cfgItemList.Add(_osdp_Visual_Template_End_Report);
                cfgItemList.Add(_osdp_Visual_Template_Media_Accepted);
                cfgItemList.Add(_osdp_Visual_Template_Media_Refused);
                cfgItemList.Add(_osdp_Visual_Template_Attack_Detected);
                cfgItemList.Add(_osdp_Visual_Template_Seos_Media_Accepted);
                cfgItemList.Add(_osdp_Slave_Mode_Rf_Activity_LED_Color);

            }
            else
            {
                // Wiegand branch: these keypad and PIN items carry their own objects under the
                // same OIDs as the OSDP ones.
                if (readerInfo.HardwareInfo.Keypad == FeatureState.HasSupport)
                {
                    cfgItemList.Add(_wiegand_keypad_CONFIGURATION);
                    cfgItemList.Add(_wiegand_pin_CONFIGURATION);
                }

                // Wigand template cfg
                cfgItemList.AddRange(_wiegand_Visual_Template_Start_Report.BuildReaderConfigurationItemList(readerInfo));
                // Each template build returns that template's single cached item, created from its
                // Props.Raw on the first call. Since the template objects are static, the first
                // call for any reader fixes the value for all readers.
                cfgItemList.AddRange(_wiegand_Visual_Template_End_Report.BuildReaderConfigurationItemList(readerInfo));
                cfgItemList.AddRange(_wiegand_Visual_Template_Media_Accepted.BuildReaderConfigurationItemList(readerInfo));
                cfgItemList.AddRange(_wiegand_Visual_Template_Media_Refused.BuildReaderConfigurationItemList(readerInfo));
                cfgItemList.AddRange(_wiegand_Visual_Template_Seos_Media_Accepted.BuildReaderConfigurationItemList(readerInfo));
                // The remaining Wiegand items are added directly, with the SEOS end-report item
                // placed before the start-report item.
                cfgItemList.Add(_wiegand_Slave_Mode_Rf_Activity_LED_Color);
                cfgItemList.Add(_wiegand_Visual_Template_Attack_Detected);
                cfgItemList.Add(_wiegand_seos_CARDEDGE_END_REPORT_AUDIO_VISUAL_TEMPLATE);
                cfgItemList.Add(_wiegand_seos_CARDEDGE_START_REPORT_AUDIO_VISUAL_TEMPLATE);

            }

            return cfgItemList;
        }

        /// <summary>
        /// Variant that works from values read back from the reader. On the first call, a non-empty
        /// currentOidValues replaces Props with its first entry parsed as hex, so the settings item
        /// echoes the reader's value. The same list and flag are passed to each Wiegand template. A
        /// template adds an item only if it already has one cached or the list is non-empty.
        /// </summary>
        public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo, List<OidValue> currentOidValues, bool overwrite)
        {
            List<IReaderConfigurationItem> cfgItemList = new List<IReaderConfigurationItem>();

            if (cfgItem == null)
            {
                // A null or empty list keeps the constructor's Props. Otherwise the first entry
                // must parse to at least eight bytes.
                if (currentOidValues != null && currentOidValues.Count > 0)
                {
                    // Replacing Props also changes what ToConfigurationTemplateItemInfo reports
                    // afterwards.
                    this.Props = new Properties(currentOidValues[0].Value);
                }
                cfgItem = new GenericConfigurationItem(DEFAULT_OID_VALUE, this.Props.Encode());
            }

            cfgItemList.Add(cfgItem);

            // When this call built cfgItem from currentOidValues, the branch follows the enabled
            // byte that the reader reported.
            if (this.Props.IsEnabled)
            {
                cfgItemList.Add(_oemAdminWhiteList);

                if (readerInfo.HardwareInfo.Keypad == FeatureState.HasSupport)
                {
                    cfgItemList.Add(_keypad_CONFIGURATION);
                    cfgItemList.Add(_pin_CONFIGURATION);
                }

                cfgItemList.Add(_optical_TAMPER_CHECK_CONFIGURATION);
                cfgItemList.Add(_startup_DATA_TRANSFER);
                cfgItemList.Add(_autonomous_MODE_POLLING_CONFIGURATION);
                cfgItemList.Add(_seos_CARDEDGE_START_REPORT_AUDIO_VISUAL_TEMPLATE);
                cfgItemList.Add(_seos_CARDEDGE_END_REPORT_AUDIO_VISUAL_TEMPLATE);
                cfgItemList.Add(_osdp_REVERSE_CRC_OID);
                //osdp template cfg
                cfgItemList.Add(_osdp_Default_LED_Color);
                cfgItemList.Add(_osdp_Visual_Template_Start_Report);
                cfgItemList.Add(_osdp_Visual_Template_End_Report);
                cfgItemList.Add(_osdp_Visual_Template_Media_Accepted);
                cfgItemList.Add(_osdp_Visual_Template_Media_Refused);
                cfgItemList.Add(_osdp_Visual_Template_Attack_Detected);
                cfgItemList.Add(_osdp_Visual_Template_Seos_Media_Accepted);
            }
            else
            {
                if (readerInfo.HardwareInfo.Keypad == FeatureState.HasSupport)
                {
                    cfgItemList.Add(_wiegand_keypad_CONFIGURATION);
                    cfgItemList.Add(_wiegand_pin_CONFIGURATION);
                }
                // Wigand template cfg
                cfgItemList.AddRange(_wiegand_Visual_Template_Start_Report.BuildReaderConfigurationItemList(readerInfo, currentOidValues, overwrite));
                // Unlike the first overload, these calls can return empty lists: a template with
                // no cached item and no current values contributes nothing.
                cfgItemList.AddRange(_wiegand_Visual_Template_End_Report.BuildReaderConfigurationItemList(readerInfo, currentOidValues, overwrite));
                cfgItemList.AddRange(_wiegand_Visual_Template_Media_Accepted.BuildReaderConfigurationItemList(readerInfo, currentOidValues, overwrite));
                cfgItemList.AddRange(_wiegand_Visual_Template_Media_Refused.BuildReaderConfigurationItemList(readerInfo, currentOidValues, overwrite));
                cfgItemList.AddRange(_wiegand_Visual_Template_Seos_Media_Accepted.BuildReaderConfigurationItemList(readerInfo, currentOidValues, overwrite));
                cfgItemList.Add(_wiegand_Slave_Mode_Rf_Activity_LED_Color);
                cfgItemList.Add(_wiegand_Visual_Template_Attack_Detected);
                cfgItemList.Add(_wiegand_seos_CARDEDGE_END_REPORT_AUDIO_VISUAL_TEMPLATE);
                cfgItemList.Add(_wiegand_seos_CARDEDGE_START_REPORT_AUDIO_VISUAL_TEMPLATE);
            }


            return cfgItemList;
        }

        /// <summary>
        /// Not supported; every call throws NotSupportedException.
        /// </summary>
        public List<IReaderConfigurationItem> OverwriteBuildReaderConfigurationItemList(ReaderInfo readerInfo)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns a new one-element list holding DEFAULT_OID_VALUE.
        /// </summary>
        public List<string> OIDsToRead(ReaderInfo readerInfo)
        {
            List<string> oids = new List<string>();
            oids.Add(DEFAULT_OID_VALUE);

            return oids;
        }

        /// <summary>
        /// Serializes Props to a JObject. Opt-in serialization writes only the eight [JsonProperty]
        /// members, and the ConfigurationItemInfo constructor reads those back.
        /// </summary>
        public ConfigurationItemInfo ToConfigurationTemplateItemInfo()
        {
            return new ConfigurationItemInfo
            {
                Id = this.Id,
                Description = ResX.AppResources.OSDPConfiguration,
                Properties = JObject.FromObject(this.Props)
            };
        }

        /// <summary>
        /// A fixed identifier placed in the template info; it is the same for every instance.
        /// </summary>
        public string Id { get { return "8f3262db-0336-4dbc-8243-2a8a61b44b2f"; } }

        /// <summary>
        /// Opt-in serialization means a new member needs [JsonProperty] to be carried in the JSON,
        /// and its own byte in both the constructor and Encode to be carried in the hex.
        /// </summary>
        [JsonObject(MemberSerialization.OptIn)]
        public class Properties
        {

            [JsonProperty]
            public bool IsEnabled { get; set; }

            [JsonProperty]
            public bool IsSecureModeOnly { get; set; }

            [JsonProperty]
            public bool IsInstallMode { get; set; }

            [JsonProperty]
            public byte AccessDataTimeout { get; set; }

            [JsonProperty]
            public byte KeypadDataTimeout { get; set; }
            [JsonProperty]
            public byte ProcessingTimeout { get; set; }

            [JsonProperty]
            public byte Address { get; set; }

            [JsonProperty]
            public OSDPSpecVersion Version { get; set; }

            /// <summary>
            /// Reads fixed offsets 0 to 7 of the parsed bytes. Fewer than eight bytes throws on
            /// indexing, and extra bytes are ignored.
            /// </summary>
            public Properties(String value)
            {
                byte[] bvalue = value.HexToBytes();
                Address = bvalue[0];
                // Flags count as true only for exactly 1. For example, a byte of 02 reads as
                // false, and Encode then writes 00.
                IsInstallMode = bvalue[1] == 1;
                AccessDataTimeout = bvalue[2];
                KeypadDataTimeout = bvalue[3];
                IsSecureModeOnly = bvalue[4] == 1;
                IsEnabled = bvalue[5] == 1;
                // Any byte value casts to the enum without error, including values that have no
                // named member.
                Version = (OSDPSpecVersion)bvalue[6];
                ProcessingTimeout = bvalue[7];
            }

            /// <summary>
            /// Rebuilds the hex in field order: seven two-digit fields, then the constant
            /// processing time. Example: Address 10, install mode off, both timeouts 2, secure mode
            /// off, enabled on and version 0 give 0A000202000100 followed by 000000B4.
            /// </summary>
            public String Encode()
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(Address.ToString("X2"));
                sb.Append(IsInstallMode ? "01" : "00");
                sb.Append(AccessDataTimeout.ToString("X2"));
                sb.Append(KeypadDataTimeout.ToString("X2"));
                sb.Append(IsSecureModeOnly ? "01" : "00");
                sb.Append(IsEnabled ? "01" : "00");
                sb.Append(((byte)Version).ToString("X2"));
                // X8 pads to eight digits, so this field takes four bytes while every other field
                // takes one.
                sb.Append(DEFAULT_PANEL_RESPONSE_TIME_AKA_PROCESSING_TIME.ToString("X8"));
                return sb.ToString();
            }
        }


    }
}
