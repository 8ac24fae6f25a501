using System.ComponentModel;
using System.Linq;
using System.Text;
using QuaroFen.Smartcard.CardEdge.Artemis;
using log4net;
using System.Reflection;

namespace QuaroFen.UniversalEncoder.Stubs.DESFireProgrammer
{
	/// <summary>
	/// Xml serializable struct used to specify writing credentials to the SIO.
	/// </summary>
	public class DESFireWriteSOParameters
	{
        private static readonly ILog _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
		/// <summary>
		/// The payload is built as a hex string and converted once at the end. Each length prefix
		/// is a byte count, that is, hex characters / 2. Every OID string must therefore be
		/// even-length hex.
		/// </summary>
		internal byte[] ConvertToBytes()
		{
            // All inputs are checked before anything is logged or built, so a missing field fails
            // here and no command is sent.
            Guard.NullOrEmptyString(SOEncryptionKeyOID, "SOEncryptionKeyOID");
			Guard.NullOrEmptyString(ObjectIdentifier, "ObjectIdentifier");
			Guard.NullArgument(PAC, "PAC");
			Guard.NullOrEmptyString(MediaAppKey0OID, "MediaApp0KeyOID");

			if (_log.IsDebugEnabled)
			{
				_log.DebugFormat("SOEncryptionKeyOID: '{0}'", SOEncryptionKeyOID);
				_log.DebugFormat("ObjectIdentifier: '{0}'", ObjectIdentifier);
				// The PAC value is kept out of debug logs.
				_log.DebugFormat("PAC: '{0}'", "<hidden>");
				_log.DebugFormat("MediaAppKey0OID: '{0}'", MediaAppKey0OID);
			}

            StringBuilder sb = new StringBuilder();

			//Populate the payload.
            sb.Append(ShouldOverwrite ? ((byte)DESFireOperation.PersonalizeMedia).ToString("X2") 
                                      : ((byte)DESFireOperation.PersonalizeMediaNoOverwrite).ToString("X2"));
            // The AID is written as at least 6 hex digits (3 bytes). For example, 0xD3494F becomes
            // "D3494F". Larger values produce more digits.
            sb.Append(AID.ToString("X6"));
            sb.Append((SOEncryptionKeyOID.Length / 2).ToString("X2"));
            sb.Append(SOEncryptionKeyOID);
            sb.Append((ObjectIdentifier.Length / 2).ToString("X2"));
            sb.Append(ObjectIdentifier);
            // This length prefix also counts the leading padding byte in PACStr.
            sb.Append((PACStr.Length / 2).ToString("X2"));
            sb.Append(PACStr);
            sb.Append((MediaAppKey0OID.Length / 2).ToString("X2"));
            sb.Append(MediaAppKey0OID);

			return Util.HexStringToByteArray(sb.ToString());
		}

		private string PACStr
		{
			get
			{
				// The padding is the number of bits needed to reach a whole byte. For example, 22
				// PAC bits round up to 24, so the padding is 2. A multiple of 8 gives a padding of
				// 0.
				int padLen = Util.RoundUpN(8, PAC.Length) - PAC.Length;
				// The result is the padding count as one hex byte, followed by the packed PAC
				// bits. ReadSOCredentials expects the same layout in reverse.
				var hexStr = padLen.ToString("X2") + Util.ByteArrayToHexString(Util.BooleanArrayToByteArray(PAC, false));
		        return hexStr;
			}
		}

		/// <summary>
		/// The AID of the application to personalize.  If not set, will default to 0xD3494F.
		/// </summary>
		public int AID { get; set; }
		
		/// <summary>
		/// The Key OID that is used to encrypt the signed object.
		/// </summary>
		public string SOEncryptionKeyOID { get; set; }

		/// <summary>
		/// The ASN.1 ObjectIdentfier, indicating what encryption algorithm is used to sign the interior content of the signed object.
		/// </summary>
		public string ObjectIdentifier { get; set; }
		
		/// <summary>
		/// The PAC bits to be written into the media.
		/// </summary>
		public bool[] PAC { get; set; }

		/// <summary>
		/// Regulates if the command should execute over existing card credentials or not.
		/// </summary>
		public bool ShouldOverwrite { get; set; }
		
		/// <summary>
		/// The key OID for the application that will contain the signed object and PAC bits.
		/// </summary>
		public string MediaAppKey0OID { get; set; }
	}

	/// <summary>
	/// The value is sent as a single byte in the Authenticate payload.
	/// </summary>
	public enum DESFireKeyDiversificationAlgorithm : byte
	{
		ALG_NONE = 0,
		ALG_NXP_AV1_1KTDES = 1,
		ALG_NXP_AV1_2KTDES = 2,
		ALG_NXP_AV1_3KTDES = 3,
		ALG_NXP_AV1_AES128 = 4,
		ALG_NIST_SENC_HMAC = 5
	}
	
	/// <summary>
	/// The value is sent as a single byte in the Authenticate payload.
	/// </summary>
	public enum DESFireAuthenticationKind : byte
	{
		/// <summary>
		/// Default, used for old cards.
		/// </summary>
		TDES = 0x0A,
		
		/// <summary>
		/// Used for OpSec, and Genuine SIO tags.
		/// </summary>
		DES_ISO_CBC = 0x1A,
		
		/// <summary>
		/// Used for AES-enabled Tags.
		/// </summary>
		AES = 0xAA
	}
	
	/// <summary>
	/// Only values defined here are turned into DESFireProgrammerException. Any other two-byte
	/// error data stays an ArtemisMessageException.
	/// </summary>
	public enum DESFireProgrammerStatus : ushort
	{
		[Description("Command Not supported")]
		COMMAND_NOT_SUPPORTED = 0x9F01,

		[Description("Parameter Not supported")]
		PARAMETER_NOT_SUPPORTED = 0x9F02,

		[Description("Input command is invalid")]
		INVALID_INPUT_COMMAND = 0x9F03,

		[Description("A needed key was not in the key list")]
		MISSING_KEY = 0x9F04,

		[Description("No valid credentials (PAC bits or SO) were found in the card.")]
		NO_CREDENTIALS_IN_CARD = 0x9F05,

		[Description("Out of Key Rolling Credits")]
		OUT_OF_KEY_ROLLING_CREDITS = 0x9F06,

		[Description("Out of Custom data encoding credits")]
		OUT_OF_CUSTOM_DATA_CREDITS = 0x9F07,

		[Description("Out of Genuine custom data encoding credits")]
		OUT_OF_CUSTOM_DATA_GENUINE_CREDITS = 0x9F08,

		[Description("Out of SO encoding credits")]
		OUT_OF_SO_CREDITS = 0x9F09,

		[Description("Out of Elite SO encoding credits")]
		OUT_OF_SO_ELITE_CREDITS = 0x9F0A,

		[Description("Out of Genuine Elite SO encoding credits")]
		OUT_OF_SO_ELITE_GENUINE_CREDITS = 0x9F0B,

		[Description("Out of Genuine SO encoding credits")]
		OUT_OF_SO_GENUINE = 0x9F0C,

		[Description("An unhandled error occurred in the Encoder")]
		SYSTEM_ERROR = 0x6F00,

		[Description("Wrong Status")]
		WRONG_STATUS = 0xA202,

		[Description("Invalid Authentication")]
		INVALID_AUTHENTICATION = 0xA203,

		[Description("Wrong MAC")]
		WRONG_MAC = 0xA204,

		[Description("Wrong CRC")]
		WRONG_CRC = 0xA205,

		[Description("Communication Error")]
		COMMUNICATION_ERROR = 0xA206,

		[Description("Command Not Allowed")]
		COMMAND_NOT_ALLOWED = 0xA211,

		[Description("Operation OK")]
		OPERATION_OK = 0xA200,

		[Description("No changes")]
		NO_CHANGES = 0xA20C,

		[Description("Out of EEPROM error")]
		OUT_OF_EEPROM_ERROR = 0xA20E,

		[Description("Illegal command code")]
		ILLEGAL_COMMAND_CODE = 0xA21C,

		[Description("Integrity error")]
		INTEGRITY_ERROR = 0xA21E,

		[Description("No such key")]
		NO_SUCH_KEY = 0xA240,

		[Description("Length error")]
		LENGTH_ERROR = 0xA27E,

		[Description("Permission denied")]
		PERMISSION_DENIED = 0xA29D,

		[Description("Parameter error")]
		PARAMETER_ERROR = 0xA29E,

		[Description("Application not found")]
		APPLICATION_NOT_FOUND = 0xA2A0,

		[Description("Application integrity error")]
		APPLICATION_INTEGRITY_ERROR = 0xA2A1,

		[Description("Authentication error")]
		AUTHENTICATION_ERROR = 0xA2AE,

		[Description("Additional frame")]
		ADDITIONAL_FRAME = 0xA2AF,

		[Description("Boundary error")]
		BOUNDARY_ERROR = 0xA2BE,

		[Description("PICC integrity error")]
		PICC_INTEGRITY_ERROR = 0xA2C1,

		[Description("Command aborted")]
		COMMAND_ABORTED = 0xA2CA,

		[Description("PICC disabled error")]
		PICC_DISABLED_ERROR = 0xA2CD,

		[Description("Count error")]
		COUNT_ERROR = 0xA2CE,

		[Description("Duplicate error")]
		DUPLICATE_ERROR = 0xA2DE,

		[Description("EEPROM error")]
		EEPROM_ERROR = 0xA2EE,

		[Description("File not found")]
		FILE_NOT_FOUND = 0xA2F0,

		[Description("File integrity error")]
		FILE_INTEGRITY_ERROR = 0xA2F1,
	}
}
