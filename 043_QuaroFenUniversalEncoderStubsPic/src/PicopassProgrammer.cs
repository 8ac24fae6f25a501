using System;
using System.Collections.Generic;
using System.Text;
using QuaroFen.Smartcard.CardEdge.Artemis;
using QuaroFen.Smartcard.Reader;
using QuaroFen.Smartcard.Reader.Artemis.Configuration;
using log4net;
using QuaroFen.UniversalEncoder.Stubs.BaseProgrammer;
using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.Smartcard.Reader.Artemis.Picopass;
using QuaroFen.Asn1.Messaging.Artemis.Support;

namespace QuaroFen.UniversalEncoder.Stubs.PicopassProgrammer
{
	/// <summary>
	/// Programs Picopass media through the interpreter of the secure element.
	/// </summary>
	public class PicopassProgrammer: BaseProgrammer.BaseProgrammer, IDisposable
	{
		#region Private Members
		/// <summary>
		/// Class logger for this programmer; every public operation logs an info line before it
		/// sends its command.
		/// </summary>
		private static readonly ILog logger = LogManager.GetLogger(typeof(PicopassProgrammer));
		protected const string DEFAULT_APPDOMAIN_NAME = "PicopassProgrammerApp_app";

		/// <summary>
		/// Numeric codes sent as the first byte of each interpreter command. They must match the
		/// interpreter's command table, so existing values must not be renumbered.
		/// </summary>
		private enum CommandID : byte
		{
			ReadELBETOCredential = 15,
			Authenticate = 18,
			ConfigureBook1To8Pages = 19,
			ReadSOCredential = 20,
			IsGenuineELBETOCard = 21,
			ReadPIN = 23,
			WritePIN = 24,
			IsSOOnlyCard = 25,
			ReadApplicationDirectory = 26,
			IsConfigOfBlankCardAllowed = 27
		}
		#endregion

		#region Constructor & Destructor
		/// <summary>
		/// Default Constructor
		/// </summary>
		/// <param name="artemisSAM">The secure element.</param>
		public PicopassProgrammer(ArtemisSam artemisSAM) : base ( artemisSAM )
		{
			
		}
		#endregion

		#region Public Properties
		public static FrameProtocol.EnumType[] SupportedProtocols
		{
			// A new array is returned on each call, so callers cannot alter the shared list of
			// protocols.
			get { return new FrameProtocol.EnumType[] { FrameProtocol.EnumType.PICOPASS_CONTACTLESS }; }
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Scans the field for card.
		/// </summary>
		public CardInfo ScanFieldForCard()
		{
			// Restricts the field scan to the Picopass contactless protocol, the only one this
			// programmer supports.
			return base.ScanFieldForCard(FrameProtocol.EnumType.PICOPASS_CONTACTLESS);
		}
		#endregion
		#region BaseProgrammer Implementation
		public override string AppDomainName
		{
			get { return DEFAULT_APPDOMAIN_NAME; }
		}
		/// <summary>
		/// Sends command to Artemis Interpreter
		/// </summary>
		/// <param name="command">array of bytes, first byte is commandID, rest is command data</param>
		/// <returns>Response as array of bytes</returns>
		private byte[] SendCommand(byte[] command)
		{
			// The secure channel has to be set on the SAM before the request is sent, so that the
			// response is read on this programmer's session.
			Payload commandPayload = this.PrepareInterpreterCommand(command);
			artemisSAM.CurrentClientSecureChannel = this.secClient;
			Payload responsePayload = this.GetResponse(NodeID.EnumType.INTERPRETER, commandPayload, secClient.secureChannelUID);
			if (responsePayload.isErrorResponseSelected())
			{
				// An interpreter error whose two data bytes are a defined PicopassProgrammerStatus
				// becomes a typed PicopassProgrammerException. Any other error, including an
				// undefined status or a different data length, is raised as
				// ArtemisMessageException.
				if (responsePayload.ErrorResponse.ErrorCode.Value == ErrorCode.EnumType.INTERPRETER_ERROR &&
					responsePayload.ErrorResponse.Data.Length == 2 &&
					Enum.IsDefined(typeof(PicopassProgrammerStatus), Util.GetUInt16(responsePayload.ErrorResponse.Data)))
					throw new PicopassProgrammerException((PicopassProgrammerStatus)Util.GetUInt16(responsePayload.ErrorResponse.Data));
				throw new ArtemisMessageException(responsePayload);
			}
			// On success, the interpreter's raw reply is returned unchanged. The callers skip its
			// first two bytes as a header before reading data.
			InterpreterResponse interpreterResponse =  responsePayload.Response.SamResponse2.ResponseInterpreter;
			return interpreterResponse.CommandResponse;
		}
		#endregion

		#region Pre Personalization methods
		/// <summary>
		/// Authenticates the card.
		/// </summary>
		/// <param name="bookIndex">Index of the book.</param>
		/// <param name="pageIndex">Index of the page.</param>
		/// <param name="keyOid">The key oid.</param>
		/// <param name="isDebit">if set to <c>true</c> [is debit].</param>
		/// <exception cref="PicopassException">thrown when authentication fails</exception>
		/// <exception cref="PicopassException">thrown when unexpected error occures</exception>
		public void Authenticate(PicopassBookIndex bookIndex, PicopassPageIndex pageIndex, string keyOid, bool isDebit)
		{
			logger.InfoFormat("Authenticating the current media. Book index: {0}, Page index: {1}", bookIndex, pageIndex);
			Guard.NullOrEmptyString(keyOid, "keyOid");
			StringBuilder cmdStrBuilder = new StringBuilder();
			// The command is built as a hex string: command ID, book, page, debit flag, key OID
			// length in bytes, then the OID. The length is half the number of hex characters, so a
			// 6-character OID gives 3.
			cmdStrBuilder.Append(((byte)CommandID.Authenticate).ToString(Interpreter.DecimalByteForamt));
			cmdStrBuilder.Append(((byte)bookIndex).ToString(Interpreter.DecimalByteForamt));
			cmdStrBuilder.Append(((byte)pageIndex).ToString(Interpreter.DecimalByteForamt));
			cmdStrBuilder.Append(isDebit ? Interpreter.TrueByte : Interpreter.FalseByte); 
			cmdStrBuilder.Append((keyOid.Length / 2).ToString(Interpreter.DecimalByteForamt));
			cmdStrBuilder.Append(keyOid);
			byte[] cmdBytes = Util.HexStringToByteArray(cmdStrBuilder.ToString());
			SendCommand(cmdBytes);
			return;
		}
		/// <summary>
		/// Gets the remaining credentials.
		/// </summary>
		public Dictionary<CounterType, int> GetRemainingCredentials()
		{
			logger.Info("Retrieving the remaining Picopass credentials.");
			// The configuration manager is disposed after the counters are read. The BIO_LEGACY
			// mode has to be set before GetCounters is called.
			using (ConfigurationManager confMgr = new ConfigurationManager(artemisSAM, AppDomainName)) 
			{
				confMgr.ConfigurationMode = ConfigurationMode.BIO_LEGACY;
				return confMgr.GetCounters(new List<CounterType> { CounterType.PICOPASS_LEGACY_APP_GENUINE, 
																	  CounterType.PICOPASS_LEGACY_APP_ELITE_GENUINE,
																	  CounterType.PICOPASS_SO_GENUINE,
																	  CounterType.PICOPASS_SO_ELITE_GENUINE,
																	  CounterType.PICOPASS_CUSTOM_DATA_GENUINE,
																	  CounterType.PICOPASS_KEY_ROLLING
															});
			}
		}
		/// <summary>
		/// Determines whether the media allows to personalize with a blank HDP.
		/// </summary>
		/// <returns>
		///   <c>true</c> if [is configuration of blank cards allowed]; otherwise, <c>false</c>.
		/// </returns>
		public bool IsConfigurationOfBlankCardsAllowed()
		{
			logger.Info("Determines whether the media allows to personalize with a blank HDP.");
			StringBuilder cmdStrBuilder = new StringBuilder();
			cmdStrBuilder.Append(((byte)CommandID.IsConfigOfBlankCardAllowed).ToString(Interpreter.DecimalByteForamt));
			byte[] responseBytes = SendCommand(Util.HexStringToByteArray(cmdStrBuilder.ToString()));
			// The byte at index 2 is the first one after the two-byte header, and only the value 1
			// means allowed.
			return responseBytes[2] == (byte)1;
		}
		/// <summary>
		/// Determines whether the media supports new ELBETO configurations.
		/// </summary>
		/// <returns>false if the media supports new ELBETO configurations, otherwise true</returns>
		/// <param name="authKeyOid">The authentication OID to use</param>
		public bool IsGenuineELBETOCard(string authKeyOid)
		{
			logger.Info("Determines whether the media supports new ELBETO configurations.");
			StringBuilder cmdStrBuilder = new StringBuilder();
			cmdStrBuilder.Append(((byte)CommandID.IsGenuineELBETOCard).ToString(Interpreter.DecimalByteForamt));
			// Here authKeyOid is not checked for null before Length is read, so a null OID throws
			// NullReferenceException before anything is sent.
			cmdStrBuilder.Append((authKeyOid.Length / 2).ToString(Interpreter.DecimalByteForamt));
			cmdStrBuilder.Append(authKeyOid);
			byte[] responseBytes = SendCommand(Util.HexStringToByteArray(cmdStrBuilder.ToString()));
			// The result is true only when the first data byte is exactly 1.
			return responseBytes[2] == (byte)1;
		}
		/// <summary>
		/// Reads the custom data.
		/// </summary>
		/// <param name="parameters">The parameters.</param>
		public byte[] ReadCustomData(PicopassCustomDataParameters parameters)
		{
			Guard.NullArgument(parameters, "parameters");
			// Block read mode must be forced on before BuildCommand so that the same parameters
			// object produces a read command. PersonalizeMedia switches it back off for a write.
			parameters.UseBlockRead = true;
			byte[] responseBytes = SendCommand(parameters.BuildCommand());
			// The two-byte header is removed. A reply of exactly two bytes gives an empty array.
			byte[] customData = new byte[responseBytes.Length - 2];
			Array.Copy(responseBytes, 2, customData, 0, customData.Length );
			return customData;
		}
		#endregion
		#region Personalization Read Methods
		/// <summary>
		/// Reads the SO credentials.
		/// </summary>
		/// <param name="authenticationKeyOID">The transport Authentication key OID.</param>
		/// <returns>a bool array</returns>
		/// <exception cref="PicopassException">Thrown where it was not possible to read the credentials.</exception>
		public bool[] ReadSOCredentials(string authenticationKeyOID)
		{
			Guard.NullOrEmptyString(authenticationKeyOID, "TransportAuthenticationKeyOID");
			logger.InfoFormat("Reading SO credentials from media. Transport authentication key OID: {0}", authenticationKeyOID);
			string cmdStr = ((byte)CommandID.ReadSOCredential).ToString(Interpreter.DecimalByteForamt);
			cmdStr += (authenticationKeyOID.Length / 2).ToString(Interpreter.DecimalByteForamt) + authenticationKeyOID;
			byte[] respBytes = SendCommand(Util.HexStringToByteArray(cmdStr));
			//Build the Binary bit string from remaining bytes. skip the first three bytes...
			string bitString = string.Empty;
			// After the header, byte 2 holds the number of padding bits and the bit data starts at
			// byte 3.
			bitString += Util.ByteArrayToHexString(respBytes, 3, respBytes.Length - 3);
			int bitsToRemove = (int)respBytes[2];
			bitString = Util.ByteArrayToBinaryString(Util.HexStringToByteArray(bitString));
			// Trailing padding bits are dropped. For example, 2 data bytes with a pad count of 5
			// give 16 - 5 = 11 credentials.
			bool[] lastIndex = new bool[bitString.Length - bitsToRemove];
			for (int i = 0; i < lastIndex.Length; i++)
				lastIndex[i] = (bitString[i] == '1');
			return lastIndex;
		}
		/// <summary>
		/// Reads the legacy application directory.
		/// </summary>
		/// <param name="authenticationKeyOID">The transport Authentication key OID.</param>
		/// <returns>a PicopassLegacyAppDirectory</returns>
		public PicopassLegacyAppDirectory ReadLegacyApplicationDirectory(string authenticationKeyOID)
		{
			Guard.NullOrEmptyString(authenticationKeyOID, "TransportAuthenticationKeyOID");
			string cmdStr = ((byte)CommandID.ReadApplicationDirectory).ToString(Interpreter.DecimalByteForamt);
			cmdStr += (authenticationKeyOID.Length / 2).ToString(Interpreter.DecimalByteForamt) + authenticationKeyOID;
			byte[] respBytes = SendCommand(Util.HexStringToByteArray(cmdStr));
			// The directory is always the 8 bytes after the header, so a shorter reply throws
			// ArgumentException from Array.Copy.
			byte[] legacyDir = new byte[8];
			Array.Copy(respBytes, 2, legacyDir, 0, legacyDir.Length);
			return new PicopassLegacyAppDirectory(legacyDir);
		}
		/// <summary>
		/// Reads the legacy credentials without encryption
		/// </summary>
		/// <param name="authenticationKeyOID">The transport Authentication key OID.</param>
		/// <returns>the legacy credential bits</returns>
		/// <exception cref="PicopassException">Thrown where it was not possible to read the credentials.</exception>
		public bool[] ReadLegacyCredentials(string authenticationKeyOID)
		{
			return ReadLegacyCredentials(authenticationKeyOID, null);
		}
		/// <summary>
		/// Reads the legacy credentials with encryption
		/// </summary>
		/// <param name="authenticationKeyOID">The transport Authentication key OID.</param>
		/// <param name="encryptionKeyOID">The encryption key OID.</param>
		/// <returns>the legacy credential bits</returns>
		/// <exception cref="PicopassException">Thrown where it was not possible to read the credentials.</exception>
		public bool[] ReadLegacyCredentials(string authenticationKeyOID, string encryptionKeyOID)
		{
			Guard.NullOrEmptyString(authenticationKeyOID, "TransportAuthenticationKeyOID");
			// The directory is read first so that the encryption key OID is required only when the
			// card's legacy application is encrypted.
			PicopassLegacyAppDirectory legacyDir =  ReadLegacyApplicationDirectory(authenticationKeyOID);
			if (legacyDir.EncryptionType != PicopassLegacyEncryptionType.NoEncryption)
				Guard.NullOrEmptyString(encryptionKeyOID, "EncryptionKeyOID");
			
			logger.InfoFormat("Reading Picopass legacy credentials from media.");

			string cmdStr = ((byte)CommandID.ReadELBETOCredential).ToString(Interpreter.DecimalByteForamt);
			cmdStr += (authenticationKeyOID.Length / 2).ToString(Interpreter.DecimalByteForamt) + authenticationKeyOID;
			if (string.IsNullOrEmpty(encryptionKeyOID))
				cmdStr += Interpreter.NullByte;// no encryption key OID
			else
				cmdStr += (encryptionKeyOID.Length / 2).ToString(Interpreter.DecimalByteForamt) + encryptionKeyOID;

			byte[] respBytes = SendCommand(Util.HexStringToByteArray(cmdStr));
			//Build the Binary bit string from remaining bytes. 2 bytes header + (32bits bitOffset + 8 bytes fc/cn)
			string bitString = string.Empty;
			// The bit string is put back together from the reply as follows: a 16-bit value from
			// offset 32, formatted as 4 hex digits, followed by 8 bytes
			// from offset 18 and 8 bytes from offset 10.
			bitString = Util.GetUInt16(respBytes, 32).ToString("X4");
			bitString += Util.ByteArrayToHexString(respBytes, 18, 8);
			bitString += Util.ByteArrayToHexString(respBytes, 10, 8);
			byte[] hex = Util.HexStringToByteArray(bitString);
			int i = 0;
			// Leading zero bytes are skipped. If every byte is zero, hex2 is empty and the string
			// search below finds no 1 bit.
			for (; i < hex.Length; i++)
				if (hex[i] != (byte)0) break;
			//Remove beginning empty bytes
			byte[] hex2 = new byte[hex.Length - i];
			Array.Copy(hex, i, hex2, 0, hex2.Length);
			bitString = Util.ByteArrayToBinaryString(hex2, 0, hex2.Length);
			//Remove beginning empty bits
			bitString = bitString.Substring(bitString.IndexOf('1') + 1);
			//Remove everything from first 1 to beginning
			bool[] boolArray = new bool[bitString.Length];
			for (i = 0; i < boolArray.Length; i++)
				boolArray[i] = (bitString[i] == '1');

			return boolArray;
		}
		#endregion
		#region Card Configuration Methods
		/// <summary>
		/// Configures one page (16KBitx2 or 16KBitx16)
		/// </summary>
		/// <param name="parameters">The parameters.</param>
		/// <exception cref="PicopassException">thrown when configuration fails</exception>
		/// <exception cref="PicopassException">thrown when unexpected error occures</exception>
		public void ConfigureMedia(PicopassPageConfigurationParameters parameters)
		{
			Guard.NullArgument(parameters, "parameters");
			logger.Info("Configuring media in page based mode.");
			// The command bytes come entirely from the parameters object. This method only checks
			// for null, logs and sends.
			byte[] cmdBytes = parameters.BuildPageConfigurationBytes();
			logger.DebugFormat("Sending PicopassConfigPageCmd command: {0}", Util.ByteArrayToHexString(cmdBytes) );
			SendCommand(cmdBytes);
		}
		/// <summary>
		/// Configures the cards with 1-8 pages (16KBitx2).
		/// Use with the cards that have SupportsNewConfigs == false
		/// </summary>
		/// <param name="authKeyOid">The OID.</param>
		public void ConfigureBook1To8Pages(string authKeyOid)
		{
			logger.Info("Configuring media to support Picopass Application directory (1-8 pages configuration).");
			StringBuilder cmdStrBuilder = new StringBuilder();
			cmdStrBuilder.Append(((byte)CommandID.ConfigureBook1To8Pages).ToString(Interpreter.DecimalByteForamt));
			// authKeyOid is not guarded here, so a null value fails when Length is read.
			cmdStrBuilder.Append((authKeyOid.Length / 2).ToString(Interpreter.DecimalByteForamt));
			cmdStrBuilder.Append(authKeyOid);
			byte[] cmdBytes = Util.HexStringToByteArray(cmdStrBuilder.ToString());
			SendCommand(cmdBytes);
		}
		/// <summary>
		/// Configures the media.
		/// </summary>
		/// <param name="parameters">The parameters.</param>
		public void ConfigureMedia(PicopassELBETOConfigurationParameters parameters)
		{
			Guard.NullArgument(parameters, "parameters");
			logger.InfoFormat("Configuring media in cryptographic mode. Config: {0}", Util.GetEnumDescription(parameters.Configuration));
			byte[] cmdBytes = parameters.BuildConfigurationBytes();
			logger.DebugFormat("Sending PicopassConfigPageCmd command: {0}", Util.ByteArrayToHexString(cmdBytes) );
			SendCommand(cmdBytes);
		}
		/// <summary>
		/// Sends a Configuration Command to the reader. The command to send is set from outside of the class. This method also logs a debug message.
		/// </summary>
		/// <param name="cmdBytes">The values which are sent directly to the reader.</param>
		private void InternalWriteELBETOApp(byte[] cmdBytes)
		{
			logger.DebugFormat("Sending PicopassConfigPageCmd command: {0}", Util.ByteArrayToHexString(cmdBytes) );
			SendCommand(cmdBytes);
		}
		#endregion
		#region Personalization Methods
		/// <summary>Personalizes the card with ELBETO Customer credentials.</summary>
		/// <param name="parameters">PicopassWriteELBETOAppParameters. See PicopassWriteELBETOAppParameters for which values are mandatory. TransportAuthenticationKeyOID, EncryptionKeyOID or the legacyCredential must be set!</param>
		/// <exception cref="PicopassException">The cards credential format is higher than ELBETO applications credentials format.</exception>
		public void PersonalizeMedia( PicopassWriteELBETOAppParameters parameters )
		{
			logger.Info("Personalizing media with ELBETO Application credentials.");
			Guard.NullArgument(parameters, "parameters");
			InternalWriteELBETOApp(parameters.BuildCommandBytes());
		}
		/// <summary>Personalizes the card with SO credentials.</summary>
		/// <param name="parameters">PicopassWriteSOParameters - see PicopassWriteSOParameters for which values are mandatory. TransportAuthenticationKeyOID, EncryptionKeyOID or the legacyCredential must be set!</param>
		public void PersonalizeMedia( PicopassWriteSOParameters parameters )
		{
			logger.Info("Personalizing media with Security Object (SO) credentials.");
			Guard.NullArgument(parameters, "parameters");
			// IsSOOnly is set before Bytes is read, so the command is built for a card that
			// carries SO credentials alone.
			parameters.IsSOOnly = true;
			InternalWriteELBETOApp(parameters.Bytes);
		}
		/// <summary>Personalizes the card with ELBETO Customer and SO credentials.</summary>
		/// <exception cref="PicopassException">The encoding process was not able to fit in the SO credentials in media.</exception>
		/// <param name="elbetoAppParameters">PicopassWriteELBETOAppParameters - TransportAuthenticationKeyOID, EncryptionKeyOID or the legacyCredential must be set! See PicopassWriteELBETOAppParameters for which values are mandatory. Call AddWiegandFormat if SO credentials should be addded.</param>
		/// <param name="soParameters">PicopassWriteSOParameters PicopassWriteSOParameters - TransportAuthenticationKeyOID, EncryptionKeyOID or the legacyCredential must be set! See PicopassWriteSOParameters for which values are mandatory.  Call AddAccessLevel if SO credentials should be addded.</param>
		public void PersonalizeMedia( PicopassWriteELBETOAppParameters elbetoAppParameters, PicopassWriteSOParameters soParameters )
		{
			// The ELBETO application is written first, and its own null check runs inside that call.
			// The SO credentials are then added with IsSOOnly set to false so that the ELBETO data
			// stays in place.
			PersonalizeMedia( elbetoAppParameters );

			Guard.NullArgument(elbetoAppParameters, "elbetoAppParameters");
			Guard.NullArgument(soParameters, "soParameters");
			logger.Info("Personalizing media with Security Object (SO) credentials.");
			soParameters.IsSOOnly = false;
			InternalWriteELBETOApp(soParameters.Bytes);
		}
		/// <summary>
		/// Personalizes the card with custom data only.
		/// </summary>
		/// <param name="parameters">The parameters.</param>
		public void PersonalizeMedia(PicopassCustomDataParameters parameters)
		{
			logger.Info("Personalizing media with custom data.");
			Guard.NullArgument(parameters, "parameters");
			// Block read must be off so that BuildCommand produces a write command rather than a
			// read.
			parameters.UseBlockRead = false;
			InternalWriteELBETOApp(parameters.BuildCommand());
		}
		/// <summary>
		/// Determines whether the card to be verified contains SO credentials only.
		/// </summary>
		/// <returns>true if the card contains SO credentials only, otherwise false</returns>
		public bool IsSOOnly()
		{
			logger.Info("Determining whether the card to be verified contains SO credentials only.");
			// The command has no arguments, only the command ID.
			byte[] cmdBytes = { (byte)CommandID.IsSOOnlyCard };
			byte[] responseBytes = SendCommand(cmdBytes);
			// The result is true only when the first data byte after the header is 1.
			return responseBytes[2] == 1;
		}
		#endregion
		#region Key management commands
		/// <summary>Change encryption key in the Picopass card.</summary>
		/// <exception cref="PicopassException">Key Change command failed.</exception>
		/// <param name="parameters">PicopassKeyChangeParameters: See PicopassKeyChangeParameters exactly for which parameters are mandatory</param>
		public void ChangeKey(PicopassKeyChangeParameters parameters)
		{
			logger.Info("Changing PicoPass TAK.");
			Guard.NullArgument(parameters, "parameters");
			SendCommand(parameters.BuildKeyChangeBytes());
		}

		#endregion
		#region Key Rolling Methods
		/// <summary>Picopass key rolling command. Changes TAK, ELBETO Application Authentication / Encryption and SO Authentication keys and Legacy PIN</summary>
		/// <exception cref="PicopassException">KeyRolling command failed. This might be because personalization did not complete or had been aborted prior to the operation.</exception>
		/// <param name="parameters">PicopassKeyRollingParameters: See PicopassKeyRollingParameters exactly for which parameters are mandatory.</param>
		public void PerformKeyRolling(PicopassKeyRollingParameters parameters)
		{
			
			logger.Info("Picopass card is updated with the new credentials.");
			Guard.NullArgument(parameters, "parameters");
			Guard.NullOrEmptyString(parameters.CurrentMediaAuthenitcationKeyOID, "parameters.CurrentMediaAuthenitcationKeyOID");
			// The credential type reported by the card controls which of the reads below run. The
			// parameters object must carry the current data before the rolling command is built.
			parameters.CredentialType = GetCurrentCredentialType(parameters.CurrentMediaAuthenitcationKeyOID);
			if(parameters.CredentialType == PicopassCardCredentialType.None)
				throw new PicopassProgrammerException(PicopassProgrammerStatus.NO_CREDENTIALS_IN_CARD);

			PicopassLegacyAppDirectory legDir = null;
			// The legacy directory is read only for types that include the legacy ELBETO application.
			// For other types legDir stays null, and the later checks on it are reached only for
			// those same legacy types.
			if (parameters.CredentialType == PicopassCardCredentialType.LegacyELBETOAppAndSO
				|| parameters.CredentialType == PicopassCardCredentialType.LegacyELBETOApp)
				legDir = ReadLegacyApplicationDirectory(parameters.CurrentMediaAuthenitcationKeyOID);
			
			if (parameters.CredentialType == PicopassCardCredentialType.LegacyELBETOAppAndSO
				|| parameters.CredentialType == PicopassCardCredentialType.SOOnly)
				Guard.NullOrEmptyString(parameters.SOEncryptionKeyOID, "parameters.SOEncryptionKeyOID");

			if (parameters.CredentialType == PicopassCardCredentialType.LegacyELBETOApp
				|| parameters.CredentialType == PicopassCardCredentialType.LegacyELBETOAppAndSO)
				if (legDir.EncryptionType != PicopassLegacyEncryptionType.NoEncryption)
				{
					Guard.NullOrEmptyString(parameters.CurrentEncryptionKeyOID, "parameters.CurrentEncryptionKeyOID");
					// With an encrypted legacy application, the current encryption key OID is
					// required to read the application bitmap.
					parameters.AppBitmap = ReadLegacyCredentials(parameters.CurrentMediaAuthenitcationKeyOID, parameters.CurrentEncryptionKeyOID);
				}
				else
					parameters.AppBitmap = ReadLegacyCredentials(parameters.CurrentMediaAuthenitcationKeyOID);

			if (parameters.CredentialType == PicopassCardCredentialType.LegacyELBETOAppAndSO
				|| parameters.CredentialType == PicopassCardCredentialType.LegacyELBETOApp)
				if (legDir.HasPIN == true)
					parameters.LegacyAppName = ReadLegacyPIN(parameters.CurrentMediaAuthenitcationKeyOID, parameters.CurrentEncryptionKeyOID);
			
			if(parameters.CredentialType == PicopassCardCredentialType.LegacyELBETOAppAndSO
				|| parameters.CredentialType == PicopassCardCredentialType.SOOnly)
				parameters.SelectionBitmap = ReadSOCredentials(parameters.CurrentMediaAuthenitcationKeyOID);

			// The directory is stored even when it is null, that is, for SO-only cards.
			parameters.LegacyAppDirectory = legDir;

			SendCommand(parameters.BuildKeyRollingBytes());
			return;

		}
		/// <summary>Gets the current credential type.</summary>
		/// <param name="mediaAuthenticationKeyOID">The currently used transport authentication key OID by ELBETO applications on the media.</param>
		/// <returns>PicopassCardCredentialType</returns>
		/// <exception cref="PicopassException">Throws exception if the card is not initialized with ELBETO applications.</exception>
		public PicopassCardCredentialType GetCurrentCredentialType(string mediaAuthenticationKeyOID)
		{
			logger.Info("Getting the currently used credential type in the media.");
			Guard.NullOrEmptyString(mediaAuthenticationKeyOID, "mediaAuthenticationKeyOID");
			//Format: 0x08 (byte)OID.Length OID
			byte[] cmdBytes = new byte[2 + mediaAuthenticationKeyOID.Length / 2];
			cmdBytes[0] = 0x08;
			byte[] OIDBytes = Util.HexStringToByteArray(mediaAuthenticationKeyOID);
			cmdBytes[1] = (byte)OIDBytes.Length;
			Array.Copy(OIDBytes, 0, cmdBytes, 2, OIDBytes.Length);
			byte[] responseBytes = SendCommand(cmdBytes);
			// The first data byte is cast directly to the enum with no range check.
			return (PicopassCardCredentialType)responseBytes[2];
		}
		
		private byte[] SendSimple(byte commandCode)
		{
			// 0x09 is sent as a fixed prefix, followed by the caller's sub-code. The reply is
			// returned without its two-byte header.
			byte[] cmdBytes = new byte[] { 0x09, commandCode };
			byte[] response = SendCommand(cmdBytes);
			byte[] responseBytes = new byte[response.Length - 2];
			Array.Copy(response, 2, responseBytes, 0, responseBytes.Length);
			return responseBytes;
		}

		#endregion

		#region ELBETO PIN methods
		/// <summary>
		/// Reads the legacy PIN without Encryption.
		/// </summary>
		/// <param name="authKeyOid">The OID used to authenticate</param>
		/// <returns>the PIN as a string</returns>
		public string ReadLegacyPIN(string authKeyOid)
		{
			return ReadLegacyPIN(authKeyOid, null);
		}
		/// <summary>
		/// Reads the legacy PIN with Encryption.
		/// </summary>
		/// <param name="authKeyOid">The OID used to authenticate</param>
		/// <param name="encryptionKeyOid">The OID used to Encrypt</param>
		/// <returns>the PIN as a string</returns>
		public string ReadLegacyPIN(string authKeyOid, string encryptionKeyOid)
		{
			Guard.NullOrEmptyString(authKeyOid, "transportAuthenticationKeyOID");
			// The directory is read first only to decide whether the encryption OID is mandatory.
			PicopassLegacyAppDirectory legDir = ReadLegacyApplicationDirectory(authKeyOid);
			if (legDir.EncryptionType != PicopassLegacyEncryptionType.NoEncryption)
				Guard.NullOrEmptyString(encryptionKeyOid, "EncryptionKeyOID");

			StringBuilder cmdStrBuilder = new StringBuilder();
			cmdStrBuilder.Append(((byte)CommandID.ReadPIN).ToString(Interpreter.DecimalByteForamt));
			cmdStrBuilder.Append((authKeyOid.Length / 2).ToString(Interpreter.DecimalByteForamt));
			cmdStrBuilder.Append(authKeyOid);
			if ( string.IsNullOrEmpty( encryptionKeyOid ) )
				cmdStrBuilder.Append(Interpreter.NullByte);
			else
			{
				cmdStrBuilder.Append((encryptionKeyOid.Length / 2).ToString(Interpreter.DecimalByteForamt));
				cmdStrBuilder.Append(encryptionKeyOid);
			}
			byte[] responseBytes = SendCommand(Util.HexStringToByteArray(cmdStrBuilder.ToString()));
			byte[] pinBytes = new byte[responseBytes.Length - 2];
			Array.Copy(responseBytes, 2, pinBytes, 0, pinBytes.Length);
			// The PIN bytes are turned into hex and then decoded with the Picopass text
			// conversion, which is the reverse of StringPICOPasetoHex used when writing.
			return Util.ByteArrayToHexString(pinBytes).HexPICOPasetoASCII();
		}
		/// <summary>
		/// Updates a legacy PIN without Encryption.
		/// </summary>
		/// <param name="authKeyOid">The OID used to authenticate</param>
		/// <param name="newPIN">The new PIN</param>
		public void UpdateLegacyPIN(string authKeyOid, string newPIN)
		{
			UpdateLegacyPIN(authKeyOid, null, newPIN);
		}
		/// <summary>
		/// Updates a legacy PIN with Encryption.
		/// </summary>
		/// <param name="authKeyOid">The OID used to authenticate</param>
		/// <param name="encryptionKeyOid">The OID used to Encrypt</param>
		/// <param name="newPIN">The new PIN</param>
		public void UpdateLegacyPIN(string authKeyOid, string encryptionKeyOid, string newPIN)
		{
			Guard.NullOrEmptyString(authKeyOid, "transportAuthenticationKeyOID");
			// An empty PIN passes this check and is sent with a length of zero.
			Guard.NullArgument(newPIN, "newPIN");
			PicopassLegacyAppDirectory legDir = ReadLegacyApplicationDirectory(authKeyOid);
			if (legDir.EncryptionType != PicopassLegacyEncryptionType.NoEncryption)
				Guard.NullOrEmptyString(encryptionKeyOid, "EncryptionKeyOID");

			StringBuilder cmdStrBuilder = new StringBuilder();
			cmdStrBuilder.Append(((byte)CommandID.WritePIN).ToString(Interpreter.DecimalByteForamt));
			cmdStrBuilder.Append((authKeyOid.Length / 2).ToString(Interpreter.DecimalByteForamt));
			cmdStrBuilder.Append(authKeyOid);
			if (string.IsNullOrEmpty(encryptionKeyOid))
				cmdStrBuilder.Append(Interpreter.NullByte);
			else
			{
				cmdStrBuilder.Append((encryptionKeyOid.Length / 2).ToString(Interpreter.DecimalByteForamt));
				cmdStrBuilder.Append(encryptionKeyOid);
			}
			// The PIN is encoded to hex and sent with its own length prefix after the key OIDs.
			string newPinAscii = newPIN.StringPICOPasetoHex();
			cmdStrBuilder.Append((newPinAscii.Length / 2).ToString(Interpreter.DecimalByteForamt));
			cmdStrBuilder.Append(newPinAscii);
			SendCommand(Util.HexStringToByteArray(cmdStrBuilder.ToString()));
		}
		#endregion
		
		/// <summary>
		/// Returns books and pages, starting from page 7, configuration and indicates if the card is "SO Only" mode.
		/// </summary>
		/// <param name="configuration">The configuration.</param>
		public List<PicopassBook> GetCurrentChipConfiguration(out PicopassConfiguration configuration)
		{
			List<PicopassBook> picopassBooks = new List<PicopassBook>();
			logger.Info("Reading current chip configuration.");
			// Sub-code 0 returns book 0's configuration. Bit 0x20 of config[5] says whether a
			// second book exists and should be read with sub-code 1.
			byte[] config = SendSimple(0);
			PicopassBook book0 = new PicopassBook(PicopassBookIndex.Book_0, config);
			picopassBooks.Add(book0);
			// The SO-only check is a separate command that runs before the layout is decided, so
			// every branch can pick the SO-only variant.
			bool isSOOnly = IsSOOnly();
			if ((config[5] & 0x20) == 0x20)
			{
				config = SendSimple(1);
				picopassBooks.Add( new PicopassBook(PicopassBookIndex.Book_1, config) );
			}
			//Configuration switch: there are two possibilities X/3 amd 2/4
			if (picopassBooks.Count > 1)
			{
				// With two books, the layout is chosen from the page counts of each book. For one
				// page per book, a first configuration byte of 0xFF in book 1 separates the
				// 16K-by-1 layouts from the X layouts.
				if (picopassBooks[0].Pages.Count == 1 && picopassBooks[1].Pages.Count == 1)
				{
					if (picopassBooks[1].Pages[0].ConfigurationBlock[0] != 0xFF)
						configuration = isSOOnly ? PicopassConfiguration.Config_X_Layout_16K_BY_2_AND_16K_BY_2_SOOnly : PicopassConfiguration.Config_X_Layout_16K_BY_2_AND_16K_BY_2;
					else 
						configuration = isSOOnly ? PicopassConfiguration.Config_3_Layout_16K_BY_2_AND_16K_BY_1_SOOnly : PicopassConfiguration.Config_3_Layout_16K_BY_2_AND_16K_BY_1;
				}
				else if (picopassBooks[0].Pages.Count == 8 && picopassBooks[1].Pages.Count == 1)
				{
					if (picopassBooks[1].Pages[0].ConfigurationBlock[0] != 0xFF)
						configuration = isSOOnly ? PicopassConfiguration.Config_X_Layout_16K_BY_16_AND_16K_BY_2_SOOnly : PicopassConfiguration.Config_X_Layout_16K_BY_16_AND_16K_BY_2;
					else
						configuration = isSOOnly ? PicopassConfiguration.Config_4_Layout_16K_BY_16_AND_16K_BY_1_SOOnly : PicopassConfiguration.Config_4_Layout_16K_BY_16_AND_16K_BY_1;
				}
				else if (picopassBooks[0].Pages.Count == 8 && picopassBooks[1].Pages.Count == 8)
					configuration = isSOOnly ? PicopassConfiguration.Config_X_Layout_16K_BY_16_AND_16K_BY_16_SOOnly : PicopassConfiguration.Config_X_Layout_16K_BY_16_AND_16K_BY_16;
				else
					configuration = isSOOnly ? PicopassConfiguration.Config_X_Layout_16K_BY_2_AND_16K_BY_16_SOOnly : PicopassConfiguration.Config_X_Layout_16K_BY_2_AND_16K_BY_16;
			}
			else if (book0.Pages.Count == 8)
				configuration = isSOOnly ? PicopassConfiguration.Config_2_Layout_16K_BY_16_SOOnly : PicopassConfiguration.Config_2_Layout_16K_BY_16;
			else
			{
				// The flags are read from config, which here still holds book 0's reply because no
				// second book was read. Bit 0x10 without bit 0x80 selects between layouts 2 and 0
				// using bit 0x10 of config[4].
				byte cfglo = config[5];
				bool Ceg = ((0x10 & cfglo) == 0x10);
				bool NDEF = ((0x80 & cfglo) == 0x80);
				if(Ceg && !NDEF)
				{
					if( (0x10 & config[4]) != 0x10)
						configuration = isSOOnly ? PicopassConfiguration.Config_2_Layout_16K_BY_16_SOOnly : PicopassConfiguration.Config_2_Layout_16K_BY_16;
					else
						configuration = isSOOnly ? PicopassConfiguration.Config_0_Layout_2K_BY_2_SOOnly : PicopassConfiguration.Config_0_Layout_2K_BY_2;
				}

				else
					configuration = isSOOnly ? PicopassConfiguration.Config_1_Layout_16K_BY_2_SOOnly : PicopassConfiguration.Config_1_Layout_16K_BY_2;
			}
			return picopassBooks;
		}
		/// <summary>
		/// Closes the secure session.
		/// </summary>
		public void Dispose()
		{
			logger.Info("Closing the secure session and resetting ResetParameters.");
			// The session is closed only if one was opened, so Dispose can be called more than
			// once.
			if (this.secClient != null)
				this.CloseSecureSession();
		}

	}
}
