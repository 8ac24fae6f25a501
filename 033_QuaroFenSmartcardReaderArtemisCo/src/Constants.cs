using QuaroFen.Smartcard.Reader.Artemis.Configuration.Oids;

namespace QuaroFen.Smartcard.Reader.Artemis.Configuration
{
    /// <summary>
    /// Identifiers and values of the reader settings written by the configuration items.
    /// </summary>
    public static class Constants
    {
        public const string SETTINGS_DATA_MODELS_OID = Data.DATAMODELS_VS_PROTOCOLS;
        public const string SETTINGS_DELETE_OPERATION_OID = StoreOperation.DELETE;

        public const string SETTINGS_CSN_OID = Data.CSN_CONFIG;
        public const string SETTINGS_RAW_CSN_1_OID = Data.CSN_CONFIG_R8DOT3;
        public const string SETTINGS_CSN_RAW_ON = "01";
        public const string SETTINGS_CSN_RAW_OFF = "00";

        /// <summary>
        /// Counter identifiers are this prefix followed by the <see cref="CounterType"/> byte.
        /// </summary>
        public const string SETTINGS_COUNTERS_OID = "03010706";
        public const string SETTINGS_5N_COUNTER_OID = SETTINGS_COUNTERS_OID + "09";
        public const string SETTINGS_TDES_COUNTER_OID = SETTINGS_COUNTERS_OID + "0A";
        public const string SETTINGS_AES128_COUNTER_OID = SETTINGS_COUNTERS_OID + "0B";
        /// <summary>Counter value (8 bytes: seconds since the first timestamp, then the count) of a fresh counter.</summary>
        public const string SETTINGS_COUNTER_DEFAULT_VALUE = "0000000000000000";

        /// <summary>
        /// Origin of the secure element clock; counter timestamps count seconds from it.
        /// </summary>
        public const string ARTEMIS_SECURE_ELEMENT_FIRST_TIMESTAMP = "2000-01-01T00:00:00";
    }

    /// <summary>
    /// Error messages.
    /// </summary>
    public static class Errors
    {
        public const string TLV_PARSE_ERROR = "The data is shorter than its TLV lengths announce.";
    }

    /// <summary>
    /// Usernames of the SNMP sessions opened with the SAM.
    /// </summary>
    public static class ASN1TypeNames
    {
        /// <summary>OEM administrator.</summary>
        public const string VAL_USERNAME_QUAROFEN = Usernames.OEM_ADMIN_USERNAME;
        /// <summary>SNMP loader administrator.</summary>
        public const string VAL_USERNAME_MOCMASTERDEV = QuaroFen.Smartcard.CardEdge.Artemis.SamWithSnmpSupport.SNMPLOADER_ADMIN_USERNAME;
        /// <summary>SAM administrator.</summary>
        public const string VAL_USERNAME_QUAROFENMASTERDEV = QuaroFen.Smartcard.CardEdge.Artemis.SamWithSnmpSupport.ARTEMIS_SAM_HIDADMIN_USERNAME;
    }

    /// <summary>
    /// Tags of the key configuration file written by <see cref="MediaKeysBuilder"/>.
    /// </summary>
    public static class MediaConfiguration
    {
        public const string CONFIG_TAG_CONFIG = "config";
        public const string CONFIG_TAG_MIB2XML = "mib2xml";
        public const string CONFIG_TAG_DEFAULT_FILENAME = "defaultFileName";
        public const string CONFIG_TAG_KEY = "key";
        public const string CONFIG_TAG_VALUE = "value";
        public const string CONFIG_TAG_REFERENCE = "reference";
        public const string CONFIG_TAG_ACTIONS = "actions";
        public const string CONFIG_TAG_DEVICE = "device";
    }

    /// <summary>
    /// Reader software families; the key profiles differ from <see cref="Suite"/> on.
    /// </summary>
    public enum ReaderRelease
    {
        Legacy = 0,
        Suite = 1
    }
}
