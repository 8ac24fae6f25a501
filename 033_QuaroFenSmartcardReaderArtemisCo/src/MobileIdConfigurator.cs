using QuaroFen.Smartcard.Reader.Artemis.Configuration.Oids;

namespace QuaroFen.Smartcard.Reader.Artemis.Configuration
{
    /// <summary>
    /// Configuration identifiers of the mobile-id reader settings and the configurator MIB version.
    /// The older form of a setting and the form that replaces it from a later release are kept
    /// under separate names.
    /// </summary>
    public static class MobileIdConfigurator
    {
        public const string VERSION_MIB_4_1 = "4.1";

        public const string OID_CHUID = Data.CHUID_CONFIGURATION;
        public const string OID_ASK_CONFIGURATION = Data.PROX_ASK;

        /// <summary>Anti-passback setting, v1.2 layout.</summary>
        public const string OID_C4_TEST_APB_STATUS = Data.ANTIPASSBACK_CONFIGURATION;
        /// <summary>Anti-passback setting, v1.3 layout (release 8.3 on).</summary>
        public const string OID_APB_CONFIGURATION = Data.ANTIPASSBACK_CONFIGURATION_R83;

        /// <summary>CSN setting, v1.2 layout.</summary>
        public const string OID_C4_TEST_CSN_STATUS = Data.CSN_CONFIG;
        /// <summary>CSN setting, v1.3 layout (release 8.3 on).</summary>
        public const string OID_CHUID_FASCN_VALIDATION = Data.CSN_CONFIG_R8DOT3;

        public const string OID_AUTONOMOUS_MODE_GENERAL_POLLING = Data.AUTO_MODE_POLLING_CONFIGURATION_OLD;
        public const string OID_AUTONOMOUS_MODE_MULTI_APP_POLLING = Data.AUTO_MODE_POLLING_CONFIGURATION_NEW;

        public const string OID_READER_ASK_CLOCK_DATA = Data.CLOCK_AND_DATA_SETTINGS_R7;
        public const string OID_WIEGAND_ASK_CLOCK_DATA = Data.CLOCK_AND_DATA_SETTINGS;

        /// <summary>Data models versus protocols table: first, R3 and R8 layouts.</summary>
        public const string OID_NFC_APP_PROTOCOL_DATA_UNITS = Data.DATAMODELS_VS_PROTOCOLS;
        public const string OID_ARTEMIS_APP_PROTOCOL_DATA_UNITS = Data.DATAMODELS_VS_PROTOCOLS_R3;
        public const string OID_ARTEMIS_APP_PROTOCOL_DATA_UNITS_16 = Data.DATAMODELS_VS_PROTOCOLS_R8;

        public const string OID_KEYPAD_CONFIGURATION = Data.KEYPAD_CONFIGURATION;
        /// <summary>Record of the keypad values replaced by <see cref="Compatibility.KeypadConfigCompatibility"/>.</summary>
        public const string OID_KEYPAD_CONFIGURATION_APPLIED = Data.KEYPAD_CONFIGURATION + "01";
    }
}
