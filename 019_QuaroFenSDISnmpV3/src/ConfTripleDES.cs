/*
 * Wraps .NET TripleDES as an IConf and passes the key through whole, so it must be 16 or 24 bytes.
 * Each call builds a fresh TripleDES in CBC mode and transforms all the data at once.
 */
using System.Security.Cryptography;

namespace QuaroFen.SDI.SnmpV3
{
    /// <summary>
    /// Triple DES (16-byte two-key or 24-byte three-key) in CBC mode; data is padded with zeros to
    /// whole blocks.
    /// </summary>
    public class ConfTripleDES : IConf
    {
        public int BlockSize
        {
            get { return 8; }
        }

        public byte[] Encrypt(byte[] key, byte[] iv, byte[] data)
        {
            using (TripleDES des = Create())
            using (ICryptoTransform transform = des.CreateEncryptor(key, iv))
            {
                return transform.TransformFinalBlock(data, 0, data.Length);
            }
        }

        public byte[] Decrypt(byte[] key, byte[] iv, byte[] data)
        {
            using (TripleDES des = Create())
            using (ICryptoTransform transform = des.CreateDecryptor(key, iv))
            {
                return transform.TransformFinalBlock(data, 0, data.Length);
            }
        }

        private static TripleDES Create()
        {
            TripleDES des = TripleDES.Create();
            des.Mode = CipherMode.CBC;
            // Zero padding survives decryption, so plaintext comes back rounded up to a multiple
            // of 8 bytes, ending in zeros.
            des.Padding = PaddingMode.Zeros;
            return des;
        }
    }
}
