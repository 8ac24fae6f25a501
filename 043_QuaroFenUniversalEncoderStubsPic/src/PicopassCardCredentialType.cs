namespace QuaroFen.UniversalEncoder.Stubs.PicopassProgrammer
{
    /// <summary>
    /// Credentials found on a Picopass card, sent as one byte in the key rolling command: a secure
    /// object only (01), the legacy application without (02) or with (03) a secure object.
    /// </summary>
    public enum PicopassCardCredentialType : byte
    {
        None = 0x00,
        SOOnly = 0x01,
        LegacyELBETOApp = 0x02,
        LegacyELBETOAppAndSO = 0x03
    }
}
