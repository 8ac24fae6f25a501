/*
 * Static DESFire crypto helpers: a single-DES versus triple-DES key test, a CRC16 and a CRC32, two
 * MAC builders on BouncyCastle engines, and hand-rolled 8-byte CBC chaining over DES-EDE for
 * received and for sent data. The methods share no state, but CBCReceive and CBCSend write
 * chaining blocks back into the caller's iv array.
 */
using System;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.Macs;
using Org.BouncyCastle.Crypto;
using System.Security.Cryptography;
using QuaroFen;

namespace QuaroFen.Smartcard.CardEdge.DESfire
{

    public class DESfireCryptoUtils
    {

        /// <summary>
        /// An 8-byte key counts as single DES; otherwise bytes 0-7 are compared with bytes 8-15,
        /// and equal halves also return false. Any other key shorter than 16 bytes makes Array.Copy
        /// throw.
        /// </summary>
        public static bool IsKeyTripleDES(byte[] key)
        {
            if (key.Length == 8)
                return false; // singly-encrypting DES

            bool moreThan8Different = false;
            byte[] first8bytes = new byte[8];

            Array.Copy(key, 8, first8bytes, 0, 8);
            for (int i = 0; i < 8; i++)
            {
                if (key[i] != first8bytes[i])
                {
                    moreThan8Different = true;
                    break;
                }
            }
            return moreThan8Different;
        }

        public static ushort CRC16(byte[] data)
        {
            // Preset 0x6363; each byte is folded into the low byte of crc and mixed by shifts and
            // XORs without a lookup table, so empty data returns 0x6363.
            ushort crc = 0x6363;

            for (int pos = 0; pos < data.Length; pos++)
            {
                byte ptChar = (byte)(data[pos] ^ (crc & 0x00ff));
                ptChar = (byte)(ptChar ^ ((ptChar << 4)  & 0x00ff));

                crc = (ushort)(((crc >> 8) ^ (ptChar << 8) ^ (ptChar << 3) ^
                                 (ptChar >> 4)) & 0xffff);
            }
            return crc;            
        }
        public static uint CRC32(byte[] data)
        {
            var crc32 = new Crc32Table();
            uint ptChar = crc32.e(data);            
            // Inverts all 32 bits of the table result before returning it.
            ptChar = ptChar ^ 0xFFFFFFFF;

            return ptChar;
        }

        public static byte[] CBCMac(byte[] key, byte[] iv, byte[] input)
        {
            KeyParameter sessionKey = new KeyParameter(key);
            IBlockCipher aes = new DesEdeEngine();
            IMac mac = new CbcBlockCipherMac(aes);
            mac.Init(sessionKey);
            mac.BlockUpdate(input, 0, input.Length);

            // Four bytes is CbcBlockCipherMac's default MAC size for an 8-byte block cipher (half
            // the block), so DoFinal fills this array exactly.
            byte[] mresultArray = new byte[4];
            mac.DoFinal(mresultArray, 0);

            return mresultArray;
        }

        public static byte[] CMac(byte[] key, byte[] iv, byte[] input, DESfireAuthenticationMode mode)
        {
            KeyParameter sessionKey = new KeyParameter(key);

            IBlockCipher aes;
            // Only AES mode picks the AES engine; every other mode uses DES-EDE, and GetMacSize
            // then sets the output length.
            if (mode == DESfireAuthenticationMode.AuthenticateAES)
            {
                aes = new AesFastEngine();
            }
            else
            {
                aes = new DesEdeEngine();
            }

            DESfireCMac mac = new DESfireCMac(aes);

            mac.Init(new ParametersWithIV(sessionKey, iv));
            mac.BlockUpdate(input, 0, input.Length);

            byte[] mresultArray = new byte[mac.GetMacSize()];
            mac.DoFinal(mresultArray, 0);

            return mresultArray;
        }

        /// <summary>
        /// CBC decryption, with D meaning the engine run after Init(false): plain0 = D(C0) XOR iv,
        /// then plain_i = D(C_i) XOR C_(i-1), copying C_(i-1) into iv first, so a 16-byte input
        /// leaves C0 in iv. Input shorter than 8 bytes or not a multiple of 8 makes Array.Copy
        /// throw.
        /// </summary>
        public static byte[] CBCReceive(byte[] key, byte[] iv, byte[] input)
        {
            byte[] firstBlock = new byte[8];
            Array.Copy(input, firstBlock, 8);

            byte[] plaindata = new byte[input.Length];
            byte[] newdata = new byte[8];
            DesEdeEngine des = new DesEdeEngine();

            des.Init(false, new DesParameters(key));
            des.ProcessBlock(firstBlock, 0, newdata, 0);
            newdata = Util.XOR(iv, newdata);
            Array.Copy(newdata, plaindata, 8);

            for (int i = 8; i < input.Length; i += 8)
            {
                byte[] block = new byte[8];
                Array.Copy(input, i, block, 0, 8);
                des.ProcessBlock(block, 0, newdata, 0);
                Array.Copy(input, i - 8, iv, 0, 8);
                newdata = Util.XOR(iv, newdata);
                Array.Copy(newdata, 0, plaindata, i, 8);
            }
            return plaindata;
        }

        /// <summary>
        /// Chains on the output: out0 = D(iv XOR in0) and out_i = D(out_(i-1) XOR in_i), with the
        /// engine set up by Init(false) as in CBCReceive. Each previous output block overwrites iv,
        /// and the same 8-byte length rule applies.
        /// </summary>
        public static byte[] CBCSend(byte[] key, byte[] iv, byte[] input)
        {
            byte[] firstblock = new byte[8];
            Array.Copy(input, firstblock, 8);
            firstblock = Util.XOR(iv, firstblock);
            byte[] encrypteddata = new byte[input.Length];
            byte[] newdata = new byte[8];
            DesEdeEngine des = new DesEdeEngine();
            des.Init(false, new DesParameters(key));
            des.ProcessBlock(firstblock, 0, newdata, 0);
            Array.Copy(newdata, encrypteddata, 8);
            for (int i = 8; i < input.Length; i += 8)
            {
                Array.Copy(encrypteddata, i - 8, iv, 0, 8);
                byte[] block = new byte[8];
                Array.Copy(input, i, block, 0, 8);
                block = Util.XOR(iv, block);
                des.ProcessBlock(block, 0, newdata, 0);
                Array.Copy(newdata, 0, encrypteddata, i, 8);
            }
            return encrypteddata;
        }
    }
}
