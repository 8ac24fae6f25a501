namespace QuaroFen.Smartcard.CardEdge.DESfire
{
    /// <summary>
    /// Key numbers of a DESfire application; 0x0E grants free access and 0x0F denies access.
    /// </summary>
    public enum DESfireKeyId : byte
    {
        Key00 = 0x00,
        Key01 = 0x01,
        Key02 = 0x02,
        Key03 = 0x03,
        Key04 = 0x04,
        Key05 = 0x05,
        Key06 = 0x06,
        Key07 = 0x07,
        Key08 = 0x08,
        Key09 = 0x09,
        Key0A = 0x0A,
        Key0B = 0x0B,
        Key0C = 0x0C,
        Key0D = 0x0D,
        FreeAccess = 0x0E,
        NoAccess = 0x0F
    }
}
