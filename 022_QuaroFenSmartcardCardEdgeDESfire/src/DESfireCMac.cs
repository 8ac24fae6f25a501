namespace QuaroFen.Smartcard.CardEdge.DESfire {
	using System;
	using Org.BouncyCastle.Crypto;
	using Org.BouncyCastle.Crypto.Modes;
	using Org.BouncyCastle.Crypto.Parameters;
	using Org.BouncyCastle.Crypto.Paddings;
	using Org.BouncyCastle.Crypto.Engines;

	/// <summary>
	/// Implements the CMAC (NIST SP 800-38B) mode for both DES and AES,
	/// as used by DESFire cards.
	/// </summary>
	public class DESfireCMac : IMac {
		private byte[] Zero;
		private byte[] mac_t;
		private byte[] mac_x;

		private int bufOffset;
		private IBlockCipher cipher;
		private int MacSize;
		private byte[] encryptedZero;
		private byte[] intermediaryK1;
		private byte[] intermediaryK2;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="cipher">the cipher to be used.</param>
		public DESfireCMac(IBlockCipher cipher) : this(cipher, (cipher.GetBlockSize() * 8)) {}

        /// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="cipher">the cipher to be used.</param>
		/// <param name="macSizeInBits">the size of MAC output required (in bits).</param>
		/// <exception cref="System.ArgumentException">
		/// Thrown if {@code macSizeInBits} is not a multiple of 8.
		/// </exception>
		/// <exception cref="System.ArgumentException">
		/// Thrown if {@code macSizeInBits} too long 
		/// (e.g.: bigger than underlying block size), 
		/// or cipher block size is neither 8 bytes nor 16 bytes.
		/// </exception>
		public DESfireCMac(IBlockCipher cipher, int macSizeInBits) {
			if ((macSizeInBits % 8) != 0) {
				throw new System.ArgumentException("MAC size must be multiple of 8");
			}
			// MacSize cannot exceed one cipher block, because the tag is cut from a single
			// encrypted block.
			if (macSizeInBits > (cipher.GetBlockSize() * 8)) {
				throw new System.ArgumentException("MAC size must be less or equal to "
						+ (cipher.GetBlockSize() * 8));
			}
			if (cipher.GetBlockSize() != 8 && cipher.GetBlockSize() != 16) {
				throw new System.ArgumentException(
						"Block size must be either 64 or 128 bits");
			}
			// CBC chaining carries the running MAC value from block to block, so mac_x always
			// holds the latest chained output.
			this.cipher = new CbcBlockCipher(cipher);
			this.MacSize = macSizeInBits / 8;
			this.mac_t = new byte[cipher.GetBlockSize()];
			this.mac_x = new byte[cipher.GetBlockSize()];
			this.Zero = new byte[cipher.GetBlockSize()];
			this.bufOffset = 0;
		}
		
		/// <summary>
		/// Returns the algorithm name.
		/// </summary>
		public string AlgorithmName {
			get{ return cipher.AlgorithmName;}
		}

		/// <summary>
		/// This derives a CMAC subkey by shifting the whole block left by one bit and XORing the
		/// last byte with the block-size constant when the top bit falls off. The constant is 0x87
		/// for 16-byte blocks and 0x1B for 8-byte blocks.
		/// </summary>
		private byte[] SubKey(byte[] L){
			// perform left shift
			int carry = ((L[0] & 0xff) >> 7);
			byte[] Ki = new byte[L.Length];

			for (int i = 0; i < L.Length - 1; i++) {
				Ki[i] = (byte) ((L[i] << 1) + ((L[i + 1] & 0xff) >> 7));
			}
			Ki[L.Length - 1] = (byte) (L[L.Length - 1] << 1);

			if (carry == 1) {
				Ki[L.Length - 1] ^= (L.Length == 16 ? (byte)0x87 : (byte)0x1B);
			}
			return Ki;
		}

		/// <summary>
		/// Initializes the MAC with the specified parameters.
		/// </summary>
		/// <param name="parameters"></param>
		/// <exception cref="System.ArgumentException">
		/// Thrown if {@code parameters} is not {@code ParametersWithIV} 
		/// with {@code KeyParameter} inside
		/// </exception>
		public void Init(ICipherParameters parameters){
			Reset();
			this.encryptedZero = new byte[this.Zero.Length];

			IBlockCipher tmpCipher = null;
			// The subkeys come from a separate raw engine that encrypts a zero block with the key
			// alone and no IV. The engine is chosen from the block size: 16 gives AES and 8 gives
			// triple DES.
			if (this.cipher.GetBlockSize() == 16){
				tmpCipher = new AesFastEngine();
			}
			else{
				tmpCipher = new DesEdeEngine();
			}
			BufferedBlockCipher wrappedCipher = new BufferedBlockCipher(tmpCipher);
			// The parameters must be a ParametersWithIV, otherwise this cast throws.
			wrappedCipher.Init(true, ( (ParametersWithIV)(parameters) ).Parameters);
			wrappedCipher.ProcessBytes(Zero, encryptedZero, 0);

			// separate K1 and K2
			this.intermediaryK1 = SubKey(this.encryptedZero);
			// K2 is derived from K1, so the two must be computed in this order.
			this.intermediaryK2 = SubKey(this.intermediaryK1);

			// The CBC cipher gets the IV as well, so the chaining starts from the session IV and
			// not from zero.
			cipher.Init(true,parameters);
		}

		/// <summary>
		/// Returns the size of the MAC in bytes.
		/// </summary>
		public int GetMacSize() {
			return MacSize;
		}

		/// <summary>
		/// Updates MAC with 1 byte.
		/// </summary>
		/// <param name="input">the byte with which to update the MAC.</param>
		public void Update(byte input) {
			// A full block is encrypted only when more input arrives. This keeps the last block
			// buffered so that DoFinal can apply K1 or K2 to it.
			if (bufOffset == mac_t.Length) {
				cipher.ProcessBlock(mac_t, 0, mac_x, 0);
				bufOffset = 0;
			}
			mac_t[bufOffset++] = input;
		}

		/// <summary>
		/// Updates MAC with the specified amount of bytes from an array from a specified offset.
		/// </summary>
		/// <param name="inBytes">the input byte array.</param>
		/// <param name="inOff">the offset indicating the start of the input data.</param>
		/// <param name="len">the length of the input data.</param>
		public void BlockUpdate(byte[] inBytes, int inOff, int len) {
			if (len < 0){
				throw new System.ArgumentException("CMAC update input can not be negative");
			}
			int blockSize = cipher.GetBlockSize();
			int bytesInBuffer = blockSize - bufOffset;
			// The strict comparisons leave a final full block in mac_t rather than encrypting it.
			// For example, with 8-byte blocks and an empty buffer, 16 bytes of input encrypt one
			// block and keep the other 8.
			if (len > bytesInBuffer) {
				System.Array.Copy(inBytes, inOff, mac_t, bufOffset, bytesInBuffer);
				cipher.ProcessBlock(mac_t, 0, mac_x, 0);
				bufOffset = 0;
				len -= bytesInBuffer;
				inOff += bytesInBuffer;
				while (len > blockSize) {
					cipher.ProcessBlock(inBytes, inOff, mac_x, 0);
					len -= blockSize;
					inOff += blockSize;
				}
			}
			Array.Copy(inBytes, inOff, mac_t, bufOffset, len);
			bufOffset += len;
		}


		/// <summary>
		/// Finalizes MAC generation.
		/// </summary>
		/// <param name="outBytes">the array into which the MAC will be deposited.</param>
		/// <param name="outOff">the offset within {@code out} where the MAC begins.</param>
		public int DoFinal(byte[] outBytes, int outOff) {
			int blockSize = cipher.GetBlockSize();
			byte[] temporaryKey;
			// A complete last block is masked with K1. A partial or empty one is padded with 0x80
			// and zeros, then masked with K2.
			if (bufOffset == blockSize) {
				temporaryKey = this.intermediaryK1;
			} else {
				// padd last block
				new ISO7816d4Padding().AddPadding(mac_t, bufOffset);
				temporaryKey = this.intermediaryK2;
			}
			for (int i = 0; i < this.mac_x.Length; i++) {
				mac_t[i] ^= temporaryKey[i];
			}
			cipher.ProcessBlock(mac_t, 0, mac_x, 0);
			Array.Copy(mac_x,0,outBytes,outOff,MacSize);
			// After finishing, the buffer and the CBC state are reset, so the next MAC starts from
			// the IV given to Init.
			Reset();
			return this.MacSize;
		}

		/// <summary>
		/// Resets the MAC to its initial conditions.
		/// </summary>
		public void Reset() {
			Array.Clear(mac_t, 0, mac_t.Length);
			bufOffset = 0;
			cipher.Reset();
		}
	}
}
