/*
 * Converts BLE operational settings between three forms: a JSON template item, a shared
 * ConfigurationParameters object, and hex OID values read from and written to a reader.
 * BuildReaderConfigurationItemList creates one nested item per recognised OID. Each item's
 * constructor first stores the raw reader value in the shared parameters, then either keeps that
 * value (overwrite) or rebuilds it from the parameters through its Build. Assigning Value runs the
 * item's Parse, which writes decoded fields back into the same parameters, so items created later
 * see values changed by earlier ones. The properties-version item compares the other items against
 * their raw values, so it must be created after them.
 */
using System;
using System.Collections.Generic;
using QuaroFen.ArtemisManager.BleModule;
using QuaroFen.ArtemisManager.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.BLE.Abstractions;

namespace QuaroFen.ArtemisManager.Configuration
{
    public class BLEOperationalSettingsConfiguration : IReaderConfiguration
    {
		/// <summary>
		/// Shared state for every nested item, reached through the ConfigurationParameters
		/// property: raw OID values read from the reader plus the editable settings that Build and
		/// Parse exchange.
		/// </summary>
		private ConfigurationParameters cfgParameters;
        /// <summary>
        /// Set only by the DeviceContext constructor. In the other constructors it stays null, so
        /// the central-parameter Parse skips copying its value into ReaderInfo.
        /// </summary>
        private DeviceContext _deviceContext;

        /// <summary>
        /// Used when reading from a device. The context is kept so the central-parameter item can
        /// store its raw value on ReaderInfo.
        /// </summary>
        public BLEOperationalSettingsConfiguration(DeviceContext deviceContext)
        {
			_deviceContext = deviceContext;
			cfgParameters = new ConfigurationParameters(deviceContext);
        }

        /// <summary>
        /// Wraps existing parameters. _deviceContext stays null here.
        /// </summary>
        public BLEOperationalSettingsConfiguration(ConfigurationParameters parameters)
        {
            cfgParameters = parameters;
        }

        public ConfigurationParameters ConfigurationParameters
        {
            get { return cfgParameters; }
        }

        /// <summary>
        /// Builds parameters from a saved template item. _deviceContext is still null when it is
        /// passed on the next line, so these parameters carry no context.
        /// </summary>
        public BLEOperationalSettingsConfiguration(ConfigurationItemInfo itemInfo)
        {
	        // Maps the template's JObject onto the private Properties shape through Newtonsoft's
	        // ToObject.
	        var props = itemInfo.Properties.ToObject<Properties>();
			cfgParameters = new ConfigurationParameters(_deviceContext);
			cfgParameters.TxPower = props.TransmitPowerValue;
			cfgParameters.TapRange = props.TapInRangeValue;
			cfgParameters.TwistAndGoRange = props.TwistAndGoRangeValue;
			cfgParameters.SeamlessAccessRange = props.SeamlessAccessRangeValue;
            cfgParameters.UUIDbase = props.UUIDBase;
            cfgParameters.AppSpecificRange = props.AppSpecificRange;
            cfgParameters.AndroidEnhancedTapRange = props.AndroidEnhancedTapRangeValue;
            cfgParameters.iOSForegroundEnhancedTapRange = props.iOSForegroundEnhancedTapRangeValue;
            cfgParameters.iOSBackgroundEnhancedTapRange = props.iOSBackgroundEnhancedTapRangeValue;

            // Packs the enable flags into one mode byte. For example, Tap-In plus Seamless Access
            // gives 0x01 | 0x04 = 0x05, and adding Enhanced Tap-In gives 0x45. Bits 0x10, 0x20 and
            // 0x80 are never set here.
            byte operationMode = 0;
            if (props.IsTapInEnabled) operationMode |= 0x01;
            if (props.IsTwistAndGoEnabled) operationMode |= 0x02;
            if (props.IsSeamlessAccessEnabled) operationMode |= 0x04;
            if (props.IsAppSpecificRangeEnabled) operationMode |= 0x08;
            if (props.IsEnhancedTapInEnabled) operationMode |= 0x40;
			// Stored as two uppercase hex digits, e.g. "05", which the scan-response Build parses
			// back with Convert.ToByte(…, 16).
			cfgParameters.OperationMode = operationMode.ToString("X2");
        }

        /// <summary>
        /// The JSON shape of the template. It is read in the ConfigurationItemInfo constructor and
        /// written by ToConfigurationTemplateItemInfo. OptIn limits serialization to the
        /// [JsonProperty] members.
        /// </summary>
        [JsonObject(MemberSerialization.OptIn)]
		private class Properties
		{
			[JsonProperty]
			public string UUIDBase { get; set; }
			[JsonProperty]
			public bool IsTapInEnabled { get; set; }
			[JsonProperty]
			public bool IsTwistAndGoEnabled { get; set; }
			[JsonProperty]
			public bool IsSeamlessAccessEnabled { get; set; }
			[JsonProperty]
			public string TapInRangeValue { get; set; }
			[JsonProperty]
			public string TwistAndGoRangeValue { get; set; }
			[JsonProperty]
			public string SeamlessAccessRangeValue { get; set; }
			[JsonProperty]
			public string TransmitPowerValue { get; set; }
            [JsonProperty]
            public bool IsAppSpecificRangeEnabled { get; set; }
			[JsonProperty]
			public string AppSpecificRange { get; set; }
            [JsonProperty]
            public string AndroidEnhancedTapRangeValue { get; set; }
            [JsonProperty]
            public string iOSForegroundEnhancedTapRangeValue { get; set; }
            [JsonProperty]
            public string iOSBackgroundEnhancedTapRangeValue { get; set; }
            [JsonProperty]
            public bool IsEnhancedTapInEnabled { get; set; }
        }

        public bool SkipReading => false;

	    public List<string> RequiredAssemblies => null;

	    /// <summary>
	    /// Cache filled on the first call of the three-argument overload. Later calls return the
	    /// same items and ignore their new arguments.
	    /// </summary>
	    Dictionary<string, IReaderConfigurationItem> readerConfigurationItemDic;

        /// <summary>
        /// Creates items only for OIDs that the switch recognises and skips the others. A null or
        /// empty list caches an empty dictionary. A repeated OID makes Dictionary.Add throw
        /// ArgumentException. The properties-version OID must come after the UUID base,
        /// advertising, scan-response, TxPower and, on Rev_A1, central-parameter OIDs, because its
        /// Build looks those items up by key.
        /// </summary>
        public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo, List<OidValue> currentOidValues, bool overwrite)
        {
            if (readerConfigurationItemDic == null)
            {
                readerConfigurationItemDic = new Dictionary<string, IReaderConfigurationItem>();

                if (currentOidValues != null && currentOidValues.Count > 0)
                {
                    foreach (var oidValue in currentOidValues)
                    {
                        switch (oidValue.OID)
                        {
                            case UuidBaseReaderConfigurationItem.DEFAULT_OID_VALUE:
                                var uuidBaseReaderConfigurationItem = new UuidBaseReaderConfigurationItem(this, oidValue.Value, overwrite);
                                readerConfigurationItemDic.Add(UuidBaseReaderConfigurationItem.DEFAULT_OID_VALUE, uuidBaseReaderConfigurationItem);
                                break;
                            case AdvertizingDataReaderConfigurationItem.DEFAULT_OID_VALUE:
                                var advertizingDataReaderConfigurationItem = new AdvertizingDataReaderConfigurationItem(this, oidValue.Value, overwrite);
                                readerConfigurationItemDic.Add(AdvertizingDataReaderConfigurationItem.DEFAULT_OID_VALUE, advertizingDataReaderConfigurationItem);
                                break;
                            case ScanResponseDataReaderConfigurationItem.DEFAULT_OID_VALUE:
                                var scanResponseDataReaderConfigurationItem = new ScanResponseDataReaderConfigurationItem(this, oidValue.Value, overwrite);
                                readerConfigurationItemDic.Add(ScanResponseDataReaderConfigurationItem.DEFAULT_OID_VALUE, scanResponseDataReaderConfigurationItem);
                                break;
                            case TxPowerReaderConfigurationItem.DEFAULT_OID_VALUE:
                                var txPowerReaderConfigurationItem = new TxPowerReaderConfigurationItem(this, oidValue.Value, overwrite);
                                readerConfigurationItemDic.Add(TxPowerReaderConfigurationItem.DEFAULT_OID_VALUE, txPowerReaderConfigurationItem);
                                break;
                            case PropertiesVersionListReaderConfigurationItem.DEFAULT_OID_VALUE:
                                var propertiesVersionListReaderConfigurationItem = new PropertiesVersionListReaderConfigurationItem(this, oidValue.Value, overwrite, readerInfo);
                                readerConfigurationItemDic.Add(PropertiesVersionListReaderConfigurationItem.DEFAULT_OID_VALUE, propertiesVersionListReaderConfigurationItem);
                                break;
                            case BLECentralParameterDataReaderConfigurationItem.DEFAULT_OID_VALUE:
                                var centralParameterDataReaderConfigurationItem = new BLECentralParameterDataReaderConfigurationItem(this, oidValue.Value, overwrite);
                                readerConfigurationItemDic.Add(BLECentralParameterDataReaderConfigurationItem.DEFAULT_OID_VALUE, centralParameterDataReaderConfigurationItem);
                                break;
                        }
                    }
                }
            }
            // Returns a new list, so callers cannot change the cache. The order follows Dictionary
            // enumeration, which has no guaranteed order.
            return new List<IReaderConfigurationItem>(readerConfigurationItemDic.Values);
        }

	    /// <summary>
	    /// Returns the cached items and ignores readerInfo. It needs the other overload to have run
	    /// first; otherwise the dictionary is null and the List constructor throws
	    /// ArgumentNullException.
	    /// </summary>
	    public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo)
	    {
			return new List<IReaderConfigurationItem>(readerConfigurationItemDic.Values);
	    }

        /// <summary>
        /// Handles the central-parameter OID, which OIDsToRead requests only for Rev_A1 boards. It
        /// edits bytes 2, 3, 12 and 13 and keeps the rest.
        /// </summary>
        public class BLECentralParameterDataReaderConfigurationItem : BaseReaderConfigurationItem
        {
            internal const string DEFAULT_OID_VALUE = "030107030A1B";
            internal BLEOperationalSettingsConfiguration dc;

            internal BLECentralParameterDataReaderConfigurationItem()
            {
                OID = DEFAULT_OID_VALUE;
            }

            /// <summary>
            /// Stores the raw value before assigning Value, because Build starts from it. The
            /// assignment then runs Parse on whichever value was chosen.
            /// </summary>
            internal BLECentralParameterDataReaderConfigurationItem(BLEOperationalSettingsConfiguration dc, string value, bool overwrite)
                : this()
            {
                this.dc = dc;
                this.dc.ConfigurationParameters.CentralParameterDataOidReaderValue = value;

                if (overwrite)
                {
                    Value = value;
                }
                else
                {
                    Value = Build();
                }
            }

            /// <summary>
            /// Requires the raw value to decode to at least 14 bytes. Each range string must decode
            /// to at least one byte, and only its first byte is used. The ternaries at positions 3
            /// and 12 end up writing the range byte whether or not it matches.
            /// </summary>
            public string Build()
            {
                var centralParameterData = Util.HexStringToByteArray(dc.ConfigurationParameters.CentralParameterDataOidReaderValue);

                // Tap beacon interval - Position 0 - keep value, Base OID
                centralParameterData[0] = centralParameterData[0];

                // Tap beacon duration - Position 1 - keep value, Base OID
                centralParameterData[1] = centralParameterData[1];

                // Enable/disable BLE main processes (scanner/advertiser) - 0 if Enhanced Tap-In is enabled, 2 otherwise
                if (dc.ConfigurationParameters.IsEnhancedTapInEnabled)
                {
                    centralParameterData[2] = 0;
                }
                else
                {
                    centralParameterData[2] = 2;
                }

                // The range used for Enhanced Tap-In iOS Foreground mode - Position 3
                centralParameterData[3] = Util.HexStringToByteArray(dc.ConfigurationParameters.iOSForegroundEnhancedTapRange)[0] == centralParameterData[3]
                                          ? centralParameterData[3] : Util.HexStringToByteArray(dc.ConfigurationParameters.iOSForegroundEnhancedTapRange)[0];
                
                // Throughput for device handling and idle - Position 4 - keep value, Base OID
                centralParameterData[4] = centralParameterData[4];

                // Throughput for device handling and idle - Position 5 - keep value, Base OID
                centralParameterData[5] = centralParameterData[5];

                // Throughput for device handling and idle - Position 6 - keep value, Base OID
                centralParameterData[6] = centralParameterData[6];

                // Throughput for device handling and idle - Position 7 - keep value, Base OID
                centralParameterData[7] = centralParameterData[7];

                // Throughput for main handling - Position 8 - keep value, Base OID
                centralParameterData[8] = centralParameterData[8];

                // Throughput for main handling - Position 9 - keep value, Base OID
                centralParameterData[9] = centralParameterData[9];

                // Throughput for main handling - Position 10 - keep value, Base OID
                centralParameterData[10] = centralParameterData[10];

                // Throughput for main handling - Position 11 - keep value, Base OID
                centralParameterData[11] = centralParameterData[11];

                // The range used for Enhanced Tap-In Android Mode - Position 12
                centralParameterData[12] = Util.HexStringToByteArray(dc.ConfigurationParameters.AndroidEnhancedTapRange)[0] == centralParameterData[12]
                                          ? centralParameterData[12] : Util.HexStringToByteArray(dc.ConfigurationParameters.AndroidEnhancedTapRange)[0];
                
                // The range used for Enhanced Tap-In iOS Background Mode (CoreLocation background) - Position 13
                var iOSBackgroundEnhancedTapRangeByte = Util.HexStringToByteArray(dc.ConfigurationParameters.iOSBackgroundEnhancedTapRange)[0];
                // Hex-formats the byte only to test it for zero. A range of "00" is written as
                // 0xDD, while any other byte, e.g. 0xC3, is written unchanged.
                var iOSBackgroundEnhancedTapRange = iOSBackgroundEnhancedTapRangeByte.ToString("X2");
                centralParameterData[13] = (byte)(iOSBackgroundEnhancedTapRange.Equals("00") ? 0xDD : iOSBackgroundEnhancedTapRangeByte);

                // Re-encodes all bytes, so the built value has the same length as the raw one.
                return Util.ByteArrayToHexString(centralParameterData);
            }

            /// <summary>
            /// Mirrors Build at positions 3, 12 and 13, writing them back as two-digit hex. Because
            /// it runs on every Value assignment, a background range of "00" becomes "DD" in the
            /// parameters after Build.
            /// </summary>
            protected override void Parse(string value)
            {
                // The guards matter because _deviceContext is null unless the DeviceContext
                // constructor was used.
                if (value != null && dc._deviceContext != null && dc._deviceContext.ReaderInfo != null)
                {
                    dc._deviceContext.ReaderInfo.CentralParameterData = value;
                }

                var oidBytes = Util.HexStringToByteArray(value);

                // The range used for Enhanced Tap-In iOS Foreground mode - Position 3
                dc.ConfigurationParameters.iOSForegroundEnhancedTapRange = oidBytes[3].ToString("X2");

                // The range used for Enhanced Tap-In Android Mode - Position 12
                dc.ConfigurationParameters.AndroidEnhancedTapRange = oidBytes[12].ToString("X2");

                // The range used for Enhanced Tap-In iOS Background Mode (CoreLocation background) - Position 13
                dc.ConfigurationParameters.iOSBackgroundEnhancedTapRange = oidBytes[13].ToString("X2");
            }
        }

	    /// <summary>
	    /// Handles the UUID base OID: the first 3 bytes of the value hold the UUID base in reversed
	    /// byte order.
	    /// </summary>
	    private class UuidBaseReaderConfigurationItem : BaseReaderConfigurationItem
        {
            internal const string DEFAULT_OID_VALUE = "030107030A01";
            internal BLEOperationalSettingsConfiguration dc;

            internal UuidBaseReaderConfigurationItem()
            {
                OID = DEFAULT_OID_VALUE;
            }

            internal UuidBaseReaderConfigurationItem(BLEOperationalSettingsConfiguration dc, string value, bool overwrite)
                : this()
            {
                this.dc = dc;
				this.dc.ConfigurationParameters.UUIDbaseOidReaderValue = value;

                if (overwrite)
                {
                    Value = value;
                }
                else
                {
                    Value = Build();
                }
            }

            private string Build()
            {
                // Swaps the first 6 hex characters for the reversed UUID base. For example,
                // UUIDbase "AABBCC" and raw "112233445566" give "CCBBAA445566". A UUID base that
                // is not exactly 6 characters changes the value's length, and an odd length gives
                // an empty prefix.
                return ConvertLeBe(dc.ConfigurationParameters.UUIDbase) + dc.ConfigurationParameters.UUIDbaseOidReaderValue.Remove(0, 6); // remove MSB 6 characters
            }

            protected override void Parse(string value)
            {
                // Reverses the first 3 bytes back, so "CCBBAA445566" yields "AABBCC". Build
                // followed by Parse therefore leaves UUIDbase unchanged apart from upper-casing.
                dc.ConfigurationParameters.UUIDbase = ConvertLeBe(value.Substring(0, 6).ToUpper()); // take 6 MSB from the OID value
            }
        }

        /// <summary>
        /// Handles the scan-response OID: its manufacturer data holds the opening mode byte and
        /// four RSSI thresholds.
        /// </summary>
        private class ScanResponseDataReaderConfigurationItem : BaseReaderConfigurationItem
        {
	        internal const string DEFAULT_OID_VALUE = "030107030A03";
            internal BLEOperationalSettingsConfiguration dc;

            internal ScanResponseDataReaderConfigurationItem()
            {
                OID = DEFAULT_OID_VALUE;
            }

            internal ScanResponseDataReaderConfigurationItem(BLEOperationalSettingsConfiguration dc, string value, bool overwrite)
                : this()
            {
                this.dc = dc;
				this.dc.ConfigurationParameters.ScanResponseDataOidReaderValue = value;

                if (overwrite)
                {
                    Value = value;
                }
                else
                {
                    Value = Build();
                }
            }

            private string Build()
            {
                // Decodes the raw bytes, overwrites the mode and the four RSSI fields from their
                // hex strings, and re-encodes. All other fields come from the value read from the
                // reader. Non-hex strings make Convert.ToByte throw FormatException, and values
                // above FF throw OverflowException.
                var scanResponseData = new ScanResponseData(Util.HexStringToByteArray(dc.ConfigurationParameters.ScanResponseDataOidReaderValue))
                {
                    ManufacturerData = {
                            Mode = (ScanResponseData.ManufacturerSpecificData.OpeningMode)Convert.ToByte(dc.ConfigurationParameters.OperationMode, 16),
							TapRSSI = Convert.ToByte(dc.ConfigurationParameters.TapRange, 16),
							SeamlessRSSI = Convert.ToByte(dc.ConfigurationParameters.SeamlessAccessRange, 16),
							TwistRSSI = Convert.ToByte(dc.ConfigurationParameters.TwistAndGoRange, 16),
							AppSpecificRSSI = Convert.ToByte(dc.ConfigurationParameters.AppSpecificRange, 16),
							}
                };
                return Util.ByteArrayToHexString(scanResponseData.ToByteArray());
            }

            /// <summary>
            /// Copies the mode and thresholds back as two-digit hex strings, overwriting what Build
            /// used.
            /// </summary>
            protected override void Parse(string value)
            {
                var scanResponsePayload = new ScanResponseData(Util.HexStringToByteArray(value));
                dc.ConfigurationParameters.OperationMode = ((byte)scanResponsePayload.ManufacturerData.Mode).ToString("X2");
                dc.ConfigurationParameters.TapRange = scanResponsePayload.ManufacturerData.TapRSSI.ToString("X2");
                dc.ConfigurationParameters.TwistAndGoRange = scanResponsePayload.ManufacturerData.TwistRSSI.ToString("X2");
                dc.ConfigurationParameters.SeamlessAccessRange = scanResponsePayload.ManufacturerData.SeamlessRSSI.ToString("X2");
                // A seamless range of "00" or "C3" is stored as "B6", so the parameters can differ
                // from the bytes held in Value.
                if ((dc.ConfigurationParameters.SeamlessAccessRange == "00")||(dc.ConfigurationParameters.SeamlessAccessRange  == "C3")) dc.ConfigurationParameters.SeamlessAccessRange  = "B6";
                dc.ConfigurationParameters.AppSpecificRange = scanResponsePayload.ManufacturerData.AppSpecificRSSI.ToString("X2");
                // An app-specific range of "00" is likewise stored as "B6".
                if (dc.ConfigurationParameters.AppSpecificRange == "00") dc.ConfigurationParameters.AppSpecificRange = "B6";
            }
        }

        /// <summary>
        /// Handles the advertising-data OID, rebuilt from the raw value with new UUID base and
        /// TxPower characters.
        /// </summary>
        private class AdvertizingDataReaderConfigurationItem : BaseReaderConfigurationItem
        {
	        internal const string DEFAULT_OID_VALUE = "030107030A02";
            internal BLEOperationalSettingsConfiguration dc;

            internal AdvertizingDataReaderConfigurationItem()
            {
                OID = DEFAULT_OID_VALUE;
            }

            internal AdvertizingDataReaderConfigurationItem(BLEOperationalSettingsConfiguration dc, string value, bool overwrite)
                : this()
            {
                this.dc = dc;
				this.dc.ConfigurationParameters.AdvertizingDataOidReaderValue = value;

                if (overwrite)
                {
                    Value = value;
                }
                else
                {
                    Value = Build();
                }
            }


            private string Build()
            {   // use the BASE OID value - modify the UUID and txPower
                // Splices strings at hex-character offsets. Characters 0–11 are kept, 12–17 become
                // the reversed UUID base, 18–47 are kept, 48–49 become TxPower, and the rest from
                // 50 on is kept. The raw value needs at least 50 characters. TxPower keeps the
                // length only if it is 2 characters, and it is whatever value is in the parameters
                // when this item is created.
                return dc.ConfigurationParameters.AdvertizingDataOidReaderValue.Substring(0, 12) + ConvertLeBe(dc.ConfigurationParameters.UUIDbase) +
                    dc.ConfigurationParameters.AdvertizingDataOidReaderValue.Substring(18, 30) + dc.ConfigurationParameters.TxPower + dc.ConfigurationParameters.AdvertizingDataOidReaderValue.Substring(50);
            }

            /// <summary>
            /// Intentionally empty: assigning Value here leaves the parameters untouched.
            /// </summary>
            protected override void Parse(string value)
            {
            }
        }

        /// <summary>
        /// Handles the TxPower OID, whose value is a single hex byte.
        /// </summary>
        private class TxPowerReaderConfigurationItem : BaseReaderConfigurationItem
        {
	        internal const string DEFAULT_OID_VALUE = "030107030A10";
            internal BLEOperationalSettingsConfiguration dc;

            internal TxPowerReaderConfigurationItem()
            {
                OID = DEFAULT_OID_VALUE;
            }

            internal TxPowerReaderConfigurationItem(BLEOperationalSettingsConfiguration dc, string value, bool overwrite)
                : this()
            {
                this.dc = dc;
				this.dc.ConfigurationParameters.TxPowerOidReaderValue = value;

                if (overwrite)
                {
                    Value = value;
                }
                else
                {
                    Value = Build();
                }
            }

            private string Build()
            {
                // Keeps only the first two characters. For example, "0405" gives "04", and a
                // string of two characters or fewer is returned as-is.
                if (dc.ConfigurationParameters.TxPower.Length <= 2)
                {
                    return dc.ConfigurationParameters.TxPower;
                }
                return dc.ConfigurationParameters.TxPower.Substring(0, 2); // build using the 2 MSB values of cfgParameters.TxPower
            }

            protected override void Parse(string value)
            {
				// Replaces the shared TxPower, so items created after this one, such as the
				// advertising data, splice in this value.
				dc.ConfigurationParameters.TxPower = value;
            }
        }

        /// <summary>
        /// Handles the properties-version OID: one version byte per setting group, incremented when
        /// that group's value changed.
        /// </summary>
        private class PropertiesVersionListReaderConfigurationItem : BaseReaderConfigurationItem
        {
	        internal const string DEFAULT_OID_VALUE = "030107030A1E";
            internal BLEOperationalSettingsConfiguration dc;

	        /// <summary>
	        /// Needed only for the board-revision check in Build.
	        /// </summary>
	        private ReaderInfo _readerInfo;

	        internal PropertiesVersionListReaderConfigurationItem()
            {
                OID = DEFAULT_OID_VALUE;
            }

			internal PropertiesVersionListReaderConfigurationItem(BLEOperationalSettingsConfiguration dc, string value, bool overwrite, ReaderInfo readerInfo)
				: this()
            {
                this.dc = dc;
				_readerInfo = readerInfo;
				this.dc.ConfigurationParameters.PropertyVersionListOidReaderValue = value;

                if (overwrite)
                {
                    Value = value;
                }
                else
                {
                    Value = Build();
                }
            }

            /// <summary>
            /// The byte cast wraps, so 0xFF becomes 0x00.
            /// </summary>
            private byte AdjustVersion(byte currentValue)
            {
                return (byte)(currentValue + 1);
            }

            /// <summary>
            /// For each item whose built Value differs from the raw reader value, increments its
            /// version byte: index 1 for the UUID base, 2 for advertising, 3 for scan response, 16
            /// for TxPower, and 27 for central parameters on Rev_A1. For example, if only the scan
            /// response changed, byte 3 goes from 0x05 to 0x06. The comparison is case-sensitive,
            /// and the list must decode to at least 17 bytes, or 28 on Rev_A1.
            /// </summary>
            private string Build()
            {
                var propertyVersionList = Util.HexStringToByteArray(dc.ConfigurationParameters.PropertyVersionListOidReaderValue);
				if (dc.readerConfigurationItemDic[UuidBaseReaderConfigurationItem.DEFAULT_OID_VALUE].Value != dc.ConfigurationParameters.UUIDbaseOidReaderValue)
                    propertyVersionList[1] =  AdjustVersion(propertyVersionList[1]);
				if (dc.readerConfigurationItemDic[AdvertizingDataReaderConfigurationItem.DEFAULT_OID_VALUE].Value != dc.ConfigurationParameters.AdvertizingDataOidReaderValue)
                    propertyVersionList[2] = AdjustVersion(propertyVersionList[2]);
				if (dc.readerConfigurationItemDic[ScanResponseDataReaderConfigurationItem.DEFAULT_OID_VALUE].Value != dc.ConfigurationParameters.ScanResponseDataOidReaderValue)
                    propertyVersionList[3] = AdjustVersion(propertyVersionList[3]);
				if (dc.readerConfigurationItemDic[TxPowerReaderConfigurationItem.DEFAULT_OID_VALUE].Value != dc.ConfigurationParameters.TxPowerOidReaderValue)
                    propertyVersionList[16] = AdjustVersion(propertyVersionList[16]);

                // for A1 readers with Central mode, also check the BLE center parameter
                if (_readerInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == Asn1.Messaging.Artemis.CoreBoardRev.EnumType.Rev_A1)
                {
                    // On Rev_A1 the lookup requires the central-parameter item, which OIDsToRead
                    // requests only for that board revision.
                    if (dc.readerConfigurationItemDic[BLECentralParameterDataReaderConfigurationItem.DEFAULT_OID_VALUE].Value != dc.ConfigurationParameters.CentralParameterDataOidReaderValue)
                        propertyVersionList[27] = AdjustVersion(propertyVersionList[27]);
                }

				// Unchanged groups keep their bytes, so with overwrite, or with nothing changed,
				// the list comes out as it was read.
				return Util.ByteArrayToHexString(propertyVersionList);
            }

            protected override void Parse(string value)
            {
            }
        }


        /// <summary>
        /// Reverses input from BE to LE or reverse
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string ConvertLeBe(string input)
        {
            // Pairs of hex characters are moved as units, so "A1B2C3" becomes "C3B2A1" and an
            // empty input gives "".
            string output = "";
            // An odd length cannot be split into byte pairs, so it yields an empty string.
            if (input.Length % 2 > 0) return output;
            // Steps back two characters at a time and ends when i reaches 1, so the pair at 0–1 is
            // appended last.
            for (int i = input.Length - 1; i > 0; i--, i--)
            {
                output += (input.Substring(i - 1, 2));
            }
            return output;
        }

		/// <summary>
		/// The inverse of the ConfigurationItemInfo constructor. The flags come from cfgParameters'
		/// boolean properties rather than from the OperationMode bits.
		/// </summary>
		public ConfigurationItemInfo ToConfigurationTemplateItemInfo()
		{
			var itemInfo = new ConfigurationItemInfo
			{
				Id = this.Id,
				Description = ResX.AppResources.BLEOperationalSettings,
			};
			var jobject = new Properties
			{
				IsTapInEnabled = cfgParameters.IsTapInEnabled,
				IsTwistAndGoEnabled = cfgParameters.IsTwistAndGoEnabled,
				IsSeamlessAccessEnabled = cfgParameters.IsSeamlessAccessEnabled,
				TapInRangeValue = cfgParameters.TapRange,
				TwistAndGoRangeValue = cfgParameters.TwistAndGoRange,
				SeamlessAccessRangeValue = cfgParameters.SeamlessAccessRange,
				TransmitPowerValue = cfgParameters.TxPower,
                UUIDBase = cfgParameters.UUIDbase,
				AppSpecificRange = cfgParameters.AppSpecificRange,
                AndroidEnhancedTapRangeValue = cfgParameters.AndroidEnhancedTapRange,
                iOSForegroundEnhancedTapRangeValue = cfgParameters.iOSForegroundEnhancedTapRange,
                iOSBackgroundEnhancedTapRangeValue = cfgParameters.iOSBackgroundEnhancedTapRange,
                IsAppSpecificRangeEnabled = cfgParameters.IsAppSpecificEnabled,
                IsEnhancedTapInEnabled = cfgParameters.IsEnhancedTapInEnabled
			};
			// Serialises through the OptIn Properties class, so only the [JsonProperty] members
			// appear in the JObject.
			itemInfo.Properties = JObject.FromObject(jobject);
			return itemInfo;
		}

		public List<IReaderConfigurationItem> OverwriteBuildReaderConfigurationItemList(ReaderInfo readerInfo)
		{
			// Always throws; this configuration supports only the Build paths.
			throw new NotSupportedException();
		}

		/// <summary>
		/// Rev_A1 boards also request the central-parameter OID. The properties-version OID is
		/// placed last in both lists, which is the order Build needs when items are created in this
		/// order.
		/// </summary>
		public List<string> OIDsToRead(ReaderInfo readerInfo)
        {
	        // use this method to specify which base OIDs are read from the reader
            List<string> result;
	        if (readerInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == Asn1.Messaging.Artemis.CoreBoardRev.EnumType.Rev_A1)
	        {
		        result = new List<string>
		        {
			        UuidBaseReaderConfigurationItem.DEFAULT_OID_VALUE,
			        ScanResponseDataReaderConfigurationItem.DEFAULT_OID_VALUE,
			        TxPowerReaderConfigurationItem.DEFAULT_OID_VALUE,
			        AdvertizingDataReaderConfigurationItem.DEFAULT_OID_VALUE,
			        BLECentralParameterDataReaderConfigurationItem.DEFAULT_OID_VALUE,
			        PropertiesVersionListReaderConfigurationItem.DEFAULT_OID_VALUE
		        };
	        } else
	        {
		        result = new List<string>
		        {
			        UuidBaseReaderConfigurationItem.DEFAULT_OID_VALUE,
			        ScanResponseDataReaderConfigurationItem.DEFAULT_OID_VALUE,
			        TxPowerReaderConfigurationItem.DEFAULT_OID_VALUE,
			        AdvertizingDataReaderConfigurationItem.DEFAULT_OID_VALUE,
			        PropertiesVersionListReaderConfigurationItem.DEFAULT_OID_VALUE
		        };
	        }
            return result;
        }

        /// <summary>
        /// Fixed identifier copied into the Id of each template item.
        /// </summary>
        public string Id => "d10f178c-bdd1-4f71-8ad0-a0daca83cde5";
    }
}
