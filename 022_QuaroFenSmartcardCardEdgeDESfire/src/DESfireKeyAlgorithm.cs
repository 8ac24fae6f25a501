namespace QuaroFen.Smartcard.CardEdge.DESfire
{
    /// <summary>
    /// Key algorithm, as coded in the two upper bits of the key settings' key count byte.
    /// </summary>
    public enum DESfireKeyAlgorithm : byte
    {
        TDES = 0x00,
        TKTDES = 0x40,
        AES = 0x80
    }
}
