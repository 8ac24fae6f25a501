/*
 * Builds the keypad PIN configuration for a reader from three parts: a 12-byte record written as
 * 24 hex characters to the keypad OID, an optional PIN format item chosen from the keypad format,
 * and the items of an owned EnhancedKeyPadConfiguration. Properties parses that record into typed
 * fields, and Encode writes them back in the same byte order. The keypad OID item is created once,
 * either from the template Props or from a value read off the reader, and later build calls reuse
 * it. When the configuration is saved as a template, the enhanced configuration's encoded settings
 * are copied into Props.RawKeypadBacklightColor, so the JSON constructor can restore both parts.
 */
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.ResX;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Text;

namespace QuaroFen.ArtemisManager.Configuration

{

    public class KeyPadConfiguration : IReaderConfiguration
    {
        /// <summary>
        /// Cached keypad OID item. Once it is set, later build calls return it unchanged and ignore
        /// any later changes to Props.
        /// </summary>
        private IReaderConfigurationItem cfgItem;
        private const string DEFAULT_OID_VALUE = "030107012F";
        private const string DEFAULT_VALUE = "050F6405040D000000000202";
        /// <summary>
        /// Holds the last PIN format item built. Every build call replaces it, and nothing reads it
        /// back.
        /// </summary>
        private IReaderConfigurationItem pin_CONFIGURATION;
        /// <summary>
        /// Values for OID 0301070159. BCD and Dorado formats use this one, and Galaxy uses the next
        /// one.
        /// </summary>
        public const string WIEGAND_PIN_CONFIGURATION_VALUE = "0004";
        public const string BIT_26_PIN_CONFIGURATION_VALUE  = "0104";
        /// <summary>
        /// Every constructor creates this, so it is never null. Its OIDs and items are merged into
        /// this configuration's lists.
        /// </summary>
        private readonly EnhancedKeyPadConfiguration _enhancedkeyPadConfiguration;


        public string Id => "8730b6c2-43d4-4233-b88c-fbae99fbfc61";

        public List<string> RequiredAssemblies => null;

        public bool SkipReading => true;

        public EnhancedKeyPadConfiguration PadConfiguration => _enhancedkeyPadConfiguration;

        /// <summary>
        /// OID properties.
        /// </summary>
        public Properties Props { get; private set; }

        public KeyPadConfiguration()
        {
            _enhancedkeyPadConfiguration = new EnhancedKeyPadConfiguration();
            Props = new Properties(DEFAULT_VALUE);

        }

        /// <summary>
        /// _enhancedkeyPadConfiguration uses its default settings with this constructor.
        /// </summary>
        public KeyPadConfiguration(string value)
        {
            _enhancedkeyPadConfiguration = new EnhancedKeyPadConfiguration();
            Props = new Properties(value);
        }

        public KeyPadConfiguration(ConfigurationItemInfo itemInfo)
        {
            Props = itemInfo.Properties.ToObject<Properties>();
            // An empty or missing RawKeypadBacklightColor gives the enhanced part its default
            // settings. Otherwise the enhanced part is rebuilt from that encoded string.
            if (string.IsNullOrEmpty(Props.RawKeypadBacklightColor))
                _enhancedkeyPadConfiguration = new EnhancedKeyPadConfiguration();
            else
                _enhancedkeyPadConfiguration = new EnhancedKeyPadConfiguration(Props.RawKeypadBacklightColor);
        }

        /// <summary>
        /// Items come out in this order: the keypad record, then the PIN format item when the
        /// format needs one, then the enhanced configuration's items.
        /// </summary>
        public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo)
        {
            List<IReaderConfigurationItem> ret = new List<IReaderConfigurationItem>();
            //Create a new item if none was loaded from the file
            if (cfgItem == null)
                cfgItem = new GenericConfigurationItem(DEFAULT_OID_VALUE, Props.Encode());
            ret.Add(cfgItem);

            // ASCII and Unknown formats get no PIN format item. Example: a byte 0x03 at index 7
            // parses to Galaxy, which adds the 0104 value.
            if (Props.Format == KeypadFormat.BCD || Props.Format == KeypadFormat.Dorado)
            {
                pin_CONFIGURATION = new GenericConfigurationItem("0301070159", WIEGAND_PIN_CONFIGURATION_VALUE);
                ret.Add(pin_CONFIGURATION);
            }
            else if (Props.Format == KeypadFormat.Galaxy)
            {
                pin_CONFIGURATION = new GenericConfigurationItem("0301070159", BIT_26_PIN_CONFIGURATION_VALUE);
                ret.Add(pin_CONFIGURATION);
            }

            List<IReaderConfigurationItem> lst = _enhancedkeyPadConfiguration.BuildReaderConfigurationItemList(readerInfo);

            ret.AddRange(lst);
            return ret;
        }

        public List<IReaderConfigurationItem> OverwriteBuildReaderConfigurationItemList(ReaderInfo readerInfo)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// In this overload the enhanced items come before the PIN format item, which is the
        /// reverse of the other overload. The overwrite flag is only passed on to the enhanced
        /// configuration.
        /// </summary>
        public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo, List<OidValue> currentOidValues, bool overwrite)
        {
            //Create an item from the currently present value in the reader
            //if the item was not loaded from the file
            if (cfgItem == null && currentOidValues != null && currentOidValues.Count > 0)
            {
                // The first read value replaces Props entirely, whatever its OID. Template
                // settings for this record are dropped in that case.
                Props = new Properties(currentOidValues[0].Value);
                cfgItem = new GenericConfigurationItem(DEFAULT_OID_VALUE, Props.Encode());
            }
            // Reached when the item already exists or nothing was read. In the second case the
            // current Props are encoded.
            if (cfgItem == null)
                cfgItem = new GenericConfigurationItem(DEFAULT_OID_VALUE, Props.Encode());

            List<IReaderConfigurationItem> ret = new List<IReaderConfigurationItem>();
            ret.Add(cfgItem);

            // Only values for OID 0301070175 reach the enhanced configuration. When no values were
            // read, it gets an empty list instead of null.
            ret.AddRange(_enhancedkeyPadConfiguration.BuildReaderConfigurationItemList(readerInfo, currentOidValues?.FindAll(o => o.OID == "0301070175") ?? new List<OidValue>(), overwrite));

            if (Props.Format == KeypadFormat.BCD || Props.Format == KeypadFormat.Dorado)
            {
                pin_CONFIGURATION = new GenericConfigurationItem("0301070159", WIEGAND_PIN_CONFIGURATION_VALUE);
                ret.Add(pin_CONFIGURATION);
            }
            else if (Props.Format == KeypadFormat.Galaxy)
            {
                pin_CONFIGURATION = new GenericConfigurationItem("0301070159", BIT_26_PIN_CONFIGURATION_VALUE);
                ret.Add(pin_CONFIGURATION);
            }


            return ret;
        }
        /// <summary>
        /// Returns the list of OIDs needed to be checked for this configuration.
        /// As it is read and write configuration, these OIDs will be used for checking
        /// the old/current configuration settings before writing the new configuration.
        /// </summary>
        public List<string> OIDsToRead(ReaderInfo readerInfo)
        {
            // This configuration's own OID comes first, followed by the enhanced configuration's
            // OIDs.
            List<string> ret = new List<string> { DEFAULT_OID_VALUE };
            ret.AddRange(_enhancedkeyPadConfiguration.OIDsToRead(readerInfo));
            return ret;
        }

        /* 
         * Conversion methods
         * 
         * */

        /// <summary>
        /// Serializes itself to a <see cref="ConfigurationItemInfo"/>.
        /// </summary>
        public ConfigurationItemInfo ToConfigurationTemplateItemInfo()
        {
            ConfigurationItemInfo ret = new ConfigurationItemInfo
            {
                Id = Id,
                Description = AppResources.KeyPadConfiguration,
                
            };

            // This must run before serializing, so that the JSON carries the enhanced settings
            // back to the itemInfo constructor.
            Props.RawKeypadBacklightColor = _enhancedkeyPadConfiguration.Props.Encode();
            ret.Properties = JObject.FromObject(Props);
            return ret;
        }

        [JsonObject(MemberSerialization.OptIn)]
        public class Properties
        {
            string value;

            
            [JsonProperty]
            public bool RAW { get; set; }


            [JsonProperty]
            public bool IsEnabled { get; set; }


            #region PIN_CONFIGURATION
            /// <summary>
            /// Holds only the enhanced configuration's encoded value for template round trips. It
            /// is not part of the record that Encode builds.
            /// </summary>
            [JsonProperty]
            public string RawKeypadBacklightColor { get; set; }

            [JsonProperty]
            public byte PinEntryTimeout { get; private set; }

            [JsonProperty]
            public byte PinRetentionTimeout { get; private set; }

            [JsonProperty]
            public byte PinAckBeepDuration { get; set; }
            /// <summary>
            /// This field has no JsonProperty, and neither do the four flag fields below. So after
            /// loading from a template they stay false, while PinBehaviorFlags still holds the
            /// bits.
            /// </summary>
            public bool Keybeep;

            [JsonProperty]
            public byte OcPulseWidth { get; private set; }

            [JsonProperty]
            public OperatingModes OperatingMode { get; private set; }

            [JsonProperty]
            public byte PinMaxDigits { get; set; }

            [JsonProperty]
            public BacklightModes KeypadBacklight { get; private set; }

            [JsonProperty]
            public KeypadFormat Format { get; set; }

            [JsonProperty]
            public byte FacilityCode { get; set; }

            [JsonProperty]
            public PinFailures MaxPinFailures { get; private set; }

            [JsonProperty]
            public OcOutputEvents OcOutputEvent { get; private set; }

            [JsonProperty]
            public BehaviorFlags PinBehaviorFlags { get; set; }
            public bool AddParity;
            public bool ClearAndEnterAreFunctions;
            public bool ClearAndEnterEncodedAs0xEAnd0xFIfCheckedElse0xAAnd0xB;
            public bool AppendEnterCode;

            #endregion

            /// <summary>
            /// Used by JSON deserialization; every field keeps its default value.
            /// </summary>
            public Properties()
            {
            }

            /// <summary>
            /// Parses the record byte by byte, index 0 to 11. It needs at least 12 bytes and
            /// ignores any bytes after that. A null value leaves every field at its default.
            /// </summary>
            public Properties(string value)
            {
                if (value != null)
                {

                    var arr = value.HexToBytes();
                    PinEntryTimeout = arr[0];
                    PinRetentionTimeout = arr[1];
                    PinAckBeepDuration = arr[2];
                    OcPulseWidth = arr[3];
                    // Only 0x04 is recognised here; any other byte becomes Unknown.
                    if (arr[4] == 0x04)
                    {
                        OperatingMode = OperatingModes.UsePinConfiguration;
                    }
                    else
                    {
                        OperatingMode = OperatingModes.Unknown;
                    }
                    
                    PinMaxDigits = arr[5]; 

                    // Example: 0x02 gives OnByKeypress. Any byte above 0x04 becomes Unknown.
                    switch (arr[6])
                    {
                        case 0x00:
                             KeypadBacklight = BacklightModes.AlwaysOn;
                            break;
                        case 0x01:
                            KeypadBacklight = BacklightModes.OnByReadingCard;
                            break;
                        case 0x02:
                            KeypadBacklight = BacklightModes.OnByKeypress;
                            break;
                        case 0x03:
                            KeypadBacklight = BacklightModes.BlinkOnKeypress;
                            break;
                        case 0x04:
                            KeypadBacklight = BacklightModes.AlwaysOff;
                            break;
                        default:
                            KeypadBacklight = BacklightModes.Unknown;
                            break;
                    }

                    
                    // There is no case for 0x02, so it falls to Unknown, as does any byte above
                    // 0x04.
                    switch (arr[7])
                    {
                        case 0x00:
                             Format = KeypadFormat.BCD;
                            break;
                        case 0x01:
                            Format = KeypadFormat.Dorado;
                            break;
                        case 0x03:
                            Format = KeypadFormat.Galaxy;
                            break;
                        case 0x04:
                            Format = KeypadFormat.ASCII;
                            break;

                        default:
                            Format = KeypadFormat.Unknown;
                            break;
                    }

                    FacilityCode = arr[8];
                    // Only 0x00 maps to a named value; every other byte becomes Unknown.
                    if (arr[9] == 0x00)
                    {
                        MaxPinFailures = PinFailures.UsePinConfiguration;

                    }
                    else
                    {
                        MaxPinFailures = PinFailures.Unknown;
                    }


                    // Example: 0x01 gives OcPulseOnPinVerify. Bytes above 0x02 become Unknown.
                    switch (arr[10])
                    {
                        case 0x00:
                            OcOutputEvent = OcOutputEvents.NoOcControlControl;
                            break;
                        case 0x01:
                            OcOutputEvent = OcOutputEvents.OcPulseOnPinVerify;
                            break;
                        case 0x02:
                            OcOutputEvent = OcOutputEvents.OcPulseOnPinLimit;
                            break;

                        default:
                            OcOutputEvent = OcOutputEvents.Unknown;
                            break;
                    }

                    // PinBehaviorFlags collects every flag bit set. Example: 0x22 gives Keybeep and
                    // AppendEnterCode.
                    if ((arr[11] & 0x02) == 0x02)
                    {
                        Keybeep = true;
                        PinBehaviorFlags |= BehaviorFlags.Keybeep;
                    }
                    if ((arr[11] & 0x04) == 0x04)
                    {
                        AddParity = true;
                        PinBehaviorFlags |= BehaviorFlags.AddParity;

                    }


                    if ((arr[11] & 0x08) == 0x08)
                    {
                        ClearAndEnterAreFunctions = true;
                        PinBehaviorFlags |= BehaviorFlags.ClearAndEnterAreFunctions;
                    }

                    if ((arr[11] & 0x10) == 0x10)
                    {
                        ClearAndEnterEncodedAs0xEAnd0xFIfCheckedElse0xAAnd0xB = true;
                        PinBehaviorFlags |= BehaviorFlags.ClearAndEnterEncodedAs0xEAnd0xFIfCheckedElse0xAAnd0xB;
                    }


                    if ((arr[11] & 0x20) == 0x20)
                    {
                        AppendEnterCode = true;
                        PinBehaviorFlags |= BehaviorFlags.AppendEnterCode;
                    }

                    // 0x0E = 0000 1110
                    if ((arr[11] & 0x0E) == 0x0E)
                    {
                        // This combined flag is added on top of the single-bit flags when bits
                        // 0x02, 0x04 and 0x08 are all set, for example in the byte 0x0E or 0x2E.
                        PinBehaviorFlags |= BehaviorFlags.AddParityClearAndEnterAreFunctionsClearAndEnterCodeFalse;
                    }


                }

            }

            /// <summary>
            /// Compose the OID value
            /// </summary>
            public string Encode()
            {
                // Writes the twelve fields in the same order the constructor parses them, as two
                // uppercase hex digits each, so the result is always 24 characters. Enum fields
                // are cast to a byte before formatting.
                var oidValue = new StringBuilder();

                #region PIN_CONFIGURATION
                oidValue.Append(PinEntryTimeout.ToString("X2"));
                oidValue.Append(PinRetentionTimeout.ToString("X2"));
                oidValue.Append(PinAckBeepDuration.ToString("X2"));
                oidValue.Append(OcPulseWidth.ToString("X2"));
                oidValue.Append(((byte)OperatingMode).ToString("X2"));
                oidValue.Append(PinMaxDigits.ToString("X2"));
                oidValue.Append(((byte)KeypadBacklight).ToString("X2"));
                oidValue.Append(((byte)Format).ToString("X2"));
                oidValue.Append(FacilityCode.ToString("X2"));
                oidValue.Append(((byte)MaxPinFailures).ToString("X2"));
                oidValue.Append(((byte)OcOutputEvent).ToString("X2"));
                oidValue.Append(((byte)PinBehaviorFlags).ToString("X2"));

                #endregion

                return oidValue.ToString();
            }
        }
    }
}
