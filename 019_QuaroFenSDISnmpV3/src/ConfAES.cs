/*
 * Wraps .NET Aes as an IConf. The constructor fixes mode and padding once; each Encrypt or Decrypt
 * then builds a fresh Aes with them and runs one TransformFinalBlock over all the data, so calls
 * share no cipher state. The key length picks AES-128, 192 or 256, and in ECB the IV is not used.
 */
using System.Security.Cryptography;
using QuaroFen.Crypto.Interfaces;

namespace QuaroFen.SDI.SnmpV3
{
    /// <summary>
    /// AES with a 128, 192 or 256-bit key. The ECB algorithm id or cipher selects ECB, else CBC.
    /// </summary>
    public class ConfAES : IConf
    {
        private readonly CipherMode m_mode;
        private readonly PaddingMode m_padding;

        public ConfAES(byte algoId, Cipher cipher, Padding padding)
        {
            // Either the ECB algorithm id or Cipher.Ecb is enough to choose ECB; every other
            // combination runs CBC.
            m_mode = (algoId == ConfFactory.AES_ECB || cipher == Cipher.Ecb) ? CipherMode.ECB : CipherMode.CBC;
            // PKCS5 and MsCrypto both map to PKCS7. Any other value means no padding, so the data
            // must then be a whole number of 16-byte blocks.
            switch (padding)
            {
                case Padding.PKCS5:
                case Padding.MsCrypto:
                    m_padding = PaddingMode.PKCS7;
                    break;
                case Padding.Zeros:
                    m_padding = PaddingMode.Zeros;
                    break;
                default:
                    m_padding = PaddingMode.None;
                    break;
            }
        }

        public int BlockSize
        {
            get { return 16; }
        }

        public byte[] Encrypt(byte[] key, byte[] iv, byte[] data)
        {
            using (Aes aes = Create())
            using (ICryptoTransform transform = aes.CreateEncryptor(key, iv))
            {
                return transform.TransformFinalBlock(data, 0, data.Length);
            }
        }

        public byte[] Decrypt(byte[] key, byte[] iv, byte[] data)
        {
            using (Aes aes = Create())
            using (ICryptoTransform transform = aes.CreateDecryptor(key, iv))
            {
                return transform.TransformFinalBlock(data, 0, data.Length);
            }
        }

        private Aes Create()
        {
            Aes aes = Aes.Create();
            aes.Mode = m_mode;
            aes.Padding = m_padding;
            return aes;
        }
    }
}
