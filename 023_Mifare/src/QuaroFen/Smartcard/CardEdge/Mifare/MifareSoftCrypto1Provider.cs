/*
 * Implements ICrypto1Provider in software by passing buffers to the static Crypto1 routines, which
 * report success with a nonzero return. A zero return becomes null or false. Encryption and
 * decryption write into fixed 32-byte work buffers and then trim them to the size that Crypto1
 * reports.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using QuaroFen.Smartcard.Cryptography;

namespace QuaroFen.Smartcard.CardEdge.Mifare
{
    public class MifareSoftCrypto1Provider : ICrypto1Provider
    {
        public MifareSoftCrypto1Provider()
        {
        }

        public byte[] ComputeHostCryptogramFromOid(byte[] keyOid, byte[] cardUID, byte[] cardRandom)
        {
            return null;
        }

        public byte[] ComputeHostCryptogramFromClearKey(byte[] key, byte[] cardUID, byte[] cardRandomReceived)
        {
            // ComputeHostSignature fills this 9-byte buffer, which is returned whole.
            byte[] res = new byte[9];
            byte[] cardRandom = new byte[5];
            // A 4-byte card random is padded to 5 bytes with 0xFF in the last position. For
            // example, 01 02 03 04 becomes 01 02 03 04 FF. A 5-byte random overwrites all five
            // bytes. An input longer than five bytes makes Array.Copy throw.
            if (cardRandomReceived.Length == 4)
            {
                cardRandom[4] = 0xFF;
            }
            Array.Copy(cardRandomReceived, cardRandom, cardRandomReceived.Length);

            // A fresh host random is drawn on every call, so repeated calls with the same inputs
            // give different cryptograms.
            RandomNumberGenerator rng = RandomNumberGenerator.Create();
            byte[] hostRandom = new byte[4];
            rng.GetBytes(hostRandom);

            if (0 != Crypto1.ComputeHostSignature(key, cardUID, cardRandom, hostRandom, res))
            {
                return res;
            }
            return null;
        }

        public bool ValidateMifareCardSignature(byte[] cardSignature)
        {
            int retval = Crypto1.VerifyCardSignature(cardSignature);
            if (0 != retval)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public byte[] Crypt1EncryptData(byte[] data)
        {
            // Two extra zero bytes follow the data, but the length passed to Encrypt counts only
            // the original data.
            byte[] bDataToEncrypt = new byte[data.Length + 2];
            byte[] bEncryptedData = new byte[32];
            UInt16 size = 0;

            Array.Copy(data, bDataToEncrypt, data.Length);
            Crypto1.Encrypt(bDataToEncrypt, (UInt16)data.Length, bEncryptedData, ref size);

            // Only the first size bytes of the 32-byte work buffer are returned.
            byte[] res = new byte[size];
            Array.Copy(bEncryptedData, res, size);
            return res;
        }

        public byte[] Crypt1DecryptData(byte[] data)
        {
            byte[] decryptedData = new byte[32];
            UInt16 size = 0;

            if (0 != Crypto1.Decrypt(data, (UInt16)data.Length, decryptedData, ref size))
            {
                byte[] res = new byte[size];
                Array.Copy(decryptedData, res, size);
                return res;
            }
            return null;
        }

        public byte[] Crypt1EncryptKey(byte[] keyAOid, byte[] acc, byte[] keyBOid)
        {
            throw new Exception("Not Supported on this provider");
        }
    }
}
