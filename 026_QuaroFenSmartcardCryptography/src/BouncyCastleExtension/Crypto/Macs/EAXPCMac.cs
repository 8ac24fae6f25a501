using Org.BouncyCastle.Crypto;

namespace QuaroFen.Smartcard.Cryptography.BouncyCastleExtension.Crypto.Macs
{
	/// <summary>
	/// CBC-MAC whose final block is padded with ISO 7816-4 and XORed with Lu (full block) or Lu2
	/// (padded block). Init2 must be called before DoFinal, or DoFinal fails on a null mask.
	/// </summary>
	public class EAXPCMac : IMac
    {
        private byte[] mac;
        private byte[] buf;
        private int bufOff;
        private IBlockCipher cipher;
		private int macSize;

		private byte[] Lu;
		private byte[] Lu2;

        /**
		* create a standard MAC based on a CBC block cipher. This will produce an
		* authentication code the length of the block size of the cipher.
		*
		* @param cipher the cipher to be used as the basis of the MAC generation.
		*/
		public EAXPCMac(IBlockCipher cipher)
			: this(cipher, cipher.GetBlockSize() * 8)
		{
		}

        /**
		* create a standard MAC based on a block cipher with the size of the
		* MAC been given in bits. This class uses CBC mode as the basis for the
		* MAC generation.
		* <p>
		* Note: the size of the MAC must be at least 24 bits (FIPS Publication 81),
		* or 16 bits if being used as a data authenticator (FIPS Publication 113),
		* and in general should be less than the size of the block cipher as it reduces
		* the chance of an exhaustive attack (see Handbook of Applied Cryptography).
		* <p>
		*
		* @param cipher the cipher to be used as the basis of the MAC generation.
		* @param macSizeInBits the size of the MAC in bits, must be a multiple of 8.
		*/
        public EAXPCMac(IBlockCipher cipher, int macSizeInBits)
		{
			if ((macSizeInBits % 8) != 0)
				throw new System.ArgumentException("MAC size must be multiple of 8");

			if (macSizeInBits > (cipher.GetBlockSize() * 8))
				throw new System.ArgumentException("MAC size must be less or equal to "
					+ (cipher.GetBlockSize() * 8));

			// Only 8- and 16-byte blocks are accepted, since the doubling constants used for the
			// masks exist only for these sizes.
			if (cipher.GetBlockSize() != 8 && cipher.GetBlockSize() != 16)
				throw new System.ArgumentException("Block size must be either 64 or 128 bits");

			this.cipher = new Org.BouncyCastle.Crypto.Modes.CbcBlockCipher(cipher);
			this.macSize = macSizeInBits / 8;
			mac = new byte[cipher.GetBlockSize()];

			buf = new byte[cipher.GetBlockSize()];
			bufOff = 0;
		}

		public string AlgorithmName
		{
			get { return cipher.AlgorithmName; }
		}

		/// <summary>
		/// Init resets the buffered block and re-keys the CBC chain, so a new MAC always starts
		/// from the given IV.
		/// </summary>
		public void Init(
			ICipherParameters parameters)
		{
			Reset();

			cipher.Init(true, parameters);
		}


		public void Init2(byte[] Lu,byte[] Lu2)
		{
			this.Lu = Lu;
			this.Lu2 = Lu2;
		}

        /**
		* return the size of the MAC associated with this object.
		* @return the real size in bytes.
		*/
        public int GetMacSize()
		{
			return macSize;
		}

        /**
		* add a single byte to the mac for processing.
		*
		* @param in the byte to be processed.
		*/
        public void Update(byte input)
		{            
			// A full block is held back, not encrypted, until more input arrives, because the last
			// block must go through DoFinal to receive its mask.
			if (bufOff == buf.Length)
			{
				cipher.ProcessBlock(buf, 0, mac, 0);
				bufOff = 0;
			}
			
			buf[bufOff++] = input;
		}

        /**
		* @param in the array containing the input.
		* @param inOff the index in the array the data begins at.
		* @param len the length of the input starting at inOff.
		*/
        public void BlockUpdate(
			byte[] inBytes,
			int inOff,
			int len)
		{
			if (len < 0)
				throw new System.ArgumentException("Can't have a negative input length!");

            int blockSize = cipher.GetBlockSize();           
            int gapLen = blockSize - bufOff;

            // Uses a strict comparison so that input exactly filling the buffer stays buffered as
            // the final block.
            if (len > gapLen)
            {              
                System.Array.Copy(inBytes, inOff, buf, bufOff, gapLen);            
                cipher.ProcessBlock(buf, 0, mac, 0);

                bufOff = 0;
                len -= gapLen;
                inOff += gapLen;

                // Strict again: at least one byte, up to a whole block, is always left for buf.
                // Example with 16-byte blocks and empty buf: 32 bytes give one block processed and
                // 16 left buffered.
                while (len > blockSize)
                {
                    cipher.ProcessBlock(inBytes, inOff, mac, 0);
                    len -= blockSize;
                    inOff += blockSize;
                }
            }


            System.Array.Copy(inBytes, inOff, buf, bufOff, len);
            bufOff += len;

        }

    

        /**
		* Process the last block if one is available.
		*
		* @param out the array the block currently being held is copied into.
		* @param outOff the offset into the array the block is to be copied to.
		* @return the number of bytes copied into ouT.
		*/
        public int DoFinal(byte[] outBytes, int outOff)
        {
            int blockSize = cipher.GetBlockSize();
            byte[] extra;

            // A complete last block takes Lu; a partial one (including empty input) is padded with
            // 0x80 then zeros and takes Lu2.
            if (bufOff == blockSize)
            {
                extra = this.Lu;
            }
            else
            {
                new Org.BouncyCastle.Crypto.Paddings.ISO7816d4Padding().AddPadding(buf, bufOff);
                extra = this.Lu2;
            }

            for (int i = 0; i < mac.Length; i++)
            {
                buf[i] ^= extra[i];                
            }
          
            cipher.ProcessBlock(buf,0,mac,0);

           // Only macSize bytes are copied out, which truncates the tag when a smaller MAC size
           // was requested.
           System.Array.Copy(mac, 0, outBytes, outOff, macSize);

			// Reset clears the buffer but keeps Lu and Lu2, so the same masks are used by later
			// MACs until Init2 is called again.
			Reset();

			return macSize;
        }

        /**
		* Reset the mac generator.
		*/
        public void Reset()
        {  
            /*
             * clean the buffer.
             */
            System.Array.Clear(buf, 0, buf.Length);
			bufOff = 0;
            
            /*
             * reset the underlying cipher.
             */
            cipher.Reset();
        }
    }
}
