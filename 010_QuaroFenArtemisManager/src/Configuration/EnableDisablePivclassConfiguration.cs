/*
 * Turns a reader's PIVClass protocol support on or off by coordinating three reader configuration
 * items, each tied to one OID. The three-argument BuildReaderConfigurationItemList creates the
 * items from the values read for those OIDs. Every item works through this object's shared Props.
 * The central-parameter item stores the raw read value and rewrites one flag byte. The data-model
 * item adds or removes the PIVClass entry in a data-models-and-protocols table. The
 * properties-version item increments a version byte when the central-parameter value changed. With
 * overwrite set, each item keeps its read value unchanged, and settings move to and from templates
 * as JSON through the nested Properties class.
 */
using System;
using System.Collections.Generic;
using QuaroFen.ArtemisManager.Configuration.DataModel;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.Asn1.Messaging.Artemis;
using Newtonsoft.Json;
using QuaroFen.ArtemisManager.ResX;
using Newtonsoft.Json.Linq;


namespace QuaroFen.ArtemisManager.Configuration
{
    public class EnableDisablePivclassConfiguration : IReaderConfiguration
    {
        /// <summary>
        /// Fallback table that DataModelConfigurationItem.GetDataModelsAndProtocolsTable parses
        /// whenever the reader info carries no DataModelVsProtocolTable_R8.
        /// </summary>
        const string
        DATAMODELS_VS_PROTOCOL_TABLE_OID_SEEXPRESS_R9_VALUE = "15024C87F761000007070885B392BC0000"
                                        + "07070802070000000100000004030000000200000004030000001500000004034C87F761000007000885B392"
                                        + "BC00000704080000000A000000040887554C40000107000804024C87F7610000070308"
                                        + "63BC8AFF00000703081702C888DC80000007FF087F2C3A3A00000700080B01B1"
                                        + "CD2E0F000107FF080A01B1CD2E0F000107FF08";
        /// <summary>
        /// Build writes one of these two values into byte 2 of the central-parameter value. 0 has
        /// bits 0 and 1 clear, so Parse reads it back as EnhancedFlagEnabled true. 31 (0x1F) has
        /// both bits set, so Parse reads it back as false.
        /// </summary>
        const byte BLECENTRAL_PARAM_ENHANCEDFLAG_ENABLE = 0;
        const byte BLECENTRAL_PARAM_ENHANCEDFLAG_DISABLE = 31;
        DeviceContext _deviceContext;
        /// <summary>
        /// Items keyed by OID. This stays null until the three-argument
        /// BuildReaderConfigurationItemList fills it, which happens once.
        /// PropertiesVersionListReaderConfigurationItem looks up the central-parameter item here.
        /// </summary>
        Dictionary<string, IReaderConfigurationItem> readerConfigurationItemDic;
        /// <summary>
        /// Settings shared by all three nested items: the flags decide what each Build produces,
        /// and the Parse methods record what the reader reports.
        /// </summary>
        public Properties Props { get; private set; }

        public EnableDisablePivclassConfiguration()
        {
            Props = new Properties();
        }

        /// <summary>
        /// Restores settings from a template. Because Properties is opt-in, only members marked
        /// JsonProperty are read, so dataModelsAndProtocolsTable starts out null.
        /// </summary>
        public EnableDisablePivclassConfiguration(ConfigurationItemInfo itemInfo)
        {
            Props = itemInfo.Properties.ToObject<Properties>();
        }
        public string Id
        {
            get
            {
                return "b043fbbc -451b-485d-9b0f-02c811ef6eae";
            }
        }

        public bool SkipReading
        {
            get
            {
                return false;
            }
        }

        public List<string> RequiredAssemblies
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the items cached by the three-argument overload. If that overload has not run
        /// yet, the dictionary is null and the List constructor throws ArgumentNullException.
        /// </summary>
        public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo)
        {
            return new List<IReaderConfigurationItem>(readerConfigurationItemDic.Values);
        }

        public List<IReaderConfigurationItem> OverwriteBuildReaderConfigurationItemList(ReaderInfo readerInfo)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Builds the items only on the first call. Later calls return the cached items and ignore
        /// their arguments, including a different overwrite flag. OIDs other than the three known
        /// ones are skipped, and a repeated OID makes Dictionary.Add throw ArgumentException.
        /// </summary>
        public List<IReaderConfigurationItem> BuildReaderConfigurationItemList(ReaderInfo readerInfo, List<OidValue> currentOidValues, bool overwrite)
        {
            if (readerConfigurationItemDic == null)
            {
                readerConfigurationItemDic = new Dictionary<String, IReaderConfigurationItem>();
                // With a null or empty list the dictionary stays empty, so an empty item list is
                // returned and later calls cannot refill it.
                if (currentOidValues != null && currentOidValues.Count > 0)
                {
                    foreach (OidValue oidValue in currentOidValues)
                    {
                        string oid = oidValue.OID;
                        switch (oid)
                        {
                            case BLECentralParameterDataReaderConfigurationItem.DEFAULT_OID_VALUE:
                                {
                                    BLECentralParameterDataReaderConfigurationItem item = new BLECentralParameterDataReaderConfigurationItem(this, oidValue.Value, overwrite);
                                    readerConfigurationItemDic.Add(BLECentralParameterDataReaderConfigurationItem.DEFAULT_OID_VALUE, item);
                                    break;
                                }
                            case DataModelConfigurationItem.DEFAULT_OID_VALUE:
                                {
                                    DataModelConfigurationItem item = new DataModelConfigurationItem(this, oidValue.Value, overwrite, readerInfo);
                                    readerConfigurationItemDic.Add(DataModelConfigurationItem.DEFAULT_OID_VALUE, item);
                                    break;
                                }
                            // When overwrite is false, this item's constructor fetches the
                            // central-parameter item from the dictionary. That OID must therefore
                            // appear earlier in currentOidValues, or a KeyNotFoundException
                            // results.
                            case PropertiesVersionListReaderConfigurationItem.DEFAULT_OID_VALUE:
                                {
                                    PropertiesVersionListReaderConfigurationItem item = new PropertiesVersionListReaderConfigurationItem(this, oidValue.Value, overwrite, readerInfo);
                                    readerConfigurationItemDic.Add(PropertiesVersionListReaderConfigurationItem.DEFAULT_OID_VALUE, item);
                                    break;
                                }
                        }
                    }
                }
            }

            return new List<IReaderConfigurationItem>(readerConfigurationItemDic.Values);
        }

        /// <summary>
        /// Always the same three OIDs. The central-parameter OID is listed before the
        /// properties-version OID, which is the order the three-argument build needs in
        /// currentOidValues.
        /// </summary>
        public List<string> OIDsToRead(ReaderInfo readerInfo)
        {
            List<string> oids = new List<string>();
            oids.Add(BLECentralParameterDataReaderConfigurationItem.DEFAULT_OID_VALUE);
            oids.Add(DataModelConfigurationItem.DEFAULT_OID_VALUE);
            oids.Add(PropertiesVersionListReaderConfigurationItem.DEFAULT_OID_VALUE);
            return oids;
        }
        /// <summary>
        /// Exports only the three boolean flags in a new Properties object.
        /// CentralParameterDataOidReaderValue is left unset and so is serialized as null.
        /// dataModelsAndProtocolsTable has no JsonProperty attribute, so it is not written.
        /// </summary>
        public ConfigurationItemInfo ToConfigurationTemplateItemInfo()
        {
            ConfigurationItemInfo itemInfo = new ConfigurationItemInfo
            {
                Id = "b043fbbc -451b-485d-9b0f-02c811ef6eae",
                Description = AppResources.PIVClassSettings,
            };
            Properties properties = new Properties
            {
                EnhancedFlagEnabled = Props.EnhancedFlagEnabled,
                ApduOverBLEDataModelEnabled = Props.ApduOverBLEDataModelEnabled,
                PivSettingsEnabled = Props.PivSettingsEnabled,
            };
            itemInfo.Properties = JObject.FromObject(properties);
            return itemInfo;
        }

        /// <summary>
        /// Opt-in serialization: only members marked JsonProperty go to or come from JSON.
        /// </summary>
        [JsonObject(MemberSerialization.OptIn)]
        public class Properties
        {
            [JsonProperty]
            public bool PivSettingsEnabled { get; set; }
            [JsonProperty]
            public bool EnhancedFlagEnabled { get; set; }
            [JsonProperty]
            public bool ApduOverBLEDataModelEnabled { get; set; }
            [JsonProperty]
            public string CentralParameterDataOidReaderValue { get; set; }
            /// <summary>
            /// Build in DataModelConfigurationItem sets this to the table it encoded. It has no
            /// JsonProperty attribute, so it is kept out of JSON.
            /// </summary>
            public DataModelsAndProtocolsTable dataModelsAndProtocolsTable { get; set; }
            /// <summary>
            /// True only when both flags set by the Parse methods are true. For example,
            /// EnhancedFlagEnabled true with ApduOverBLEDataModelEnabled false gives false.
            /// </summary>
            public bool PivClassEnabled()
            {
                return EnhancedFlagEnabled && ApduOverBLEDataModelEnabled;
            }
        }
        /// <summary>
        /// Handles the central-parameter OID. It keeps the value read from the reader in Props and
        /// changes only byte 2 of it, according to PivSettingsEnabled.
        /// </summary>
        public class BLECentralParameterDataReaderConfigurationItem : BaseReaderConfigurationItem
        {
            internal const string DEFAULT_OID_VALUE = "030107030A1B";
            internal EnableDisablePivclassConfiguration dc;
            internal BLECentralParameterDataReaderConfigurationItem()
            {
                OID = DEFAULT_OID_VALUE;
            }
            internal BLECentralParameterDataReaderConfigurationItem(EnableDisablePivclassConfiguration dc, string value, bool overwrite) : this()
            {
                this.dc = dc;
                // Stored before Build runs, because Build works from this copy and
                // PropertiesVersionListReaderConfigurationItem compares against it to detect a
                // change.
                this.dc.Props.CentralParameterDataOidReaderValue = value;

                if (overwrite)
                    Value = value;
                else
                    Value = Build();
            }

            /// <summary>
            /// Decodes the stored hex, replaces byte 2 and re-encodes. Example: with byte 2 read as
            /// 0x1F and PivSettingsEnabled true, byte 2 becomes 0x00 and the result differs from
            /// the read value. The value must be at least three bytes long or indexing throws
            /// IndexOutOfRangeException.
            /// </summary>
            public string Build()
            {
                byte[] hexString = Util.HexStringToByteArray(dc.Props.CentralParameterDataOidReaderValue);
                hexString[2] = dc.Props.PivSettingsEnabled ? BLECENTRAL_PARAM_ENHANCEDFLAG_ENABLE : BLECENTRAL_PARAM_ENHANCEDFLAG_DISABLE;
                return Util.ByteArrayToHexString(hexString);

            }

            /// <summary>
            /// Sets EnhancedFlagEnabled true when either bit 0 or bit 1 of byte 2 is clear, and
            /// false only when both are set. For example, 0x1D (bit 1 clear) gives true and 0x1F
            /// gives false.
            /// </summary>
            protected override void Parse(string value)
            {
                byte[] hexString = Util.HexStringToByteArray(value);
                if ((hexString[2] & 0x01) == 0x00 || (hexString[2] & 0x02) == 0x00)
                {
                    dc.Props.EnhancedFlagEnabled = true;
                    return;
                }
                if ((hexString[2] & 0x01) == 0x01 && (hexString[2] & 0x02) == 0x02)
                {
                    dc.Props.EnhancedFlagEnabled = false;
                }

            }


        }
        /// <summary>
        /// Handles the data-models-and-protocols OID. Build adds or removes the PIVClass protocol
        /// entry in a table taken from the reader info, and Parse records whether that entry
        /// exists.
        /// </summary>
        public class DataModelConfigurationItem : BaseReaderConfigurationItem
        {
            internal const string DEFAULT_OID_VALUE = "030107015F";
            private ReaderInfo _readerInfo;

            internal EnableDisablePivclassConfiguration dc;
            internal DataModelConfigurationItem()
            {
                OID = DEFAULT_OID_VALUE;
            }
            internal DataModelConfigurationItem(EnableDisablePivclassConfiguration dc, string value, bool overwrite, ReaderInfo readerInfo) : this()
            {
                this.dc = dc;
                _readerInfo = readerInfo;

                if (overwrite)
                    Value = value;
                else
                    Value = Build();
            }

            public string Build()
            {
                return ProcessDatamodelAndProtocol();
            }

            private string ProcessDatamodelAndProtocol()
            {
                // A fresh table is parsed on every call, so no change carries over from an earlier
                // Build or Parse.
                DataModelsAndProtocolsTable dataModelsAndProtocolsTable = GetDataModelsAndProtocolsTable(_readerInfo);

                uint ROM_COMMS_ADMIN_DATAMODEL = 0x4C87F761;
                uint ROM_COMMS_DATAMODEL = 0x85B392BC;

                const uint SLOT0 = 0;

                const uint OBJECT1 = 7;
                const uint OBJECT7 = 7;
                const uint OBJECT8 = 8;

                //datamodel {id=0x4C87F761, slots={{slot=0x00000000, object1={path_id=7}, object7=7, object8=8}
                DataModelEntry dataModelEntry1 = new DataModelEntry(ROM_COMMS_ADMIN_DATAMODEL, SLOT0, OBJECT1, OBJECT7, OBJECT8);

                //datamodel {id=0x85B392BC, slots={{slot=0x00000000, object1={path_id=7}, object7=7, object8=8}
                DataModelEntry dataModelEntry2 = new DataModelEntry(ROM_COMMS_DATAMODEL, SLOT0, OBJECT1, OBJECT7, OBJECT8);

                // Find returns null when the table has no PIVClass entry, and that result drives
                // the add-or-remove choice below.
                ProtocolEntry pe = GetProtocolEntry(dataModelsAndProtocolsTable, FrameProtocol.EnumType.PIVClass);

                // Enabling adds the entry only if it is missing, leaving an existing entry and its
                // data models as they are. Disabling removes it only if present. Either way, a
                // table that already matches is encoded unchanged.
                if (dc.Props.PivSettingsEnabled)
                {
                    if (pe == null)
                    {
                        // The two data models are attached only when Insert returns an entry. The
                        // admin-named entry is placed first and the second entry is added after
                        // it.
                        ProtocolEntry newProtocolEntry = dataModelsAndProtocolsTable.Insert(0, FrameProtocol.EnumType.PIVClass);
                        if (newProtocolEntry != null)
                        {
                            dataModelsAndProtocolsTable.InsertDataModelFirst(FrameProtocol.EnumType.PIVClass, dataModelEntry1);
                            dataModelsAndProtocolsTable.AddDataModel(FrameProtocol.EnumType.PIVClass, dataModelEntry2);
                        }
                    }
                }
                else
                {
                    if (pe != null)
                        dataModelsAndProtocolsTable.Remove(FrameProtocol.EnumType.PIVClass);
                }

                // Kept in Props so the table that was encoded remains available after Build.
                dc.Props.dataModelsAndProtocolsTable = dataModelsAndProtocolsTable;

                return dataModelsAndProtocolsTable.EncodeString();
            }

            /// <summary>
            /// Sets ApduOverBLEDataModelEnabled true exactly when the table obtained from the
            /// stored reader info contains a PIVClass protocol entry.
            /// </summary>
            protected override void Parse(string value)
            {
                DataModelsAndProtocolsTable dataModelsAndProtocolsTable = GetDataModelsAndProtocolsTable(_readerInfo);
                ProtocolEntry protocolEntry = GetProtocolEntry(dataModelsAndProtocolsTable, FrameProtocol.EnumType.PIVClass);

                dc.Props.ApduOverBLEDataModelEnabled = protocolEntry != null;

            }

            /// <summary>
            /// Prefers the R8 table carried by the reader info and falls back to the built-in
            /// constant when that table is null.
            /// </summary>
            public DataModelsAndProtocolsTable GetDataModelsAndProtocolsTable(ReaderInfo readerInfo)
            {
                if (readerInfo.DataModelVsProtocolTable_R8 == null)
                {
                    return new DataModelsAndProtocolsTable(Util.HexStringToByteArray(DATAMODELS_VS_PROTOCOL_TABLE_OID_SEEXPRESS_R9_VALUE));
                }
                else
                    return new DataModelsAndProtocolsTable(readerInfo.DataModelVsProtocolTable_R8);
            }

            public ProtocolEntry GetProtocolEntry(DataModelsAndProtocolsTable dataModel, FrameProtocol.EnumType protocolType)
            {
                return dataModel.Table.Find(pe => pe.Protocol == protocolType);
            }

        }
        /// <summary>
        /// Handles the properties-version OID. It copies the read value and increments byte 27 when
        /// the central-parameter item's built value differs from the value read from the reader.
        /// </summary>
        class PropertiesVersionListReaderConfigurationItem : BaseReaderConfigurationItem
        {
            internal const string DEFAULT_OID_VALUE = "030107030A1E";
            string PropertyVersionListOidReaderValue;
            internal EnableDisablePivclassConfiguration dc;
            ReaderInfo _readerInfo;

            internal PropertiesVersionListReaderConfigurationItem()
            {
                OID = DEFAULT_OID_VALUE;
            }
            internal PropertiesVersionListReaderConfigurationItem(EnableDisablePivclassConfiguration dc, string value, bool overwrite, ReaderInfo readerInfo) : this()
            {
                this.dc = dc;
                _readerInfo = readerInfo;

                PropertyVersionListOidReaderValue = value;

                if (overwrite)
                    Value = value;
                else
                    Value = Build();
            }

            /// <summary>
            /// In an unchecked context the byte cast wraps, so 0xFF becomes 0x00.
            /// </summary>
            private byte AdjustVersion(byte currentValue)
            {
                return (byte)(currentValue + 1);
            }
            /// <summary>
            /// An ordinal string comparison of the two hex values decides the increment, so the
            /// version moves only when the central item's byte 2 actually changed. Example: byte 2
            /// going from 0x1F to 0x00 turns a p[27] of 0x04 into 0x05. The value needs at least 28
            /// bytes.
            /// </summary>
            string Build()
            {
                byte[] p = Util.HexStringToByteArray(PropertyVersionListOidReaderValue);

                if (dc.readerConfigurationItemDic[BLECentralParameterDataReaderConfigurationItem.DEFAULT_OID_VALUE].Value != dc.Props.CentralParameterDataOidReaderValue)
                    p[27] = AdjustVersion(p[27]);

                return Util.ByteArrayToHexString(p);
            }
            protected override void Parse(string value)
            {
            }
        }
    }
}
