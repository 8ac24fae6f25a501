using System;
using System.Text;
using log4net;
namespace QuaroFen.UniversalEncoder.Stubs.PicopassProgrammer
{
	/// <summary>
	/// Collects the inputs for writing the legacy ELBETO application and turns them into one
	/// interpreter command.
	/// </summary>
	public class PicopassWriteELBETOAppParameters
	{
		#region Private memberts
		static private readonly ILog logger = LogManager.GetLogger(typeof(PicopassWriteELBETOAppParameters));

		private string transportAuthenticationKeyOID = null;
		private string encryptionKeyOID = null;

		private string pin = null;
		private bool[] pac;
		private bool shouldOverwrite;
		private PicopassLegacyEncryptionType encryptionType;

		private enum CommandID : byte
		{
			DiversifiedEncodingAndPacApp = 0,
			/// <summary>
			/// Writing with overwrite uses a different command code, which lets existing legacy
			/// credentials be replaced.
			/// </summary>
			DiversifiedEncodingAndPacOverwriteApp = 12
		}
		#endregion
		#region Public getters&setters
		/// <summary>
		/// The transport authentication key OID is used to authenticate the authentication / diversify the encryption key for the command.
		/// </summary>
		public string TransportAuthenticationKeyOID
		{
			get { return transportAuthenticationKeyOID; }
			set { transportAuthenticationKeyOID = value; }
		}
		/// <summary>
		/// This OID, or string token is required unless no encryption is used.
		/// </summary>
		public string EncryptionKeyOID
		{
			get { return encryptionKeyOID; }
			set { encryptionKeyOID = value; }
		}
		/// <summary>
		/// The PIN for the card. It is used in combination with ELBETO Applications.
		/// </summary>
		public string PIN
		{
			get { return pin; }
			set { pin = value; }
		}
		/// <summary>
		/// The wiegand format array.
		/// </summary>
		public bool[] PAC
		{
			get { return pac; }
			set { pac = value; }
		}
		/// <summary>
		/// Controls if the card is allowed to update an existing ELBETO legacy credentials by just writing the new values. The default is false.
		/// </summary>
		public bool ShouldOverwrite
		{
			get { return shouldOverwrite; }
			set { shouldOverwrite = value; }
		}
		/// <summary>
		/// Controls which encryption type is used during the personalization process. The default is TripleDES.
		/// </summary>
		public PicopassLegacyEncryptionType EncryptionType
		{
			get { return encryptionType; }
			set { encryptionType = value; }
		}
		#endregion
		public PicopassWriteELBETOAppParameters()
		{
			// The default is TripleDES, so EncryptionKeyOID is required unless the type is set to
			// NoEncryption.
			this.encryptionType = PicopassLegacyEncryptionType.TripleDES;
		}
		#region Internal Logic
		private string AsByteArray() 
		{
			// The credential is always padded to 18 bytes. A leading 1 bit is added as a start
			// marker so that ReadLegacyCredentials can find where the bits begin.
			byte[] toReturn = new byte[18];
			bool[] bits = new bool[pac.Length + 1];
			Array.Copy(pac, 0, bits, 1, pac.Length);
			bits[0] = true;
			byte[] converted = Util.BooleanArrayToByteArray(bits);
			//Fill len 18 buffer from end (LSB).
			Array.Copy(converted, 0, toReturn, toReturn.Length - converted.Length, converted.Length);
			return Util.ByteArrayToHexString(toReturn);
		}
		private void LogValues()
		{
			if (logger.IsDebugEnabled)
			{
				logger.DebugFormat("TransportAuthenticationKeyOID: {0}", this.transportAuthenticationKeyOID);
				logger.DebugFormat("EncryptionKeyOID: {0}", this.encryptionKeyOID);
				logger.DebugFormat("ShouldOverwrite: {0}", this.ShouldOverwrite);
				logger.DebugFormat("EncryptionType: {0}", this.encryptionType);
			}
		}
		#endregion
		/// <summary>
		/// Call this method to transfer values to the command.
		/// </summary>
		internal byte[] BuildCommandBytes()
		{
			// Validation happens here, not in the setters, so the properties can be set in any
			// order.
			Guard.NullOrEmptyString(transportAuthenticationKeyOID, "TransportAuthenticationKeyOID");
			if(encryptionType != PicopassLegacyEncryptionType.NoEncryption)
				Guard.NullOrEmptyString(encryptionKeyOID, "EncryptionKeyOID");
			Guard.NullArgument(PAC, "LegacyCredential");
			LogValues();
			StringBuilder builder = new StringBuilder();
			if (ShouldOverwrite == true)
				builder.Append(((byte)CommandID.DiversifiedEncodingAndPacOverwriteApp).ToString(Interpreter.DecimalByteForamt));
			else
				builder.Append(((byte)CommandID.DiversifiedEncodingAndPacApp).ToString(Interpreter.DecimalByteForamt));
			builder.Append((transportAuthenticationKeyOID.Length / 2).ToString(Interpreter.DecimalByteForamt));
			builder.Append(transportAuthenticationKeyOID);
			// The OID is included when one is set, even with NoEncryption. A zero-length byte is
			// sent only when it is empty.
			if (string.IsNullOrEmpty(encryptionKeyOID))
				builder.Append(Interpreter.NullByte);
			else
			{
				builder.Append((encryptionKeyOID.Length / 2).ToString(Interpreter.DecimalByteForamt));
				builder.Append(encryptionKeyOID);
			}
			if (string.IsNullOrEmpty(PIN))
				builder.Append(Interpreter.NullByte);
			else
			{
				string pinAscii = PIN.StringPICOPasetoHex();
				builder.Append((pinAscii.Length / 2).ToString(Interpreter.DecimalByteForamt));
				builder.Append(pinAscii);
			}
			string PACString = AsByteArray();
			builder.Append((PACString.Length / 2).ToString(Interpreter.DecimalByteForamt));
			builder.Append(PACString);
			// The encryption type is always appended last as a single byte, so the interpreter
			// reads it at the end of the command.
			builder.Append(((byte)EncryptionType).ToString(Interpreter.DecimalByteForamt));
			return Util.HexStringToByteArray(builder.ToString());
		}
	}
}
