using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Macs;
using System;
using System.Security.Cryptography;

namespace QuaroFen.Smartcard.CardEdge.Mifare
{
    /// <summary>
    /// <para>This is the <see cref="IMifarePlusCryptoProvider"/> implementation
    /// for MIFARE Plus.</para>
    /// <para>This is an internal class. Manual instance creation
    /// is not allowed or supported.</para>
    /// </summary>
    ///
    public class MifarePlusCryptoProvider : IMifarePlusCryptoProvider
    {

        /// <summary>
        /// The crypto parameters
        /// </summary>
        /// 
        private MifarePlusCryptoContext mMifarePlusCryptoContext;

        /// <summary>
        /// The RND a
        /// </summary>
        /// 
        private String mRndA;
        /// <summary>
        /// The RND b
        /// </summary>
        private String mRndB;

        /// <summary>
        /// Initializes a new instance of the <see cref="MifarePlusCryptoProvider"/> class.
        /// </summary>
        /// 
        public MifarePlusCryptoProvider()
        {
            // Each provider keeps one context: transaction identifier, counters, nonces and
            // session keys carry over between calls, so one instance serves one card session.
            mMifarePlusCryptoContext = new MifarePlusCryptoContext();
        }

        /// <summary>
        /// Constructs the initialization vector for the specified IV metamorphosis.
        /// </summary>
        /// <param name="i">The metamorphosis specifier.</param>
        ///
        private void SetupIV(MifarePlusCryptoInit i)
        {
            // IV layout depends on direction: commands put the 4-byte transaction identifier
            // first, responses put it last, and the counters fill the other 12 bytes.
            byte[] iv = new byte[16];

            if (i == MifarePlusCryptoInit.IVBUFFER_CLEAR)
            {
                Array.Clear(iv, 0, 16);
            }


            else
            {
                byte[] readCount = { 0, 0 };
                byte[] writeCount = { 0, 0 };

                // Only the low 16 bits of each counter are used, low byte first; ReadCount 0x0102
                // becomes 02 01.
                readCount[0] = (byte)(mMifarePlusCryptoContext.ReadCount);
                readCount[1] = (byte)(mMifarePlusCryptoContext.ReadCount >> 8);

                writeCount[0] = (byte)(mMifarePlusCryptoContext.WriteCount);
                writeCount[1] = (byte)(mMifarePlusCryptoContext.WriteCount >> 8);

                if (i == MifarePlusCryptoInit.IVBUFFER_COMMAND)
                {
                    // Command IV: TI | R W | R W | R W, where R and W are the 2-byte counters.
                    Array.Copy(mMifarePlusCryptoContext.TransactionId, 0, iv, 0, 4);
                    Array.Copy(readCount, 0, iv, 4, 2);
                    Array.Copy(writeCount, 0, iv, 6, 2);
                    Array.Copy(readCount, 0, iv, 8, 2);
                    Array.Copy(writeCount, 0, iv, 10, 2);
                    Array.Copy(readCount, 0, iv, 12, 2);
                    Array.Copy(writeCount, 0, iv, 14, 2);
                }
                else
                {
                    // Response IV: R W | R W | R W | TI.
                    Array.Copy(readCount, 0, iv, 0, 2);
                    Array.Copy(writeCount, 0, iv, 2, 2);
                    Array.Copy(readCount, 0, iv, 4, 2);
                    Array.Copy(writeCount, 0, iv, 6, 2);
                    Array.Copy(readCount, 0, iv, 8, 2);
                    Array.Copy(writeCount, 0, iv, 10, 2);
                    Array.Copy(mMifarePlusCryptoContext.TransactionId, 0, iv, 12, 4);
                }
            }

            mMifarePlusCryptoContext.IV = iv;
        }


        /// <summary>
        /// Retrieves the authentication response cryptogram constructed using card key
        /// and first cryptogram sent to the peer
        /// </summary>
        /// <param name="clearKey">The key to use (this is the shared key or a session key derived from the shared key).</param>
        /// <param name="encRndB">The first cryptogram.</param>
        /// <param name="isAuthenticated">Specify flag as true if peer is fully authenticated, otherwise false.</param>
        /// <returns>Returns the response cryptogram.</returns>
        /// 
        public byte[] GetCryptogram(byte[] clearKey,
                                    byte[] encRndB,
                                    bool isAuthenticated)
        {
            CbcBlockCipher cipher = new CbcBlockCipher(new AesFastEngine());
            // Before authentication this is an all-zero IV; after it, the IV is built from the
            // current counters and transaction identifier.
            SetupIV(isAuthenticated ? MifarePlusCryptoInit.IVBUFFER_COMMAND : MifarePlusCryptoInit.IVBUFFER_CLEAR);
            cipher.Init(false, new ParametersWithIV(new KeyParameter(clearKey), mMifarePlusCryptoContext.IV));
            byte[] rndB = new byte[16];
            // Only the first 16 bytes of encRndB are decrypted.
            cipher.ProcessBlock(encRndB, 0, rndB, 0);
            mMifarePlusCryptoContext.RndB = rndB;
            mRndB = Util.ByteArrayToHexString(rndB);
            // Moves the first byte to the end (two hex digits are one byte), so the card gets RndB
            // rotated left by one byte.
            string rotatedRndB = mRndB.Remove(0, 2) + mRndB.Substring(0, 2);
            RandomNumberGenerator rng = RandomNumberGenerator.Create();
            byte[] rndA = new byte[16];
            // RndA is kept both as bytes for key derivation and as hex for the check in
            // VerifyCryptogram, so this method has to run first.
            rng.GetBytes(rndA);  //Nonce
            mMifarePlusCryptoContext.RndA = rndA;
            mRndA = Util.ByteArrayToHexString(rndA);
            // 32 bytes: RndA followed by rotated RndB.
            byte[] k = Util.HexStringToByteArray(mRndA + rotatedRndB);
            cipher = new CbcBlockCipher(new AesEngine());
            SetupIV(isAuthenticated ? MifarePlusCryptoInit.IVBUFFER_COMMAND : MifarePlusCryptoInit.IVBUFFER_CLEAR);
            cipher.Init(true, new ParametersWithIV(new KeyParameter(clearKey), mMifarePlusCryptoContext.IV));
            byte[] s = new byte[32];
            // One cipher instance handles both blocks, so CBC chains the second block onto the
            // first.
            for (int i = 0; i < 32; i += 16)
            {
                cipher.ProcessBlock(k, i, s, i);
            }

            return s;
        }

        /// <summary>
        /// Verifies second response from the tag/peer using RndB.
        /// In the process also generates session keys and initialization vector
        /// Verify cryptogram also derives session in SL2
        /// </summary>
        /// <param name="clearKey">The key to use for decryption.</param>
        /// <param name="encRotatedRndA">The encrypted rotated rnd a to use</param>
        /// <param name="isAuthenticated">Whether tag already validated</param>
        public void VerifyCryptogram(byte[] clearKey,
                                     byte[] encRotatedRndA,
                                     bool isAuthenticated)
        {
            CbcBlockCipher cipher = new CbcBlockCipher(new AesFastEngine());
            SetupIV(isAuthenticated ? MifarePlusCryptoInit.IVBUFFER_RESPONSE : MifarePlusCryptoInit.IVBUFFER_CLEAR);
            cipher.Init(false, new ParametersWithIV(new KeyParameter(clearKey), mMifarePlusCryptoContext.IV));
            // encRotatedRndA must be a whole number of 16-byte blocks, since each block is
            // processed in full.
            byte[] rotatedRndA = new byte[encRotatedRndA.Length];
            int i;
            for (i = 0; i < rotatedRndA.Length; i += 16)
            {
                cipher.ProcessBlock(encRotatedRndA, i, rotatedRndA, i);
            }

            if (false == isAuthenticated)
            {
                // In the first authentication the reply starts with the 4-byte transaction
                // identifier, and the rotated RndA comes after it; here at least 20 decrypted
                // bytes are needed.
                Array.Copy(rotatedRndA, 0, mMifarePlusCryptoContext.TransactionId, 0, 4);
                // Array.Copy handles the overlapping ranges correctly, moving the rotated RndA to
                // the start.
                Array.Copy(rotatedRndA, 4, rotatedRndA, 0, 16);
            }

            String dRndA = Util.ByteArrayToHexString(rotatedRndA, 0, 16);
            // Moves the last byte to the front, undoing the card's one-byte left rotation before
            // comparing with the stored RndA.
            String srRndA = dRndA.Substring(30, 2) + dRndA.Substring(0, 30);
            if (!srRndA.Equals(mRndA))
            {
                throw new Exception(Resource.CR5);
            }

            if (false == isAuthenticated)
            {
                // Counters restart at zero only after a first authentication; a later one keeps
                // them.
                mMifarePlusCryptoContext.ReadCount = 0;
                mMifarePlusCryptoContext.WriteCount = 0;
                isAuthenticated = true;
            }

            // Encryption session vector: RndA[11..15], RndB[11..15], RndA[4..8] XOR RndB[4..8],
            // then the constant 0x11.
            byte[] sv = new byte[16];
            Array.Copy(mMifarePlusCryptoContext.RndA, 11, sv, 0, 5);
            Array.Copy(mMifarePlusCryptoContext.RndB, 11, sv, 5, 5);
            for (i = 0; i < 5; i++)
            {
                sv[i + 10] = (byte)(mMifarePlusCryptoContext.RndA[i + 4] ^ mMifarePlusCryptoContext.RndB[i + 4]);
            }
            sv[15] = 0x11;

            cipher = new CbcBlockCipher(new AesEngine());
            cipher.Init(true, new KeyParameter(clearKey));
            cipher.ProcessBlock(sv, 0, mMifarePlusCryptoContext.Kenc, 0);
            byte[] msv = new byte[16];

            // MAC session vector: RndA[7..11], RndB[7..11], RndA[0..4] XOR RndB[0..4], then the
            // constant 0x22.
            Array.Copy(mMifarePlusCryptoContext.RndA, 7, msv, 0, 5);
            Array.Copy(mMifarePlusCryptoContext.RndB, 7, msv, 5, 5);
            for (int j = 0; j < 5; j++)
            {
                msv[j + 10] = (byte)(mMifarePlusCryptoContext.RndA[j] ^ mMifarePlusCryptoContext.RndB[j]);
            }
            msv[15] = 0x22;

            cipher = new CbcBlockCipher(new AesEngine());
            cipher.Init(true, new KeyParameter(clearKey));
            cipher.ProcessBlock(msv, 0, mMifarePlusCryptoContext.Kmac, 0);
        }


        /// <summary>
        /// Calculates the PCD T MAC.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="length">The length.</param>
        /// 
        public byte[] CalculateTxMac(byte[] command, int length)
        {
            int mlen;
            int macLen;
            byte[] mac_data;
            // A length of 0 builds the read-command MAC input, which uses the read counter; any
            // other length builds the write form, which uses the write counter.
            if (0 == length)
            {
                mlen = 0;
                // Ten bytes: command code, 2 counter bytes, 4 TI bytes and 3 command bytes.
                macLen = 10;
                mac_data = new byte[16];
            }
            else
            {
                // length is a block count, so mlen is the data size in bytes; 2 blocks give mlen
                // 32 and macLen 41.
                mlen = (length - 1 + 1) * 16;
                macLen = mlen + 9;
                mac_data = new byte[mlen + 16];
            }

            if (0 == length)
            {
                mac_data[0] = command[0];
                mac_data[1] = (byte)mMifarePlusCryptoContext.ReadCount;
                mac_data[2] = (byte)(mMifarePlusCryptoContext.ReadCount >> 8);
                Array.Copy(mMifarePlusCryptoContext.TransactionId, 0, mac_data, 3, 4);
                Array.Copy(command, 1, mac_data, 7, 3);
            }
            else
            {
                mac_data[0] = command[0];
                mac_data[1] = (byte)mMifarePlusCryptoContext.WriteCount;
                mac_data[2] = (byte)(mMifarePlusCryptoContext.WriteCount >> 8);
                Array.Copy(mMifarePlusCryptoContext.TransactionId, 0, mac_data, 3, 4);
                // Copies 2 + mlen bytes after the command code, so command must hold at least 3 +
                // mlen bytes.
                Array.Copy(command, 1, mac_data, 7, 2 + mlen);
            }

            // The full 16-byte CMAC is returned and is computed with the counter value at call
            // time. Calling this before or after the increment methods therefore changes the
            // result.
            CMac cmac = new CMac(new AesEngine(), 128);
            cmac.Init(new KeyParameter(mMifarePlusCryptoContext.Kmac));
            cmac.BlockUpdate(mac_data, 0, macLen);
            byte[] mac = new byte[16];
            cmac.DoFinal(mac, 0);
            return mac;
        }

        /// <summary>
        /// Verifies the PCD R MAC received from MIFARE Plus tag.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <param name="absoluteBlockAddress">The absolute block address.</param>
        /// <param name="length">The length.</param>
        /// 
        public bool VerifyRxMac(byte[] result, int absoluteBlockAddress, int length)
        {
            int mlen;
            int macLen;
            byte[] mac_data;

            // The counter choice is the opposite of CalculateTxMac: a response with no data uses
            // the write counter, and a data response uses the read counter.
            if (0 == length)
            {
                mlen = 0;
                macLen = 7;
                mac_data = new byte[16];
            }
            else
            {
                mlen = (length - 1 + 1) * 16;
                macLen = mlen + 10;
                mac_data = new byte[mlen + 16];
            }

            if (0 == length)
            {
                mac_data[0] = result[0];
                mac_data[1] = (byte)mMifarePlusCryptoContext.WriteCount;
                mac_data[2] = (byte)(mMifarePlusCryptoContext.WriteCount >> 8);
                Array.Copy(mMifarePlusCryptoContext.TransactionId, 0, mac_data, 3, 4);
            }
            else
            {
                mac_data[0] = result[0];
                mac_data[1] = (byte)mMifarePlusCryptoContext.ReadCount;
                mac_data[2] = (byte)(mMifarePlusCryptoContext.ReadCount >> 8);
                Array.Copy(mMifarePlusCryptoContext.TransactionId, 0, mac_data, 3, 4);
                // Data responses also cover the block address (low byte first) and the block
                // count.
                mac_data[7] = (byte)absoluteBlockAddress;
                mac_data[8] = (byte)(absoluteBlockAddress >> 8);
                mac_data[9] = (byte)(length);
                Array.Copy(result, 1, mac_data, 10, mlen);
            }

            CMac cmac = new CMac(new AesEngine(), 128);
            cmac.Init(new KeyParameter(mMifarePlusCryptoContext.Kmac));
            cmac.BlockUpdate(mac_data, 0, macLen);
            byte[] mac = new byte[16];
            cmac.DoFinal(mac, 0);

            int nOffset;
            int emOffset;

            // Compares the odd-indexed bytes 1, 3, …, 15 of the CMAC with the 8 bytes that follow
            // the data, so result must hold at least 9 + mlen bytes.
            for (nOffset = 1, emOffset = 1 + mlen; nOffset < 16; emOffset++, nOffset += 2)
            {
                if (result[emOffset] != mac[nOffset])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Increments the read command count.
        /// </summary>
        /// 
        public void IncrementReadCount()
        {
            mMifarePlusCryptoContext.ReadCount++;
        }

        /// <summary>
        /// Increments the write command count.
        /// </summary>
        /// 
        public void IncrementWriteCount()
        {
            mMifarePlusCryptoContext.WriteCount++;
        }

        /// <summary>
        /// Retrieve response data and decrypts it
        /// </summary>
        /// <param name="rxData">The response data</param>
        /// <param name="offset">The offset in response data where from to decrypt data</param>
        /// <param name="length">The length</param>
        /// <returns>Returns decrypted response data</returns>
        /// 
        public byte[] DecryptRxData(byte[] rxData, int offset, int length)
        {
            CbcBlockCipher cipher = new CbcBlockCipher(new AesFastEngine());
            SetupIV(MifarePlusCryptoInit.IVBUFFER_RESPONSE);
            cipher.Init(false, new ParametersWithIV(new KeyParameter(mMifarePlusCryptoContext.Kenc), mMifarePlusCryptoContext.IV));
            // length counts 16-byte blocks, so rxData needs offset + length * 16 bytes.
            int totalLength = length * 16;
            byte[] output = new byte[totalLength];
            for (int offs = 0; offs < totalLength; offs += 16)
            {
                cipher.ProcessBlock(rxData, offset + offs, output, offs);
            }
            return output;
        }

        /// <summary>
        /// Encrypt and return data that is to be written
        /// </summary>
        /// <param name="dataToWrite">The data to write/encrypt</param>
        /// <param name="numBlocks">The number blocks.</param>
        /// <returns>Returns encrypted data</returns>
        /// 
        public byte[] EncryptTxData(byte[] dataToWrite, int numBlocks)
        {
            CbcBlockCipher cipher = new CbcBlockCipher(new AesFastEngine());
            SetupIV(MifarePlusCryptoInit.IVBUFFER_COMMAND);
            cipher.Init(true, new ParametersWithIV(new KeyParameter(mMifarePlusCryptoContext.Kenc), mMifarePlusCryptoContext.IV));
            // dataToWrite must hold at least numBlocks * 16 bytes; the IV comes from the current
            // counters.
            int len = numBlocks * 16;
            byte[] pbCipherText = new byte[len];
            for (int i = 0; i < pbCipherText.Length; i += 16)
            {
                cipher.ProcessBlock(dataToWrite, i, pbCipherText, i);
            }
            return pbCipherText;
        }
    }
}
