namespace QuaroFen.Smartcard.CardEdge.DESfire
{
    /// <summary>
    /// Key type of an application created on a DESfire card.
    /// </summary>
    public enum DESfireCryptoMethod
    {
        KEY_DES,
        KEY_3K3DES,
        KEY_AES
    }
}
