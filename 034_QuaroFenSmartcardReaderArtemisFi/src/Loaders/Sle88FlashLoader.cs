/*
 * Loads a script into a smartcard chip over an ITransmit link. Load turns the transport key into
 * Kc, reads chip status, control block and key attributes, and runs a triple-DES mutual
 * authentication that fills the 16-byte session key Ks. It then replaces the key labelled F001 and
 * sends each script record, stopping at the first status word other than 9000. The steps must run
 * in that order: PerformMutualAuth needs m_Kc and an allocated m_Ks, and ChangeKfdiKey needs the
 * key attributes from AnalyzeConfig and the Ks built during authentication.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Collections.Generic;
using log4net;
using QuaroFen;
using QuaroFen.Exceptions;
namespace QuaroFen.Smartcard.Reader.Artemis.Firmware.Loaders
{
	public class Sle88FlashLoader
	{
		private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		/// <summary>
		/// Session key: Load allocates 16 bytes, and PerformMutualAuth fills bytes 0-7 from the
		/// decrypted card value and bytes 8-15 from the host random rndB.
		/// </summary>
		private byte[] m_Ks = null;
		/// <summary>
		/// Built from the transportKey hex given to Load; used through the whole authentication
		/// and, depending on the Kfdi attribute, to encrypt the replacement key.
		/// </summary>
		private byte[] m_Kc = null;
		/// <summary>
		/// Value written under label F001 by Load; at 24 bytes it encrypts to three CBC blocks in
		/// ChangeKfdiKey.
		/// </summary>
		private static byte[] Kfdi61441 = new byte[] 
		{ 
				0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
				0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00
		};
		/// <summary>
		/// Filled by AnalyzeConfig through raw deserialization, so each struct layout below must
		/// match the bytes the card returns.
		/// </summary>
		private ChipStatus m_chipStatus;
		private KeyAttributes m_keyAttributes;
		private ControlBlockAndCounters m_controlBlockAndCounters;

		/// <summary>
		/// Sends three reads in sequence and maps each reply onto its Pack = 1 struct; an empty
		/// status reply aborts with InvalidResponseException before any authentication starts.
		/// </summary>
		protected void AnalyzeConfig(ITransmit transport)
		{
			//Read Operating state for check
			log.Info("Analyzing the Chip ..");
			string resp;
			transport.Transmit("C027000028", out resp);
			if (string.IsNullOrEmpty(resp))
			{
				log.Error("Failure in getting Chip Status ... usually an indication that Miniloader is already present");
				throw new InvalidResponseException("MiniLoader Analysis Failed");
			}
			
			m_chipStatus = (ChipStatus)Util.RawDeserialize(resp, typeof(ChipStatus));

			//Read control block and counters
			transport.Transmit("C028000009", out resp);			
			m_controlBlockAndCounters = (ControlBlockAndCounters)Util.RawDeserialize(resp, typeof(ControlBlockAndCounters));

			//Read Key attributes
			transport.Transmit("C028020005", out resp);			
			m_keyAttributes = (KeyAttributes)Util.RawDeserialize(resp, typeof(KeyAttributes));
		}

		/// <summary>
		/// Runs a challenge-response in triple DES, ECB mode, with no padding, so every transform
		/// works on exactly one 8-byte block. Each stage throws InvalidResponseException unless the
		/// status word is 9000, and m_Kc must hold a valid 16- or 24-byte key.
		/// </summary>
		protected void PerformMutualAuth(ITransmit transport)
		{
			log.Info("Performing Mutual Auth..");
			TripleDES cryptoProvider = TripleDES.Create();

			cryptoProvider.Mode = CipherMode.ECB;
			cryptoProvider.Padding = PaddingMode.None;
			#region Auth_INIT
			string hexResponse;
			string sw;
			sw = transport.Transmit("C02A000008", out hexResponse);
			if (sw != "9000")
			{
				string message = string.Format("Expected 9000 but got {0}",sw);
				log.Error(message);
				throw new InvalidResponseException(message);
			}
			// The zero IV has no effect in ECB mode; it only satisfies the CreateDecryptor
			// signature.
			ICryptoTransform cryptoTransform = cryptoProvider.CreateDecryptor(m_Kc, new byte[8]);

			byte[] encRndA = cryptoTransform.TransformFinalBlock(Util.HexStringToByteArray(hexResponse), 0, 8);

			byte[] rndB = new byte[8];
			RandomNumberGenerator.Create().GetBytes(rndB);

			cryptoTransform = cryptoProvider.CreateEncryptor(m_Kc, new byte[8]);
			byte[] encRndB = cryptoTransform.TransformFinalBlock(rndB, 0, 8);

			// Ks gets the decrypted card value in its first half and rndB in its second, giving a
			// 16-byte two-key triple-DES key for every later stage.
			Array.Copy(encRndA, 0, m_Ks, 0, encRndA.Length);
			Array.Copy(rndB, 0, m_Ks, encRndA.Length, rndB.Length);
			#endregion

			#region Auth_FIRST
			// C02A 01 08 encRndB RfcMax['08']
			sw = transport.Transmit("C02A010008" + Util.ByteArrayToHexString(encRndB) + "08", out hexResponse );
			if (sw != "9000")
			{
				string message = string.Format("Expected 9000 but got {0}", sw);
				log.Error(message);
				throw new InvalidResponseException(message);
			}
			//Decrypt the response to get encRndBPrime
			cryptoTransform = cryptoProvider.CreateDecryptor(m_Ks, new byte[8]);
			byte[] encRndBPrime = cryptoTransform.TransformFinalBlock(Util.HexStringToByteArray(hexResponse), 0, 8);
			byte[] rndBPrime = new byte[8];
			for (int i = 0; i < encRndBPrime.Length; i++)
			{
				rndBPrime[i] = (byte)~encRndBPrime[i];
			}
			#endregion

			#region Auth_SECOND
			//C02A 02 10 encRndA encRndBPrime Rfc['08']
			byte[] rndA = new byte[8];
			RandomNumberGenerator.Create().GetBytes(rndA);
			byte[] encRndA2 = cryptoProvider.CreateEncryptor(m_Ks, new byte[8]).TransformFinalBlock(rndA, 0, 8);
			byte[] encRndBPrime2 = cryptoProvider.CreateEncryptor(m_Ks, new byte[8]).TransformFinalBlock(rndBPrime, 0, rndBPrime.Length);

			sw = transport.Transmit("C02A020010" + Util.ByteArrayToHexString(encRndA2) + Util.ByteArrayToHexString(encRndBPrime2) + "08" , out hexResponse);
			if (sw != "9000")
			{
				string message = string.Format("Expected 9000 but got {0}", sw);
				log.Error(message);
				throw new InvalidResponseException(message);
			}
			// The card's reply, decrypted under Ks and inverted byte by byte, must reproduce rndA
			// for the check below to pass.
			byte[] encRndAPrimePrime = cryptoProvider.CreateDecryptor(m_Ks, new byte[8]).TransformFinalBlock(Util.HexStringToByteArray(hexResponse), 0, 8);
			byte[] rndAPrimePrime= new byte[8];
			for (int i = 0; i < encRndAPrimePrime.Length; i++)
				rndAPrimePrime[i] = (byte)~encRndAPrimePrime[i];
			#endregion

			#region Auth_FINISH
			// Compared as upper-case hex, so any differing byte ends authentication with an
			// exception.
			if (Util.ByteArrayToHexString(rndAPrimePrime).ToUpper() != Util.ByteArrayToHexString(rndA).ToUpper())
			{
				log.Error("Mutual authentication Failed !!");
				throw new InvalidResponseException("Mutual authentication failed.");
			}			
			#endregion
		}

		/// <summary>
		/// Encrypts newKeyValue in triple-DES CBC with a zero IV and no padding, so its length must
		/// be a multiple of 8 bytes. It sends the label followed by the first 16 ciphertext bytes.
		/// Ks is the encryption key when Kfdi has KsIsUsedforKeyEncryption set, otherwise Kc.
		/// </summary>
		protected void ChangeKfdiKey(ITransmit transport, string newKeyLabel, byte[] newKeyValue)
		{
			string sw;
			TripleDES cryptoProvider = TripleDES.Create();
			ICryptoTransform cryptoTransform;
			cryptoProvider.Mode = CipherMode.CBC;
			cryptoProvider.Padding = PaddingMode.None;

			if ((byte)(m_keyAttributes.Kfdi & KeyAttributeList.KsIsUsedforKeyEncryption) == (byte)KeyAttributeList.KsIsUsedforKeyEncryption)
				cryptoTransform = cryptoProvider.CreateEncryptor(m_Ks, new byte[8]);
			else
				cryptoTransform = cryptoProvider.CreateEncryptor(m_Kc, new byte[8]);
			byte[] encryptedNewKeyValue = cryptoTransform.TransformFinalBlock(newKeyValue, 0, newKeyValue.Length);

			// Keeps 32 hex characters; with the 24-byte Kfdi61441 value, the third ciphertext
			// block is dropped.
			string hexKeyVaue = Util.ByteArrayToHexString(encryptedNewKeyValue).Substring(0, 32);

			string data = newKeyLabel + hexKeyVaue;
			// The length byte counts data bytes: a 4-character label plus 32 hex characters is 36
			// characters, which is 18 bytes, formatted as 12.
			sw = transport.Transmit("C02C0100" + (data.Length /2).ToString("X2") + data);
			if (sw != "9000")
			{
				string message = string.Format("Expected 9000 but got {0}", sw);
				log.Error(message);
				throw new InvalidResponseException(message);
			}			
			return;
		}

		/// <summary>
		/// Field order and widths form the wire layout: 11 + 1 + 2 + 2 + 1 + 2 + 1 + 2 + 1 + 1 + 16
		/// = 40 bytes with no padding.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		struct ChipStatus
		{
			private Status status;
			private EepromState eepromState;
			private ushort romId;
			private ChipId chipId;
			private byte fabYear;
			private UInt16 lotNumber;
			private byte waferNumber;
			private ushort waferPosition;
			private byte rfu1;
			private byte rfu2;		
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
			private byte[] romContentsIdentification;
		}
		enum ChipType : byte
		{ 
			SLE88CFX4000P = 0x13,
			SLE88CF4000P = 0x17,
			SLE88CFX4002P = 0x18,
			SLE88CFX3520P = 0x1A,
			SLE88CFX2920P = 0x1C,
			SLE88CF2920P = 0x1D,
			SLE88C1640P = 0x30,
			SLE88C920P = 0x31,

			SLE88CFX4001P = 0x50,
			SLE88CFX4003P = 0x51,
			SLE88CFX3521P = 0x52,
			SLE88CFX2921P = 0x53
			
		}
		/// <summary>
		/// Two bytes: chip type, then design step.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]	
		struct ChipId
		{
			private ChipType chipType;
			private byte designStep;
		}
		enum EepromState : byte
		{
			FabOut = 0x00,
			FlashingInProgress = 0x01,
			FieldUse = 0x02
		}
		[Flags]
		enum OperationFlags : byte
		{
			KeyExchange		= 0x01,
			FlashLoad		= 0x02			
		}
		[Flags]
		enum ValidityFlags : byte
		{
			ValidKfdi						= 0x01,
			ValidErrorTolerance				= 0x02,
			ValidOperationFlags				= 0x04,
			Loader2FunctionAvailable		= 0x08,
			MutualAuthOk					= 0x10,
			AuthAndFlashCryptoAlgo			= 0x20
		}
	
		/// <summary>
		/// 11 bytes: one counter, two flag bytes and an 8-byte tracking array.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		struct Status
		{
			byte				errorToleranceCounter;
			OperationFlags		operationFlags;		
			ValidityFlags		ValidityFlags;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
			byte[]				trackingInfo;
		}
		/// <summary>
		/// 9 bytes in total: 2 + 1 + 1 + 1 + 2 + 2.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack =1)]
		struct ControlBlockAndCounters
		{
			AccessRigthsControlBlock AccessRightsControlBlock;
			FlashLoaderControlBlock flashLoaderControlBlock;
			KeystoreControlBlock keyStoreControlBlock;
			byte PatchLoaderControlBlock;
			UInt16 FlashDownloadTrialCounter;
			UInt16 AuthenticationTrialCounter;
		}
		/// <summary>
		/// Five one-byte attribute sets; ChangeKfdiKey reads Kfdi to choose the key that encrypts a
		/// new key.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		struct KeyAttributes
		{
			public KeyAttributeList Kc;
			public KeyAttributeList Kfdi;
			public KeyAttributeList Kpsa;
			public KeyAttributeList Kpld;
			public KeyAttributeList Kplvpub;
		}	
		[Flags()]
		enum AccessRigthsControlBlock : ushort
		{
			rfu0 = 0x0001,
			rfu1 = 0x0002,
			rfu2 = 0x0004,
			rfu3 = 0x0008,
			rfu4 = 0x0010,
			rfu5 = 0x0020,
			rfu6 = 0x0040,
			rfu7 = 0x0080,
			AuthenticationBlocked = 0x0100,
			AuthenticationRandomLockOn = 0x0200,
			SetAccessRightsRequiresAuthentication = 0x0400,
			ARCBModificationBlocked = 0x0800,
			FLCBModificationBlocked = 0x1000,
			KCBModificationBlocked = 0x2000,
			KALModificationBlocked = 0x4000,
			PSAModificationBlocked = 0x8000
		}
		[Flags]
		enum FlashLoaderControlBlock : byte
		{
			FlashLoaderOperationDisabled = 0x01,
			AuthenticationRequired = 0x02,
			FlashDownloadKffsParityCheckOn = 0x04,
			rfu1 = 0x08,
			rfu2 = 0x10,
			rfu3 = 0x20,
			rfu4 = 0x40,
			rfu5 = 0x80
		}
		[Flags]
		enum KeystoreControlBlock : byte
		{
			ExternalKeystoreAccessEnabled = 0x01,
			AuthenticationRequired = 0x02,
			EncryptedAccess = 0x04,
			rfu1 = 0x08,
			KcCustomerSpecific = 0x10,
			rfu2 = 0x20,
			rfu3 = 0x40,
			rfu4 = 0x80
		}
		[Flags]
		enum KeyAttributeList : byte
		{
			ExternalAccessEnabled = 0x01,
			AuthenticationMandatory = 0x02,
			KeyAccessEncrypted = 0x04,
			KsIsUsedforKeyEncryption = 0x08
		}

		/// <summary>
		/// Raised after each record answered with 9000 and carries counter * 100 / records.Count in
		/// integer math, so record 1 of 3 reports 33 and record 3 reports 100.
		/// </summary>
		public event EventHandler<ProgressEventArgs> OnProgress;


		/// <summary>
		/// Runs analysis, authentication, key change and script transfer in order. An exception in
		/// any step aborts the rest, and records after a failing one are never sent. An empty list
		/// sends nothing after the key change and raises no progress event.
		/// </summary>
		public void Load(ITransmit reader, List<string> records, string transportKey)
		{
			log.Info("Loading Miniloader ..");
			m_Kc = Util.HexStringToByteArray(transportKey);
			// A new buffer on each call keeps a session key from an earlier Load out of the new
			// authentication.
			m_Ks = new byte[16];
			//Analysis
			AnalyzeConfig(reader);

			//We hope the target is in a proper state to accept firmware :)
			PerformMutualAuth(reader);
			ChangeKfdiKey(reader, "F001", Kfdi61441);
			//Transfer script
			int counter = 1;
			foreach (string command in records)
			{
				string sw, response;
                log.DebugFormat("Send -> {0}", command);
                sw = reader.Transmit(command, out response);
                if (!String.IsNullOrEmpty(response))
                {
                    log.DebugFormat("Received <- {0}", response);
                }
                log.DebugFormat("SW <- {0}", sw);
				// A rejected record stops the transfer at once, so progress never reaches 100.
				if (sw != "9000")
				{
					string message = string.Format("Expected 9000 but got {0}", sw);
					log.Error(message);
					throw new InvalidResponseException(message);
				}
				else
					if (OnProgress != null)
                        OnProgress(this, new ProgressEventArgs(counter * 100 / records.Count));

				counter++;
			}
		}
	}
}
