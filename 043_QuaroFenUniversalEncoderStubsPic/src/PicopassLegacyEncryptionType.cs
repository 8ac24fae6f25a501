namespace QuaroFen.UniversalEncoder.Stubs.PicopassProgrammer
{
    /// <summary>
    /// Encryption of the legacy application. NONE, DES and TripleDES carry the encryption byte of
    /// the legacy application directory (byte 7); NoEncryption is the default value.
    /// </summary>
    public enum PicopassLegacyEncryptionType : byte
    {
        NoEncryption = 0x00,
        NONE = 0x14,
        DES = 0x15,
        TripleDES = 0x17
    }
}
