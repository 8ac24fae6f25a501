namespace QuaroFen.Smartcard.CardEdge.DESfire
{
    /// <summary>
    /// File types of a DESfire application.
    /// </summary>
    public enum DESfireFileType : byte
    {
        Standard = 0x00,
        Backup = 0x01,
        Value = 0x02,
        Linear = 0x03,
        Cyclic = 0x04
    }
}
