using System;
using System.Collections.Generic;
using QuaroFen.ArtemisManager.Configuration.DataModel;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.ResX;
using Newtonsoft.Json;

namespace QuaroFen.ArtemisManager.Configuration
{
    /// <summary>
    /// With Reader configuration
    /// </summary>
    public class PivclassConfiguration : IReaderConfiguration
    {
        private const string BLECentralParameterDataOid = "030107030A1B";

        private const string DataModelVsProtocolTable_Oid = "030107015F";

        private const string ContactlessSettingsOid = "030107030A1E";

        DeviceContext deviceContext;

        public Dictionary<string, IReaderConfigurationItem> readerConfigurationItemDic;

        public Properties Props { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PivclassConfiguration"/> class
        /// </summary>
        public PivclassConfiguration()
        {
            Props = new Properties();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PivclassConfiguration"/> class
        /// </summary>
        /// <param name="itemInfo">ConfigurationItemInfo</param>
        public PivclassConfiguration(ConfigurationItemInfo itemInfo)
        {
            // Props gets only the JSON opt-in members back. dataModelsAndProtocolsTable stays null
            // until BuildPrivate runs.
            Props = itemInfo.Properties.ToObject<Properties>();
        }

        /// <summary>
        /// Gets get Id
        /// </summary>
        public string Id => "b043fbbc -451b-485d-9b0f-02c811ef6eae";

        /// <summary>
        /// Gets a value indicating whether to skip reading
        /// </summary>
        public bool SkipReading => false;

        /// <summary>
        /// Gets reuired plugins for configuration
        /// </summary>
        public List<string> RequiredAssemblies => null;

        /// <summary>
        /// Construct configuration items considering the oid values from the reader
        /// </summary>
        /// <param name="readerInfo">Readerinfo</param>
        /// <returns>List IReaderConfigurationItem</returns>
        public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo)
        {
            // This throws NullReferenceException unless the three-argument overload has already
            // filled the dictionary.
            return new List<IReaderConfigurationItem>(readerConfigurationItemDic.Values);
        }

        /// <summary>
        /// No current oid values was found on reader for configuration
        /// </summary>
        /// <param name="readerInfo">Readerinfo</param>
        /// <returns>List IReaderConfigurationItem</returns>
        /// <exception cref="NotImplementedException"></exception>
        public List<IReaderConfigurationItem> OverwriteBuildReaderConfigurationItemList(ReaderInfo readerInfo)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Construct configuration items considering the oid values from the reader
        /// </summary>
        /// <param name="readerInfo">Readerinfo</param>
        /// <param name="currentOidValues">List of oidValues</param>
        /// <param name="overwrite">set the new values or the current values</param>
        /// <returns>List IReaderConfigurationItem</returns>
        public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo, List<OidValue> currentOidValues, 
            bool overwrite)
        {
            // The dictionary is built once. Later calls return the cached items and ignore new
            // currentOidValues and overwrite. Each known OID may appear only once in
            // currentOidValues, because a second entry would make Dictionary.Add throw.
            if (readerConfigurationItemDic == null)
            {
                readerConfigurationItemDic = new Dictionary<string, IReaderConfigurationItem>();

                if (currentOidValues != null && currentOidValues.Count > 0)
                {
                    foreach (var oidValue in currentOidValues)
                    {
                        var oid = oidValue.OID;

                        if (oid == BLECentralParameterDataOid)
                        {
                            BLECentralParameterDataReaderConfigurationItem bleReaderConfigurationItem = new BLECentralParameterDataReaderConfigurationItem(this, oidValue.Value, overwrite);
                            readerConfigurationItemDic.Add(BLECentralParameterDataOid, bleReaderConfigurationItem);

                        }
                        if (oid == DataModelVsProtocolTable_Oid)
                        {
                            DataModelConfigurationItem dataModelReaderConfigurationItem = new DataModelConfigurationItem(this, oidValue.Value, overwrite, readerInfo);
                            readerConfigurationItemDic.Add(DataModelVsProtocolTable_Oid, dataModelReaderConfigurationItem);
                        }
                        if (oid == ContactlessSettingsOid)
                        {

                            ContactlessSettingsReaderConfigurationItem contactlessSettingsReaderConfigurationItem = new ContactlessSettingsReaderConfigurationItem(this, oidValue.Value, overwrite, readerInfo);
                            readerConfigurationItemDic.Add(ContactlessSettingsOid, contactlessSettingsReaderConfigurationItem);
                        }
                    }
                }
            }

            return new List<IReaderConfigurationItem>( readerConfigurationItemDic.Values);
        }

        /// <summary>
        /// Oids to be read from the reader.
        /// This is for validation to set the accurate reader configuration values when building reader item list
        /// </summary>
        /// <param name="readerInfo">Readerinfo</param>
        /// <returns>List oids</returns>
        public List<string> OIDsToRead(ReaderInfo readerInfo)
        {
            // These three OIDs are the ones the three-argument overload knows how to turn into
            // items. Any others are skipped.
            return new List<string>
            {
                BLECentralParameterDataOid,
                DataModelVsProtocolTable_Oid,
                ContactlessSettingsOid
            };
        }

        /// <summary>
        /// Gets the PivclassConfiguration as a ConfigurationItemInfo
        /// </summary>
        /// <returns>ConfigurationItemInfo</returns>
        public ConfigurationItemInfo ToConfigurationTemplateItemInfo()
        {
            // Only the three flags are copied into the template.
            // CentralParameterDataOidReaderValue is opted in for JSON but left unset here, so it
            // serializes as null.
            var properties = new Properties
            {
                EnhancedFlagEnabled = Props.EnhancedFlagEnabled,
                ApduOverBLEDataModelEnabled = Props.ApduOverBLEDataModelEnabled,
                PivSettingsEnabled = Props.PivSettingsEnabled,
            };
            return new ConfigurationItemInfo()
            {
                Id = Id,
                Description = AppResources.PIVClassSettings,
                Properties = Newtonsoft.Json.Linq.JObject.FromObject(properties)
            };
        }
        [JsonObject(MemberSerialization.OptIn)]
        public class Properties
        {
            [JsonProperty]
            public bool PivSettingsEnabled { get; set; } 

            [JsonProperty]
            public bool EnhancedFlagEnabled { get ; set ; }

            [JsonProperty]
            public bool ApduOverBLEDataModelEnabled { get; set; }

            [JsonProperty]
            public string CentralParameterDataOidReaderValue { get; set; }

            public DataModelsAndProtocolsTable dataModelsAndProtocolsTable { get ; set ; }

            public bool PivClassEnabled()
            {
                // PIV class counts as enabled only when both the parsed enhanced flag and the APDU
                // data model are on. PivSettingsEnabled does not take part in this.
                return EnhancedFlagEnabled && ApduOverBLEDataModelEnabled;
            }
        }

        #region inner classes
        /// <summary>
        /// The read ble central parameter values sent by the reader
        /// </summary>
        public class BLECentralParameterDataReaderConfigurationItem : BaseReaderConfigurationItem
        {
            PivclassConfiguration configuration;

            /// <summary>
            /// Initializes a new instance of the <see cref="BLECentralParameterDataReaderConfigurationItem"/> class
            /// </summary>
            internal BLECentralParameterDataReaderConfigurationItem()
            {
                OID = BLECentralParameterDataOid;
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="BLECentralParameterDataReaderConfigurationItem"/> class
            /// </summary>
            /// <param name="value">value</param>
            /// <param name="overwrite">set the new values or reset the current values</param>
            internal BLECentralParameterDataReaderConfigurationItem(PivclassConfiguration ths, string value, bool overwrite) : this()
            {
                configuration = ths;
                // The raw reader value is always kept, even in overwrite mode. Build() starts from
                // it, and the contactless item compares against it to tell whether the BLE value
                // changed.
                configuration.Props.CentralParameterDataOidReaderValue = value;
                if (overwrite)
                {
                    Value = value;
                }
                else
                {
                    // Build mode writes the value the rules produce. Overwrite mode keeps the
                    // reader value exactly as it was read.
                    Value = Build();
                }
            }

            /// <summary>
            /// Build rules for the PIV class with BLE central partial transaction values
            /// </summary>
            /// <returns>The generated value</returns>
            public string Build()
            {
                byte[] parameters = Util.HexStringToByteArray(configuration.Props.CentralParameterDataOidReaderValue);

                // Byte 2 gets a whole new value, not just some of its bits: 0x00 when PIV settings
                // are enabled, 0x1F otherwise. Parse reads this same byte, so 0x1F, which has bits
                // 0 and 1 set, reads back as EnhancedFlagEnabled = false, and 0x00 reads back as
                // true. The reader value needs at least 3 bytes, or the index throws.
                parameters[2] = configuration.Props.PivSettingsEnabled ? (byte)0 : (byte)0x1f;

                return Util.ByteArrayToHexString(parameters);
            }

            /// <summary>
            /// Parse oid value string
            /// </summary>
            /// <param name="value">Parse oid value</param>
            protected override void Parse(string value)
            {
                var bytes = Util.HexStringToByteArray(value);

                // The enhanced flag counts as disabled only when both bit 0 and bit 1 of byte 2
                // are set. For example, 0x03 or 0x1F gives false, while 0x01, 0x02 or 0x00 gives
                // true.
                if ((bytes[0x02] & 0x01) != 0 && (bytes[0x02] & 0x02) != 0)
                {
                    configuration.Props.EnhancedFlagEnabled = false;
                }
                else
                {
                    configuration.Props.EnhancedFlagEnabled = true;
                }
            }
        }
        /// <summary>
        /// The read data model oid values from the reader
        /// </summary>
        public class DataModelConfigurationItem : BaseReaderConfigurationItem
        {
            ReaderInfo readerInfo;

            PivclassConfiguration configuration;
            /// <summary>
            /// Initializes a new instance of the <see cref="DataModelConfigurationItem"/> class
            /// </summary>
            internal DataModelConfigurationItem()
            {
                OID = DataModelVsProtocolTable_Oid;
            }
            /// <summary>
            /// Initializes a new instance of the <see cref="DataModelConfigurationItem"/> class
            /// </summary>
            /// <param name="value">value</param>
            /// <param name="overwrite">set the new values or reset the current values</param>
            internal DataModelConfigurationItem(PivclassConfiguration ths, string value, bool overwrite, ReaderInfo readerInfo) : this()
            {
                configuration = ths;
                this.readerInfo = readerInfo;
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
            /// Build rules for the PIV class with Data model versus protocol table values
            /// </summary>
            /// <returns>The generated value</returns>
            public string Build()
            {
                return BuildPrivate();
            }

            /// <summary>
            /// Build rules for the PIV class with Data model versus protocol table values
            /// </summary>
            /// <returns>The generated value</returns>
            private string BuildPrivate()
            {
                // The table comes from readerInfo, not from the OID value passed to the
                // constructor, so in build mode the value read from the reader is not used.
                var dataModel = this.GetDataModelsAndProtocolsTable(readerInfo);
                var dataModel_0 = new DataModelEntry(0x4C87F761, 0, 7, 7, 8);
                var dataModel_1 = new DataModelEntry(0x85B392BC, 0, 7, 7, 8);
                var apdu = GetProtocolEntry(dataModel, Asn1.Messaging.Artemis.FrameProtocol.EnumType.Apdu);

                if (configuration.Props.PivSettingsEnabled)
                {
                    if (apdu == null)
                    {
                        //here we have to insert the Apdu protocol
                        if (dataModel.Insert(0, Asn1.Messaging.Artemis.FrameProtocol.EnumType.Apdu) != null)
                        {
                            // dataModel_0 goes first and dataModel_1 is added after it, so their
                            // order in the APDU entry is fixed.
                            dataModel.InsertDataModelFirst(Asn1.Messaging.Artemis.FrameProtocol.EnumType.Apdu, dataModel_0);
                            dataModel.AddDataModel(Asn1.Messaging.Artemis.FrameProtocol.EnumType.Apdu, dataModel_1);
                        }
                    }
                }
                else
                {
                    // APDU is removed only if it was there, so an already-disabled table is
                    // encoded unchanged.
                    if (apdu != null)
                        dataModel.Remove(Asn1.Messaging.Artemis.FrameProtocol.EnumType.Apdu);
                }

                // The built table is kept on Props. It has no JsonProperty, so it is not part of
                // the saved template.
                configuration.Props.dataModelsAndProtocolsTable = dataModel;

                return dataModel.EncodeString();
            }

            /// <summary>
            /// Parse oid value string
            /// </summary>
            /// <param name="value">Parse oid value</param>
            protected override void Parse(string value)
            {
                // Parse ignores value and looks at readerInfo's table instead, so
                // ApduOverBLEDataModelEnabled reflects the R8 table or the default one.
                var dataModelsAndProtocolsTable = GetDataModelsAndProtocolsTable(readerInfo);

                var apdu = GetProtocolEntry(dataModelsAndProtocolsTable, Asn1.Messaging.Artemis.FrameProtocol.EnumType.Apdu);

                configuration.Props.ApduOverBLEDataModelEnabled = apdu != null;

            }

            /// <summary>
            /// Get DataModelsAndProtocolsTable
            /// </summary>
            public  DataModelsAndProtocolsTable GetDataModelsAndProtocolsTable(ReaderInfo readerInfo)
            {
                // When the reader did not report an R8 table, a built-in default table is used.
                if (readerInfo.DataModelVsProtocolTable_R8 == null)
                    return new DataModelsAndProtocolsTable(Util.HexStringToByteArray("15024C87F761000007070885B392BC000007070802070000000100000004030000000200000004030000001500000004034C87F761000007000885B392BC00000704080000000A000000040887554C40000107000804024C87F761000007030863BC8AFF00000703081702C888DC80000007FF087F2C3A3A00000700080B01B1CD2E0F000107FF080A01B1CD2E0F000107FF08"));

                return new DataModelsAndProtocolsTable(readerInfo.DataModelVsProtocolTable_R8);
            }

            /// <summary>
            /// Get the protocol entry
            /// </summary>
            /// <param name="dataModel">DataModelsAndProtocolsTable</param>
            /// <param name="protocolType">FrameProtocol EnumType</param>
            /// <returns>ProtocolEntry</returns>
            public ProtocolEntry GetProtocolEntry(DataModelsAndProtocolsTable dataModel, Asn1.Messaging.Artemis.FrameProtocol.EnumType protocolType)
            {
                // This returns null when no entry uses the protocol. Callers use null to mean that
                // APDU is absent.
                return dataModel.Table.Find(x => x.Protocol == protocolType);
            }

        }
        /// <summary>
        /// The read contactless settings oid values from the reader
        /// </summary>
        class ContactlessSettingsReaderConfigurationItem : BaseReaderConfigurationItem
        {
            string currentValue;
            PivclassConfiguration configuration;
            ReaderInfo readerInfo;

            /// <summary>
            /// Initializes a new instance of the <see cref="ContactlessSettingsReaderConfigurationItem"/> class
            /// </summary>
            internal ContactlessSettingsReaderConfigurationItem()
            {
                OID = ContactlessSettingsOid;
            }
            /// <summary>
            /// Initializes a new instance of the <see cref="ContactlessSettingsReaderConfigurationItem"/> class
            /// </summary>
            /// <param name="value">The expected OID value</param>
            /// <param name="overwrite">set the new values or reset the current values</param>
            /// <param name="readerInfo">Readerinfo</param>
            internal ContactlessSettingsReaderConfigurationItem(PivclassConfiguration ths, string value, bool overwrite, ReaderInfo readerInfo) : this()
            {
                configuration = ths;
                this.readerInfo = readerInfo;
                currentValue = value;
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
            /// Build contactless settings rules for READ command
            /// </summary>
            /// <returns>The generated value</returns>
            string Build()
            {
                byte[] bytesArray = Util.HexStringToByteArray(currentValue);

                // Only runs when the dictionary already holds the BLE item, so the BLE OID must
                // come before this OID in currentOidValues or the lookup throws
                // KeyNotFoundException. The test compares the BLE item's Value with the raw value
                // it read, so byte 27 changes only when the BLE item's Build() changed something,
                // and never in overwrite mode, where the BLE item keeps the value it read.
                if (configuration.readerConfigurationItemDic[BLECentralParameterDataOid].Value != configuration.Props.CentralParameterDataOidReaderValue)
                {
                    // Flag adds one without wrapping checks, so 0xFF becomes 0x00 through the byte
                    // cast.
                    bytesArray[27] = Flag(bytesArray[27]);
                }
                

                return Util.ByteArrayToHexString(bytesArray);
            }

            /// <summary>
            /// The flag value for the contactless technology
            /// </summary>
            /// <param name="val">The current flag value</param>
            /// <returns>Flag value</returns>
            byte Flag(byte val)
            {
                return (byte)(val + 1);
            }

            /// <summary>
            /// Parse oid value string
            /// </summary>
            /// <param name="value">Parse oid value</param>
            protected override void Parse(string value)
            {
                
            }
        }
        #endregion
    }
}
