/*
 * Declares MIFARE Plus AES operations on byte arrays: producing and checking authentication
 * cryptograms, computing and checking MACs, ciphering data, and stepping the read and write
 * counters.
 */
namespace QuaroFen.Smartcard.CardEdge.Mifare
{
    /// <summary>
    /// MIFARE Plus (SL3) AES authentication, MACs and ciphering.
    /// </summary>
    public interface IMifarePlusCryptoProvider
    {
        byte[] GetCryptogram(byte[] clearKey, byte[] encRndB, bool isAuthenticated);
        void VerifyCryptogram(byte[] clearKey, byte[] encRotatedRndA, bool isAuthenticated);
        byte[] CalculateTxMac(byte[] command, int length);
        bool VerifyRxMac(byte[] result, int absoluteBlockAddress, int length);
        void IncrementReadCount();
        void IncrementWriteCount();
        byte[] DecryptRxData(byte[] rxData, int offset, int length);
        byte[] EncryptTxData(byte[] dataToWrite, int numBlocks);
    }
}
