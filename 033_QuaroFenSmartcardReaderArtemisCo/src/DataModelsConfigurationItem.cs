namespace QuaroFen.Smartcard.Reader.Artemis.Configuration
{
    using QuaroFen.Smartcard.Media;
    using QuaroFen.Smartcard.Reader.Artemis.DataModels;
    using System.Collections.Generic;

    /// <summary>
    /// Use to configure the Data Models configurations the Artemis reader
    /// </summary>
    public class DataModelsConfigurationItem
        : ConfigurationItem
    {
        /// <summary>
        /// On the first add, the preamble needs to be properly configured, this is a complete ordered list of all system data models
        /// </summary>
        static List<DataModelEntry> systemDataModels;

        /// <summary>
        /// Initializes a new instance of the class
        /// </summary>
        static DataModelsConfigurationItem()
        {
            systemDataModels = new List<DataModelEntry>();
            systemDataModels.Add(DataModelEntry.Create(DataModelType.CPS_Number,
                0x00000000,
                (OperationFlags)0x00,
                CardType.CL_RF_Type_A_ISO14443_4,
                LedColor.RF_Card_Activity_Proximity_Sign_Yellow));
            systemDataModels.Add(DataModelEntry.Create(DataModelType.CSN_Number,
                0x00000000,
                (OperationFlags)0x00,
                CardType.CL_RF_Type_A_ISO14443_4,
                LedColor.RF_Card_Activity_Proximity_Sign_Yellow));
            systemDataModels.Add(DataModelEntry.Create(DataModelType.DESFire_UID,
                0x00000000,
                (OperationFlags)0x00,
                CardType.CL_RF_Type_A_ISO14443_4,
                LedColor.RF_Card_Activity_Proximity_Sign_Yellow));
            systemDataModels.Add(DataModelEntry.Create(DataModelType.Mifare_Plus_UID,
                0x00000000,
                (OperationFlags)0x00,
                CardType.CL_RF_Type_A_ISO14443_4,
                LedColor.RF_Card_Activity_Proximity_Sign_Blue));
        }

        /// <summary>
        /// Initializes a new instance of the class
        /// </summary>
        public DataModelsConfigurationItem(IMedia media, params DataModelEntry[] dataModels)
            : base(Constants.SETTINGS_DATA_MODELS_OID)
        {
            this.AddDataModels(media.Protocol, dataModels);
        }

        /// <summary>
        /// Initializes a new instance of the class
        /// </summary>
        public DataModelsConfigurationItem(RF_Protocol protcol, params DataModelEntry[] dataModels)
            : base(Constants.SETTINGS_DATA_MODELS_OID)
        {
            this.AddDataModels(protcol, dataModels);
        }

        /// <summary>
        /// Initializes a new instance of the class
        /// </summary>
        public DataModelsConfigurationItem(DataModelsAndProtocolsTable fullTable)
            : base(Constants.SETTINGS_DATA_MODELS_OID, fullTable.EncodeString())
        { }

        public void Add(RF_Protocol protcol, params DataModelEntry[] dataModels)
        {
            this.AddDataModels(protcol, dataModels);
        }

        private void AddDataModels(RF_Protocol protcol, DataModelEntry[] dataModels)
        {
            bool firstAdd;
            int count = systemDataModels.Count;
            // When HCE is the first protocol added, its models share the header written for the
            // system models, so the count covers both.
            if (protcol == RF_Protocol.OSS_NFC_HCE_Protocol)
                count += dataModels.Length;

            // This is the first add, add the system data models as well (Note: These data models CANNOT be changed)
            if (string.IsNullOrEmpty(this.Value))
            {
                firstAdd = true;
                this.Value = ((byte)RF_Protocol.OSS_NFC_HCE_Protocol).ToString(HexFormat) +
                             count.ToString(HexFormat);
                foreach (DataModelEntry entry in systemDataModels)
                    this.Value += Util.ByteArrayToHexString(entry.Encoded);
            }
            else
                firstAdd = false;
            // This writes a new protocol header unless this is the first HCE add, whose models
            // continue the section opened above. A later HCE add starts a second HCE section.
            if (!firstAdd || protcol != RF_Protocol.OSS_NFC_HCE_Protocol)
                this.Value += ((byte)protcol).ToString(HexFormat) +
                              dataModels.Length.ToString(HexFormat);
            foreach (DataModelEntry entry in dataModels)
                this.Value += Util.ByteArrayToHexString(entry.Encoded);
        }
    }
}
