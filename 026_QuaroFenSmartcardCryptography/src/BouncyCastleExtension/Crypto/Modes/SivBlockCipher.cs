using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Org.BouncyCastle.Crypto;
using QuaroFen.Smartcard.Cryptography.BouncyCastleExtension.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Macs;
using Org.BouncyCastle.Crypto.Modes;

namespace QuaroFen.Smartcard.Cryptography.BouncyCastleExtension.Crypto.Modes
{
    /**
     * An implementation of RFC 5297 SIV.
     * <p>
     * There are two stages to SIV processing; the first stage, performed by the S2V function, converts
     * one or more pieces of associated text and one piece of plaintext into a single byte string. The
     * second stage performs encipherment using CTR mode, with a checksum of the original plaintext
     * as the iv.
     * </p>
     * <p>
     * Note: the S[2]V function used in this implementation will handle a zero length array of
     * associated text pieces, but as this does not match the test vector presented in RFC 5297 it
     * defaults to not adding in the an empty piece if no other associated text is associated with
     * the cipher.
     * </p>
     */
    public class SivBlockCipher
        : IAeadBlockCipher
    {
        private SicBlockCipher ctrCipher;

        private KeyParameter k1;
        private KeyParameter k2;

        private bool forEncryption;

        private int blockSize;
        private IMac mac;
        private byte[] V;
        private byte[] tag;

        /// <summary>
        /// The whole message is buffered here because SIV needs the full plaintext for the IV
        /// before any encryption.
        /// </summary>
        private byte[] data = null;
        private int bytesProcessed;

        public SivBlockCipher(
            IBlockCipher cipher)
        {
            this.blockSize = cipher.GetBlockSize();
            this.mac = new CMac(cipher);
            this.data = new byte[this.blockSize * 2];
            this.V = new byte[blockSize];
            this.tag = new byte[blockSize];
            this.ctrCipher = new SicBlockCipher(cipher);
        }

        /**
         * return the algorithm name and mode.
         * 
         * @return the name of the underlying algorithm followed by "/SIV".
         */
        public virtual string AlgorithmName
        {
            get { return ctrCipher.GetUnderlyingCipher().AlgorithmName + "/SIV"; }
        }

        public virtual int GetBlockSize()
        {
            return ctrCipher.GetBlockSize();
        }

        /**
         * SIV decryption/encryption setup.
         * <p>
         * Four parameter setup if done with a KeyParameter containing the encryption key, a
         * ParametersWithIV which wraps the KeyParameter with One or more byte[] components
         * representing the associated text (if any), or a SivParameter object with the key and one or more
         * byte[] components representing the associated text. The KeyParameter is expected to be of the
         * form "encryption key" | "mac key" </p> 
         * @param forEncryption true if we are setting up for encryption, false otherwise.
         * @param parameters the necessary parameters for the underlying cipher to be initialised.
         */
        public virtual void Init(
         bool forEncryption,
         ICipherParameters parameters)
        {
            this.forEncryption = forEncryption;

            IList headers;
            ICipherParameters keyParam;

            if (parameters is SivParameters)
            {
                SivParameters param = (SivParameters)parameters;
                headers = param.GetHeaders();
                keyParam = param.Key;
            }
            else if (parameters is AeadParameters)
            {
                AeadParameters param = (AeadParameters)parameters;
                keyParam = param.Key;
                headers = new ArrayList(2);
                if (param.GetAssociatedText() != null)
                {
                    headers.Add(param.GetAssociatedText());
                }
                headers.Add(param.GetNonce());
            }
            else if (parameters is ParametersWithIV)
            {
                ParametersWithIV param = (ParametersWithIV)parameters;      
                headers = new ArrayList(1);
                headers.Add(param.GetIV());
                keyParam = param.Parameters;
            }
            else
            {
                throw new ArgumentException("invalid parameters passed to SIV");
            }
           
            /**
             * E and M keys
             * 
             * Here we split the key in half and assume the first half is for our CMAC calculation and 
             * the second half for our CTR cipher. 
             */
            if (!(keyParam is KeyParameter))
            {
                throw new ArgumentException("Key must be a KeyParameter");
            }

            KeyParameter macKey = (KeyParameter)keyParam;

            byte[] fullKey = macKey.GetKey();

            byte[] key1 = new byte[fullKey.Length / 2];
            byte[] key2 = new byte[key1.Length];
            

            Array.Copy(fullKey, 0, key1, 0, key1.Length);
            Array.Copy(fullKey, key1.Length, key2, 0, key2.Length);

            // The first key half goes to k2 (CMAC) and the second to k1 (CTR). An odd key length
            // drops its last byte.
            this.k1 = new KeyParameter(key2);
            this.k2 = new KeyParameter(key1);
            

            byte[] V = new byte[blockSize];

            // rfc 5297, start
            mac.Init(this.k2);
            mac.BlockUpdate(V, 0, blockSize);
            mac.DoFinal(this.tag, 0);
            
            byte[] tmp  = new byte[blockSize];

            // Only byte[] headers are accepted, in list order; reordering them changes the IV.
            // With no headers the tag is the CMAC of the zero block.
            foreach (object o in headers)
            {
                if (!(o is byte[]))
                {
                    throw new ArgumentException("Associated data must be passed in byte[] objects");
                }

                byte[] header = (byte[])o;

                this.doubleLu(tag,tmp); 

                this.mac.BlockUpdate(header,0,header.Length);
                this.mac.DoFinal(this.tag, 0);

                for (int i = 0; i < blockSize; i++)
                {
                    this.tag[i] ^= tmp[i];
                }
            }
            // end rfc 5297
        }

      

        /**
         * Reset the cipher.
         */
        public virtual void Reset()
        {
            ResetWithValid(true);
        }

        private void ResetWithValid(bool valid) {

            this.ctrCipher.Reset();
            this.mac.Reset();

            this.bytesProcessed = 0;

            Array.Clear(data, 0, data.Length);

            if (valid)
                Array.Clear(V, 0, V.Length);
        }
        

        /**
         * Equivalent to process each byte using the method
         *
         * @param in the next byte of input.
         * @param out the Destination output
         */
        public virtual int ProcessByte(
       byte input,
       byte[] outBytes,
       int outOff)
        {

            return process(input, outBytes, outOff);
        }

        /**
         * process a list of bytes
         *
         * @param in the bytes to be processed.
         * @param inOff indic of the place to start from.
         * @param arrayLength the number of bytes to be processed.
         * @param out the Destination output
         */
        public virtual int ProcessBytes(
         byte[] inBytes,
         int inOff,
         int len,
         byte[] outBytes,
         int outOff)
        {
           

            int resultLen = 0;

            for (int i = 0; i != len; i++)
            {
                resultLen += process(inBytes[inOff + i], outBytes, outOff + resultLen);
            }

            return resultLen;
        }

        /**
         * Finish off, at the end of a cipher run calculate the mac or process the mac against
         * the contents already handled.
         *
         * @param out the ultimate Destination output
         * @param outOff the position in the output to start.
         */
        public virtual int DoFinal(byte[] outBytes, int outOff)
        {

            byte[] tmp = new byte[blockSize];
            byte[] macBlock = new byte[blockSize];
           


            if (forEncryption)
            {
                // rfc 5297, 2.6, 1
                if (this.bytesProcessed >= blockSize)
                {
                    for (int i = 0; i < blockSize; i++)
                    {
                        this.data[bytesProcessed - blockSize + i] ^= this.tag[i];
                    }

                    this.mac.BlockUpdate(this.data, 0, bytesProcessed);

                    for (int i = 0; i < blockSize; i++)
                    {
                        this.data[bytesProcessed - blockSize + i] ^= this.tag[i];
                    }
                }
                else
                {
                    // A short message is doubled-value XOR message padded with 0x80 then zeros,
                    // fed as one block.
                    this.doubleLu(this.tag,tmp);
               
                    for (int i = 0; i < bytesProcessed; i++)
                    {
                        tmp[i] ^= this.data[i];
                    }

                    tmp[bytesProcessed] ^= 0x80;


                    this.mac.BlockUpdate(tmp, 0, blockSize);
                }
                // rfc 5297, 2.6, 2
                this.mac.DoFinal(this.V, 0);
                

                System.Array.Copy(this.V, 0, macBlock, 0, blockSize);

                // These two bits are cleared so the IV can serve as a CTR counter; the decryption
                // side must clear the same bits.
                macBlock[blockSize - 4] &= 0x7f; 
                macBlock[blockSize - 8] &= 0x7f;

                // rfc 5297, 2.7

                

                this.ctrCipher.Init(true,  new ParametersWithIV(this.k1,macBlock));
                int index = 0;

                // CTR runs block by block over the buffer, which is always larger than
                // bytesProcessed, so reading a full last block stays in range.
                while (index < this.bytesProcessed)
                {
                    this.ctrCipher.ProcessBlock(this.data, index, this.data, index);
                    index += blockSize;
                }

                // The ciphertext is placed one block after outOff to make room for V in front.
                System.Array.Copy(this.data, 0, outBytes, outOff + blockSize, bytesProcessed);

                // The shared underlying cipher is re-keyed with the MAC key since the CTR step
                // left it keyed with k1.
                this.ctrCipher.GetUnderlyingCipher().Init(true, this.k2);

                System.Array.Copy(this.V, 0, outBytes, outOff, blockSize);

                int bytesWritten = bytesProcessed+blockSize;

                ResetWithValid(false);

                return bytesWritten;
            }

            // rfc 5297, 2.7

            
            if (this.bytesProcessed < blockSize)
            {
                ResetWithValid(false);
                throw new InvalidCipherTextException("Not enough data to decrypt");
            }

            byte[] decryptedV = new byte[blockSize];

            this.bytesProcessed -= blockSize;

            Array.Copy(this.data, 0, decryptedV, 0, blockSize);
            Array.Copy(decryptedV, 0, macBlock, 0, blockSize);

            macBlock[blockSize - 4] &= 0x7f;
            macBlock[blockSize - 8] &= 0x7f;

            // V is dropped from the front so the buffer holds only ciphertext, decrypted in place.
            Array.Copy(this.data, blockSize, this.data, 0, this.bytesProcessed);

            // 2.6, 1 in reverse
            this.ctrCipher.Init(true, new ParametersWithIV(this.k1, macBlock));

            int index1 = 0;

            while (index1 < this.bytesProcessed)
            {
                this.ctrCipher.ProcessBlock(this.data, index1, this.data, index1);
                index1 += blockSize;
            }

            this.ctrCipher.GetUnderlyingCipher().Init(true, this.k2);

            // 2.6, 2
            int len = this.bytesProcessed;

            if (this.bytesProcessed >= blockSize)
            {

                for (int n = 0; n < this.blockSize; n++)
                {
                    this.data[bytesProcessed - blockSize + n] ^= this.tag[n];
                }

                this.mac.BlockUpdate(this.data, 0, this.bytesProcessed);

                for (int n = 0; n < this.blockSize; n++)
                {
                    this.data[bytesProcessed - blockSize + n] ^= this.tag[n];
                }
            }
            else
            {
                doubleLu(this.tag,tmp);

                for (int n = 0; n < bytesProcessed; n++)
                {
                    tmp[n] ^= data[n];
                }

                tmp[bytesProcessed] ^= 0x80;
                
                this.mac.BlockUpdate(tmp, 0, blockSize);
            }

            this.mac.DoFinal(this.V, 0);

            // Plaintext is copied out only after V matches the recomputed value; a mismatch
            // returns nothing.
            if (!verifyMac(decryptedV, 0))
            {
                ResetWithValid(false);
                throw new InvalidCipherTextException("mac check failed");
            }

            System.Array.Copy(this.data, 0, outBytes, outOff, this.bytesProcessed);
            var resLen = bytesProcessed;
            ResetWithValid(false);

            return resLen;
        }

        /**
         * Return the calculated mac.
         * <p>
         * <b>Note</b> this method should only be called if you are using the SIV cipher
         * in a multiple input scenario This is handled automatically in the
         * normal enciphering process.
         * </p>
         * @return the calculated SIV value.
         */
        public virtual byte[] GetMac()
        {
            byte[] mac = new byte[blockSize];
            Array.Copy(this.V, 0, mac, 0, blockSize);
            return mac;
        }

        /**
         * return the size of the output buffer required for an update 
         * an input of length len.
         * <p>
         * <b>Note</b> the we may not accurately report the returned size due to possibility
         * of a synthetic IV.
         * </p>
         * @param len the length of the input.
         * @return the space required to accommodate a call to update with len bytes of input.
         */
        public virtual int GetUpdateOutputSize(
            int len)
        {
        // Returns 0 because no output is produced until DoFinal.
        return 0;
        }

        /**
        * return the size of the output buffer required for an update plus a
        * doFinal for an input of length len.
        * <p>
        * <b>Note</b> the we may not accurately report the returned size due to possibility
        * of a synthetic IV.
        * </p>
        * @param len the length of the input.
        * @return the space required to accommodate a call to update and doFinal with len bytes of input.
        */
        public virtual int GetOutputSize(
            int len)
        {
            if (forEncryption)
            {
                return len + bytesProcessed + blockSize;
            }

            return len + bytesProcessed - blockSize;
        }

        /**
         * process a single byte, producing an output block if nessesary/
         * @param in the input byte.
         * @param out the space for any output that might be produced.
         * @param outOff the offset from which the output will be copied.
         * @return the number of output bytes copied to out.
         */
        private int process(
           byte input,
           byte[] outBytes,
           int outOff)
        {

            data[this.bytesProcessed++] = input;

            // When the buffer fills it doubles, so there is always room for one more byte and for
            // the pad byte written at bytesProcessed.
            if (this.bytesProcessed == data.Length)
            {
                byte[] newData = new byte[2*this.bytesProcessed];
     

                System.Array.Copy(this.data, 0, newData, 0, this.bytesProcessed);
                this.data = newData;
            }

            return 0; 
        }

        /**
         * check the expected mac against the calculated SIV value.
         * @param expected an array holding the expected mac.
         * @param off the offset into expected to start looking.
         */
        private bool verifyMac(byte[] expected, int off)
        {
            // Every byte is compared without early exit.
            int nonEqual = 0;
            for (int i = 0; i < blockSize; i++)
            {
                nonEqual |= (V[i] ^ expected[off + i]);
            }

            return nonEqual == 0;
        }

        /// <summary>
        /// Same GF(2^n) doubling as S2V: shift left, and if the top bit was set XOR the last byte
        /// with 0x87 (16-byte) or 0x1B (8-byte).
        /// </summary>
        private void doubleLu(byte[] input, byte[] output)
        {
            var carry = (input[0] & 255) >> 7;
            for (var i = 0; i < input.Length - 1; i++)
            {
                output[i] = (byte)((input[i] << 1) + ((input[i + 1] & 255) >> 7));
            }
            output[input.Length - 1] = (byte)(input[input.Length - 1] << 1);
            
            if (carry == 1)
                output[input.Length - 1] ^= (input.Length == 16 ? (byte)135 : (byte)27);
        }

        /// <summary>
        /// Adds one more associated text component to S2V, after those given to Init.
        /// </summary>
        public virtual void ProcessAadBytes(byte[] inBytes, int inOff, int len)
        {
            byte[] tmp = new byte[blockSize];
            this.doubleLu(tag, tmp);
            this.mac.BlockUpdate(inBytes, inOff, len);
            this.mac.DoFinal(this.tag, 0);
            for (int i = 0; i < blockSize; i++)
            {
                this.tag[i] ^= tmp[i];
            }
        }

        /// <summary>
        /// Adds a one-byte associated text component to S2V.
        /// </summary>
        public virtual void ProcessAadByte(byte input)
        {
            ProcessAadBytes(new byte[] { input }, 0, 1);
        }

        public virtual IBlockCipher GetUnderlyingCipher()
        {
            return ctrCipher.GetUnderlyingCipher();
        }
 

          
    }
}
