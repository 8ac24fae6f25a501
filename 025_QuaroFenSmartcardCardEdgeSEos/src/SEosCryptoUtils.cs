/*
 * Parses an SEOS Select ADF response to get the cipher and hash algorithm IDs and the diversifier,
 * and derives diversified keys from a master key. GetDiversifierAndAlgorithms reads the algorithm
 * bytes, then either uses a plain tag 86 payload or checks a CMAC and decrypts a tag 85 payload,
 * with GetBlockCipher choosing the engine for the cipher ID. DiversifyKey feeds that diversifier,
 * plus algorithm and key IDs, into an AES CMAC. Keys, data and results all pass as hex strings.
 */
using System;
using System.Security.Cryptography;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Macs;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;

namespace QuaroFen.Smartcard.CardEdge.SEos
{
	public class SEosCryptoUtils
	{
		public SEosCryptoUtils()
		{
		}

		/// <summary>
		/// Builds a .NET CBC decryptor with no padding and a zero IV sized to the block, 8 bytes
		/// for 3DES and 16 for AES; the GetBlockCipher call first throws NotSupportedException for
		/// unsupported IDs.
		/// </summary>
		private static ICryptoTransform GetDecryptor(String key, String iv, SEosAlgoID algoIdCipher)
		{
			GetBlockCipher(algoIdCipher);

			switch (algoIdCipher)
			{
				case SEosAlgoID.TWO_KEY_3DES_CBC_MODE:
					{
						TripleDES tdesalgo = TripleDES.Create();
						tdesalgo.Padding = PaddingMode.None;
						tdesalgo.Mode = CipherMode.CBC;
						tdesalgo.KeySize = 16 * 8;
						return tdesalgo.CreateDecryptor(Util.HexStringToByteArray(key), new Byte[8]);
					}
				case SEosAlgoID.THREE_KEY_3DES_CBC_MODE:
					{
						TripleDES tdesalgo = TripleDES.Create();
						tdesalgo.Padding = PaddingMode.None;
						tdesalgo.Mode = CipherMode.CBC;
						tdesalgo.KeySize = 24 * 8;
						return tdesalgo.CreateDecryptor(Util.HexStringToByteArray(key), new Byte[8]);
					}

				case SEosAlgoID.AES_128_CBC:
					{
						Rijndael aesalgo = Rijndael.Create();
						aesalgo.Padding = PaddingMode.None;
						aesalgo.Mode = CipherMode.CBC;
						return aesalgo.CreateDecryptor(Util.HexStringToByteArray(key), new Byte[16]);
					}
				case SEosAlgoID.SHA_256:
				default:
					{
						throw new NotSupportedException();
					}
			}
		}

		/// <summary>
		/// Both 3DES IDs map to DesEdeEngine, whose two- or three-key form is set by the key length
		/// given at Init; SHA_256 and unknown IDs throw.
		/// </summary>
		private static IBlockCipher GetBlockCipher(SEosAlgoID algoIdCipher)
		{
			switch (algoIdCipher)
			{
				case SEosAlgoID.TWO_KEY_3DES_CBC_MODE:
					{
						return new DesEdeEngine();
					}
				case SEosAlgoID.THREE_KEY_3DES_CBC_MODE:
					{
						return new DesEdeEngine();
					}
				case SEosAlgoID.AES_128_CBC:
					{
						return new AesEngine();
					}
				case SEosAlgoID.SHA_256:
				default:
					{
						throw new NotSupportedException();
					}
			}
		}
		public static String GetDiversifierAndAlgorithms(String selectADFResponse, 
		                                                 String privacyEncKey,
		                                                 String privacyMacKey,
		                                                 out SEosAlgoID algoIdCipher,
		                                                 out SEosAlgoID algoIdHash)
		{
			String response = String.Empty, nextdata = null;
			if (!selectADFResponse.StartsWith("A9"))
			{
				throw new Exception("Invalid response from Select ADF " + selectADFResponse);
			}

			Byte tag;
			Int32 len;
			// The algorithm IDs are the two-character fields at hex offsets 4 and 6, each parsed
			// as a decimal number and then cast to a byte.
			algoIdCipher = (SEosAlgoID)((Byte)Int32.Parse(selectADFResponse.Substring(4, 2)));
			algoIdHash = (SEosAlgoID)((Byte)Int32.Parse(selectADFResponse.Substring(6, 2)));
			// Tag 86 at offset 8 marks an unprotected payload, which is parsed as it stands.
			if (selectADFResponse.Substring(8, 2) == "86")
			{
				response = selectADFResponse.Substring(8);
			}

			// Tag 81 marks a protected payload: the MAC in tag 8E is checked before the tag 85
			// content is decrypted.
			if (selectADFResponse.Substring(8, 2) == "81")
			{
				String nextMac = ASN1Util.GetNextObject(selectADFResponse.Substring(8), out tag, out len, out nextdata);
                
				if (tag != 0x85)
					throw new Exception("Invalid tag in response. Expected 85. Recevied ");

				String mac = ASN1Util.GetNextObject(nextdata, out tag, out len, out nextdata);
				if (tag != 0x8E)
					throw new Exception("Invalid tag in response. Expected 8E. Recevied ");

				// Cuts the MAC object from the end: its hex value plus 4 characters for one tag
				// byte and one length byte, so an 8-byte MAC removes the last 20 characters and
				// leaves the MACed bytes.
				String macData = selectADFResponse.Substring(0, selectADFResponse.Length - (mac.Length + 4));
				byte[] pegin = Util.HexStringToByteArray(macData);

				IBlockCipher cipher = GetBlockCipher(algoIdCipher);
				// The CMAC is truncated to 64 bits to match the 8-byte macOut buffer and the MAC
				// carried in tag 8E.
				CMac privacyMacKeyValue = new CMac(cipher, 64);
				privacyMacKeyValue.Init(new KeyParameter(Util.HexStringToByteArray(privacyMacKey)));
				privacyMacKeyValue.BlockUpdate(pegin, 0, pegin.Length);
				Byte[] macOut = new Byte[8];
				privacyMacKeyValue.DoFinal(macOut, 0);

				if (Util.ByteArrayToHexString(macOut).ToLower() != mac.ToLower())
				{
					throw new SEosException(SEosStatus.MSCSESCP_LIB_apduGenSecureMsg_GlobalChallengeValidationFailed);
				}

				GetDecryptor(privacyEncKey, privacyMacKey, algoIdCipher);

				
				// CBC without padding; a KeyParameter with no IV gives a zero IV, and the
				// ciphertext must be whole blocks or DoFinal throws.
				BufferedBlockCipher blockCipher = new BufferedBlockCipher(new CbcBlockCipher(cipher));
				blockCipher.Init(false, new KeyParameter(Util.HexStringToByteArray(privacyEncKey)));
				
				pegin = Util.HexStringToByteArray(nextMac);
				Byte[] outBytes = new Byte[blockCipher.GetOutputSize(pegin.Length)];
				Int32 bytesCopied = blockCipher.ProcessBytes(pegin, outBytes, 0);
				blockCipher.DoFinal(outBytes, bytesCopied);
				response = Util.ByteArrayToHexString(outBytes);
				// Drops the first decrypted block, 32 hex characters for AES or 16 for 3DES,
				// before TLV parsing.
				response = response.Substring(cipher.GetBlockSize() * 2);
			}

			// The first object is skipped; the value of the second is returned as the diversifier.
			ASN1Util.GetNextObject(response, out tag, out len, out nextdata);
			String diversifier = ASN1Util.GetNextObject(nextdata, out tag, out len, out nextdata);

			return diversifier;
		}

		/// <summary>
		/// Derives a 16-byte key as an AES CMAC under the master key over constant, purpose and
		/// context, so the master key must be a valid AES key length. With forEnc the message
		/// starts 01800604, otherwise 01808604; context then starts 8001 (key length 128, count 1),
		/// followed by the cipher, KDF and key-number bytes, adfOid and the diversifier.
		/// </summary>
		public static String DiversifyKey(String masterKeyValue, String diversifier, String adfOid, 
		                                  SEosAlgoID algoIdCipher, SEosAlgoID algoIdKDF, SEosKeyID keyNumber,
		                                  Boolean forEnc)
		{
			string purpose = "04";
			string constant = "0180";

			if (forEnc)
			{
				constant += "06";
			}
			else
			{
				constant += "86";
			}

			String context;
			int keyLength = 128;
			String keyLenString = keyLength.ToString("X2");
			int Count = 1;
			context = keyLenString + Count.ToString("X2") + ((Byte)algoIdCipher).ToString("X2") +
				((Byte)algoIdKDF).ToString("X2") + ((Byte)keyNumber).ToString("X2") + adfOid + diversifier;

			byte[] masterKey = Util.HexStringToByteArray(masterKeyValue);
			byte[] data = Util.HexStringToByteArray(constant + purpose + context);
            IMac cMac = new CMac(new AesFastEngine());
			KeyParameter masterKeyParam = new KeyParameter(masterKey);
			cMac.Init(masterKeyParam);
			cMac.BlockUpdate(data, 0, data.Length);
			byte[] derivedKey = MacUtilities.DoFinal(cMac);

			return Util.ByteArrayToHexString(derivedKey);
		}
	}
}
