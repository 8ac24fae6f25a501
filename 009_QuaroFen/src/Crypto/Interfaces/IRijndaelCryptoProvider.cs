/*
 * Declares cipher mode and padding choices, and a provider contract with settable key material
 * that encrypts and decrypts strings or returns ICryptoTransform objects for stream use.
 */
using System.Security.Cryptography;

namespace QuaroFen.Crypto.Interfaces
{
    public enum Cipher
    {
        Cbc = 0x01,
        Ecb = 0x02,
        /// <summary>
        /// This is an alias of Cbc with the same value 0x01, so both names compare equal.
        /// </summary>
        CBC = Cbc,
    }

    public enum Padding
    {
        None = 0x01,
        Zeros = 0x02,
        MsCrypto = 0x03,
        PKCS5 = 0x04,
    }

    public interface IRijndaelCryptoProvider
    {
        Cipher Cipher { get; set; }
        Padding Padding { get; set; }
        byte[] IV { get; set; }
        byte[] Key { get; set; }
        int KeyLength { get; set; }
        string Encrypt(string plainDatay);
        string Decrypt(string cryptogram);
        ICryptoTransform CreateEncryptor();
        ICryptoTransform CreateEncryptor(byte[] key, byte[] iv);
        ICryptoTransform CreateDecryptor();
        ICryptoTransform CreateDecryptor(byte[] key, byte[] iv);
    }
}
