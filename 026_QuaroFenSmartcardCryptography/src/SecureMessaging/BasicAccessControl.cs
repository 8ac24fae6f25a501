/*
 * Runs the reader side of a Basic Access Control exchange and the secure messaging that follows
 * it. ComputeStaticKeys hashes slices of the MRZ bytes into a static encryption key and a static
 * MAC key. ComputeReaderAuthentication then answers the card's 8-byte challenge with an encrypted
 * and MACed block, and CheckCardAuthentication verifies the card's reply and derives the session
 * keys and the send sequence counter. After that, each PrepareSecureAPDU must be followed by
 * DecipherAnswer before the next command, because _CurrentState only lets the two alternate. Both
 * directions bump the shared SSC, so every command MAC and every response MAC covers a fresh
 * counter value.
 */
using System;
using System.Security.Cryptography;

namespace QuaroFen.Smartcard.Cryptography.SecureMessaging
{
	/// <summary>
	/// Class managing the State machine used for BAC
	/// </summary>
	public partial class BasicAccessControl
	{	
		// Class fields
		private byte [] _RndICC;
		/// <summary>
		/// Card nonce (_RndICC, kept from ComputeReaderAuthentication) and this side's 8-byte
		/// random nonce. CheckCardAuthentication requires both to come back in the decrypted
		/// answer, and the last four bytes of each form the initial SSC.
		/// </summary>
		private byte [] _RndIFD;
		/// <summary>
		/// Reader's 16-byte random key share; it is XORed with the card's share from bytes 16 to 31
		/// of the decrypted answer to seed the session keys.
		/// </summary>
		private byte [] _KIFD;
		/// <summary>
		/// Static keys come from the MRZ and are used only for the mutual authentication messages;
		/// the session keys below protect every later APDU.
		/// </summary>
		private byte [] _StaticEncKey;
		private byte [] _StaticMacKey;
		/// <summary>
		/// Session keys filled by CheckCardAuthentication or by the setters; every secure messaging
		/// cryptogram and checksum uses them.
		/// </summary>
		private byte [] _SessionEncKey;
		private byte [] _SessionMacKey;
		/// <summary>
		/// Send sequence counter, 8 bytes that IncreaseSsc treats as a big-endian integer; it forms
		/// the first MAC block of every command and response.
		/// </summary>
		private byte [] _SSC;
		/// <summary>
		/// The encrypt and decrypt helpers choose single DES only when handed an 8-byte key, which
		/// is how the MAC routines run CBC with the first half of a 16-byte key.
		/// </summary>
		private DES		 _Des;
		private TripleDES _TripleDes;
		/// <summary>
		/// One SHA-1 instance is reused for every derivation, so each use is preceded by
		/// Initialize.
		/// </summary>
		private SHA1	_Sha1;
		// Tells that we have initialized the SSC
		private bool	_SscInit;
		// Tells that we have initialized the StaticEncKey
		private bool	_StaticEncKeyInit;
		// Tells that we have initialized the StaticMacKey
		private bool	_StaticMacKeyInit;
		// Tells that we have initialized the SessionEncKey
		private bool	_SessionEncKeyInit;
		// Tells that we have initialized the SessionMacKey
		private bool	_SessionMacKeyInit;
		/// <summary>
		/// Guards the call order: ComputeStaticKeys (or both static key setters), then
		/// ComputeReaderAuthentication, then CheckCardAuthentication, then alternating
		/// PrepareSecureAPDU and DecipherAnswer. The public State setter can override it.
		/// </summary>
		private BasicAccessControlState _CurrentState;
		/// <summary>
		/// Four-byte suffix appended to a 16-byte seed before hashing; this one yields an
		/// encryption key and the next one a MAC key, for both the static and the session keys.
		/// </summary>
		private static byte[] _AdditionnalDataToComputeStaticEncKey = 
			new byte[]{0x00,0x00,0x00,0x01};
		private static byte[] _AdditionnalDataToComputeStaticMacKey = 
			new byte[]{0x00,0x00,0x00,0x02};
		/// <summary>
		/// Pre-built secure messaging pieces. When a setter below supplies one, PrepareSecureAPDU
		/// uses it for the next command instead of computing it and clears the matching flag, so an
		/// override applies to one call only.
		/// </summary>
		private byte[] _SecureMessagingData;
		private bool	_HasSecureMessagingData;
		private byte[] _SecureMessagingSignature;
		private bool	_HasSecureMessagingSignature;
		private byte[] _SecureMessagingLe;
		private bool	_HasSecureMessagingLe;
			
		/// <summary>
		/// Default constructor
		/// </summary>
		public BasicAccessControl()
		{
			// Initialize the state machine to the initial state
			_CurrentState = BasicAccessControlState.Uninitialized;

			// El Factory
			_Sha1 = SHA1.Create();
			_TripleDes = TripleDES.Create();
			// CBC with no padding: every buffer passed to the helpers must already be a multiple
			// of 8 bytes. Each call creates its own transform with its own IV.
			_TripleDes.Mode = CipherMode.CBC;
			_TripleDes.Padding = PaddingMode.None;
			_Des = DES.Create();
			_Des.Mode = CipherMode.CBC;
			_Des.Padding = PaddingMode.None;

			// Create the vectors
			_StaticEncKey = new byte[16];
			// Buffers are preallocated so key derivation can copy into them; the SSC and key
			// setters may later replace them with the caller's arrays.
			_StaticMacKey = new byte[16];
			_SessionEncKey = new byte[16];
			_SessionMacKey = new byte[16];
			_SSC = new byte[8];
			// _RndIFD and _KIFD are refilled with random bytes on every
			// ComputeReaderAuthentication.
			_RndIFD = new byte[8];
			_KIFD = new byte[16];

		}
		/// <summary>
		/// Compute the static KSenc and KSmac keys from the MRZ 
		/// The MRZ can be entered as a string or a byte array.
		/// If the MRZ is passed as a string, it is converted as
		/// an ASCII byte array (we assume the MRZ to be a printable string).
		/// If the MRZ is passed as a byte array, it is not altered.
		/// </summary>
		/// <param name="mrz">The mrz field</param>
		public void ComputeStaticKeys(string mrz)
		{
			// Convert the string to a mrz in which chars lower than space ' '
			// are replaced with the pad char '<'
			ComputeStaticKeys(RegexHolder.ToBytes(mrz));
		}

		/// <summary>
		/// Compute the static KSenc and KSmac keys from the MRZ 
		/// The MRZ can be entered as a string or a byte array.
		/// If the MRZ is passed as a string, it is converted as
		/// an ASCII byte array (we assume the MRZ to be a printable string).
		/// If the MRZ is passed as a byte array, it is not altered.
		/// </summary>
		/// <param name="mrz">The mrz field</param>
		public void ComputeStaticKeys(byte[] mrz)
		{
			// The seed hash covers three slices of the MRZ bytes (44 to 53, 57 to 63 and 65 to
			// 71), so the array must hold at least 72 bytes. Each TransformBlock writes its input
			// back over the same slice, leaving mrz unchanged.
			_Sha1.Initialize();
			_Sha1.TransformBlock(mrz, 44, 10, mrz, 44);
			_Sha1.TransformBlock(mrz, 57, 7, mrz, 57);
			_Sha1.TransformFinalBlock(mrz, 65, 7);
			
			// The 20-byte digest is reused as the seed buffer. Only its first 16 bytes matter,
			// because bytes 16 to 19 are overwritten with the key-type suffix before each second
			// hash.
			byte[] shaResult = _Sha1.Hash;

			// The encryption-key seed is the first 16 digest bytes followed by the encryption
			// suffix, 20 bytes in all; the key is the first 16 bytes of that seed's SHA-1.
			Array.Copy(_AdditionnalDataToComputeStaticEncKey, 0, shaResult, 16, 
				(int)_AdditionnalDataToComputeStaticEncKey.Length);
			
			_Sha1.Initialize();
			Array.Copy(_Sha1.ComputeHash(shaResult), 0, _StaticEncKey, 0, _StaticEncKey.Length);
			
			// The static encryption key has been initialized
			_StaticEncKeyInit = true;
																		 
			// Only the suffix changes between the two derivations, so the MAC key is hashed from
			// the same 16 seed bytes.
			Array.Copy(_AdditionnalDataToComputeStaticMacKey, 0, shaResult, 16, 
				(int)_AdditionnalDataToComputeStaticMacKey.Length);
			
			_Sha1.Initialize();
			Array.Copy(_Sha1.ComputeHash(shaResult), 0, _StaticMacKey, 0, _StaticMacKey.Length);
			
			// The static mac key has been initialized
			_StaticMacKeyInit = true;

			// We can now go in the state
			_CurrentState = BasicAccessControlState.StaticKeysInitialized; 
		}


		/// <summary>
		/// Compute the reader authentication key from the icc challenge.
		/// The challenge can be entered as a string or a byte array.
		/// If the challenge is passed as a string, it is converted as an
		/// binary byte array.
		/// If the challenge is passed as a byte array, it is not altered.
		/// </summary>
		/// <param name="iccChallenge">The card (icc) challenge</param>
		/// <returns>A string containing hexa chars</returns>
		public string ComputeReaderAuthentication(string iccChallenge)
		{
			// Convert the string to a byte array in which chars lower than 
			// space ' ' are replaced with the pad char '<'
			// And return the result as a string
			return RegexHolder.ToHexString(ComputeReaderAuthentication(RegexHolder.ToBytes(iccChallenge)));
		}

		/// <summary>
		/// Compute the reader's authentication key from the icc challenge. 
		/// The challenge can be entered as a string or a byte array.
		/// If the challenge is passed as a string, it is converted as an
		/// binary byte array.
		/// If the challenge is passed as a byte array, it is not altered.
		/// </summary>
		/// <param name="iccChallenge">The card (icc) challenge</param>
		/// <returns>A byte array</returns>
		public byte[] ComputeReaderAuthentication(byte[] iccChallenge)
		{
			// Some checks
			if ( _CurrentState != BasicAccessControlState.StaticKeysInitialized)
			{
				// The static keys are needed to encrypt and MAC the reply. Calling this again
				// after it has run also fails, because the state has moved on.
				throw new InvalidOperationException(
					"BAC expects the statics ecryption and mac keys to be initialized first");
			}

			// The challenge length is fixed because it fills bytes 8 to 15 of the 32-byte block
			// and is later compared 8 bytes at a time.
			if (iccChallenge.Length != 8)
				throw new ArgumentException("The card authentication data is expected to be 8 bytes");

			// Store them to be used to compute the response in CheckCardAuthentication
			_RndICC = iccChallenge;

			// Compute the whole answer
			RandomNumberGenerator rng = RandomNumberGenerator.Create();
			// Each call draws a fresh nonce and key share, and creates a new RandomNumberGenerator
			// to do so.
			rng.GetBytes(_RndIFD);
			rng.GetBytes(_KIFD);

			// Concatenate them
			byte[] s = new byte[32];

			// Block layout: bytes 0 to 7 hold the reader nonce, 8 to 15 the card challenge, and 16
			// to 31 the reader key share. At 32 bytes it is four whole DES blocks, so no padding
			// is needed.
			Array.Copy(_RndIFD,0,s,0,_RndIFD.Length);
			Array.Copy(_RndICC,0,s,_RndIFD.Length,_RndICC.Length);
			Array.Copy(_KIFD,0,s,_RndIFD.Length+_RndICC.Length,_KIFD.Length);
			
			// Encrypt
			byte[] eIfd = EncryptTripleDes(_StaticEncKey, s);

			// Create the MAC
			byte[] mIfd = ComputeMac(_StaticMacKey, eIfd);

			// Concatenate the encrypted data with the MAC's
			byte[] authenticated = new byte[eIfd.Length+mIfd.Length];
			// The result is 40 bytes: 32 bytes of two-key 3DES-CBC cryptogram under the static
			// encryption key with a zero IV, then the 8-byte MAC of that cryptogram under the
			// static MAC key.
			Array.Copy(eIfd,0,authenticated,0,eIfd.Length);
			Array.Copy(mIfd,0,authenticated,eIfd.Length,mIfd.Length);

			// We have advenced into our state machine
			_CurrentState = BasicAccessControlState.MutualAuthenticationPhase1;

			// Result is ready
			return authenticated;
		}

		/// <summary>
		/// This function checks the Icc's (card) answer and computes some
		/// values required for Secure Messaging.
		/// The answer can be passed either as a string or as a byte array.
		/// It is converted into the appropriate form before being processed.
		/// </summary>
		/// <param name="iccAnswer">The icc authentication answer</param>
		public void CheckCardAuthentication(string iccAnswer)
		{
			// The string form is turned into bytes by RegexHolder.ToBytes before the same checks
			// run.
			CheckCardAuthentication(RegexHolder.ToBytes(iccAnswer));
		}

		/// <summary>
		/// This function checks the  Icc's (card) answer and computes some
		/// values required for Secure Messaging.
		/// The answer can be passed either as a string or as a byte array.
		/// It is converted into the appropriate form before being processed.
		/// </summary>
		/// <param name="iccAnswer">The icc authentication answer</param>
		public void CheckCardAuthentication(byte[] iccAnswer)
		{	
			// A check
			if ( _CurrentState != BasicAccessControlState.MutualAuthenticationPhase1)
			{
				// Requires ComputeReaderAuthentication to have run, since the nonces and key share
				// it generated are needed to check and use the answer.
				throw new InvalidOperationException(
					"BAC expects the card challenge to be computed first");
			}

			// Check Mic
			byte[] mic = ComputeMac(_StaticMacKey, iccAnswer, 0, 32);
			// The answer is 32 bytes of cryptogram followed by its 8-byte MAC. The MAC is checked
			// before anything is decrypted, so an answer with a bad MAC never reaches decryption.
			if ( !RegexHolder.Equals(mic, 0, iccAnswer, 32) )
			{
				throw new Exception("MIC check failed: was "+ RegexHolder.GetString(iccAnswer,32,8) +
					" instead of " + RegexHolder.ToHexString(mic));
			}

			// Decipher
			byte[] decipheredAnswer = DecryptTripleDes(_StaticEncKey, iccAnswer, 0, 32);

			// Check the two first UINT32
			if (!RegexHolder.Equals(decipheredAnswer,0,_RndICC,0,_RndICC.Length))
			{
				// Bytes 0 to 7 of the plaintext must equal the challenge the card issued; any
				// mismatch aborts before the session keys are touched.
				throw new Exception("RND.ICC check failed: was "
					+RegexHolder.GetString(decipheredAnswer,0,_RndICC.Length) +
					" instead of " + RegexHolder.ToHexString(_RndICC));
			}

			// The card returns the nonces in swapped order, so the reader nonce is expected in
			// bytes 8 to 15 rather than 0 to 7.
			if (!RegexHolder.Equals(decipheredAnswer,8,_RndIFD,0,_RndIFD.Length))
			{
				throw new Exception("RND.IFD check failed: was "
					+RegexHolder.GetString(decipheredAnswer,8,_RndIFD.Length) +
					" instead of " + RegexHolder.ToHexString(_RndIFD));
			}

			// Compute KEnc
			byte[] smsg = new byte[20];
			// Session seed: the card's key share (plaintext bytes 16 to 31) XORed with _KIFD, 16
			// bytes, followed by the encryption suffix in bytes 16 to 19.
			Array.Copy(RegexHolder.Xor(decipheredAnswer,16,_KIFD,0,_KIFD.Length),
				0,smsg,0,16);
			Array.Copy(_AdditionnalDataToComputeStaticEncKey,0,smsg,16,_AdditionnalDataToComputeStaticEncKey.Length);
			
			// The session encryption key is the first 16 bytes of SHA-1 over the 20-byte seed
			// buffer.
			_Sha1.Initialize();
			Array.Copy(_Sha1.ComputeHash(smsg),0, _SessionEncKey, 0, _SessionEncKey.Length);
			
			// KEnc has been initialized
			_SessionEncKeyInit = true;	
			
			// Compute KMac
			Array.Copy(_AdditionnalDataToComputeStaticMacKey,0,smsg,16,_AdditionnalDataToComputeStaticMacKey.Length);
			// The same seed with the MAC suffix swapped in gives the session MAC key.
			_Sha1.Initialize();
			Array.Copy(_Sha1.ComputeHash(smsg),0, _SessionMacKey, 0, _SessionMacKey.Length);
			
			// KMac has been initialized
			_SessionMacKeyInit = true;


			// Compute the SSC
			byte[] ssc = new byte[8];
			// The SSC is the last four bytes of the card nonce followed by the last four of the
			// reader nonce. For example, RND.ICC ending 11 22 33 44 and RND.IFD ending 55 66 77 88
			// give 11 22 33 44 55 66 77 88.
			Array.Copy(_RndICC,4,ssc,0,4);
			Array.Copy(_RndIFD,4,ssc,4,4);
			// Going through the SSC setter marks the counter initialized; from here on IncreaseSsc
			// changes this array in place.
			SSC = ssc;
			
			// we can now advance in the state
			_CurrentState = BasicAccessControlState.MutualAuthenticationDone;				
		}
	
		/// <summary>
		/// Prepares an APDU for Secure Messaging. The input parameters can
		/// be either string or array of byte. The are converted to the
		/// appropriate form.
		/// </summary>
		/// <param name="smMode">The secure messaging operation mode</param>
		/// <param name="apduHeader">The plain APDU header</param>
		/// <param name="payload">The plain APDU payload</param>
		/// <returns>The Secure APDU</returns>
		public string PrepareSecureAPDU(SecureMessagingMode smMode, 
			string apduHeader, string payload)
		{
			// A le of -1 means no expected-length object is added, and extended lengths are not
			// forced.
			return PrepareSecureAPDU(smMode, apduHeader, payload, -1, false);
		}

		/// <summary>
		/// Prepares an APDU for Secure Messaging. The input parameters can
		/// be either string or array of byte. The are converted to the
		/// appropriate form.
		/// </summary>
		/// <param name="smMode">The secure messaging operation mode</param>
		/// <param name="apduHeader">The plain APDU header</param>
		/// <param name="payload">The plain APDU payload</param>
		/// <param name="le">The Le field</param>
		/// <returns>The Secure APDU</returns>
		public string PrepareSecureAPDU(SecureMessagingMode smMode, 
			string apduHeader, string payload, int le)
		{
			return PrepareSecureAPDU(smMode, apduHeader, payload, le, false);
		}

		/// <summary>
		/// Prepares an APDU for Secure Messaging. The input parameters can
		/// be either string or array of byte. The are converted to the
		/// appropriate form.
		/// </summary>
		/// <param name="smMode">The secure messaging operation mode</param>
		/// <param name="apduHeader">The plain APDU header</param>
		/// <param name="payload">The plain APDU payload</param>
		/// <param name="le">The Le field</param>
		/// <param name="forceExtendedLengthUsage">Force the use of eLc and eLe</param>
		/// <returns>The Secure APDU</returns>
		public string PrepareSecureAPDU(SecureMessagingMode smMode, 
			string apduHeader, string payload, int le, bool forceExtendedLengthUsage)
		{
			// String inputs are converted to bytes, and the secured command is returned as hex
			// text.
			return RegexHolder.ToHexString(PrepareSecureAPDU(smMode, 
				RegexHolder.ToBytes(apduHeader),RegexHolder.ToBytes(payload),le,forceExtendedLengthUsage));
		}

		/// <summary>
		/// Prepares an APDU for Secure Messaging. The input parameters can
		/// be either string or array of byte. The are converted to the
		/// appropriate form.
		/// </summary>
		/// <param name="smMode">The secure messaging operation mode</param>
		/// <param name="apduHeader">The plain APDU header</param>
		/// <param name="payload">The plain APDU payload</param>
		/// <returns>The Secure APDU</returns>
		public byte[] PrepareSecureAPDU(SecureMessagingMode smMode, 
			byte[] apduHeader, byte[] payload)
		{
			return PrepareSecureAPDU(smMode,apduHeader, payload, -1, false);
		}

		/// <summary>
		/// Prepares an APDU for Secure Messaging. The input parameters can
		/// be either string or array of byte. The are converted to the
		/// appropriate form.
		/// </summary>
		/// <param name="smMode">The secure messaging operation mode</param>
		/// <param name="apduHeader">The plain APDU header</param>
		/// <param name="payload">The plain APDU payload</param>
		/// <param name="le">The le field</param>
		/// <returns>The Secure APDU</returns>
		public byte[] PrepareSecureAPDU(SecureMessagingMode smMode, 
			byte[] apduHeader, byte[] payload, int le)
		{
			return PrepareSecureAPDU(smMode,apduHeader,payload, le, false);
		}

		/// <summary>
		/// Prepares an APDU for Secure Messaging. The input parameters can
		/// be either string or array of byte. The are converted to the
		/// appropriate form.
		/// </summary>
		/// <param name="smMode">The secure messaging operation mode</param>
		/// <param name="apduHeader">The plain APDU header</param>
		/// <param name="payload">The plain APDU payload</param>
		/// <param name="le">The le field</param>
		/// <param name="forceExtendedLengthUsage">Force the use of eLc and eLe</param>
		/// <returns>The Secure APDU</returns>
		public byte[] PrepareSecureAPDU(SecureMessagingMode smMode, 
			byte[] apduHeader, byte[] payload, int le, bool forceExtendedLengthUsage)
		{
			// Some checks
			if ( _CurrentState != BasicAccessControlState.MutualAuthenticationDone &&
			_CurrentState!= BasicAccessControlState.DecipherCardAnswer )
			{
				// Allowed only right after mutual authentication or after the previous response
				// was deciphered, so commands and responses strictly alternate and the SSC stays
				// in step with the card.
				throw new InvalidOperationException(
					"BAC expects its StateMachine to be configured in a specific state");
			}

			// A local copy, so the flag can be raised below when a length does not fit in one
			// byte.
			bool ForceExtendedLengthUsage = forceExtendedLengthUsage;

			// A null payload is treated as empty; AmendWithTagAndLengthInfo then returns an empty
			// data object.
			if (payload == null)
				payload = new byte[0];

			int payloadLen = payload.Length;
			// Expected lengths above 256 force the whole command into extended length fields; 256
			// itself stays short.
			if (le > 256)
				ForceExtendedLengthUsage = true;

			// Does the APDU have a command data field?
			// We assume encryption of data in any mode (non-sm, sm enc, sm enc/mac)
			if((smMode&SecureMessagingMode.Encrypt)== SecureMessagingMode.Encrypt)
			{
				// Encrypted path: the payload becomes a cryptogram data object, unless
				// SecureMessagingData was preset, in which case the preset is consumed and the
				// flag reset.
				if (!_HasSecureMessagingData)
				{
					// The lowest INS bit picks the tag family: an odd INS uses the
					// padding-indicator tags, an even INS the plain cryptogram tags.
					if ((apduHeader[1] & 0x01)==0x01)
					{// If odd instruction then padding-content indicator is used
						// A mode of exactly Encrypt selects the Padding tag variant. Any other
						// mode that includes the Encrypt bit selects the NoPadding variant, though
						// AmendWithTagAndLengthInfo pads both the same way.
						if (smMode == SecureMessagingMode.Encrypt)
						{
							_SecureMessagingData = AmendWithTagAndLengthInfo(
								SecureMessagingDataTag.CryptogramPaddingIndicator,
								payload, 0, payload.Length);
						}
						else
						{
							_SecureMessagingData = AmendWithTagAndLengthInfo(
								SecureMessagingDataTag.CryptogramNoPaddingIndicator,
								payload, 0, payload.Length);
						}
					}
					else
					{
						if (smMode == SecureMessagingMode.Encrypt)
						{
							_SecureMessagingData = AmendWithTagAndLengthInfo(
								SecureMessagingDataTag.CryptogramPadding,
								payload, 0, payload.Length);
						}
						else
						{
							_SecureMessagingData = AmendWithTagAndLengthInfo(
								SecureMessagingDataTag.CryptogramNoPadding,
								payload, 0, payload.Length);
						}
					}
				}
				else
				{
					_HasSecureMessagingData = false;
				}
			}
			else
			{// No encryption
				// Without the Encrypt bit, the payload goes into a plain-value data object, again
				// with the tag chosen by the INS parity.
				if (!_HasSecureMessagingData)
				{
					if ((apduHeader[1] & 0x01)==0x01)
					{// If odd instruction then padding-content indicator is used
						_SecureMessagingData = AmendWithTagAndLengthInfo(
							SecureMessagingDataTag.PlainValuePaddingIndicator,
							payload, 0, payload.Length);
					}
					else
					{
						_SecureMessagingData = AmendWithTagAndLengthInfo(
							SecureMessagingDataTag.PlainValue,
							payload, 0, payload.Length);
					}
				}
				else
				{
					_HasSecureMessagingData = false;
				}
			}	
	
			// Does the APDU specify an expected response length?

			if (!_HasSecureMessagingLe)
			{
				// Builds the expected-length object from the caller's le; for a negative le the
				// object is empty.
				_SecureMessagingLe = AmendWithLeInfo(le, smMode);
			}
			else
			{
				_HasSecureMessagingLe = false;
			}

			// In addition to that class those fields need also to be initialized.

			// Prepare the header
			apduHeader[0] |=0x0C; // CLA | SM.SSC

			// Increase the SSC
			IncreaseSsc();

			// Does the APDU have a Expected Response length field? It will be used to
			// compute the MAC
			if (!_HasSecureMessagingSignature)
			{
				// The checksum is computed after the CLA byte was ORed with 0x0C and after the SSC
				// was incremented. The caller's apduHeader array is therefore modified, and the
				// MAC covers the new counter value.
				_SecureMessagingSignature = ComputeSecureMessagingMac(apduHeader,
					SecureMessagingData, SecureMessagingLe);
			}
			else
			{
				// A preset signature is sent as-is for this one call, and no checksum is computed.
				_HasSecureMessagingSignature = false;
			}

			// The response
			byte[] response = new byte[SecureMessagingData.Length + 
				SecureMessagingLe.Length +
				SecureMessagingSignature.Length];

			// Put the SM object inside the response
			Array.Copy(SecureMessagingData, 0, response, 0, 
				SecureMessagingData.Length);
			// Put the SM Le inside the response
			Array.Copy(SecureMessagingLe, 0, response, 
				SecureMessagingData.Length, 
				SecureMessagingLe.Length);
			// Put the SM Signature inside the response
			Array.Copy(SecureMessagingSignature, 0, response, 
				SecureMessagingData.Length+SecureMessagingLe.Length, 
				SecureMessagingSignature.Length);
			// Pass it as the real apdu first part
			payload = response;
			// The secured body is the data object, then the expected-length object, then the
			// checksum. For example, an 11-byte cryptogram object, a 3-byte expected-length object
			// and the 10-byte checksum give 24 bytes.
			payloadLen = payload.Length;

			// In order to compute the APDU body, override Le variable
			le = 0;
			// The body length decides the Lc form: up to 255 bytes fit in one byte, while longer
			// bodies force a three-byte extended Lc and a two-byte Le.
			if (payloadLen > 0xFF)
				ForceExtendedLengthUsage = true;

			// Compute the extended APDU first
			byte[] eApdu = new byte[apduHeader.Length + 
				(payloadLen > 0 ? (ForceExtendedLengthUsage ? 3 : 1) : 0) + 
				payloadLen + (ForceExtendedLengthUsage ? 3 : 1)];

			// Copy the apduHeader in the extended apdu
			Array.Copy(apduHeader, 0, eApdu, 0, apduHeader.Length);
			// The writes at fixed offsets 4 to 6 below assume a 4-byte header (CLA, INS, P1, P2).
			int index = apduHeader.Length;
			if (payloadLen > 0)
			{
				if (ForceExtendedLengthUsage)
				{ // Extended command
					// Extended Lc is 00 followed by the length's high and low bytes; for example,
					// 300 bytes gives 00 01 2C.
					eApdu[4] = 0x00; // Indicate extended length with a heading 0
					eApdu[5] = (byte)(payloadLen >> 8); // Cla and sm header format high byte
					eApdu[6] = (byte)payloadLen; // Cla and sm header format low byte
					index += 3;
				}
				else
				{ // Short conmmand
					// Short Lc is a single byte; with the 24-byte example body it is 0x18.
					eApdu[4] = (byte)payloadLen;
					index++;
				}
					
				// Concatenate the header
				// Fields: |CLA|SM.SSC|INS|P1|P2|
				Array.Copy(payload, 0, eApdu, index, payloadLen);
				index += payloadLen;
			}

			// le was forced to 0 above, so this branch always runs and appends a zero Le, which
			// asks for any response length.
			if (le >= 0)
			{
				// Does the jail card shirk on the eLe=0?
				if (ForceExtendedLengthUsage)
				{
					// With no body, the extended Le needs its own leading 00 to mark the extended
					// form, since no extended Lc has supplied it.
					if (payloadLen == 0)
						eApdu[index++] = 0;

					// Two-byte extended Le, here 00 00.
					eApdu[index++] = (byte) (le >> 8);
					eApdu[index++] = (byte) le;
				}
				else
				{
					eApdu[index++] = (byte) le;
				}
			}

			// The final Secure messaging APDU
			byte[] finalApdu = new byte[index];
			// In extended mode the buffer was sized with three Le bytes, but only two are written
			// when a body is present, so the result is trimmed to index. For example, 4 + 3 + 300
			// + 2 = 309 of 310 bytes are used. In short mode the 24-byte example gives 4 + 1 + 24
			// + 1 = 30 bytes.
			Array.Copy(eApdu, finalApdu, finalApdu.Length); 

			// Advance to the next state
			_CurrentState = BasicAccessControlState.PrepareSecureAPDU;

			// Done !
			return finalApdu;
		}

		/// <summary>
		/// Deciphers a response. Handles string input.
		/// </summary>
		/// <param name="response">The response</param>
		/// <param name="decipheredPayload">The deciphered payload</param>
		/// <returns>The deciphered response</returns>
		public string DecipherAnswer(string response, out string decipheredPayload)
		{
			byte[] rawResult;
			// Call the variant with byte arrays as input
			ushort result = DecipherAnswer(RegexHolder.ToBytes(response), out rawResult);
			// And convert the result to the appropriate output format
			decipheredPayload = RegexHolder.ToHexString(rawResult);
			// The status word is returned as four uppercase hex digits (0x9000 becomes 9000), and
			// the payload as hex text.
			return result.ToString("X4");
		}

		/// <summary>
		/// Deciphers a response. Handles byte array input.
		/// </summary>
		/// <param name="input">The response</param>
		/// <param name="decipheredPayload">The deciphered payload</param>
		/// <returns>The deciphered response</returns>
		public ushort DecipherAnswer(byte[] input, out byte[] decipheredPayload)
		{
			// A response can be deciphered only once per prepared command. The call bumps the SSC
			// to the response value, checks and strips the trailing checksum object, then strips
			// the 4-byte status object, then decrypts whatever data object remains. The input must
			// therefore end with the checksum object, so any plain status word after it has to be
			// removed by the caller first.
			if ( _CurrentState != BasicAccessControlState.PrepareSecureAPDU)
			{
				throw new InvalidOperationException(
					"BAC expects its StateMachine to be configured in a specific state");
			}

			// Increase the SSC
			IncreaseSsc();
			 
			// DeAmend SmCheck | Le
			input = ExtractMessagingMac(input); 

			// DeAmend Le
			 ushort retVal = ExtractLeInfo(ref input);

			// DeAmend SmRspData
			decipheredPayload = ExtractMessageData(input);

			// Advance to the next state
			_CurrentState = BasicAccessControlState.DecipherCardAnswer;

			// Return the output
			return retVal;
			
		}

		/// <summary>
		/// Increases the SSC. Public for debugging reasons.
		/// </summary>
		public void IncreaseSsc()
		{
			// Big-endian increment with carry: a byte that wraps to 0x00 carries into the byte to
			// its left. For example, ... 00 FF becomes ... 01 00, and ... 01 FF FF becomes ... 02
			// 00 00.
			if (++_SSC[7] == 0x00)
				if (++_SSC[6] == 0x00)
					if (++_SSC[5] == 0x00)
						if (++_SSC[4] == 0x00)
							if (++_SSC[3] == 0x00)
								if (++_SSC[2] == 0x00)
									if (++_SSC[1] == 0x00)
										_SSC[0]++;
		}
	
		/// <summary>
		/// This method encrypts an array of bytes with the Triple DES algorithm.
		/// </summary>
		/// <param name="secretKey16">The secret key</param>
		/// <param name="toBeEncrypted">The data to be encrypted</param>
		/// <param name="toBeEncryptedIndex">The index before the encryption</param>
		/// <param name="toBeEncryptedLength">The array length</param>
		/// <returns></returns>
		private byte[] EncryptTripleDes(byte[] secretKey16, byte[] toBeEncrypted, 
			int toBeEncryptedIndex, int toBeEncryptedLength)
		{
			// Encryption starts CBC from eight zero bytes unless an IV is passed.
			return EncryptTripleDes(secretKey16, new byte[8], toBeEncrypted, 
				toBeEncryptedIndex, toBeEncryptedLength);
		}

		/// <summary>
		/// This method encrypts an array of bytes with the Triple DES algorithm.
		/// </summary>
		/// <param name="secretKey16">The secret key</param>
		/// <param name="toBeEncrypted">The data to be encrypted</param>
		/// <returns></returns>
		private byte[] EncryptTripleDes(byte[] secretKey16, byte[] toBeEncrypted)
		{
			return EncryptTripleDes(secretKey16, new byte[8], toBeEncrypted, 0, 
				toBeEncrypted.Length);
		}

		/// <summary>
		/// This method encrypts an array of bytes with the Triple DES algorithm.
		/// </summary>
		/// <param name="secretKey16">The secret key</param>
		/// <param name="initVector">The init vector</param>
		/// <param name="toBeEncrypted">The data to be encrypted</param>
		/// <returns></returns>
		private byte[] EncryptTripleDes(byte[] secretKey16, byte[] initVector, 
			byte[] toBeEncrypted)
		{
			return EncryptTripleDes(secretKey16, initVector, toBeEncrypted, 0, 
				toBeEncrypted.Length);
		}
	
		/// <summary>
		/// This method encrypts an array of bytes with the Triple DES algorithm.
		/// </summary>
		/// <param name="secretKey16">The secret key</param>
		/// <param name="initVector">The init vector</param>
		/// <param name="toBeEncrypted">The data to be encrypted</param>
		/// <param name="toBeEncryptedIndex">The index before the encryption</param>
		/// <param name="toBeEncryptedLength">The array length</param>
		/// <returns></returns>
		private byte[] EncryptTripleDes(byte[] secretKey16, byte[] initVector, 
			byte[] toBeEncrypted, int toBeEncryptedIndex, int toBeEncryptedLength)
		{	
			// An 8-byte key selects single DES. Any other length goes to TripleDES, where a
			// 16-byte key acts as two-key 3DES with the first half reused as the third key.
			if (secretKey16.Length == 8)
			{
				return _Des.CreateEncryptor(secretKey16, initVector).
					TransformFinalBlock(toBeEncrypted, toBeEncryptedIndex, toBeEncryptedLength);
			}

			// The input length must be a multiple of 8, since padding is disabled.
			return _TripleDes.CreateEncryptor(secretKey16, initVector).
				TransformFinalBlock(toBeEncrypted, toBeEncryptedIndex, toBeEncryptedLength);
		}

		/// <summary>
		/// This method decrypts an array of bytes with the Triple DES algorithm.
		/// </summary>
		/// <param name="secretKey16">The secret key</param>
		/// <param name="toBeEncrypted">The data to be encrypted</param>
		/// <param name="toBeEncryptedIndex">The index before the encryption</param>
		/// <param name="toBeEncryptedLength">The array length</param>
		/// <returns></returns>
		private byte[] DecryptTripleDes(byte[] secretKey16, byte[] toBeEncrypted, 
			int toBeEncryptedIndex, int toBeEncryptedLength)
		{
			// Decryption likewise starts from a zero IV, matching the encryption done by the card
			// and by this class.
			return DecryptTripleDes(secretKey16, new byte[8], toBeEncrypted, 
				toBeEncryptedIndex, toBeEncryptedLength);
		}
	
		/// <summary>
		/// This method decrypts an array of bytes with the Triple DES algorithm.
		/// </summary>
		/// <param name="secretKey16">The secret key</param>
		/// <param name="toBeEncrypted">The data to be encrypted</param>
		/// <returns></returns>
		private byte[] DecryptTripleDes(byte[] secretKey16, byte[] toBeEncrypted)
		{
			return DecryptTripleDes(secretKey16, new byte[8], toBeEncrypted, 0, 
				toBeEncrypted.Length);
		}

		/// <summary>
		/// This method decrypts an array of bytes with the Triple DES algorithm.
		/// </summary>
		/// <param name="secretKey16">The secret key</param>
		/// <param name="initVector">The init vector</param>
		/// <param name="toBeEncrypted">The data to be encrypted</param>
		/// <returns></returns>
		private byte[] DecryptTripleDes(byte[] secretKey16, byte[] initVector, 
			byte[] toBeEncrypted)
		{
			return DecryptTripleDes(secretKey16, initVector, toBeEncrypted, 0, 
				toBeEncrypted.Length);
		}
	
		/// <summary>
		/// This method decrypts an array of bytes with the Triple DES algorithm.
		/// </summary>
		/// <param name="secretKey16">The secret key</param>
		/// <param name="initVector">The init vector</param>
		/// <param name="toBeEncrypted">The data to be encrypted</param>
		/// <param name="toBeEncryptedIndex">The index before the encryption</param>
		/// <param name="toBeEncryptedLength">The array length</param>
		/// <returns></returns>
		private byte[] DecryptTripleDes(byte[] secretKey16, byte[] initVector, 
			byte[] toBeEncrypted, int toBeEncryptedIndex, int toBeEncryptedLength)
		{	
			// The same key-length rule as for encryption: 8 bytes selects single DES, anything
			// else TripleDES.
			if (secretKey16.Length == 8)
			{
				return _Des.CreateDecryptor(secretKey16, initVector).
					TransformFinalBlock(toBeEncrypted, toBeEncryptedIndex, toBeEncryptedLength);
			}

			return _TripleDes.CreateDecryptor(secretKey16, initVector).
				TransformFinalBlock(toBeEncrypted, toBeEncryptedIndex, toBeEncryptedLength);
		}
		
		/// <summary>
		/// This method computes retail mac
		/// </summary>
		/// <param name="secretKey16">The secret key</param>
		/// <param name="toBeEncrypted">Array to be encrypted</param>
		/// <returns></returns>
		private byte[] ComputeMac(byte[] secretKey16, byte[] toBeEncrypted)
		{
			// The whole array is MACed, so its length must already be a multiple of 8.
			return ComputeMac(secretKey16, toBeEncrypted, 0, toBeEncrypted.Length);
		}

		/// <summary>
		/// This method computes re-tail mac
		/// </summary>
		/// <param name="secretKey16">The secret key</param>
		/// <param name="toBeEncrypted">The array to be encrypted</param>
		/// <param name="toBeEncryptedIndex">The index</param>
		/// <param name="toBeEncryptedLength">The length</param>
		/// <returns></returns>
		private byte[] ComputeMac(byte[] secretKey16, byte[] toBeEncrypted, 
			int toBeEncryptedIndex, int toBeEncryptedLength)
		{     
			// k is the first half of the key (8 bytes for a 16-byte key), so the CBC pass over the
			// data runs as single DES.
			byte[] k = new byte[secretKey16.Length/2];
			Array.Copy(secretKey16,0,k,0,k.Length);
			byte[] cbc = EncryptTripleDes(k, toBeEncrypted, toBeEncryptedIndex, toBeEncryptedLength);
			// XORing 0x80 into the first byte of the last cipher block feeds the next step the
			// same input as a CBC step over one extra padding block 80 00 00 00 00 00 00 00. This
			// is why callers pass data whose length is already a multiple of 8, without padding.
			cbc[cbc.Length-8] ^= 0x80;
			// Two-key 3DES on one block with a zero IV is encrypt with the first half, decrypt
			// with the second, encrypt with the first. The first step finishes the single-DES
			// chain over the padding block, so the 8-byte result is the full chain followed by the
			// decrypt-encrypt finish.
			return EncryptTripleDes(secretKey16, cbc, cbc.Length - 8, 8);
		}
	
		/// <summary>
		/// This method amends with SM tag/length information.
		/// </summary>
		/// <param name="smType"></param>
		/// <param name="input"></param>
		/// <param name="inputIndex"></param>
		/// <param name="inputLength"></param>
		/// <returns></returns>
		private byte[] AmendWithTagAndLengthInfo(SecureMessagingDataTag smType, 
			byte[] input, int inputIndex, int inputLength)
		{
			// Nothing to amend
			if (inputLength <= 0)
				return new byte[0];

			// Plain data objects carry the bytes as-is behind a tag and length. Cryptogram objects
			// are padded, encrypted and given a length, plus a leading 01 byte for the
			// non-indicator tags.
			byte[] output;
			if (smType == SecureMessagingDataTag.PlainValue ||
				smType == SecureMessagingDataTag.PlainValuePaddingIndicator)
			{
				// Plain value, no encryption
				if (inputLength < 0x80)
				{
					// Lengths below 0x80 use one length byte; for example, 5 bytes give the tag,
					// 05, then the data, 7 bytes in all.
					output = new byte[inputLength+2];
					// P1
					output[0] = (byte) smType;
					// L1
					output[1] = (byte) inputLength;
					Array.Copy(input, 0, output, 2, inputLength);
				}
				else
				{
					// Longer inputs use 82 and a two-byte length; for example, 200 bytes become
					// the tag, 82 00 C8, then the data.
					output = new byte[inputLength+4];
					// P1
					output[0] = (byte) smType;
					// L1
					output[1] = 0x80+2;
					// L2 - H
					output[2] = (byte) (inputLength >> 8);
					// L2 - L
					output[3] = (byte) inputLength;
					Array.Copy(input, 0, output, 4, inputLength);
				}
			}
			else
			{
				// Pad with 0x80 up to a multiple of the block size
				int paddedLength = RegexHolder.RoundUp(8, inputLength + 1);
				// Padding adds 0x80, then zeros up to the next multiple of 8. So 5 bytes become 8,
				// and 8 bytes become 16, because the 0x80 byte always needs room.
				byte[] input2 = new byte[paddedLength];
				Array.Copy(input, inputIndex, input2, 0, inputLength);
				input2[inputLength] = (byte) 0x80;
				// The padded buffer is encrypted with the session encryption key in 3DES-CBC from
				// a zero IV, so the cryptogram has the same length as the padded buffer.
				byte[] smCryptogram = EncryptTripleDes(_SessionEncKey, input2);

				switch(smType)
				{
					case SecureMessagingDataTag.CryptogramPaddingIndicator:
					case SecureMessagingDataTag.CryptogramNoPaddingIndicator:
						// Indicator tags carry the cryptogram alone, with the same one-byte or
						// 82-prefixed two-byte length forms as plain values.
						if (paddedLength < 0x80)
						{
							output = new byte[paddedLength+2];
							// P1
							output[0] = (byte) smType;
							// L1
							output[1] = (byte) paddedLength;
							// DO'87'/'85'
							Array.Copy(smCryptogram, 0, output, 2, paddedLength);
						}
						else
						{
							output = new byte[paddedLength+4];
							// P1
							output[0] = (byte) smType;
							// L1
							output[1] = 0x80+2;
							// L2 - H
							output[2] = (byte) (paddedLength >> 8);
							// L2 - L
							output[3] = (byte) paddedLength;
							// DO'87'/'85'
							Array.Copy(smCryptogram, 0, output, 4, paddedLength);
						}
						break;

					case SecureMessagingDataTag.CryptogramPadding:
					case SecureMessagingDataTag.CryptogramNoPadding:
						// The length counts the extra 01 byte placed before the cryptogram; for
						// example, an 8-byte cryptogram gives the tag, 09, 01, then the 8 bytes,
						// 11 bytes in total. Lengths from 0x80 to 0xFF take 81 plus one byte, and
						// lengths above 0xFF take 82 plus two.
						int length = paddedLength + 1;
						if (length < 0x80)
						{
							// Usual case
							output = new byte[length+2];
							// P1
							output[0] = (byte) smType;
							// L1
							output[1] = (byte) length;
							// C
							output[2] = (byte) 1;
							// DO'87'/'85'
							Array.Copy(smCryptogram, 0, output, 3, paddedLength);
						}
						else if (length > 0xFF)
						{
							// Two-byte lengths
							output = new byte[length+4];
							// P1
							output[0] = (byte) smType;
							// L1
							output[1] = 0x80+2;
							// L2 - H
							output[2] = (byte) (length >> 8);
							// L2 - L
							output[3] = (byte) length;
							// C
							output[4] = (byte) 1;
							// DO'87'/'85'
							Array.Copy(smCryptogram, 0, output, 5, paddedLength);
						}
						else
						{
							// Long lengths
							output = new byte[length+3];
							// P1
							output[0] = (byte) smType;
							// L1
							output[1] = 0x80+1;
							// L2
							output[2] = (byte) length;
							// C
							output[3] = (byte) 1;
							// DO'87'/'85'
							Array.Copy(smCryptogram, 0, output, 4, paddedLength);
						}
						break;

					// Only the plain and cryptogram tags are accepted here.
					default: 
						throw new NotSupportedException();
				}
			}

			return output;
		}

		/// <summary>
		/// Amends with Le info
		/// </summary>
		/// <param name="le"></param>
		/// <param name="smMode"></param>
		/// <returns></returns>
		private byte[] AmendWithLeInfo(int le, SecureMessagingMode smMode)
		{
			// A negative le means no expected-length object, so nothing is appended and nothing
			// enters the MAC.
			if (le < 0)
				return new byte[0];

			byte P1;
			// A mode of exactly Encrypt picks the Le tag; every other mode, including combined
			// ones, picks LeSigned.
			if(smMode == SecureMessagingMode.Encrypt)
				P1 = (byte) SecureMessagingDataTag.Le;
			else
				P1 = (byte) SecureMessagingDataTag.LeSigned;

			// Below 256 the length is one byte, so le 0 gives the tag, 01, 00. Otherwise it is two
			// bytes, so le 256 gives the tag, 02, 01, 00.
			if (le < 256)
			{
				return new byte[] {P1, 1, (byte) le};
			}
			else
			{	
				return new byte[] {P1, 2, (byte) (le >> 8), (byte) le};
			}
		}
	
		/// <summary>
		/// Computes Mac for Sm
		/// </summary>
		/// <param name="header"></param>
		/// <param name="smMsgData"></param>
		/// <param name="smMsgLeData"></param>
		/// <returns></returns>
		private byte[] ComputeSecureMessagingMac(byte[] header, byte[] smMsgData, 
			byte[] smMsgLeData)
		{
			// With optional data
			byte[] M = new byte[RegexHolder.RoundUp(8, _SSC.Length + header.Length + 1) + 
				RegexHolder.RoundUp(8, smMsgData.Length + smMsgLeData.Length + 1)];

			// M is the SSC, the header and 0x80, padded to 16 bytes, then the data object, the
			// expected-length object and 0x80, padded to a multiple of 8. The fixed offset 16
			// below assumes an 8-byte SSC and a 4-byte header. For example, an 11-byte data object
			// and a 3-byte Le object give a 16-byte second part and a 32-byte M.
			byte[] den;
			Array.Copy(_SSC, 0, M, 0, _SSC.Length);
			Array.Copy(header, 0, M, _SSC.Length, header.Length);
			M[_SSC.Length+header.Length] = 0x80;

			//append T87(optional data if needed )
			Array.Copy(smMsgData, 0, M, 16, smMsgData.Length);
			Array.Copy(smMsgLeData, 0, M, 16+(smMsgData.Length), smMsgLeData.Length);
			// This 0x80 is written even with no data or Le objects, so M always ends with at least
			// one padding block.
			M[16+smMsgData.Length+smMsgLeData.Length] = 0x80;
	
			byte[] halfOfKSmac = new byte[16/2];
			Array.Copy(_SessionMacKey, 0, halfOfKSmac, 0, halfOfKSmac.Length);
			// Single-DES CBC with the first half of the session MAC key runs over all blocks but
			// the last; den keeps the last cipher block.
			byte[] cbc = EncryptTripleDes(halfOfKSmac, M, 0,  M.Length - 8);
			Array.Copy(cbc, cbc.Length-8, den=new byte[8],0, 8);
					
			// Encrypting the final block with the full key and den as IV continues the same chain
			// and adds the decrypt-with-second-half, encrypt-with-first-half finish, giving the
			// 8-byte checksum.
			byte[] mac = EncryptTripleDes(_SessionMacKey, den, M, M.Length-8, 8);

			// Apply ASN.1 TLV coding rules (ASN.1 object DO8E)
			byte[] output = new byte[10];
			// The checksum is wrapped as a 10-byte object: the checksum tag, length 08, then the 8
			// MAC bytes.
			output[0] = (byte) SecureMessagingDataTag.CryptographicChecksum;
			output[1] = 0x08;
			Array.Copy(mac, 0, output, 2, mac.Length);
			return output;
		}

		/// <summary>
		/// Extracts the message data
		/// </summary>
		/// <param name="input"></param>
		/// <returns></returns>
		private byte[] ExtractMessageData(byte[] input)
		{
			// Called after the checksum and status objects are stripped, so an empty remainder
			// just means the response carried no data.
			if (input.Length == 0)
			{ // No SM data, return an empty byte array no exceptions thrown as this is the norm
				return new byte[0];
			}

			// SM data is optionally followed by a clear-text sw1 sw2 and optionally an extended length
			if (input[0] != (byte) SecureMessagingDataTag.CryptogramNoPadding)
			{
				// Response data is accepted only under the CryptogramNoPadding tag; any other
				// leading tag is rejected.
				throw new Exception("Encrypted data has wrong start byte");
			}

			int index = 1; // Reading index

			// The length byte is read unsigned. 0x81 and 0x82 mean the next one or two bytes hold
			// the length, so 81 90 gives 144 and 82 01 10 gives 272.
			int cryptogramLength = (byte)input[index];
			index++;

			if ((cryptogramLength & 0x80) == 0x80)
			{
				// extended length present
				int extLengthBytes = cryptogramLength & 0x7F;
				cryptogramLength = 0;
				for(int i=0; i< extLengthBytes; i++)
				{
					cryptogramLength = (cryptogramLength << 8) + input[index];
					index++;
				}
			}
			// The object must fill the remaining bytes exactly and hold the 01 byte plus at least
			// one 8-byte block, so lengths of 8 or less fail.
			if (cryptogramLength <= 8 || (index + cryptogramLength) != input.Length)
			{
				throw new Exception("Status word mismatch, expected "
					+ (cryptogramLength) + " bytes (+8 byte MAC),"+
					" but there are " + (input.Length-index) + " bytes remaining:" );
			}
	
			// The first value byte must be 01, the marker that sits before the cryptogram in this
			// tag family.
			if (input[index] != 0x01)
			{
				throw new Exception("Expected 01 as Ins, but got "
					+ ((byte) input[index]).ToString("X2"));
			}

			index++;

			// cryptogramLength includes the 01 byte, so one byte less is decrypted; for example,
			// length 17 decrypts 16 bytes.
			byte[] buf = DecryptTripleDes(_SessionEncKey, input, index, cryptogramLength - 1);
			// ... we remove trailing 00 and 80.

			index = cryptogramLength - 2;
			// Scanning back from the last plaintext byte skips the trailing zeros. The byte it
			// reaches must be the 0x80 marker, and its position is the unpadded length.
			while (buf[index] == 0x00)
				index--;

			// The clear-text data (SM data) without any padding
			if (buf[index] != (byte) 0x80)
			{
				throw new Exception("Found no 0x80 before padding in data"
					+ RegexHolder.ToHexString(buf));		
			}

			// For example, plaintext 41 42 43 80 00 00 00 00 stops at position 3 and returns 41 42
			// 43.
			byte[] deciphered_response = new byte[index];
			Array.Copy(buf, 0, deciphered_response, 0, index); // Cut away the padding
			return deciphered_response;
		}

		/// <summary>
		/// Extracts the Le field
		/// </summary>
		/// <param name="responseSm">The reponse sm</param>
		/// <returns>The le field</returns>
		private ushort ExtractLeInfo(ref byte[] responseSm) 
		{ 
			// Once the checksum is removed, the status object is the last 4 bytes: the status tag,
			// length 02, then SW1 and SW2.
			int index = responseSm.Length - 4; 

			// Check SM object
			if (responseSm[index] != (byte) SecureMessagingDataTag.ProcessingStatus) // 0x99
			{
				throw new Exception("Status word incorrect. Expected 0x99");
			}

			// Check SM object length
			if (responseSm[index+1] != 0x02) // 0x02
			{
				throw new Exception("Status word incorrect. Expected 0x02");
			}

			// SW1 is the high byte and SW2 the low byte, so 90 00 gives 0x9000.
			ushort response = (ushort) ((responseSm[index+2]<<8) + responseSm[index+3]);

			byte[] newResponsePayload = new byte[responseSm.Length-4];
			// Through ref, the caller's array is replaced with a copy that lacks the last 4 bytes,
			// so ExtractMessageData sees only the data object.
			Array.Copy(responseSm, newResponsePayload, newResponsePayload.Length); 

			// Remove the processing status information
			responseSm = newResponsePayload;

			return response;
		}
	
		/// <summary>
		/// This method extract and checks mac
		/// </summary>
		/// <param name="smMsg">The sm message</param>
		/// <returns>The message without the mac</returns>
		private byte[] ExtractMessagingMac(byte[] smMsg) 
		{
			// Anything shorter cannot hold the 10-byte checksum object.
			if (smMsg.Length < 10)
				throw new Exception("input < 10 bytes");
			// index is where the checksum object starts, and it is also the length of everything
			// the checksum covers.
			int index = (smMsg.Length - 10);
	
			// Check SM object
			if (smMsg[index] != (int) SecureMessagingDataTag.CryptographicChecksum)
			{
				throw new Exception("Found wrong tag instead of '8E'");
			}
		
			// Check SM object length
			if (smMsg[index + 1] != 0x08)
			{
				throw new Exception("Found wrong length instead of '08'");
			}

			// M is the SSC, then all bytes before the checksum, then 0x80 and zeros to a multiple
			// of 8. For example, 15 bytes of objects give 8 + 15 + 1 = 24, which is already a
			// multiple of 8.
			byte[] M = new byte[RegexHolder.RoundUp(8, 8 + index + 1)];

			Array.Copy(_SSC, 0, M, 0, 8);
			Array.Copy(smMsg, 0, M, 8, index);
			M[index+8] = (byte) 0x80;
			
			byte[] halfOfKSmac = new byte[_SessionMacKey.Length/2];
			Array.Copy(_SessionMacKey, 0, halfOfKSmac, 0, halfOfKSmac.Length);
			// The same two-stage computation as ComputeSecureMessagingMac: single-DES CBC with the
			// first key half over all but the last block, then the full key on the last block with
			// den2 as IV.
			byte[] den1 = EncryptTripleDes(halfOfKSmac, M, 0, M.Length - 8);
			// Get the last block
			byte [] den2 = new byte[8];
			
			Array.Copy(den1, den1.Length-8, den2, 0, 8); 
			byte[] mic = EncryptTripleDes(_SessionMacKey, den2, M, M.Length-8, 8);
			
			// Compare the macs
			if (!RegexHolder.Equals(mic,0,smMsg,smMsg.Length-mic.Length,mic.Length))
			{
				// The received checksum is the last 8 bytes of the message; the error shows it
				// next to the computed value.
				throw new Exception(
					"MAC authentication failed: was "+
					RegexHolder.GetString(smMsg,
					smMsg.Length-mic.Length,mic.Length) +
					" instead of " +
					RegexHolder.ToHexString(mic));
			}

			// Remove the mac from the message
			byte[] withoutMac = new byte[index];
			// Returns the first index bytes, i.e. the data and status objects without the
			// checksum.
			Array.Copy(smMsg, withoutMac, withoutMac.Length);
			return withoutMac;
		}

		/// <summary>
		/// Returns the current secure messaging state
		/// </summary>
		public BasicAccessControlState State
		{
			get{ return _CurrentState; }
			// The setter writes the state directly, skipping the call-order checks, so it can
			// place the machine in any state.
			set { _CurrentState = value; }
		}
		
		/// <summary>
		/// Returns StaticEncKey
		/// </summary>
		public byte[] StaticEncKey
		{
			get
			{ 
				// The getter throws until the key is produced by ComputeStaticKeys or set here.
				if(!_StaticEncKeyInit)
				{ 
					throw new InvalidOperationException(
						"StaticEncKey has not been initialized yet");
				}
				return _StaticEncKey;
			}
			set{
				// We must be sure to get an initiatlized 16 bytes vector
				if (value.Length != 16)
					throw new ArgumentException(
						"A static encryption key must be 16 bytes length");

				// The caller's array is stored by reference, so later changes to it alter the key.
				_StaticEncKey = value;
				// Once both static keys are set, the machine moves to StaticKeysInitialized from
				// any state, which restarts the authentication sequence.
				_StaticEncKeyInit = true;
                
				// Update the state, also check whether the mac is initialized 
				if (_StaticMacKeyInit && _StaticEncKeyInit)
					_CurrentState = BasicAccessControlState.StaticKeysInitialized;
			}
		}
		/// <summary>
		/// Returns StaticMacKey
		/// </summary>
		public byte[] StaticMacKey
		{
			get
			{ 
				// Check whether it has been already initialized
				if (!_StaticMacKeyInit)
				{ 
					throw new InvalidOperationException(
						"StaticMacKey has not been initialized yet");
				}
				return _StaticMacKey;
			}
			set{
				// We must be sure to get an initiatlized 16 bytes vector
				if (value.Length != 16)
					throw new ArgumentException(
						"A static encryption key must be 16 bytes length");

				_StaticMacKey = value;
				// The same rule as the encryption key: the second of the two static setters moves
				// the state to StaticKeysInitialized.
				_StaticMacKeyInit = true;

				// Update the state, also check whether the mac is initialized 
				if (_StaticMacKeyInit && _StaticEncKeyInit)
					_CurrentState = BasicAccessControlState.StaticKeysInitialized;
			}
		}

		/// <summary>
		/// Returns SessionEncKey
		/// </summary>
		public byte[] SessionEncKey
		{
			get
			{ 
				if(!_SessionEncKeyInit)
				{ 
					throw new InvalidOperationException(
						"SessionEncKey not yet been initialized");
				}
				return _SessionEncKey;
			}
			set{
				// We must be sure to get an initiatlized 16 bytes vector
				if (value.Length != 16)
					throw new ArgumentException(
						"A static encryption key must be 16 bytes length");

				// The session key setters leave the state alone, so PrepareSecureAPDU still needs
				// MutualAuthenticationDone, reached through CheckCardAuthentication or State.
				_SessionEncKey = value;
				_SessionEncKeyInit = true;
			}
		}
		/// <summary>
		/// Returns SessionMacKey
		/// </summary>
		public byte[] SessionMacKey
		{
			get
			{ 
				// Check whether it has been already initialized
				if (!_SessionMacKeyInit)
				{ 
					throw new InvalidOperationException(
						"SessionMacKey not yet been initialized yet");
				}
				return _SessionMacKey;
			}
			set{ 
				// We must be sure to get an initiatlized 16 bytes vector
				if (value.Length != 16)
					throw new ArgumentException(
						"A static encryption key must be 16 bytes length");

				_SessionMacKey = value;
				_SessionMacKeyInit = true;
			}
		}
	
		/// <summary>
		/// Returns SSC
		/// </summary>
		public byte[] SSC
		{
			get
			{ 
				if(!_SscInit)
				{ 
					throw new InvalidOperationException(
						"SSC has not been initialized yet");
				}
				return _SSC;
			}
			set
			{
				if (value.Length != 8)
					throw new ArgumentException(
						"The Ssc is expected to be a 8 byte vectory");
				// The caller's array becomes the counter itself, so IncreaseSsc increments it in
				// place from then on.
				_SscInit = true;
				_SSC = value;
			}
		}

		/// <summary>
		/// Returns SecureMessagingData
		/// </summary>
		public byte[] SecureMessagingData
		{
			get{ return _SecureMessagingData; }
			set
			{
				// Setting this makes the next PrepareSecureAPDU send the value instead of building
				// the data object; the flag clears after that one use.
				_SecureMessagingData = value;
				_HasSecureMessagingData = true;
			}
		}

		/// <summary>
		/// Returns SecureMessagingLe
		/// </summary>
		public byte[] SecureMessagingLe
		{
			get{ return _SecureMessagingLe; }
			set
			{
				// A preset expected-length object is likewise used once, replacing the one built
				// from le.
				_SecureMessagingLe = value;
				_HasSecureMessagingLe = true;
			}
		}
		/// <summary>
		/// Returns SecureMessagingSignature
		/// </summary>
		public byte[] SecureMessagingSignature
		{
			get{ return _SecureMessagingSignature; }
			set
			{
				// A preset checksum object is sent once instead of the computed MAC.
				_SecureMessagingSignature = value;
				_HasSecureMessagingSignature = true;
			}
		}
	}	
}
