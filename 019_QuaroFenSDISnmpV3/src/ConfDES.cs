/*
 * Wraps .NET DES as an IConf in CBC mode with zero padding; each call creates a fresh DES, keys it
 * through DesKey and transforms all the data at once. Zero padding is not removed on decryption,
 * so 13 plaintext bytes come back as 16.
 */
using System;
using System.Security.Cryptography;

namespace QuaroFen.SDI.SnmpV3
{
    /// <summary>
    /// DES in CBC mode keyed by the first 8 key bytes; data is padded with zeros to whole blocks.
    /// </summary>
    public class ConfDES : IConf
    {
        public int BlockSize
        {
            get { return 8; }
        }

        public byte[] Encrypt(byte[] key, byte[] iv, byte[] data)
        {
            using (DES des = Create())
            using (ICryptoTransform transform = des.CreateEncryptor(DesKey(key), iv))
            {
                return transform.TransformFinalBlock(data, 0, data.Length);
            }
        }

        public byte[] Decrypt(byte[] key, byte[] iv, byte[] data)
        {
            using (DES des = Create())
            using (ICryptoTransform transform = des.CreateDecryptor(DesKey(key), iv))
            {
                return transform.TransformFinalBlock(data, 0, data.Length);
            }
        }

        /// <summary>
        /// Keeps the first 8 key bytes and drops the rest; a key shorter than 8 bytes makes
        /// Array.Copy throw.
        /// </summary>
        private static byte[] DesKey(byte[] key)
        {
            byte[] desKey = new byte[8];
            Array.Copy(key, desKey, desKey.Length);
            return desKey;
        }

        private static DES Create()
        {
            DES des = DES.Create();
            des.Mode = CipherMode.CBC;
            des.Padding = PaddingMode.Zeros;
            return des;
        }
    }
}
