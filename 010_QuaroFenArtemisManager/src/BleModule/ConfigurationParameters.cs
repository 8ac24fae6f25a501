/*
 * Holds the editable BLE configuration of one reader as hex-digit strings and seeds it with
 * defaults. The constructor takes board info from the live reader, or from the user-supplied
 * reader info when building an offline template. It then picks the tap range and transmit power by
 * board revision. The flag properties all read and rewrite the single OperationMode string: each
 * parses it as a byte, sets or clears one bit from ParametersDefinition, and stores it back as two
 * uppercase hex digits.
 */
using System;
using System.Collections.Generic;
using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.ArtemisManager.Models;

namespace QuaroFen.ArtemisManager.BleModule
{
    public class ConfigurationParameters
    {
       
        /// <summary>
        /// Maps a display choice to the six-hex-digit value that UUIDbase holds. The constructor's
        /// default "000002" is the second entry.
        /// </summary>
        public static readonly Dictionary<string, string> UUIDBASE_MAPPING = new Dictionary<string, string>()
        {
            { "Assa Abloy", "000001" },
            { "ELBETO", "000002" },
            { "Custom", "000000" }
        };
        /// <summary>
        /// The constructor does not set the OidReaderValue properties, so they start null.
        /// </summary>
        public string UUIDbaseOidReaderValue { get; set; }
        public string AdvertizingDataOidReaderValue { get; set; }
        public string ScanResponseDataOidReaderValue { get; set; }
        public string CentralParameterDataOidReaderValue { get; set; }
        public string TxPowerOidReaderValue { get; set; }
        public string PropertyVersionListOidReaderValue { get; set; }

        public string UUIDbase { get; set; }
        public string OperationMode { get; set; }
        public string TapRange { get; set; }
        public string TwistAndGoRange { get; set; }
        public string SeamlessAccessRange { get; set; }
        public string TxPower { get; set; }
        public string AppSpecificRange { get; set; }

        public string iOSForegroundEnhancedTapRange { get; set; }
        public string AndroidEnhancedTapRange { get; set; }

        public string EnhancedFlags { get; set; }
        public string iOSBackgroundEnhancedTapRange { get; set; }

        public ConfigurationParameters(DeviceContext deviceContext)
        {

            // boardInfo stays null when no context is given, which leads to the generic defaults
            // below.
            CoreBoardInfo boardInfo = null;
            if(deviceContext != null)
            {
                if (!deviceContext.IsOfflineCreateTemplate)
                {
                    boardInfo = deviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo;
                }
                else
                {
                    //We are configuring for offline mode, we need the device context custom user reader info.
                    boardInfo = deviceContext.CustomUserReaderInfo.CoreBoardInfo;
                }
            }

            if (boardInfo != null)
            {
                // Per the tables in ParametersDefinition, SIGNO boards get a tap range of 0xD3
                // (-45) and a transmit power of 0x00 (0). IGE and every other revision share 0xD8
                // (-40) and 0xFC (-4).
                if (boardInfo.BoardRev.Value == CoreBoardRev.EnumType.SIGNO)
                {
                    TapRange = "D3";
                    TxPower = "00";
                }
                else if (boardInfo.BoardRev.Value == CoreBoardRev.EnumType.IGE)
                {
                    TapRange = "D8";
                    TxPower = "FC";
                }
                else
                {
                    TapRange = "D8";
                    TxPower = "FC";
                }
            }
            else
            {
                TapRange = "D8";
                TxPower = "FC";
            }

            // "01" sets only TAP_BIT_FIELD, so a new instance has tap enabled and twist-and-go,
            // seamless, app-specific, enhanced tap and HCE off. 0xB6 is -74 in the twist-and-go,
            // seamless and app-specific tables.
            OperationMode = "01";
            TwistAndGoRange = "B6";
            SeamlessAccessRange = "B6";
            UUIDbase = "000002";

            AppSpecificRange = "B6";

            // These values are entries of the enhanced tap tables: 0xE2 is at index 6 and 0xD3 at
            // index 9.
            iOSForegroundEnhancedTapRange = "E2";
            iOSBackgroundEnhancedTapRange = "E2";
            AndroidEnhancedTapRange = "D3";

            
        }

        /// <summary>
        /// OperationMode must hold a hex string that fits in a byte, from "00" to "FF". Anything
        /// else makes Convert.ToByte throw in both the getter and the setter.
        /// </summary>
        public bool IsTapInEnabled
        {
            get
            {
                return (Convert.ToByte(OperationMode, 16) & ParametersDefinition.TAP_BIT_FIELD) == ParametersDefinition.TAP_BIT_FIELD;
            }
            set
            {
                byte operationModeByte = Convert.ToByte(OperationMode, 16);
                if (value)
                {
                    operationModeByte |= ParametersDefinition.TAP_BIT_FIELD;
                }
                else
                {
                    // ~ on a byte yields an int, so ~0x01 is -2. unchecked lets that constant be
                    // cast to the byte 0xFE, which compile-time range checking would otherwise
                    // reject. The AND then clears just that bit.
                    operationModeByte &= unchecked((byte)~ParametersDefinition.TAP_BIT_FIELD);
                }
                // The byte is written back in uppercase two-digit form. Starting from "01",
                // enabling twist-and-go gives 0x03 and "03", and then disabling tap gives 0x02 and
                // "02".
                OperationMode = operationModeByte.ToString("X2");
            }
        }

        public bool IsTwistAndGoEnabled
        {
            get
            {
                return (Convert.ToByte(OperationMode, 16) & ParametersDefinition.TWIST_AND_GO_BIT_FIELD) == ParametersDefinition.TWIST_AND_GO_BIT_FIELD;
            }
            set
            {
                byte operationModeByte = Convert.ToByte(OperationMode, 16);
                if (value)
                {
                    operationModeByte |= ParametersDefinition.TWIST_AND_GO_BIT_FIELD;
                }
                else
                {
                    operationModeByte &= unchecked((byte)~ParametersDefinition.TWIST_AND_GO_BIT_FIELD);
                }
                OperationMode = operationModeByte.ToString("X2");
            }
        }

        /// <summary>
        /// APP_SPECIFIC_FIELD is 0x08, the bit between seamless access (0x04) and enhanced tap
        /// (0x40).
        /// </summary>
        public bool IsAppSpecificEnabled
        {
            get
            {
                return (Convert.ToByte(OperationMode, 16) & ParametersDefinition.APP_SPECIFIC_FIELD) == ParametersDefinition.APP_SPECIFIC_FIELD;
            }
            set
            {
                byte operationModeByte = Convert.ToByte(OperationMode, 16);
                if (value)
                {
                    operationModeByte |= ParametersDefinition.APP_SPECIFIC_FIELD;
                }
                else
                {
                    operationModeByte &= unchecked((byte)~ParametersDefinition.APP_SPECIFIC_FIELD);
                }
                OperationMode = operationModeByte.ToString("X2");
            }
        }

        public bool IsSeamlessAccessEnabled
        {
            get
            {
                return (Convert.ToByte(OperationMode, 16) & ParametersDefinition.SEAMLESS_ACCESS_BIT_FIELD) == ParametersDefinition.SEAMLESS_ACCESS_BIT_FIELD;
            }
            set
            {
                byte operationModeByte = Convert.ToByte(OperationMode, 16);
                if (value)
                {
                    operationModeByte |= ParametersDefinition.SEAMLESS_ACCESS_BIT_FIELD;
                }
                else
                {
                    operationModeByte &= unchecked((byte)~ParametersDefinition.SEAMLESS_ACCESS_BIT_FIELD);
                }
                OperationMode = operationModeByte.ToString("X2");
            }
        }

        /// <summary>
        /// This is bit 0x40. Clearing it leaves the HCE bit 0x80 untouched.
        /// </summary>
        public bool IsEnhancedTapInEnabled
        {
            get
            {
                return (Convert.ToByte(OperationMode, 16) & ParametersDefinition.ENHANCED_TAP_BIT_FIELD) == ParametersDefinition.ENHANCED_TAP_BIT_FIELD;
            }
            set
            {
                byte operationModeByte = Convert.ToByte(OperationMode, 16);
                if (value)
                {
                    operationModeByte |= ParametersDefinition.ENHANCED_TAP_BIT_FIELD;
                }
                else
                {
                    operationModeByte &= unchecked((byte)~ParametersDefinition.ENHANCED_TAP_BIT_FIELD);
                }
                OperationMode = operationModeByte.ToString("X2");
            }
        }

        /// <summary>
        /// This property is read-only. The HCE bit 0x80 is only reported, and it changes only when
        /// OperationMode itself is assigned.
        /// </summary>
        public bool IsHCEOn
        {
            get
            {
                return (Convert.ToByte(OperationMode, 16) & ParametersDefinition.HCE_BIT_FIELD) == ParametersDefinition.HCE_BIT_FIELD;
            }
        }
    }
}
