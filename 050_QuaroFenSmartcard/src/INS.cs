namespace QuaroFen.Smartcard
{
    /// <summary>
    /// Instruction byte of a command APDU (ISO/IEC 7816-4 and GlobalPlatform).
    /// </summary>
    public enum INS : byte
    {
        INITIALIZE_UPDATE = 0x50,
        EXTERNAL_AUTHENTICATE = 0x82,
        SELECT = 0xA4,
        GET_DATA = 0xCA,
        DELETE = 0xE4,
        INSTALL = 0xE6,
        LOAD = 0xE8,
        GET_STATUS = 0xF2
    }
}
