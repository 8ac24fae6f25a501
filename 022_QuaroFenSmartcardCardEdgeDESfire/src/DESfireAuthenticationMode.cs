namespace QuaroFen.Smartcard.CardEdge.DESfire
{
    /// <summary>
    /// Authentication modes; the values are the DESfire authenticate command codes.
    /// </summary>
    public enum DESfireAuthenticationMode : byte
    {
        None = 0x00,
        NonCipheredData = 0x01,
        Authenticate = 0x0A,
        AuthenticateISO_2K3DES = 0x1A,
        AuthenticateISO_3K3DES = 0x1B,
        AuthenticateAES = 0xAA
    }
}
