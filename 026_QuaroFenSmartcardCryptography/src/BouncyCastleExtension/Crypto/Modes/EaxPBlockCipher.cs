/*
 * Implements EAX'-style authenticated encryption for a 64- or 128-bit block cipher. It runs
 * counter mode (SicBlockCipher) and the EAXPCMac CBC MAC over one shared cipher instance. Init
 * derives two doubled masks from the encrypted zero block, MACs the nonce into hMac, turns that
 * MAC into the starting counter and rekeys the MAC for ciphertext. Bytes then pass through
 * process, which buffers up to two blocks and releases the first one each time the buffer fills,
 * MACing ciphertext as it goes. DoFinal handles the buffered tail, XORs the ciphertext MAC with
 * hMac into pad, and either appends pad as the tag or compares it with the trailing tag bytes.
 */
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Utilities;
using System;

namespace QuaroFen.Smartcard.Cryptography.BouncyCastleExtension.Crypto.Modes
{
    /// <summary>
    /// MIFARE DESFire–EV1
    /// </summary>
    public class EaxPBlockCipher : IAeadBlockCipher
    {
        
        /// <summary>
        /// Use counter when calculating the n tag.
        /// </summary>
        public static bool EAXP_REFERENCE_COUNTER_BUG = false;

        /// <summary>
        /// Use counter bug when calculating the header tags?
        /// </summary>
        public static bool EAXP_REFERENCE_DBL_BUG = false;

        /// <summary>
        /// The raw cipher; mac and subCipher wrap this same instance, so keying it in Init keys
        /// both of them.
        /// </summary>
        private IBlockCipher cipher;
        private SicBlockCipher subCipher;
        private bool forEncryption;
        private int blockSize;

        /// <summary>
        /// Built without a size argument, so its MAC is one full block; Init first runs it over the
        /// nonce, then re-initialises it for ciphertext.
        /// </summary>
        private QuaroFen.Smartcard.Cryptography.BouncyCastleExtension.Crypto.Macs.EAXPCMac mac;

        /// <summary>
        /// MAC of the nonce, computed once per Init and folded into every tag.
        /// </summary>
        private byte[] hMac;

        /// <summary>
        /// Tag material: ciphertext MAC XOR hMac, or hMac alone when no data was MACed; GetMac
        /// reads its first macSize bytes.
        /// </summary>
        private byte[] pad;

        private int macSize;

        /// <summary>
        /// Counts every byte passed to process; decryption subtracts macSize in DoFinal so that it
        /// then counts ciphertext only.
        /// </summary>
        private int bytesRead;

        /// <summary>
        /// Once the buffer has filled and been flushed, at least the last blockSize bytes seen stay
        /// held here, so on decryption the trailing tag bytes are still present when DoFinal runs.
        /// </summary>
        private byte[] twoBlocks;

        private int padLen;

        /// <summary>
        /// Doubled masks from Init: Lu is L doubled and Lu2 is Lu doubled; EAXPCMac XORs one of
        /// them into its last block.
        /// </summary>
        byte[] Lu;
        byte[] Lu2;

        public EaxPBlockCipher(IBlockCipher cipher)
        {            
            this.cipher = cipher;
            this.blockSize = cipher.GetBlockSize();
            this.mac = new QuaroFen.Smartcard.Cryptography.BouncyCastleExtension.Crypto.Macs.EAXPCMac(cipher);
            this.pad = new byte[blockSize];
            this.twoBlocks = new byte[blockSize * 2];
            this.hMac = new byte[mac.GetMacSize()];
            this.subCipher = new SicBlockCipher(cipher);
        }

        public virtual string AlgorithmName
        {
            get { return subCipher.GetUnderlyingCipher().AlgorithmName + "/EAXP"; }
        }

        public virtual int GetBlockSize()
        {
            return subCipher.GetBlockSize();
        }

        public virtual void Init(
            bool forEncryption,
            ICipherParameters parameters)
        {
            this.forEncryption = forEncryption;

            byte[] nonce;

            ICipherParameters key;
            
            // AeadParameters takes the tag length from MacSize in bits (64 gives 8 bytes);
            // ParametersWithIV uses the full MAC size of one block.
            if (parameters is AeadParameters)
            {
                var param = (AeadParameters)parameters;
                nonce = param.GetNonce();
                this.macSize = param.MacSize / 8;                
                key = param.Key;
            }
            else if (parameters is ParametersWithIV)
            {
                var param = (ParametersWithIV)parameters;
                nonce = param.GetIV();
                this.macSize = mac.GetMacSize();              
                key = param.Parameters;
            }
            else
            {
                throw new ArgumentException("invalid parameters passed to EAX");
            }

            byte[] Lu2 = new byte[blockSize];
            byte[] Lu = new byte[blockSize];
           
            // Encrypting the all-zero array Lu2 into Lu yields L, the cipher output for the zero
            // block.
            cipher.Init(true, key);
            cipher.ProcessBlock(Lu2, 0, Lu, 0);

            this.Lu = doubleLu(Lu);
            this.Lu2 = doubleLu(this.Lu);

            this.mac.Init2(this.Lu, this.Lu2);
                                

            // With IV Lu the CBC chain XORs Lu into the first nonce block; EAXPCMac.DoFinal then
            // XORs Lu into a full last block or Lu2 into a padded one, and resets the chain.
            this.mac.Init(new ParametersWithIV(key, this.Lu));
            this.mac.BlockUpdate(nonce, 0, nonce.Length);
            
            this.mac.DoFinal(hMac, 0);
            byte[] copyL = new byte[blockSize];
         

            Array.Copy(hMac, 0, copyL, 0, blockSize);

            // Clears the top bit of two bytes of the counter start: by default bytes 14 and 12 of
            // a 16-byte block or 6 and 4 of an 8-byte block; with the flag set, bytes 1 and 3.
            if (EAXP_REFERENCE_COUNTER_BUG)
            {
                copyL[1] &= (byte)0x7f;
                copyL[3] &= (byte)0x7f;
            }
            else
            {
                // better place for tweak with 64 bit block size
                copyL[blockSize - 2] &= (byte)0x7f;
                copyL[blockSize - 4] &= (byte)0x7f;
            }
           
            // From here on the MAC chain starts from IV Lu2 and covers ciphertext only.
            this.mac.Init(new ParametersWithIV(key, this.Lu2));

            this.subCipher.Init(true, new ParametersWithIV(key, copyL));
        }



        private void calculateMac()
        {
            // EAXPCMac.DoFinal on an empty buffer would pad and MAC a block, so with no data the
            // tag is hMac unchanged.
            if (bytesRead > 0)
            {
                byte[] outC = new byte[blockSize];
                mac.DoFinal(outC,0);
                // apply pad
                for (int i = 0; i < pad.Length; i++)
                {
                    pad[i] = (byte)(outC[i] ^ hMac[i]);
                }
            }
            else
            {
                Array.Copy(hMac, pad, blockSize);
            }
        }

         /// <summary>
          /// Attribute reset status
        /// </summary>
          public  virtual void Reset(){
              ResetWithStatus(true);
        }

        /// <summary>
        /// Sends counter and MAC chain back to the state Init left them in and empties the buffer;
        /// pad is cleared only for true, so DoFinal, which passes false, leaves the tag readable
        /// through GetMac.
        /// </summary>
        private void ResetWithStatus(bool keepCalculations)
        {

            this.subCipher.Reset();
            this.mac.Reset();

          
            // reset current counter of bytes read
            this.bytesRead = 0;
            this.padLen = 0;
   

            // clear the buffer
            Array.Clear(twoBlocks, 0, twoBlocks.Length);
            if (keepCalculations)
            {
                // clear pad
                Array.Clear(pad, 0, pad.Length);
            }

           
        }


        public virtual int ProcessByte(
            byte input,
            byte[] outBytes,
            int outOff)
        {
            return process(input, outBytes, outOff);
        }

        public virtual int ProcessBytes(
            byte[] inBytes,
            int inOff,
            int len,
            byte[] outBytes,
            int outOff)
        {
            int resultLen = 0;

            // resultLen moves the output offset forward, so each released block lands right after
            // the previous one.
            for (int i = 0; i != len; i++)
            {
                resultLen += process(inBytes[inOff + i], outBytes, outOff + resultLen);
            }

            return resultLen;
        }

        public virtual int DoFinal(byte[] outBytes, int outOff)
        {
            // The buffered tail holds fewer than two blocks and, on decryption, includes the tag.
            var totalLen = padLen;
          
            // the temp array
            var tmp = new byte[twoBlocks.Length];

            padLen = 0;

            if (forEncryption)
            {
                // Counter-processes the whole two-block buffer; only the first totalLen bytes are
                // used.
                this.subCipher.ProcessBlock(twoBlocks, 0, tmp, 0);
                this.subCipher.ProcessBlock(twoBlocks, blockSize, tmp, blockSize);
                // we have to wait encryption before updating the mac, fine
                Array.Copy(tmp, 0, outBytes, outOff, totalLen);
                // The MAC covers the ciphertext just produced.
                this.mac.BlockUpdate(tmp, 0, totalLen);
                this.calculateMac();
                Array.Copy(pad, 0, outBytes, outOff + totalLen, macSize);
                // rest status
                this.ResetWithStatus(false);
                return totalLen + macSize;
            }
            else
            {
                // Example: 20 bytes received with macSize 8 leave bytesRead at 12 ciphertext
                // bytes.
                bytesRead -= macSize;

               

                // When totalLen equals macSize the buffer holds only the tag, so nothing is MACed
                // or decrypted.
                if (totalLen > macSize)
                {
                    this.mac.BlockUpdate(twoBlocks, 0, totalLen - macSize);
                    this.subCipher.ProcessBlock(twoBlocks, 0, tmp, 0);
                    this.subCipher.ProcessBlock(twoBlocks, blockSize, tmp, blockSize);
                    Array.Copy(tmp, 0, outBytes, outOff, totalLen - macSize);
                }
                // calculate mac
                this.calculateMac();
                      
                // The received tag sits right after the ciphertext in twoBlocks, at offset
                // totalLen - macSize.
                if (!verifyMac(twoBlocks, totalLen - macSize))
                {
                    this.ResetWithStatus(false);
                    throw new InvalidCipherTextException("mac check in EAXP block cipher failed");
                }
                
                this.ResetWithStatus(false);
                return totalLen - macSize;
            }
        }

        public virtual byte[] GetMac()
        {
            byte[] mac = new byte[macSize];
            Array.Copy(pad, 0, mac, 0, macSize);
            return mac;
        }

        public virtual int GetUpdateOutputSize(
            int len)
        {
            // Rounds buffered plus new bytes down to whole blocks: with 16-byte blocks, padLen 16
            // and len 10 give 16.
            int totalData = len + padLen;
            return totalData / blockSize * blockSize;
        }

        /// <summary>
        /// Encryption counts a full block for the tag, whatever macSize is; decryption subtracts macSize.
        /// </summary>
        public virtual int GetOutputSize(
            int len)
        {
            if (forEncryption)
            {
                return len + padLen + blockSize;
            }

            // Example: nothing buffered and 40 bytes in with a 16-byte tag gives 40 - 16 = 24.
            return len + padLen - macSize;
        }

        /**
        * process a single byte.
        *
        * @param Menc ciphertext byte.
        * @param out output byte array.
        * @param outOff offset into out to start copying the data at.
        */
        private int process(
            byte Menc,
            byte[] outBytes,
            int outOff)
        {
            // When the buffer reaches two blocks, the first block is released (blockSize bytes of
            // output) and the second moves to the front. Encryption MACs the ciphertext it just
            // wrote, while decryption MACs the incoming ciphertext before decrypting it. With
            // 16-byte blocks, the 32nd byte emits 16 bytes and leaves padLen at 16.
            bytesRead++;
            twoBlocks[padLen++] = Menc;

            if (padLen == twoBlocks.Length)
            {
                int result;
                if (forEncryption)
                {                   
                    result = this.subCipher.ProcessBlock(twoBlocks, 0, outBytes, outOff);
                    this.mac.BlockUpdate(outBytes, outOff, blockSize);
                }
                else
                {
                    this.mac.BlockUpdate(twoBlocks, 0, blockSize);
                    result = this.subCipher.ProcessBlock(twoBlocks, 0, outBytes, outOff);
                }
                padLen = blockSize;
                Array.Copy(twoBlocks, blockSize, twoBlocks, 0, blockSize);
                return result;
            }
            return 0;
        }

        /**
        * check the expect mac against the mac buffer.
        *
        * @param mac the expected mac.
        * @param off off set into the twoBlockArray when working.
        */
        private bool verifyMac(byte[] mac, int off)
        {
            // ORs the XOR of each byte pair, so the loop always covers all macSize bytes and
            // returns true only if every byte matches.
            int nonEqual = 0;
            for (int i = 0; i < macSize; i++)
            {
                nonEqual |= (pad[i] ^ mac[off + i]);
            }

            return nonEqual == 0;
        }

        /**
        * double for 64 bit block size
        * @param Lu The L vector to be doubled
        */
        private byte[] doubleLu(byte[] Lu)
        {
           byte[] ret;   
         
            if (EAXP_REFERENCE_DBL_BUG)
            {
                // This branch indexes bytes 0 to 15 directly, so it needs a 16-byte array; bits
                // move toward higher indices with byte 15 treated as most significant, and its
                // carry is folded into byte 0.
                ret = new byte[Lu.Length];
               
                bool key =  ((Lu[15] & 128) != 0);
                for (int i = 15; i > 0; i--)
                {
                    ret[i] = (byte)(Lu[i] << 1);
                    if ((Lu[i - 1] & 128) != 0)
                    {
                        ret[i] |= 0x01;
                    }
                }
                ret[0] = (byte)(Lu[0] << 1);
                if (key) // bug;
                    ret[0] ^= (Lu.Length == 16 ? (byte)135 : (byte)27);
                return ret;
            }
            
            // Big-endian one-bit left shift; a carry out of byte 0 is folded into the last byte
            // with 0x87 for 16-byte blocks or 0x1B for 8-byte blocks, so 80 00 … 00 becomes 00 …
            // 00 87.
            var carry = (Lu[0] & 255) >> 7;
            ret = new byte[Lu.Length];
            for (var i = 0; i < Lu.Length - 1; i++)
            {
                ret[i] = (byte)((Lu[i] << 1) + ((Lu[i + 1] & 255) >> 7));
            }
            ret[Lu.Length - 1] = (byte)(Lu[Lu.Length - 1] << 1);
            if (carry == 1)
                ret[Lu.Length - 1] ^= (Lu.Length == 16 ? (byte)135 : (byte)27);
            return ret;
        }

        /// <summary>
        /// EAX' has no associated text: the cleartext header is part of the nonce given to Init.
        /// </summary>
        public virtual void ProcessAadByte(byte input)
        {
            throw new NotSupportedException("EAX' takes no associated text; pass it as part of the nonce");
        }

        /// <summary>
        /// EAX' has no associated text: the cleartext header is part of the nonce given to Init.
        /// </summary>
        public virtual void ProcessAadBytes(byte[] inBytes, int inOff, int len)
        {
            throw new NotSupportedException("EAX' takes no associated text; pass it as part of the nonce");
        }

        public virtual IBlockCipher GetUnderlyingCipher()
        {
            return cipher;
        }

    }
}
