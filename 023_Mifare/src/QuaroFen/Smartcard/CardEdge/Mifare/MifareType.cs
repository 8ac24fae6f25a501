namespace QuaroFen.Smartcard.CardEdge.Mifare
{
    /// <summary>
    /// MIFARE chip types told apart by SAK and ATS.
    /// </summary>
    public enum MifareType
    {
        Unknown,
        Mifare_Mini,
        Mifare_1K,
        Mifare_1K_IFX,
        Mifare_2K,
        Mifare_4K,
        Mifare_Plus_X,
        Mifare_Plus_S,
        Mifare_Ultralight
    }
}
