namespace QuaroFen.Smartcard.Reader.Artemis.Updater
{
    /// <summary>
    /// Values the firmware installers put in the install parameters and in the P1 of their
    /// PutData commands.
    /// </summary>
    public static class Firmware
    {
        /// <summary>
        /// Card types follow the order of the updater AIDs (core LPC 12, configuration 13,
        /// firmware 14, SDR 15, keypad 16, keyroller 17): the configuration installer sends 1 and
        /// the keyroller installer 5. The .NET application updater comes next.
        /// </summary>
        public const int CARD_TYPE_CM_LPC = 0x00;
        public const int CARD_TYPE_SLE88_MAIN = 0x02;
        public const int CARD_TYPE_SDR = 0x03;
        public const int CARD_TYPE_KEYPAD = 0x04;
        public const int CARD_TYPE_SLE88_APP = 0x06;

        /// <summary>
        /// Flash block the image is written from, sent in place of the counter.
        /// </summary>
        public const int WRITE_FLASH_START_BLOCK = 0x0000;

        /// <summary>
        /// Bytes per entry of the record offset array: each record size goes out as 4 hex digits.
        /// </summary>
        public const int ARRAY_ELEMENT_LENGTH = 2;

        public const byte INS_STORE_IMAGE_DATA = ArtemisApplet.P1.Firmware;
        public const byte INS_SET_IMAGE_OFFSET = ArtemisApplet.P1.FirmwareOffsets;
        /// <summary>
        /// Keypad and SDR images send no offset array; their catalog takes its place.
        /// </summary>
        public const byte INS_STORE_CATALOG = ArtemisApplet.P1.FirmwareOffsets;
        public const byte INS_SET_MASTER_AUTH_KEY = ArtemisApplet.P1.MasterAuthKey;
        public const byte INS_SET_MASTER_PRIV_KEY = ArtemisApplet.P1.MasterPrivKey;
        public const byte INS_SET_DIVERSIFIER = ArtemisApplet.P1.Diversifier;
        public const byte INS_SET_SNMP_AUTH_KEY = ArtemisApplet.P1.SamAuthKey;
        public const byte INS_SET_SNMP_PRIV_KEY = ArtemisApplet.P1.SamPrivKey;
        public const byte INS_ASSEMBLY_HIVE = ArtemisApplet.P1.LoadAssembly;
        public const byte INS_ASSEMBLY_NAME = ArtemisApplet.P1.LoadAssemblyName;
        public const byte INS_ASSEMBLY_SIGS = ArtemisApplet.P1.LoadAssemblySig;
        public const byte INS_ASSEMBLY_DOMAIN = ArtemisApplet.P1.LoadAppDomainName;
    }
}
