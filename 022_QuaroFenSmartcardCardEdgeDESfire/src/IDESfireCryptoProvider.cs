/*
 * Declares what a DESfire card edge needs from a crypto engine: a cryptogram from the card's
 * random B, a check of the card's enciphered rotated random A, MAC computation and checking, and
 * ciphering of data sent and received.
 */
namespace QuaroFen.Smartcard.CardEdge.DESfire
{
    /// <summary>
    /// Cryptographic operations a DESfire card edge needs: authentication, MACs and ciphering.
    /// </summary>
    public interface IDESfireCryptoProvider
    {
        DESfireAuthenticationMode AuthenticationMode { get; }
        string GetCryptogram(DESfireKeyId authId, byte[] randomB, DESfireAuthenticationMode authMode);
        void AuthenticatePICC(DESfireKeyId authId, byte[] encrRotatedRandomA, DESfireAuthenticationMode authMode);
        string ComputeMac(string data);
        string VerifyMac(string data);
        string EncryptDataToSend(string data);
        string EncryptDataToSend(string data, string header);
        string DecryptReceivedData(string data, int length);
    }
}
