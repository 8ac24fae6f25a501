namespace QuaroFen.Smartcard.Reader.Artemis.Configuration
{
    using QuaroFen.Asn1.Messaging.Artemis.Support;
    using QuaroFen.Smartcard.Reader.Artemis.DataModels;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    /// <summary>
    /// Use to configure the Data Model and Protocol configurations on the Artemis reader
    /// </summary>
    public class DataModelsAndProtocolsTable
    {
        /// <summary>
        /// The default, pre-configured Protocol Entries.
        /// </summary>
        static readonly ReadOnlyCollection<ProtocolEntry> DEFAULT_TABLE;
        /// <summary>
        /// These are the system data models that every default HCE protocol entry starts with.
        /// Reset and Remove reuse them, so their order matters.
        /// </summary>
        static readonly ReadOnlyCollection<DataModelEntry> DEFAULT_TABLE_ITEMS;
        List<ProtocolEntry> m_table;

        /// <summary>
        /// Initializes the DefaultTable.
        /// </summary>
        static DataModelsAndProtocolsTable()
        {
            // The four entries are created for the latest release, so they encode in the R8
            // layout.
            List<DataModelEntry> openConfigurationTable = new List<DataModelEntry>();
            {
                // CPS Number
                openConfigurationTable.Add(DataModelEntry.Create(DataModelType.CPS_Number, 0x00000000, (OperationFlags)0x00, CardType.CL_RF_Type_A_ISO14443_4, LedColor.RF_Card_Activity_Proximity_Sign_Yellow));

                // CSN Number
                openConfigurationTable.Add(DataModelEntry.Create(DataModelType.CSN_Number, 0x00000000, (OperationFlags)0x00, CardType.CL_RF_Type_A_ISO14443_4, LedColor.RF_Card_Activity_Proximity_Sign_Yellow));

                // DESFire File UID
                openConfigurationTable.Add(DataModelEntry.Create(DataModelType.DESFire_UID, 0x00000000, (OperationFlags)0x00, CardType.CL_RF_Type_A_ISO14443_4, LedColor.RF_Card_Activity_Proximity_Sign_Yellow));

                // MIFARE Plus
                openConfigurationTable.Add(DataModelEntry.Create(DataModelType.Mifare_Plus_UID, 0x00000000, (OperationFlags)0x00, CardType.CL_RF_Type_A_ISO14443_4, LedColor.RF_Card_Activity_Proximity_Sign_Blue));
            }
            DEFAULT_TABLE_ITEMS = new ReadOnlyCollection<DataModelEntry>(openConfigurationTable);


            OperationFlags mifareDesfireOpFlags = 
                OperationFlags.Mifare_Classic_Authentication_Enabled |
                OperationFlags.Mifare_Senior_Card_IDs_Enabled |
                OperationFlags.Wiegand_Facility_Code_Enabled;

            // OpenConfiguration / Default Table
            ProtocolEntry defaultEntry = new ProtocolEntry
            { Protocol = QuaroFen.Asn1.Messaging.Artemis.FrameProtocol.EnumType.OSS_NFC_HCE_Protocol };
            // The HCE entry copies the defaults and then receives one extra model.
            defaultEntry.DataModels.AddRange(DEFAULT_TABLE_ITEMS);
            // Count - 1 puts the Wiegand facility-code model just before the last default, giving
            // CPS, CSN, DESFire, Wiegand, Mifare Plus.
            defaultEntry.DataModels.Insert(DEFAULT_TABLE_ITEMS.Count - 1,
                DataModelEntry.Create(
                    DataModelType.Mifare_Wiegand_facility_Code,
                    0,
                    mifareDesfireOpFlags,
                    0,
                    LedColor.RF_Card_Activity_Proximity_Sign_Blue));

            // defaults
            DEFAULT_TABLE = new ReadOnlyCollection<ProtocolEntry>(
                new List<ProtocolEntry>
                {
                    defaultEntry,
                
                    // Mifare Classic Protocol / Alternate Table
                    new ProtocolEntry
                    {  Protocol = QuaroFen.Asn1.Messaging.Artemis.FrameProtocol.EnumType.Mifare_Classic_Protocol,
                        DataModels = 
                        {
                            // Only use the Mifare Wiegand Data Model
                            DataModelEntry.Create(
                                DataModelType.Mifare_Wiegand_facility_Code,
                                0,
                                mifareDesfireOpFlags,
                                CardType.CL_RF_Type_A_Only,
                                LedColor.RF_Card_Activity_Proximity_Sign_Blue)
                        }
                    },
                
                    // Mifare DESFire Protocol / Alternate Table
                    new ProtocolEntry
                    {  Protocol = QuaroFen.Asn1.Messaging.Artemis.FrameProtocol.EnumType.Mifare_DESFire_Protocol,
                        DataModels = 
                        {
                            // Only use the Mifare Wiegand Data Model
                            DataModelEntry.Create(
                                DataModelType.Mifare_Wiegand_facility_Code,
                                0,
                                mifareDesfireOpFlags,
                                CardType.CL_RF_Type_A_Only,
                                LedColor.RF_Card_Activity_Proximity_Sign_Blue)
                        }
                    },
                
                    // Mifare Plus Protocol / Alternate Table
                    new ProtocolEntry
                    {  Protocol = QuaroFen.Asn1.Messaging.Artemis.FrameProtocol.EnumType.Mifare_Plus_Protocol,
                        DataModels =
                        {
                            DataModelEntry.Create(
                                DataModelType.SELECT_OCS3_CPS_Number,
                                1,
                                mifareDesfireOpFlags,
                                CardType.All_RF_Card_Types,
                                LedColor.RF_Card_Activity_Proximity_Sign_Blue)
                        }
                    },
                
                    // ISO 14443-4 Protocol / Alternate Table
                    new ProtocolEntry
                    {  Protocol = QuaroFen.Asn1.Messaging.Artemis.FrameProtocol.EnumType.ISO14443_4_Protocol,
                        DataModels =
                        {
                            DataModelEntry.Create(
                                DataModelType.SELECT_OCS3_CPS_Number,
                                1,
                                mifareDesfireOpFlags,
                                CardType.All_RF_Card_Types,
                                LedColor.RF_Card_Activity_Proximity_Sign_Blue)
                        }
                    },
                
                    // OCR Protocol / Alternate Table
                    new ProtocolEntry
                    {  Protocol = QuaroFen.Asn1.Messaging.Artemis.FrameProtocol.EnumType.OCR_Protocol,
                        DataModels =
                        {
                            DataModelEntry.Create(
                                DataModelType.SELECT_OCS3_CPS_Number,
                                1,
                                mifareDesfireOpFlags,
                                CardType.All_RF_Card_Types,
                                LedColor.RF_Card_Activity_Proximity_Sign_Blue)
                        }
                    }
                });
        }

        /// <summary>
        /// Initializes a new Catalog configuration item that defaults to the preset, latest configuraiton.
        /// </summary>
        public DataModelsAndProtocolsTable()
        {
            // Each ProtocolEntry is copied so that changes to this instance leave the static
            // defaults untouched.
            m_table = new List<ProtocolEntry>();
            foreach (ProtocolEntry p in DEFAULT_TABLE)
            {
                ProtocolEntry copy = new ProtocolEntry { Protocol = p.Protocol };
                copy.DataModels.AddRange(p.DataModels);
                m_table.Add(copy);
            }
        }

        /// <summary>
        /// Initializes a new Catalog configuration item
        /// </summary>
        /// <param name="encodedTable">Encoded Data Models and Protocols Table</param>
        /// <param name="targetRelease">Target Release enumerator.</param>
        public DataModelsAndProtocolsTable(byte[] encodedTable, Release targetRelease)
        {
            // The release decides how each data model inside the encoded table is parsed.
            m_table = ProtocolEntry.Parse(encodedTable, targetRelease);
        }

        /// <summary>
        /// Gets the list of table entries
        /// </summary>
        public List<ProtocolEntry> Table { get { return m_table; } }

        /// <summary>
        /// Adds a Data Model to the specified protocol
        /// </summary>
        public void AddDataModel(Asn1.Messaging.Artemis.FrameProtocol.EnumType targetProtocol, DataModelEntry dm)
        {
            // If the protocol is absent, it is created and appended at the end of the table.
            ProtocolEntry target = GetProtocol(targetProtocol);
            target.DataModels.Add(dm);
        }

        /// <summary>
        /// Inserts a Data Model to the specified protocol
        /// </summary>
        public bool InsertDataModel(Asn1.Messaging.Artemis.FrameProtocol.EnumType targetProtocol, DataModelEntry dm, DataModelType insertBefore)
        {
            // If the protocol is missing it is still created, even when nothing is inserted and
            // false is returned.
            ProtocolEntry target = GetProtocol(targetProtocol);
            for(int i=0;i<target.DataModels.Count;i++)
            {
                // The match compares the raw Type with no translation, so the insertBefore value
                // has to be in the same release form as the stored entries.
                if (target.DataModels[i].Type == insertBefore)
                {
                    target.DataModels.Insert(i, dm);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Resets the table to the factory defaults
        /// </summary>
        public void Reset()
        {
            // Reset leaves only the HCE entry with the four system models. The other default
            // protocols and the Wiegand model are not restored.
            m_table.Clear();
            ProtocolEntry entry = new ProtocolEntry
            { Protocol = QuaroFen.Asn1.Messaging.Artemis.FrameProtocol.EnumType.OSS_NFC_HCE_Protocol };
            entry.DataModels.AddRange(DEFAULT_TABLE_ITEMS);
            m_table.Add(entry);
        }

        /// <summary>
        /// Removes the selected protocol from the table.
        /// </summary>
        public void Remove(Asn1.Messaging.Artemis.FrameProtocol.EnumType targetProtocol)
        {
            ProtocolEntry item = m_table.FirstOrDefault(p => p.Protocol == targetProtocol);
            if (item != null)
            {
                m_table.Remove(item);
                // Note: Removing this item will remove ALL default data modes as well, place the defaults back
                // if a protocol was removed
                if (targetProtocol == QuaroFen.Asn1.Messaging.Artemis.FrameProtocol.EnumType.OSS_NFC_HCE_Protocol)
                {
                    ProtocolEntry entry = new ProtocolEntry
                    { Protocol = QuaroFen.Asn1.Messaging.Artemis.FrameProtocol.EnumType.OSS_NFC_HCE_Protocol };
                    entry.DataModels.AddRange(DEFAULT_TABLE_ITEMS);
                    m_table.Insert(0, entry);
                }
            }
        }

        /// <summary>
        /// Removes the selected protocol from the table.
        /// </summary>
        public void Remove(Asn1.Messaging.Artemis.FrameProtocol.EnumType targetProtocol, DataModelEntry dm)
        {
            // System data models cannot be removed one at a time. An attempt throws
            // ArgumentException.
            Guard.Against<ArgumentException>(DataModelsFactory.IsSystemDataModel(dm.Type), "Cannot remove system data models.");
            ProtocolEntry item = m_table.FirstOrDefault(p => p.Protocol == targetProtocol);
            if (item != null)
            {
                // This removes the first entry equal to dm, which matches on card type and
                // translated type only.
                item.DataModels.Remove(dm);
            }
        }

        /// <summary>
        /// Returns the encoded structure that represents the Table
        /// </summary>
        public byte[] Encode()
        {
            List<byte> data = new List<byte>();
            foreach (ProtocolEntry protocol in m_table)
            {
                // Protocols with no models are skipped, so an empty protocol leaves no bytes.
                if (protocol.DataModels.Any())
                {
                    data.Add((byte)MessageBuilder.GetEnumTag(protocol.Protocol));
                    // The count is written in one byte, so more than 255 models would wrap around.
                    data.Add((byte)protocol.DataModels.Count);
                    foreach (DataModelEntry dm in protocol.DataModels)
                    {
                        // Each model adds 6 or 9 bytes depending on its class. These are not
                        // prefixed with a length.
                        data.AddRange(dm.Encoded);
                    }
                }
            }
            return data.ToArray();
        }

        /// <summary>
        /// Returns the encoded structure that represents the Table as a hex string
        /// </summary>
        public string EncodeString()
        {
            return Util.ByteArrayToHexString(this.Encode());
        }

        /// <summary>
        /// Gets or creates a new ProtocolEntry based on the given protocol.
        /// </summary>
        private ProtocolEntry GetProtocol(Asn1.Messaging.Artemis.FrameProtocol.EnumType x)
        {
            ProtocolEntry target = m_table.FirstOrDefault(p => p.Protocol == x);
            if (target == null)
            {
                target = new ProtocolEntry { Protocol = x };
                m_table.Add(target);
            }
            return target;
        }
    }
}
