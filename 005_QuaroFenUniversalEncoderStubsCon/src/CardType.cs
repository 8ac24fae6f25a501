namespace QuaroFen.UniversalEncoder.Stubs.ConfigCardProgrammer
{
    /// <summary>
    /// Commands of the config-card interpreter, sent as the first byte of each command. Values in
    /// the order ConfigCardProgrammer first names them, from 0x01 on.
    /// </summary>
    public enum CardType : byte
    {
        SELECT_CONFIG_CARD = 0x01,
        SELECT_KEYROLLER_CARD = 0x02,
        SELECT_APPLOADER_CARD = 0x03,
        WHITE_CREDITS_COUNT = 0x04,
        ENABLE_DISABLE_SECRET_KEYS_FEATURES = 0x05,
        SET_SECURE_COUNTERS = 0x06,
        SET_COUNTERS = 0x07,
        CHECK_IF_CONFIG_CARD = 0x08,
        RESET_SECURE_SESSIONS = 0x09,
        OPEN_SECURE_CHANNEL = 0x0A,
        CHECK_IF_KEY_ROLLER_CARD = 0x0B,
        CHECK_IF_APPLOADER_CARD = 0x0C,
        GET_APPLET_VERSION = 0x0D,
        SET_KEYS = 0x0E,
        SET_AUTHENTICATION_KEY = 0x0F,
        SET_PRIVACY_KEY = 0x10,
        SET_NEW_AUTHENTICATION_KEY = 0x11,
        SET_NEW_PRIVACY_KEY = 0x12,
        FINALIZE_PERSONALIZATION = 0x13,
        SET_ASSEMBLIES = 0x14,
        SET_OIDS = 0x15,
        SET_DATA = 0x16,
        SET_CONFIG = 0x17,
        SELECT_FIXED_KEYS = 0x18,
        SEND_SECURE_APDU = 0x19,
        SEND_APDU = 0x1A,
        CLOSE_SECURITY_CREDENTIALS = 0x1B
    }
}
