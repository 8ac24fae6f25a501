/*
 * Declares MIFARE Classic crypto operations on byte arrays: a host cryptogram from the card UID
 * and random, built from a key OID or a clear key, a signature check, data ciphering, and trailer
 * key enciphering.
 */
namespace QuaroFen.Smartcard.CardEdge.Mifare
{
    /// <summary>
    /// MIFARE Classic (Crypto1) authentication and ciphering.
    /// </summary>
    public interface ICrypto1Provider
    {
        byte[] ComputeHostCryptogramFromOid(byte[] keyOid, byte[] cardUID, byte[] cardRandom);
        byte[] ComputeHostCryptogramFromClearKey(byte[] key, byte[] cardUID, byte[] cardRandomReceived);
        bool ValidateMifareCardSignature(byte[] cardSignature);
        byte[] Crypt1EncryptData(byte[] data);
        byte[] Crypt1DecryptData(byte[] data);
        byte[] Crypt1EncryptKey(byte[] keyAOid, byte[] acc, byte[] keyBOid);
    }
}
