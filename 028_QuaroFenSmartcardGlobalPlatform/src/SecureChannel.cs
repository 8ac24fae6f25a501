using System;
using System.Security.Cryptography;

namespace QuaroFen.Smartcard.GlobalPlatform
{
	/// <summary>
	/// Holds one session's derived keys and running MAC state for a security domain; create or
	/// Reset it per session before computing keys and MACs.
	/// </summary>
	public class SecureChannel
	{
		#region Constructors

		/// <summary>
		/// Starts at Clear level with zeroed 8-byte chaining MAC and 16-byte session keys, so DES
		/// sees two-key triple DES sizes.
		/// </summary>
		public SecureChannel (SecurityDomain sdomain)
		{
			this.sdomain = sdomain;
			this.securityLevel = SecurityLevel.Clear;
			this.lastMAC = new byte[8];
			this.kMac = new byte[16];
			this.kDek = new byte[16];
			this.kEnc = new byte[16];
			this.rmac = new byte[16];
		}

		#endregion

		#region Factory Values

		/// <summary>
		/// Used in place of the security domain keys whenever scpOption bit 0x01 is clear.
		/// </summary>
		static readonly byte[] factory_keys = new byte[] {
			0x00, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07,
			0x08, 0x09, 0x0A, 0x0B, 0x0C, 0x0D, 0x0E, 0x0F
		};

		#endregion

		#region Private Instance Fields

		/// <summary>
		/// lastMAC bytes
		/// </summary>
		private byte[] lastMAC;

		/// <summary>
		/// session key for APDU mac
		/// </summary>
		private byte[] kMac;

		/// <summary>
		/// session key for sensitive data encryption
		/// </summary>
		private byte[] kDek;

		/// <summary>
		/// session key for command data encryption
		/// </summary>
		private byte[] kEnc;

		/// <summary>
		/// session key for response MAC
		/// </summary>
		private byte[] rmac;

		/// <summary>
		/// gets or sets secure channel protocol type
		/// </summary>
		private SCPType scpType;

		/// <summary>
		/// gets or sets secure channel option
		/// </summary>
		private byte scpOption;

		/// <summary>
		/// gets or sets security level
		/// </summary>
		private SecurityLevel securityLevel;

		/// <summary>
		/// SecurityDomain instance that initiated the SCP.
		/// </summary>
		private SecurityDomain sdomain;

		#endregion

		#region Public Properties

		/// <summary>
		/// get or set secure channel protocol type
		/// </summary>
		public SCPType SCPType {
			get { return scpType; }
			set { scpType = value; }
		}

		/// <summary>
		/// gets or sets secure channel option
		/// </summary>
		public byte SCPOption {
			get { return scpOption; }
			set { scpOption = value; }
		}

		/// <summary>
		/// gets or sets security level
		/// </summary>
		public SecurityLevel SecurityLevel {
			get { return securityLevel; }
			set { securityLevel = value; }
		}

		#endregion

		#region Public Instance Methods

		/// <summary>
		/// channel can be reused for another session; clears the securityLevel and lastMAC
		/// </summary>
		public void Reset ()
		{
			this.securityLevel = SecurityLevel.Clear;
			// Zeroing lastMAC restarts the MAC chain; leaving it would chain the next session's
			// first MAC onto the old one.
			Array.Clear (lastMAC, 0, lastMAC.Length);
		}

		/// <summary>
		/// generate session keys
		/// </summary>
		/// <param name="sequenceCounter">Sequence counter.</param>
		public void ComputeSessionKeys (int sequenceCounter)
		{
			// Type1 derives nothing here, so the session keys stay as they were (zero after
			// construction).
			switch (this.SCPType) {
			case SCPType.Type1:
				break;
			case SCPType.Type2:
				ComputeSessionKeysVisaDefault (sequenceCounter);
				break;
			}
		}

		/// <summary>
		/// compute cryptogram from given challenges; also used to compute ICV, card crytogram and host cryptogram	
		/// </summary>
		/// <param name="hostChallenge">Host challenge.</param>
		/// <param name="cardChallenge">Card challenge.</param>
		public byte[] ComputeCryptogram (byte[] hostChallenge, byte[] cardChallenge)
		{
			// for VISA2, we have to do a double CBC in order to create the card cryptogram: part 1
			byte[] ic = Encrypt (kEnc, hostChallenge, 0, hostChallenge.Length);
			// for VISA2, we have to do a double CBC in order to create the card cryptogram: part 2

			// make sure to use a copy of the output ONLY !!!
			ic = Util.XOR (ic, cardChallenge);
			// icv should also be encryted using same kEnc as above
			ic = Encrypt (kEnc, ic, 0, ic.Length);

			// Flipping the first byte before the last block gives a result distinct from the plain
			// chained value.
			ic [0] ^= 0x80;
			return Encrypt (kEnc, ic, 0, ic.Length);
		}

		/// <summary>
		/// encrypts the given data, to be used usually on APDUs, command data only
		/// </summary>
		/// <param name="data">byte array, whole APDU, command data only</param>
		public byte[] Encrypt (byte[] data)
		{
			// 261 bytes covers 5 header bytes, up to 255 data bytes and one trailing byte; longer
			// input overflows the copy.
			byte[] edata = new byte[261]; // max size
			Array.Copy (data, 0, edata, 0, data.Length);
			byte[] lastMAC_Enc = new byte[8];
			byte[] icv = new byte[8];
			Array.Clear (icv, 0, 8);

			// Input must already carry an 8-byte MAC counted in Lc; e.g. Lc 0x18 becomes 16 data
			// bytes with the MAC at offset 21.
			edata [4] -= 8; // trim off the mac

			// if command has a response needed, we need to take out 4th byte element
			int datalength = edata [4];
			int macPos = 5 + datalength;

			// obtain the unincrypted version 
			Array.Copy (edata, macPos, lastMAC_Enc, 0, 8);

			// 2nd type protocol wont have LE in its mac so just move all right by 1 (CORRECT!)
			// you dont need to move LC, since we will only need to encrypt the data from the secure channel
			if (scpType == SCPType.Type1) {
				// Shifts data one byte right and puts the data length in front, so Type1 encrypts
				// the length byte followed by the data.
				Array.Copy (edata, 5, edata, 6, datalength);
				edata [5] = (byte)datalength++;
				macPos++;
			}

			// we need the 0x80 for padding, unless we have a 8x message length
			// for 2nd protocol, the data length will always of the 8 byte since the LE is not included
			if (scpType == SCPType.Type2 || datalength % 8 != 0) {
				// Type2 always appends 0x80, so 16 data bytes pad to 24; other types skip padding
				// when already a multiple of 8.
				edata [macPos] = 0x80;
				datalength++;
			}

			// we need to know the length of padding
			int padded = Util.RoundUpN (8, datalength);

			// right that 80 in above code has been saved for padding so we need to move the macPos to one more
			// after the padding has been moved, we move 00, for the IV Value
			int i;
			int j;
			// Zero-fills only the bytes between the 0x80 and the next 8-byte boundary.
			for (i = 0; i < padded - datalength; i++) {
				edata [macPos + 1 + i] = 0x00;
			}

			byte[] icv2;
			// Manual CBC with zero start vector: each block is XORed with the previous ciphertext,
			// then single-block encrypted in ECB.
			for (i = 5; i < 5 + padded; i += 8) {
				for (j = 0; j < icv.Length; j++) {
					edata [i + j] ^= icv [j];
				}

				icv2 = Encrypt (kEnc, edata, i, 8);
				Array.Copy (icv2, 0, edata, i, 8);
				Array.Copy (icv2, 0, icv, 0, 8);
			}

			// The saved clear MAC goes back after the ciphertext, and Lc grows to ciphertext
			// length plus 8.
			Array.Copy (lastMAC_Enc, 0, edata, 5 + padded, 8);
			edata [4] = (byte)(padded + 8);

			// Keeps one extra byte after the MAC, left from the input or zero.
			byte[] output = new byte[edata [4] + 5 + 1];
			Array.Copy (edata, 0, output, 0, output.Length);

			return output;
		}

		/// <summary>
		/// get cMAC of APDU, this is what the card will check
		/// </summary>
		/// <param name="input">byte array, command APDU with data portion unencrypted</param>
		public byte[] GenerateCommandMAC (byte[] input)
		{
			byte[] mac = new byte[input.Length + 8];
			Array.Copy (input, mac, input.Length);

			// Offset just past the data; the 0x80 pad and later the MAC are written here.
			int lc = input [4] + 5;
			// E.g. Lc 10 gives 15 bytes, the 0x80 makes 16, already aligned, so no zeros follow.
			int padded = Util.RoundUpN (8, lc + 1);

			mac [lc] = 0x80;
			Array.Clear (mac, lc + 1, padded - (lc + 1));

			// handle secure channel decryption
			// we increase the lc number to compensate for the 0x80 padding
			// we make sure that the incryption happens only once
			// we clear off the last value so that it doesnt interfere with the encryption
			// we need to mark it encrpyted since were gonna encrypted it
			if (!SecureChannelDecryption ()) {
				// Class bit 0x04 and Lc plus 8 are set before MACing when the option 0x02 is
				// clear, and after MACing when it is set, so the two cases MAC different headers.
				mac [0] |= 0x04;
				mac [4] += 0x08;
			}

			for (int i = 0; i < padded; i += 8) {
				// hope that XOR here wont conflicit because of the left over data in lastMAC
				lastMAC = Util.XOR (lastMAC, 0, mac, i, 8);

				// Type1 uses the full 16-byte key on every block; otherwise only the final block
				// uses it and earlier ones use the first 8 bytes as single DES.
				if (SCPType == SCPType.Type1 || i == padded - 8) {
					lastMAC = SecureChannel.Encrypt (kMac, 16, lastMAC, 0, lastMAC.Length);
				}
				else
					lastMAC = SecureChannel.Encrypt (kMac, 8, lastMAC, 0, lastMAC.Length);
			}
			// Overwrites the 0x80 and padding with the 8-byte MAC, filling the extra 8 bytes
			// allocated.
			Array.Copy (lastMAC, 0, mac, lc, 8);

			if (SecureChannelDecryption ())
			{
				mac [0] |= 0x04;
				mac [4] += 0x08;
			}


			if (ResponseMacExists ()) {
				// With response MAC (option 0x10) the chaining value is encrypted once more with
				// the first 8 key bytes before the next command.
				lastMAC = Encrypt (kMac, 8, lastMAC, 0, lastMAC.Length);
			}

			return mac;
		}

		/// <summary>
		/// builds the APDU that replaces the security domain keys
		/// </summary>
		/// <param name="keyVersion">Key version.</param>
		/// <param name="keyIdentifier">Key identifier.</param>
		/// <param name="newEncKey">New encryption key.</param>
		/// <param name="newMacKey">New mac key.</param>
		/// <param name="newKekey">New key encryption key.</param>
		public byte[] ChangeSecurityDomainKeys (byte keyVersion, byte keyIdentifier, byte[] newEncKey, byte[] newMacKey, byte[] newKekey)
		{
			byte newKeyVersion = keyVersion;
			// Version 0xFF is sent as 0x00 in P1 while 0x01 goes in the key data.
			if (keyVersion == 0xFF) {
				keyVersion = 0x00;
				newKeyVersion = 0x01;
			}

			// P1 keeps only the low seven bits of the version; P2 always has bit 0x80 set.
			string p1 = string.Format (global::b.o (-1750205354), keyVersion & 0x7F);
			string p2 = string.Format (global::b.o (-1750205354), keyIdentifier | 0x80);

			// New keys are encrypted with the session DEK, so session keys must be computed first;
			// lengths must be multiples of 8.
			byte[] encryptedEnc = Encrypt (kDek, newEncKey, 0, newEncKey.Length);
			byte[] encryptedMac = Encrypt (kDek, newMacKey, 0, newMacKey.Length);
			byte[] encryptedDek = Encrypt (kDek, newKekey, 0, newKekey.Length);

			// Each check value is the first 3 bytes of the new key encrypting an 8-byte zero
			// block.
			byte[] checkEnc = computeIndividualKey (newEncKey);
			byte[] checkMac = computeIndividualKey (newMacKey);
			byte[] checkDek = computeIndividualKey (newKekey);

			string keyData = newKeyVersion.ToString (global::b.o (-1750205329))
				+ global::b.o (-1750205371) + FormatLengthPrefixed (encryptedEnc) + FormatLengthPrefixed (checkEnc)
				+ global::b.o (-1750205371) + FormatLengthPrefixed (encryptedMac) + FormatLengthPrefixed (checkMac)
				+ global::b.o (-1750205371) + FormatLengthPrefixed (encryptedDek) + FormatLengthPrefixed (checkDek);

			string apdu = string.Format (global::b.o (-1750205364),
				global::b.o (-1750205371),
				global::b.o (-1750205024),
				p1,
				p2,
				(keyData.Length / 2).ToString (global::b.o (-1750205329)),
				keyData,
				global::b.o (-1750205013));

			return Util.HexStringToByteArray (apdu);
		}

		#endregion

		#region Private Instance Methods

		/// <summary>
		/// Compute mac, encryption and dek session key.
		/// </summary>
		/// <param name="sequenceCounter">Sequence counter.</param>
		private void ComputeSessionKeysVisaDefault (int sequenceCounter)
		{
			byte[] input = new byte[16];

			// Counter lands big-endian in bytes 2-3; higher bits are dropped, e.g. 0x12345 gives
			// 0x23, 0x45.
			input [2] = (byte)(sequenceCounter >> 8);
			input [3] = (byte)(sequenceCounter);

			byte[] key = IsCustomKey () ? sdomain.KeyMac : factory_keys;

			input [0] = 0x01;
			input [1] = 0x01;

			// Each 16-byte key is two chained 8-byte blocks: encrypt the derivation block, then
			// encrypt that result again.
			byte[] output = Encrypt (key, input, 0, 8);
			Array.Copy (output, 0, kMac, 0, output.Length);
			output = Encrypt (key, output, 0, 8);
			Array.Copy (output, 0, kMac, 8, output.Length);

			// The response MAC key comes from the same MAC base key as kMac, with a different
			// second byte.
			input [0] = 0x01;
			input [1] = 0x02;

			output = Encrypt (key, input, 0, 8);
			Array.Copy (output, 0, rmac, 0, output.Length);
			output = Encrypt (key, output, 0, 8);
			Array.Copy (output, 0, rmac, 8, output.Length);

			key = IsCustomKey () ? sdomain.KeyEnc : factory_keys;

			input [0] = 0x01;
			input [1] = 0x82;

			output = Encrypt (key, input, 0, 8);
			Array.Copy (output, 0, kEnc, 0, output.Length);
			output = Encrypt (key, output, 0, 8);
			Array.Copy (output, 0, kEnc, 8, output.Length);

			key = IsCustomKey () ? sdomain.KeyDek : factory_keys;

			input [0] = 0x01;
			input [1] = 0x81;

			output = Encrypt (key, input, 0, 8);
			Array.Copy (output, 0, kDek, 0, output.Length);
			output = Encrypt (key, output, 0, 8);
			Array.Copy (output, 0, kDek, 8, output.Length);
		}

		/// <summary>
		/// determine if using the security domain keys instead of the factory keys
		/// </summary>
		private bool IsCustomKey ()
		{
			return ((scpOption & 0x01) == 0x01);
		}

		/// <summary>
		/// determine if command has Secure Channel Decryption
		/// </summary>
		private bool SecureChannelDecryption ()
		{
			return ((scpOption & 0x02) == 0x02);
		}

		/// <summary>
		/// determine if command has response MAC
		/// </summary>
		private bool ResponseMacExists ()
		{
			return ((scpOption & 0x10) == 0x10);
		}

		/// <summary>
		/// computes the key check value of the given key
		/// </summary>
		private byte[] computeIndividualKey (byte[] key)
		{
			byte[] clone = new byte[8];
			// Hex round trip keeps 6 hex characters, that is 3 bytes.
			return Util.HexStringToByteArray (Util.ByteArrayToHexString (SecureChannel.Encrypt (key, clone, 0, clone.Length)).Substring (0, 6));
		}

		#endregion

		#region Static Methods

		/// <summary>
		/// formats the data as its length followed by its hex string
		/// </summary>
		/// <param name="data">Data.</param>
		private static string FormatLengthPrefixed (byte[] data)
		{
			return data.Length.ToString (global::b.o (-1750205329)) + Util.ByteArrayToHexString (data);
		}

		/// <summary>
		/// Encrypt the specified key, data, dataOffset and dataSize.
		/// </summary>
		/// <returns>The encrypt.</returns>
		/// <param name="key">Key.</param>
		/// <param name="data">Data.</param>
		/// <param name="dataOffset">Data offset.</param>
		/// <param name="dataSize">Data size.</param>
		internal static byte[] Encrypt (byte[] key, int keyLength, byte[] data, int dataOffset, int dataSize)
		{
			// Keeps only the first keyLength bytes, so 8 gives single DES with the key's first
			// half.
			byte[] clone = new byte[keyLength];
			Array.Copy (key, 0, clone, 0, keyLength);
			return SecureChannel.Encrypt (clone, data, dataOffset, dataSize);
		}

		/// <summary>
		/// Encrypts the data with the (triple) DES key in ECB mode, as Encrypt does.
		/// </summary>
		internal static byte[] PerformDes3Operation (byte[] key, byte[] data, int dataOffset, int dataSize)
		{
			return Encrypt (key, data, dataOffset, dataSize);
		}

		/// <summary>
		/// Encrypt the specified key, data, dataOffset and dataSize.
		/// </summary>
		/// <returns>The encrypt.</returns>
		/// <param name="key">Key.</param>
		/// <param name="data">Data.</param>
		/// <param name="dataOffset">Data offset.</param>
		/// <param name="dataSize">Data size.</param>
		internal static byte[] Encrypt (byte[] key, byte[] data, int dataOffset, int dataSize)
		{
			// DES can only do 8 byte keys
			string algName = key.Length > 8 ? "TripleDES" : "DES";

			// create symmetric alg instance
			SymmetricAlgorithm alg = SymmetricAlgorithm.Create (algName);

			alg.Mode = CipherMode.ECB;
			// No padding is added, so dataSize must be a multiple of 8 or the transform throws.
			alg.Padding = PaddingMode.None;
			alg.Key = key;
			alg.IV = new byte[8];

			ICryptoTransform encryptor = alg.CreateEncryptor ();
			return encryptor.TransformFinalBlock (data, dataOffset, dataSize);
		}

		#endregion
	}


}
