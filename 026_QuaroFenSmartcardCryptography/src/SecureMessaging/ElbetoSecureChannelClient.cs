using System;
using System.Linq;
using System.Security.Cryptography;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Macs;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Crypto.Parameters;

namespace QuaroFen.Smartcard.Cryptography.SecureMessaging
{
	/// <summary>
	/// Host side of the AES secure channel to the SAM, opened with a shared master key.
	/// <para>Handshake: the host sends ClientChallenge (8 random bytes); the SAM answers with its
	/// challenge (8 bytes) and its cryptogram (16 bytes). Both sides derive the session keys as
	/// AES-CMAC of the master key over a label byte (04 encryption, 06 command MAC, 07 response
	/// MAC) and the context (client challenge, then SAM challenge). The SAM cryptogram is the
	/// CMAC of label 00 and the context with the command MAC key, the client cryptogram the same
	/// with label 01; the host answers with its cryptogram and the C-MAC over it.</para>
	/// <para>Messages: data is padded (ISO/IEC 7816-4) and AES-CBC encrypted with the IV
	/// AES(S-ENC, counter) for commands and AES(S-ENC, 80 || counter) for responses; 8 bytes of
	/// MAC follow, chained over the previous command MAC. The counter steps with each command.
	/// </para>
	/// </summary>
	public class ElbetoSecureChannelClient
	{
		private const int CHALLENGE_LENGTH = 8;
		private const int CRYPTOGRAM_LENGTH = 16;
		private const int MAC_LENGTH = 8;
		private const int BLOCK_SIZE = 16;

		private readonly byte[] m_masterKey;
		private byte[] m_sessionEncKey;
		private byte[] m_sessionMacKey;
		private byte[] m_sessionRMacKey;
		private byte[] m_macChaining = new byte[BLOCK_SIZE];
		private uint m_counter;

		/// <summary>
		/// Channel id the SAM gave this channel; messages over the channel carry it in their
		/// header.
		/// </summary>
		public byte secureChannelUID;

		/// <param name="masterKey">The master key as hex (16, 24 or 32 bytes).</param>
		public ElbetoSecureChannelClient(string masterKey)
		{
			m_masterKey = Util.HexStringToByteArray(masterKey);
			ClientChallenge = new byte[CHALLENGE_LENGTH];
			using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
			{
				rng.GetBytes(ClientChallenge);
			}
		}

		public byte[] ClientChallenge { get; private set; }

		/// <summary>
		/// Checks the SAM's answer to the challenge and returns the client cryptogram (16 bytes)
		/// followed by its C-MAC (16 bytes). A wrong SAM cryptogram is thrown as
		/// CryptographicException.
		/// </summary>
		public byte[] CheckServerAuthentication(byte[] serverResponse)
		{
			if (serverResponse == null || serverResponse.Length != CHALLENGE_LENGTH + CRYPTOGRAM_LENGTH)
				throw new CryptographicException("Secure channel: unexpected server response length.");

			byte[] context = ClientChallenge.Concat(serverResponse.Take(CHALLENGE_LENGTH)).ToArray();
			m_sessionEncKey = Cmac(m_masterKey, Label(0x04, context));
			m_sessionMacKey = Cmac(m_masterKey, Label(0x06, context));
			m_sessionRMacKey = Cmac(m_masterKey, Label(0x07, context));

			byte[] serverCryptogram = serverResponse.Skip(CHALLENGE_LENGTH).ToArray();
			if (!Cmac(m_sessionMacKey, Label(0x00, context)).SequenceEqual(serverCryptogram))
				throw new CryptographicException("Secure channel: server authentication failed.");

			byte[] clientCryptogram = Cmac(m_sessionMacKey, Label(0x01, context));
			m_macChaining = Cmac(m_sessionMacKey, m_macChaining.Concat(clientCryptogram).ToArray());
			m_counter = 0;
			return clientCryptogram.Concat(m_macChaining).ToArray();
		}

		/// <summary>
		/// Encrypts and MACs command data (hex) for the channel.
		/// </summary>
		public string Wrap(string data)
		{
			m_counter++;
			byte[] cipher = Crypt(true, Util.HexStringToByteArray(data), Iv(0x00));
			m_macChaining = Cmac(m_sessionMacKey, m_macChaining.Concat(cipher).ToArray());
			return Util.ByteArrayToHexString(cipher.Concat(m_macChaining.Take(MAC_LENGTH)).ToArray());
		}

		public string Unwrap(string data)
		{
			return Util.ByteArrayToHexString(Unwrap(Util.HexStringToByteArray(data)));
		}

		/// <summary>
		/// Checks the response MAC (last 8 bytes) and decrypts what is before it. A wrong MAC is
		/// thrown as CryptographicException.
		/// </summary>
		public byte[] Unwrap(byte[] data)
		{
			if (data == null || data.Length < MAC_LENGTH)
				throw new CryptographicException("Secure channel: response without MAC.");

			byte[] cipher = data.Take(data.Length - MAC_LENGTH).ToArray();
			byte[] mac = Cmac(m_sessionRMacKey, m_macChaining.Concat(cipher).ToArray()).Take(MAC_LENGTH).ToArray();
			if (!mac.SequenceEqual(data.Skip(cipher.Length)))
				throw new CryptographicException("Secure channel: response MAC is wrong.");

			if (cipher.Length == 0)
				return cipher;
			return Crypt(false, cipher, Iv(0x80));
		}

		private static byte[] Label(byte label, byte[] context)
		{
			return new byte[] { label }.Concat(context).ToArray();
		}

		private byte[] Iv(byte marker)
		{
			byte[] block = new byte[BLOCK_SIZE];
			block[0] = marker;
			block[BLOCK_SIZE - 4] = (byte)(m_counter >> 24);
			block[BLOCK_SIZE - 3] = (byte)(m_counter >> 16);
			block[BLOCK_SIZE - 2] = (byte)(m_counter >> 8);
			block[BLOCK_SIZE - 1] = (byte)m_counter;

			IBlockCipher aes = new AesEngine();
			aes.Init(true, new KeyParameter(m_sessionEncKey));
			byte[] iv = new byte[BLOCK_SIZE];
			aes.ProcessBlock(block, 0, iv, 0);
			return iv;
		}

		private byte[] Crypt(bool encrypt, byte[] data, byte[] iv)
		{
			PaddedBufferedBlockCipher cipher = new PaddedBufferedBlockCipher(new CbcBlockCipher(new AesEngine()), new ISO7816d4Padding());
			cipher.Init(encrypt, new ParametersWithIV(new KeyParameter(m_sessionEncKey), iv));
			return cipher.DoFinal(data);
		}

		private static byte[] Cmac(byte[] key, byte[] data)
		{
			IMac mac = new CMac(new AesEngine());
			mac.Init(new KeyParameter(key));
			mac.BlockUpdate(data, 0, data.Length);
			byte[] result = new byte[mac.GetMacSize()];
			mac.DoFinal(result, 0);
			return result;
		}
	}
}
