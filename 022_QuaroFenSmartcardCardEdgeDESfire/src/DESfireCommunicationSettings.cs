namespace QuaroFen.Smartcard.CardEdge.DESfire
{
    /// <summary>
    /// Communication settings of a DESfire file.
    /// </summary>
    public enum DESfireCommunicationSettings : byte
    {
        Plain = 0x00,
        MAC = 0x01,
        Ciphered = 0x03
    }
}
