/*
 * Drives a smartcard programming session through an Artemis SAM. Most operations build a hex
 * string made of a one-byte CardType opcode and length-prefixed fields, convert it to bytes, and
 * pass it to the byte-array Transmit. That method wraps the bytes as an interpreter command on the
 * client secure channel and turns error payloads into exceptions. The three PersonalizeMedia
 * overloads share one order: validate, select the applet, reject versions below 3.3, set counters,
 * reselect, open a secure channel, send keys and data, then finalize. A second path sends raw
 * APDUs through SEND_APDU or SEND_SECURE_APDU to delete, load and install an updater applet.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.Security.Cryptography;
using QuaroFen.Smartcard;
using QuaroFen.Smartcard.CardEdge.Artemis;
using QuaroFen.UniversalEncoder.Stubs.BaseProgrammer;
using QuaroFen.Smartcard.Reader;
using QuaroFen.Smartcard.Reader.Artemis.Configuration;
using QuaroFen.Smartcard.Reader.Artemis.Updater;
using QuaroFen.Asn1.Messaging.Artemis.Support;
using QuaroFen.Smartcard.GlobalPlatform;
using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.Smartcard.Provider;
using QuaroFen.Smartcard.CardEdge.Artemis.Interpreter;
using log4net;


namespace QuaroFen.UniversalEncoder.Stubs.ConfigCardProgrammer
{
	/// <summary>
	/// Relies on artemisSAM, secClient, PrepareInterpreterCommand, GetResponse, ScanFieldForCard
	/// and CloseSecureSession from the base class. Instance state (rf5599ConfigCommand and the
	/// secure channel) carries between calls, so one instance should not run two personalizations
	/// at once.
	/// </summary>
	public class ConfigCardProgrammer : BaseProgrammer.BaseProgrammer, IDisposable
	{
		/// <summary>
		/// The same name is returned by AppDomainName and passed to ConfigurationManager in
		/// GetRemainingCredentials.
		/// </summary>
		protected const string DEFAULT_APPDOMAIN_NAME = "ConfigCardProgrammerApp_app";

		/// <summary>
		/// Holds the card's reply to the key-features request with its first two bytes removed, or
		/// null when the parameters have no key items. GetTotalRequiredCredits writes it and
		/// PersonalizeMedia(ConfigCardParameters) reads it later to start the SET_CONFIG payload,
		/// so both must run in that order on this instance.
		/// </summary>
		private byte[] rf5599ConfigCommand;

		public ConfigCardProgrammer(ArtemisSam artemisSAM) :
			base(artemisSAM) {
		}

		private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);


		#region Public Properties and Methods

		public override string AppDomainName {
			get {
				return DEFAULT_APPDOMAIN_NAME;
			}
		}

		/// <summary>
		/// L3 command. Selects the Config Applet.
		/// </summary>
		public void SelectConfigCard()
		{
			log.Info("Selecting Config Card");

			// The opcode is formatted as two hex digits and parsed back, which yields a one-byte
			// command with no data; an enum value of 5 would give "05" and then {0x05}.
			string data = ((int)CardType.SELECT_CONFIG_CARD).ToString("X2");
			Transmit(Util.HexStringToByteArray(data));
		}

		/// <summary>
		/// L3 command. Selects the KeyRoller Applet.
		/// </summary>
		public void SelectKeyRollerCard()
		{
			log.Info("Selecting KeyRoller Card");

			string data = ((int)CardType.SELECT_KEYROLLER_CARD).ToString("X2");
			Transmit(Util.HexStringToByteArray(data));
		}


		/// <summary>
		/// L3 command. Selects the AppLoader Applet.
		/// </summary>
		public void SelectAppLoaderCard()
		{
			log.Info("Selecting AppLoader Card");

			string data = ((int)CardType.SELECT_APPLOADER_CARD).ToString("X2");
			Transmit(Util.HexStringToByteArray(data));
		}

		public int GetRemainingCreditsInCard()
		{
			log.Info("Checking remaining credits");

			string data = ((int)CardType.WHITE_CREDITS_COUNT).ToString("X2");
			InterpreterResponse interpreterResponse = Transmit(Util.HexStringToByteArray(data));
			// Skips the two leading response bytes, which CheckCardType, GetAppletVersion and
			// GetTotalRequiredCredits also skip, and reads the 16-bit count starting at offset 2.
			return Util.GetUInt16(interpreterResponse.CommandResponse, 2);
		}

		/// <summary>
		/// Retrieves the Remaining Credentials for all counters
		/// </summary>
		public Dictionary<CounterType, int> GetRemainingCredentials()
		{
			log.Info("Checking remaining credentials");

			// The using block disposes the manager when the method returns, even if GetCounters
			// throws.
			using (ConfigurationManager configManager = new ConfigurationManager(artemisSAM, DEFAULT_APPDOMAIN_NAME))
			{
				// Read mode is set before GetCounters, so the query does not write to the card.
				configManager.ConfigurationMode = ConfigurationMode.Read;
				// Only the config-card counter is requested.
				return configManager.GetCounters(new List<CounterType>() { CounterType.CONFIG_CARD });
			}
		}

		public FrameProtocol.EnumType[] SupportedProtocols {
			get {
				// Returns a new one-element array on each call, so callers may change it without
				// affecting later calls.
				return new FrameProtocol.EnumType[] { FrameProtocol.EnumType.iso14443A };
			}
		}

		public CardInfo ScanFieldForCard()
		{
			// Forwards to the base scan with the single protocol this class lists as supported.
			return base.ScanFieldForCard(FrameProtocol.EnumType.iso14443A);
		}

		/// <summary>
		/// Wraps the raw command bytes as an interpreter payload and sends it to the KSE node over
		/// secClient's channel. It returns the interpreter response only on success; every error
		/// payload becomes an exception.
		/// </summary>
		private InterpreterResponse Transmit(byte[] command)
		{
			Payload payload = PrepareInterpreterCommand(command);

			// Use the Artemis channel
			artemisSAM.CurrentClientSecureChannel = secClient;

			// The client secure channel is assigned to the SAM just before this call, so the
			// request runs on this programmer's session even if another channel was current.
			Payload response = base.GetResponse(NodeID.EnumType.KSE, payload, secClient.secureChannelUID);

			if (response.isErrorResponseSelected())
			{
				// Only a ReqUnableToProcess error whose data is exactly two bytes, and whose
				// 16-bit value is a defined ConfigCardProgrammerStatus, becomes a
				// ConfigCardProgrammerException. Any other error, including an undefined status
				// value, becomes an ArtemisMessageException carrying the whole response.
				if (response.ErrorResponse.ErrorCode.Value == ErrorCode.EnumType.ReqUnableToProcess
					&& response.ErrorResponse.Data.Length == 2
					&& Enum.IsDefined(typeof(ConfigCardProgrammerStatus), Util.GetUInt16(response.ErrorResponse.Data)))
					throw new ConfigCardProgrammerException((ConfigCardProgrammerStatus) Util.GetUInt16(response.ErrorResponse.Data));
				throw new ArtemisMessageException(response);
			}

			// Callers index directly into CommandResponse, expecting at least the two-byte prefix
			// plus their own fields.
			InterpreterResponse interpreterResponse = response.Response.SamResponse2.ResponseInterpreter;
			return interpreterResponse;
		}

		/// <summary>
		/// Builds the ENABLE_DISABLE_SECRET_KEYS_FEATURES command: the opcode, an item count byte,
		/// then for each item its Oid byte length followed by the Oid hex. For example, Oids "0102"
		/// and "AABBCC" give opcode, "02", "02", "0102", "03", "AABBCC".
		/// </summary>
		private byte[] ConfigItemsToByteArray(List<KeyConfigurationItem> configItems)
		{
			StringBuilder enablesStringBuilder = new StringBuilder();
			int count = 0;
			foreach (ConfigurationItem configItem in configItems)
			{
				count++;
				// Oids are hex strings, so half the character count is the byte length written
				// into the one-byte prefix.
				enablesStringBuilder.Append((configItem.Oid.Length / 2).ToString("X2"));
				enablesStringBuilder.Append(configItem.Oid);
			}
			string data = ((int)CardType.ENABLE_DISABLE_SECRET_KEYS_FEATURES).ToString("X2") + count.ToString("X2") + enablesStringBuilder.ToString();
			return Util.HexStringToByteArray(data);
		}

		/// <summary>
		/// Sums the byte length of Value for every item that is not a key or SNMP key item, and
		/// returns 0 for a null list. For example, a Value of "0A0B0C" adds 3.
		/// </summary>
		private int GetCredentialsForConfigurationItems(List<ConfigurationItem> configurationItems)
		{
			int credentialsCount = 0;
			if (configurationItems == null)
			{
				return credentialsCount;
			}
			foreach (ConfigurationItem configurationItem in configurationItems)
			{
				if (!(configurationItem is KeyConfigurationItem)
					&& !(configurationItem is SNMPAuthenticationKeyConfigurationItem)
					&& !(configurationItem is SNMPPrivacyKeyConfigurationItem))
				{
					credentialsCount += configurationItem.Value.Length / 2;
				}
			}
			return credentialsCount;
		}
		/// <summary>
		/// Adds the credits for plain items to the 16-bit values the card returns for the key
		/// items. The key part needs card traffic, so the Config applet must already be selected.
		/// As a side effect it always resets and may refill rf5599ConfigCommand.
		/// </summary>
		private int GetTotalRequiredCredits(ConfigCardParameters parameters)
		{
			int totalCredits = GetCredentialsForConfigurationItems(parameters.ConfigurationItems);
			rf5599ConfigCommand = null;
			if (parameters.KeyConfigurationItems != null)
			{
				byte[] data = ConfigItemsToByteArray(parameters.KeyConfigurationItems);
				InterpreterResponse interpreterResponse = Transmit(data);
				// The reply minus its two-byte prefix is kept and read as consecutive 16-bit
				// values. A 6-byte reply leaves 4 bytes, which are read at offsets 0 and 2 and
				// added to the total.
				rf5599ConfigCommand = new byte[interpreterResponse.CommandResponse.Length - 2];
				Array.Copy(interpreterResponse.CommandResponse, 2, rf5599ConfigCommand, 0, interpreterResponse.CommandResponse.Length - 2);
				for (int i = 0; i < rf5599ConfigCommand.Length; i += 2)
				{
					totalCredits += Util.GetUInt16(rf5599ConfigCommand, i);
				}
			}
			return totalCredits;
		}

		private void ValidateNumberOfReaders(short numberOfReaders)
		{
			// Rejects 0 and short.MaxValue before any card traffic; the value is later written as
			// four hex digits.
			if (numberOfReaders == 0 || numberOfReaders >= short.MaxValue)
				throw new ArgumentException("Invalid numberOfReaders. Value Must Greater than Zero and Less than 32767 ");
		}
		/// <summary>
		/// The payload is the reader count as four hex digits, followed by three counter blocks,
		/// each with a one-byte length prefix. For example, 10 readers give "000A" at the start.
		/// </summary>
		private void SetSecureCounters(short numberOfReaders)
		{
			string SECRET_KEYS_COUNTER_TEXT = "012E010701030109010A01150119012301240128010501050110011101220123011F0121";
			string ASCII_COUNTER_TEXT = "012E010701030109010A0112011A011F0120012C012A";
			string WHITE_COUNTER_TEXT = "012E010701030109010A01070112011A011F012101250124";
			string textCounters = string.Concat(new string[]
			{
				"",
				numberOfReaders.ToString("X4"),
				(SECRET_KEYS_COUNTER_TEXT.Length / 2).ToString("X2"),
				SECRET_KEYS_COUNTER_TEXT,
				(ASCII_COUNTER_TEXT.Length / 2).ToString("X2"),
				ASCII_COUNTER_TEXT,
				(WHITE_COUNTER_TEXT.Length / 2).ToString("X2"),
				WHITE_COUNTER_TEXT,
				""
			});
			// The whole counter payload length goes in one byte between the opcode and the
			// payload.
			string command = ((int)CardType.SET_SECURE_COUNTERS).ToString("X2") + (textCounters.Length / 2).ToString("X2") + textCounters;
			Transmit(Util.HexStringToByteArray(command));
		}
		/// <summary>
		/// Sends the same reader count and three counter blocks as SetSecureCounters, then a
		/// length-prefixed 8-byte random vector ("08" plus 16 hex digits). Three four-hex-digit
		/// fields follow: required credit bytes, twice the secret item count, and the Oid byte
		/// total. With 3 items the middle field is "0006".
		/// </summary>
		private void SetCounters(short numberOfReaders, int numberOfSecretcredentials, int requiredcredentialsbytes, int numberOfAscii)
		{
			string SECRET_KEYS_COUNTER_TEXT = "012E010701030109010A01150119012301240128010501050110011101220123011F0121";
			string ASCII_COUNTER_TEXT = "012E010701030109010A0112011A011F0120012C012A";
			string WHITE_COUNTER_TEXT = "012E010701030109010A01070112011A011F012101250124";
			byte[] initalVector = new byte[8];
			// A fresh random vector is generated on each call, so repeated counter setups never
			// reuse it.
			RNGCryptoServiceProvider rNGCryptoServiceProvider = new RNGCryptoServiceProvider();
			rNGCryptoServiceProvider.GetBytes(initalVector);
			string initalVectorString = Util.ByteArrayToHexString(initalVector);
			string counters = string.Concat(new string[]
			{
				"",
				numberOfReaders.ToString("X4"),
				(SECRET_KEYS_COUNTER_TEXT.Length / 2).ToString("X2"), SECRET_KEYS_COUNTER_TEXT,
				(ASCII_COUNTER_TEXT.Length / 2).ToString("X2"), ASCII_COUNTER_TEXT,
				(WHITE_COUNTER_TEXT.Length / 2).ToString("X2"), WHITE_COUNTER_TEXT,
				(initalVectorString.Length / 2).ToString("X2"), initalVectorString,
				requiredcredentialsbytes.ToString("X4"),
				(numberOfSecretcredentials * 2).ToString("X4"),
				numberOfAscii.ToString("X4"),
				""
			});
			string command = ((int)CardType.SET_COUNTERS).ToString("X2") + (counters.Length / 2).ToString("X2") + counters;
			Transmit(Util.HexStringToByteArray(command));
		}

		/// <summary>
		/// Sends the card type as one raw byte and applies the same error mapping as Transmit. It
		/// returns true only when byte 2 of the response equals 1, so any other value means a
		/// different applet.
		/// </summary>
		private bool CheckCardType(CardType cardType)
		{
			Payload payload = PrepareInterpreterCommand(new byte[]
			{
				(byte) cardType
			});

			// Use the Artemis channel
			artemisSAM.CurrentClientSecureChannel = secClient;

			Payload response = base.GetResponse(NodeID.EnumType.KSE, payload, secClient.secureChannelUID);
			if (response.isErrorResponseSelected())
			{
				if (response.ErrorResponse.ErrorCode.Value == ErrorCode.EnumType.ReqUnableToProcess && response.ErrorResponse.Data.Length == 2 && Enum.IsDefined(typeof(ConfigCardProgrammerStatus), Util.GetUInt16(response.ErrorResponse.Data)))
				{
					throw new ConfigCardProgrammerException((ConfigCardProgrammerStatus)Util.GetUInt16(response.ErrorResponse.Data));
				}
				throw new ArtemisMessageException(response);
			}
			InterpreterResponse interpreterResponse = response.Response.SamResponse2.ResponseInterpreter;
			// The first two response bytes are the same prefix skipped elsewhere; the flag follows
			// them.
			return interpreterResponse.CommandResponse[2] == 1;
		}
		/// <summary>
		/// L3 command. Tests whether the selected applet is the Config Applet or not.
		/// </summary>
		public bool IsConfigCard()
		{
			log.Info("Checking is Config Card");

			return CheckCardType(CardType.CHECK_IF_CONFIG_CARD);
		}
		/// <summary>
		/// Sends a bare opcode with no data, using the same path as the select commands.
		/// </summary>
		public void ResetSecureChannel()
		{
			string data = ((int)CardType.RESET_SECURE_SESSIONS).ToString("X2");
			Transmit(Util.HexStringToByteArray(data));
		}

		public void OpenSecureChannel()
		{
			// Encryption plus integrity is the default level for every personalization flow in
			// this class.
			OpenSecureChannel(SecurityLevel.ENCRYPTION | SecurityLevel.INTEGRITY);
		}

		public void OpenSecureChannel(SecurityLevel level)
		{
			log.InfoFormat("Opening secure channel. Level:{0}", level);

			// Two bytes: the opcode, then the SecurityLevel flags cast to one byte.
			String data = ((int)CardType.OPEN_SECURE_CHANNEL).ToString("X2") + ((byte)level).ToString("X2");
			Transmit(Util.HexStringToByteArray(data));
		}

		/// <summary>
		/// Checks if the applet currently selected is the KeyRoller Applet.
		/// </summary>
		public bool IsKeyRollerCard()
		{
			log.Info("Checking is KeyRoller Card");

			return CheckCardType(CardType.CHECK_IF_KEY_ROLLER_CARD);
		}

		/// <summary>
		/// Checks if the applet currently set is the Applet Loader Applet
		/// </summary>
		public bool IsAppLoaderCard()
		{
			log.Info("Checking is AppLoader Card");

			return CheckCardType(CardType.CHECK_IF_APPLOADER_CARD);
		}

		/// <summary>
		/// Gets the current Applet Version number
		/// </summary>
		public Version GetAppletVersion()
		{
			log.Info("Checking Applet Version");

			string data = ((int)CardType.GET_APPLET_VERSION).ToString("X2");
			InterpreterResponse interpreterResponse = Transmit(Util.HexStringToByteArray(data));

			// Major is response byte 2 and minor is byte 3; the build and revision parts stay
			// unset.
			Version returnVersion = new Version(interpreterResponse.CommandResponse[2], interpreterResponse.CommandResponse[3]);
			return returnVersion;
		}

		/// <summary>
		/// Returns true if the Config Applet version requires loading
		/// </summary>
		public bool RequiresAppletReloading()
		{
			// Calls GetAppletVersion, so the target applet must already be selected. Versions 2.9
			// and 3.2 return true, while 3.3 and 4.0 return false.
			Version appletVersion = GetAppletVersion();

			if (appletVersion.Major < 3)
				return true;

			if (appletVersion.Major == 3 && appletVersion.Minor < 3)
				return true;

			return false;
		}

		#endregion

		#region Public Personalize Methods

		/// <summary>
		/// Using the information in the SNMPKeyRollerCardParameters, construct and send a sequence of
		/// L3 SNMP Keyroller commands. 
		/// </summary>
		public void PersonalizeMedia(SNMPKeyRollerCardParameters parameters)
		{
			// Runs the SNMP key-roll sequence: secure counters, reselect, secure channel, two
			// SET_KEYS commands, the current and new SNMP keys, then finalize. Any failed Transmit
			// throws and stops the sequence part-way.
			log.Info("Starting PersonalizeMedia with SNMPKeyRollerCardParameters");

			Guard.NullArgument(parameters, "Parameters");
			Guard.NullArgument(parameters.CurrentSNMPAuthenticationKeyItem, "CurrentSNMPAuthenticationKeyItem");
			Guard.NullArgument(parameters.CurrentSNMPPrivacyKeyItem, "CurrentSNMPPrivacyKeyItem");
			Guard.NullArgument(parameters.NewSNMPAuthenticationKeyItem, "NewSNMPAuthenticationKeyItem");
			Guard.NullArgument(parameters.NewSNMPPrivacyKeyItem, "NewSNMPPrivacyKeyItem");
			Guard.NullOrEmptyString(parameters.ICENumber, "ICENumber");
			parameters.LogConfiguration();
            // All argument checks run before the first card command, so invalid input leaves the
            // card untouched.
            ValidateNumberOfReaders(parameters.NumberOfReaders);

			// The applet must be selected before the version check, because that check queries the
			// selected applet.
			SelectKeyRollerCard();
			if (RequiresAppletReloading())
			{
				throw new ConfigCardProgrammerException(ConfigCardProgrammerStatus.INCOMPATIBLE_JCOP_APPLET);
			}

            // Counters are set before the secure channel is opened, and the applet is selected
            // again afterwards.
            SetSecureCounters(parameters.NumberOfReaders);

			// Select the applet again
			SelectKeyRollerCard();

			// Open secure channel
			OpenSecureChannel();
            // Key 1
            bool Enabled = (((ConfigurationItem)parameters.CurrentSNMPAuthenticationKeyItem).Oid == "");
			// An empty default value makes the first SET_KEYS command the opcode followed by a
			// "00" length.
			string defaultKeyValue = "";
			string data;
            data = ((int)(CardType.SET_KEYS)).ToString("X2");
			// Send current Key 1
			string key1Value = Util.AsciiStringToHexString(parameters.ICENumber);
            if (Enabled)
            {
                data = ((int)(CardType.SET_KEYS)).ToString("X2");
                data = data + "" + (defaultKeyValue.Length / 2).ToString("X2") + defaultKeyValue;
                Transmit(Util.HexStringToByteArray(data));
                data = ((int)(CardType.SET_KEYS)).ToString("X2");
                // The ICE number is sent as its ASCII hex with a byte-length prefix; "AB" becomes
                // "02" followed by "4142".
                data = data + "" + (key1Value.Length / 2).ToString("X2") + key1Value;
                Transmit(Util.HexStringToByteArray(data));
            }
            else
            {
                data = ((int)(CardType.SET_KEYS)).ToString("X2");
                data = data + "" + (defaultKeyValue.Length / 2).ToString("X2") + defaultKeyValue;
                Transmit(Util.HexStringToByteArray(data));
                data = ((int)(CardType.SET_KEYS)).ToString("X2");

                data = data + "" + (key1Value.Length / 2).ToString("X2") + key1Value;
                Transmit(Util.HexStringToByteArray(data));
            }

			// Send SNMP keys
			data = ((int)(CardType.SET_AUTHENTICATION_KEY)).ToString("X2");
			// For SNMP key items the Oid property carries the key hex. Each of the four key
			// commands uses a one-byte length, sent in order: current authentication, current
			// privacy, new authentication, new privacy.
			data = data + "" + (parameters.CurrentSNMPAuthenticationKeyItem.Oid.Length / 2).ToString("X2") + parameters.CurrentSNMPAuthenticationKeyItem.Oid;
			Transmit(Util.HexStringToByteArray(data));
            data = ((int)(CardType.SET_PRIVACY_KEY)).ToString("X2");
            data = data + "" + (parameters.CurrentSNMPPrivacyKeyItem.Oid.Length / 2).ToString("X2") + parameters.CurrentSNMPPrivacyKeyItem.Oid;
            Transmit(Util.HexStringToByteArray(data));
            data = ((int)(CardType.SET_NEW_AUTHENTICATION_KEY)).ToString("X2");
            data = data + "" + (parameters.NewSNMPAuthenticationKeyItem.Oid.Length / 2).ToString("X2") + parameters.NewSNMPAuthenticationKeyItem.Oid;
            Transmit(Util.HexStringToByteArray(data));
            data = ((int)(CardType.SET_NEW_PRIVACY_KEY)).ToString("X2");
            data = data + "" + (parameters.NewSNMPPrivacyKeyItem.Oid.Length / 2).ToString("X2") + parameters.NewSNMPPrivacyKeyItem.Oid;
			Transmit(Util.HexStringToByteArray(data));

			//Finalize
			data = ((int)(CardType.FINALIZE_PERSONALIZATION)).ToString("X2");
			// Finalize comes last; nothing is sent after it in this flow.
			Transmit(Util.HexStringToByteArray(data));
		}
		/// <summary>
		/// Looks up each key item in KeyReferenceTable and appends every non-null result to
		/// ConfigurationItems, creating the list when it is null. The caller's parameters object is
		/// changed, and a second call on the same object appends the references again.
		/// </summary>
		private void ConvertKeyConfigurationItemsToConfigurationItems(ConfigCardParameters parameters)
		{
			List<KeyConfigurationItem> keyConfigurationItems = parameters.KeyConfigurationItems;
			if (keyConfigurationItems == null)
			{
				return;
			}
			KeyReferenceConfigurationItem keyReferenceConfigurationItem;
			foreach (KeyConfigurationItem keyConfigurationItem in keyConfigurationItems)
			{
				keyReferenceConfigurationItem = QuaroFen.Smartcard.Reader.Artemis.Configuration.KeyReferenceTable.GetKeyReferenceConfigurationItem(keyConfigurationItem);
				if (keyReferenceConfigurationItem != null)
				{
					if (parameters.ConfigurationItems == null)
					{
						parameters.ConfigurationItems = new List<ConfigurationItem>();
					}
					parameters.ConfigurationItems.Add(keyReferenceConfigurationItem);
				}
			}
		}

		/// <summary>
		/// Parses every assembly file into AssemblyInfo entries and sends one SET_ASSEMBLIES table
		/// describing them all. The returned list keeps that order, and PersonalizeMedia uses each
		/// position as the P2 index when sending contents.
		/// </summary>
		private List<AssemblyInfo> SetAssemblies(AppLoaderCardParameters parameters)
		{
			string firstField = "";
			string secondField = "";
			string samFirmwareId = parameters.SAMFirmwareId;
			string transferCommands = String.Empty;
			string assemblyNames = String.Empty;
			string hives = String.Empty;
			string appDomainNames = String.Empty;
			int totalTransferCommands = 0;
			int totalAssemblyNames = 0;
			int totalHives = 0;
			int totalAppDomainNames = 0;
			List<AssemblyInfo> ret = new List<AssemblyInfo>();
			AssemblyConfigReader assemblyConfigReader = new AssemblyConfigReader();
			foreach (string assemblyFile in parameters.Assemblies)
			{
				ret.AddRange(assemblyConfigReader.Parse(assemblyFile));
			}
			foreach (AssemblyInfo assemblyInfo in ret)
			{
				// The leading four bytes of Hive give the binary length, which matches the copy
				// from offset 4 in PersonalizeMedia. For a hive of 4+100+20 bytes, this field is
				// "0064" and the tail length below is "0014".
				uint binaryLength = Util.GetUIn32(assemblyInfo.Hive);
				totalTransferCommands += (int)binaryLength;
				transferCommands += binaryLength.ToString("X4");
				assemblyNames += (Util.AsciiStringToHexString(assemblyInfo.AssemblyName).Length / 2).ToString("X2");
				totalAssemblyNames += Util.AsciiStringToHexString(assemblyInfo.AssemblyName).Length / 2;
				long hiveLength = assemblyInfo.Hive.Length - (4u + binaryLength);
				hives += hiveLength.ToString("X4");
				totalHives += (int)(assemblyInfo.Hive.Length - (4u + binaryLength));
				if (string.IsNullOrEmpty(assemblyInfo.AppDomainName))
				{
					// "FF" marks an assembly with no app domain name, and the name total is not
					// increased for it.
					appDomainNames += "FF";
					continue;
				}
				appDomainNames += (Util.AsciiStringToHexString(assemblyInfo.AppDomainName).Length / 2).ToString("X2");
				totalAppDomainNames += Util.AsciiStringToHexString(assemblyInfo.AppDomainName).Length / 2;
			}
			// These totals are only logged; the command uses the per-assembly tables built above.
			log.InfoFormat("totalTransferCommands = {0}", totalTransferCommands);
			log.InfoFormat("totalAssemblyNames = {0}", totalAssemblyNames);
			log.InfoFormat("totalHives = {0}", totalHives);
			log.InfoFormat("totalAppDomainNames = {0}", totalAppDomainNames);
			log.InfoFormat("total = {0}", totalTransferCommands + totalAssemblyNames + totalHives + totalAppDomainNames);
			byte[] randomBytes = new byte[8];
			new RNGCryptoServiceProvider().GetBytes(randomBytes);
			string randomHex = Util.ByteArrayToHexString(randomBytes);
			// Field order: reader count, empty first field ("00"), length-prefixed SAM firmware
			// id, empty second field ("00"), 8 random bytes, one-byte assembly count, then the
			// four per-assembly tables.
			string payload = string.Concat(new string[11]
            {
                "",
				parameters.NumberOfReaders.ToString("X4"),
				(firstField.Length / 2).ToString("X2"),
                firstField,
				(samFirmwareId.Length / 2).ToString("X2"),
                samFirmwareId,
				(secondField.Length / 2).ToString("X2"),
                secondField,
				(randomHex.Length / 2).ToString("X2"),
				randomHex,
				ret.Count.ToString("X2"),
			}) + transferCommands + assemblyNames + hives + appDomainNames;
			// The payload length must fit the single length byte written here.
			string command = ((int)(CardType.SET_ASSEMBLIES)).ToString("X2") + (payload.Length / 2).ToString("X2") + payload;
			Transmit(Util.HexStringToByteArray(command));
			return ret;
		}
		/// <summary>
		/// Using the information in the AppLoaderCardParameters, construct and send a sequence of
		/// L3 AppLoader commands.
		/// </summary>
		public void PersonalizeMedia(AppLoaderCardParameters parameters)
		{
			// Order: select and version check, SetAssemblies before any secure channel, reselect,
			// open channel, then send each assembly's contents, the SNMP keys and finalize. P1
			// values 33 to 36 mark binary, name, hive tail and app domain name; P2 is the
			// assembly's list index.
			log.Info("Starting PersonalizeMedia with AppLoaderCardParameters");

			Guard.NullArgument(parameters, "Parameters");
			Guard.NullArgument(parameters.SNMPAuthenticationKeyItem, "SNMPAuthenticationKeyItem");
			Guard.NullArgument(parameters.SNMPPrivacyKeyItem, "SNMPPrivacyKeyItem");
			Guard.NullArgument(parameters.Assemblies, "Assemblies");
			parameters.LogParameters();
            ValidateNumberOfReaders(parameters.NumberOfReaders);

			SelectAppLoaderCard();
			if (RequiresAppletReloading())
			{
				throw new ConfigCardProgrammerException(ConfigCardProgrammerStatus.INCOMPATIBLE_JCOP_APPLET);
			}
			List<AssemblyInfo> assemblyInfoList = SetAssemblies(parameters);
			SelectAppLoaderCard();
			OpenSecureChannel();
			for (int i = 0; i < assemblyInfoList.Count; i++)
			{
				AssemblyInfo assemblyInfo = assemblyInfoList[i];
				// The index goes into the one-byte P2 field, matching the order of the table sent
				// by SetAssemblies.
				byte assemblyIndex = (byte)i;
				int binaryLength = (int)Util.GetUIn32(assemblyInfo.Hive);
				log.InfoFormat("Sending assembly '{0}' {1} byte binary", assemblyInfo.AssemblyName, binaryLength);
				byte[] binary = new byte[binaryLength];
				Array.Copy(assemblyInfo.Hive, 4, binary, 0, binaryLength);
				// The binary is sent in 128-byte pieces, each prefixed by its offset as four hex
				// digits. A 300-byte binary gives pieces at "0000", "0080" and "0100" of 128, 128
				// and 44 bytes.
				for (int j = 0; j < binaryLength; j += 128)
				{
					int chunkLength = binaryLength - j;
					if (chunkLength > 128)
					{
						chunkLength = 128;
					}
					// Each piece is at most 130 bytes, so TransferBinary never needs to split it
					// further.
					string chunk = j.ToString("X4") + Util.ByteArrayToHexString(binary, j, chunkLength);
					TransferBinary(chunk, 33, assemblyIndex);
				}
				string text = Util.AsciiStringToHexString(assemblyInfo.AssemblyName);
				TransferBinary(text, 34, assemblyIndex);
				int hiveTailOffset = 4 + binaryLength;
				// The tail is everything after the length field and binary, and its size matches
				// the hive length sent in the table.
				string hiveTail = Util.ByteArrayToHexString(assemblyInfo.Hive, hiveTailOffset, assemblyInfo.Hive.Length - hiveTailOffset);
				TransferBinary(hiveTail, 35, assemblyIndex);

				if (string.IsNullOrEmpty(assemblyInfo.AppDomainName))
				{
					string item = "FF";
					TransferBinary(item, 36, assemblyIndex);
					continue;
				}
				string appDomainNameHex = Util.AsciiStringToHexString(assemblyInfo.AppDomainName);
				TransferBinary(appDomainNameHex, 36, assemblyIndex);
			}

			// SNMP keys
			string data = ((int)(CardType.SET_AUTHENTICATION_KEY)).ToString("X2");
            data = data + "" + (parameters.SNMPAuthenticationKeyItem.Oid.Length / 2).ToString("X2") + parameters.SNMPAuthenticationKeyItem.Oid;
			Transmit(Util.HexStringToByteArray(data));
            data = ((int)(CardType.SET_PRIVACY_KEY)).ToString("X2");
            data = data + "" + (parameters.SNMPPrivacyKeyItem.Oid.Length / 2).ToString("X2") + parameters.SNMPPrivacyKeyItem.Oid;
            Transmit(Util.HexStringToByteArray(data));

			//Finalize
			data = ((int)(CardType.FINALIZE_PERSONALIZATION)).ToString("X2");
			Transmit(Util.HexStringToByteArray(data));
		}


		/// <summary>
		/// Using the information in the ConfigCardParameters, construct and send a sequence of
		/// L3 Configuration commands.
		/// </summary>
		public void PersonalizeMedia(ConfigCardParameters parameters)
		{
			// Converts key items to reference items, requires at least one item, and computes
			// credits (which sets rf5599ConfigCommand). It then sets counters, reselects, opens
			// the channel, and sends the SNMP keys, key Oids, item data, SET_CONFIG, selections
			// and finalize.
			log.Info("Starting PersonalizeMedia with ConfigCardParameters");

			Guard.NullArgument(parameters, "Parameters");
			Guard.NullArgument(parameters.SNMPAuthenticationKeyItem, "SNMPAuthenticationKeyItem");
			Guard.NullArgument(parameters.SNMPPrivacyKeyItem, "SNMPPrivacyKeyItem");
			parameters.LogConfiguration();
            ValidateNumberOfReaders(parameters.NumberOfReaders);

			SelectConfigCard();
			if (RequiresAppletReloading())
			{
				throw new ConfigCardProgrammerException(ConfigCardProgrammerStatus.INCOMPATIBLE_JCOP_APPLET);
			}

			// Conversion runs first, so the count and the Oid totals include the added reference
			// items along with the original key items.
			ConvertKeyConfigurationItemsToConfigurationItems(parameters);
			int configItemsCount = 0;
			if (parameters.ConfigurationItems != null)
				configItemsCount = parameters.ConfigurationItems.Count;
			if (parameters.KeyConfigurationItems != null)
				configItemsCount += parameters.KeyConfigurationItems.Count;
			// Throws before any counters are written when both lists are null or empty.
			Guard.Against<ArgumentException>(configItemsCount == 0, "No configuration items. At least one is required.");
			
			string data = string.Empty;
			// Must run while the Config applet is selected and before SetCounters, because it
			// sends a card command and fills rf5599ConfigCommand for SET_CONFIG.
			int totalRequiredCreditsInBytes = GetTotalRequiredCredits(parameters);
			int totalOids = 0;
			
			if (parameters.ConfigurationItems != null)
			{
				foreach (ConfigurationItem configurationItem in parameters.ConfigurationItems)
				{
					// Each Oid counts as its byte length plus one for its length prefix; "0102"
					// adds 3.
					totalOids += configurationItem.Oid.Length / 2 + 1;
				}
			}
			if (parameters.KeyConfigurationItems != null)
			{
				foreach (ConfigurationItem configurationItem in parameters.KeyConfigurationItems)
				{
					totalOids += configurationItem.Oid.Length / 2 + 1;
				}
			}

			SetCounters(parameters.NumberOfReaders, configItemsCount, totalRequiredCreditsInBytes, totalOids);

			// Setting counters is followed by a fresh select before the secure channel opens, the
			// same order the other flows use.
			SelectConfigCard();
			OpenSecureChannel();
            // Key 1
            data = ((int)(CardType.SET_AUTHENTICATION_KEY)).ToString("X2");
            data = data + "" + (parameters.SNMPAuthenticationKeyItem.Oid.Length / 2).ToString("X2") + parameters.SNMPAuthenticationKeyItem.Oid;
			Transmit(Util.HexStringToByteArray(data));
			// Key 2
            data = ((int)(CardType.SET_PRIVACY_KEY)).ToString("X2");
            data = data + "" + (parameters.SNMPPrivacyKeyItem.Oid.Length / 2).ToString("X2") + parameters.SNMPPrivacyKeyItem.Oid;
			Transmit(Util.HexStringToByteArray(data));

			// Internal keys
			if (parameters.KeyConfigurationItems != null)
			{
				foreach (ConfigurationItem configurationItem in parameters.KeyConfigurationItems)
				{
                    // Each key Oid goes out as its own SET_OIDS command with a one-byte length.
                    data = ((int)(CardType.SET_OIDS)).ToString("X2");
					data = data + (configurationItem.Oid.Length / 2).ToString("X2") + configurationItem.Oid;
					Transmit(Util.HexStringToByteArray(data));
				}
			}

			// The config payload starts with the stored reply bytes, when there are any, followed
			// by one two-byte value length per configuration item, in list order.
			string configText = string.Empty;
			if (rf5599ConfigCommand != null)
			{
				configText += Util.ByteArrayToHexString(rf5599ConfigCommand);
			}

			// Configuration items
			if (parameters.ConfigurationItems != null)
			{
				foreach (ConfigurationItem configurationItem in parameters.ConfigurationItems)
				{
					configText += (configurationItem.Value.Length / 2).ToString("X4");
                    // Each item's value is sent separately with SET_DATA and a four-hex-digit
                    // length, so values longer than 255 bytes fit this field.
                    data = ((int)(CardType.SET_DATA)).ToString("X2") + (configurationItem.Value.Length / 2).ToString("X4") + configurationItem.Value;
					Transmit(Util.HexStringToByteArray(data));
				}
			}
            // With 4 stored bytes and two items, configText holds 8 bytes and the length field is
            // "08".
            data = ((int)(CardType.SET_CONFIG)).ToString("X2") + (configText.Length / 2).ToString("X2") + configText;
			Transmit(Util.HexStringToByteArray(data));

			if (parameters.KeyConfigurationItems != null)
			{
				foreach (KeyConfigurationItem configurationItem in parameters.KeyConfigurationItems)
				{
					//Select fixed keys to load
                    data = ((int)(CardType.SELECT_FIXED_KEYS)).ToString("X2") + (configurationItem.Oid.Length / 2).ToString("X2") + configurationItem.Oid;
					// Key items are selected first, each with a one-byte Oid length.
					Transmit(Util.HexStringToByteArray(data));
				}
			}
			if (parameters.ConfigurationItems != null)
			{
				foreach (ConfigurationItem configurationItem in parameters.ConfigurationItems)
				{
					//Select Generic data to load
                    data = ((int)(CardType.SELECT_FIXED_KEYS)).ToString("X2") + (configurationItem.Oid.Length / 2).ToString("X2") + configurationItem.Oid;
					// Configuration items are selected next with the same opcode and format as the
					// key items.
					Transmit(Util.HexStringToByteArray(data));
				}
			}

			//Finalize
            data = ((int)(CardType.FINALIZE_PERSONALIZATION)).ToString("X2");
			// Finalize closes this flow after all selections.
			Transmit(Util.HexStringToByteArray(data));
		}

        #endregion

		#region APDU transfer

		/// <summary>
		/// Plain APDUs go through the non-secure wrapper opcode.
		/// </summary>
		private void Transmit(CommandAPDU commandapdu)
		{
			Transmit(commandapdu, false);
		}

		/// <summary>
		/// Wraps an APDU as opcode SEND_SECURE_APDU or SEND_APDU, then a four-hex-digit byte
		/// length, then the APDU. A 13-byte APDU gives "000D".
		/// </summary>
		private void Transmit(CommandAPDU commandapdu, bool secure)
		{
			log.DebugFormat("Sending APDU {0}", commandapdu.ToHexString());

			string apduHex = commandapdu.ToHexString();
			CardType operation = secure ? CardType.SEND_SECURE_APDU : CardType.SEND_APDU;
			string data = ((int)operation).ToString("X2");
			data = data + (apduHex.Length / 2).ToString("X4") + apduHex;
			Transmit(Util.HexStringToByteArray(data));
		}

		private void TransferBinary(string data, byte p1, byte p2)
		{
			TransferBinary(data, p1, p2, false);
		}

		/// <summary>
		/// Splits hex data into APDUs of at most 255 data bytes (510 hex characters), with CLA
		/// 0xA0, INS 0xDA and the given P1 and P2. A 600-byte input is sent as 255, 255 and 90
		/// bytes; empty input sends nothing.
		/// </summary>
		private void TransferBinary(string data, byte p1, byte p2, bool secure)
		{
			while (data.Length / 2 > 255)
			{
				byte[] chunk = Util.HexStringToByteArray(data.Substring(0, 510));
				CommandAPDU commandapdu = new CommandAPDU(0xA0, 0xDA, p1, p2, chunk);
				Transmit(commandapdu, secure);
				// Exactly the characters that were sent are removed, so the loop ends once 255
				// bytes or fewer remain.
				data = data.Remove(0, 2 * chunk.Length);
			}
			if (data.Length / 2 > 0)
			{
				CommandAPDU commandapdu = new CommandAPDU(0xA0, 0xDA, p1, p2, Util.HexStringToByteArray(data));
				Transmit(commandapdu, secure);
			}
		}

		#endregion

        #region Public applet management

		/// <summary>
		/// Maps the updater type to its instance AID. An unsupported type throws
		/// NotSupportedException before any card traffic.
		/// </summary>
		public void DeleteInstance(UpdaterInstanceType ut, SecurityLevel level)
		{
			log.InfoFormat("Going to delete {0} updater applet instance", ut);

			String loadInstanceAID;

			switch (ut)
			{
				case UpdaterInstanceType.AppLoader:
					loadInstanceAID = QuaroFen.Smartcard.Reader.Artemis.Updater.AIDs.DotNetAppUpdater.Value;
					break;
				case UpdaterInstanceType.Config:
					loadInstanceAID = QuaroFen.Smartcard.Reader.Artemis.Updater.AIDs.ConfigurationUpdater.Value;
					break;
				case UpdaterInstanceType.SNMPKeyRoll:
					loadInstanceAID = QuaroFen.Smartcard.Reader.Artemis.Updater.AIDs.KeyrollerUpdater.Value;
					break;
				default:
					throw new NotSupportedException();
			}

			DeleteInstance(loadInstanceAID, level);
		}

		public void DeleteCAP(SecurityLevel level)
		{
			// The package is deleted through the same DELETE path as an instance.
			DeleteInstance(QuaroFen.Smartcard.Reader.Artemis.Updater.AIDs.UpdaterPackage.Value, level);
		}

		private void DeleteInstance(String aid, SecurityLevel level)
		{
			// The DELETE data is tag 0x4F, the AID byte length, then the AID bytes. Any level
			// other than NONE selects the secure wrapper.
			List<byte> commandData = new List<byte>();
			commandData.Add(0x4f);
			commandData.Add((byte)(aid.Length / 2));
			commandData.AddRange(Util.HexStringToByteArray(aid));
			CommandAPDU commandapdu = new CommandAPDU(CLA._80, INS.DELETE, P1.P1_0, P2.P2_0, commandData.ToArray());

			Transmit(commandapdu, level != SecurityLevel.NONE);
		}

		/// <summary>
		/// Loads "JavaCard.CAP": it sends an INSTALL for load with P1 0x02 and length-prefixed
		/// package AID, security domain AID and hash block, followed by two zero bytes. It then
		/// streams the CAP binary in LOAD blocks, whose maximum size shrinks for integrity and
		/// encryption to leave room for the secure channel overhead.
		/// </summary>
		private void LoadInstance(SecurityLevel level)
		{
			log.Info("Going to load updater instance");

			bool secure = (level != SecurityLevel.NONE);
			Applet myApplet = new Applet();
			myApplet.Load("JavaCard.CAP");

			// The binary is loaded from the file only when it is not already present.
			if (!myApplet.Cap.BinaryLoaded)
			{
				myApplet.Cap.LoadBinary(false);
			}
			List<byte> installData = new List<byte>();
			installData.Add((byte)myApplet.Cap.FileAid.Count);
			installData.AddRange(myApplet.Cap.FileAid);
			installData.Add((byte)SecurityDomain.DEFAULT_OPEN_SECURITYDOMAIN_AID.Length);
			installData.AddRange(SecurityDomain.DEFAULT_OPEN_SECURITYDOMAIN_AID);
			installData.Add((byte)myApplet.Cap.HashBlock.Count);
			installData.AddRange(myApplet.Cap.HashBlock);
			installData.Add(0);
			installData.Add(0);
			CommandAPDU installCommand = new CommandAPDU(CLA._80, INS.INSTALL, P1.P1_2, P2.P2_0, installData.ToArray());
			Transmit(installCommand, secure);

			int maxBlockSize = 255;
			switch (level)
			{
				case SecurityLevel.INTEGRITY:
					maxBlockSize = Util.RoundDownN(8, maxBlockSize - 4) - 6;
					break;
				case SecurityLevel.ENCRYPTION | SecurityLevel.INTEGRITY:
					maxBlockSize = Util.RoundDownN(8, maxBlockSize) - 9;
					break;
			}
			int remaining = myApplet.Cap.BinarySize;
			int blockNumber = 0;
			int offset = 0;
			while (remaining > 0)
			{
				int blockSize = remaining > maxBlockSize ? maxBlockSize : remaining;
				// 0x80 is set only on the final block, when the block size equals the bytes
				// remaining; P2 carries the block number counting from 0.
				byte lastBlockFlag = (byte)((blockSize - remaining) == 0 ? 0x80 : 0);
				byte blockIndex = (byte)blockNumber++;
				List<byte> block = new List<byte>();
				for (int i = 0; i < blockSize; i++)
				{
					block.Add(myApplet.Cap.Binary[offset++]);
				}
				CommandAPDU loadCommand = new CommandAPDU(CLA._80, INS.LOAD, (P1)lastBlockFlag, (P2)blockIndex, block.ToArray());
				Transmit(loadCommand, secure);
				remaining -= blockSize;
			}
		}


		/// <summary>
		/// Swallows any failure and logs a warning, so an applet that is absent does not stop the
		/// reload sequence.
		/// </summary>
		private void TryDeleteInstance(String aid, SecurityLevel level)
		{
			try
			{
				log.InfoFormat("Attempting to delete applet {0}", aid);

				DeleteInstance(aid, level);
			}
			catch
			{
				log.WarnFormat("Did not delete applet {0}", aid);
			}
		}

		/// <summary>
		/// Builds a GlobalPlatform INSTALL for install and make selectable (P1 0x0C). The package,
		/// applet and instance AIDs each carry an ASN.1 length, followed by privileges (length 1,
		/// value 0x00), the install parameters with their length, and an empty token.
		/// </summary>
		private void LoadInstance(AID packageAID, AID appletAID, AID instanceAID, byte[] cap_params, SecurityLevel level)
		{
			byte[] packageAIDbyte = Util.HexStringToByteArray(packageAID.Value);
			byte[] appletAIDbyte = Util.HexStringToByteArray(appletAID.Value);
			byte[] instanceAIDbyte = Util.HexStringToByteArray(instanceAID.Value);

			List<byte> commandData = new List<byte>();
			commandData.AddRange(Tlv.GetAsn1Length(packageAIDbyte));
			commandData.AddRange(packageAIDbyte);

			commandData.AddRange(Tlv.GetAsn1Length(appletAIDbyte));
			commandData.AddRange(appletAIDbyte);

			commandData.AddRange(Tlv.GetAsn1Length(instanceAIDbyte));
			commandData.AddRange(instanceAIDbyte);

			commandData.Add(0x01);
			commandData.Add(0x00);

			commandData.AddRange(Tlv.GetAsn1Length(cap_params));
			commandData.AddRange(cap_params);

			commandData.Add(0x00);
			CommandAPDU commandapdu = new CommandAPDU(CLA._80, INS.INSTALL, P1.P1_c, P2.P2_0, commandData.ToArray());

			Transmit(commandapdu, level != SecurityLevel.NONE);
		}

		/// <summary>
		/// Selects the security domain with a plain APDU and opens a secure channel. It removes the
		/// three updater instances and then the package, loads the CAP, and installs the chosen
		/// instance. It then selects that instance, opens a new channel and sends
		/// CLOSE_SECURITY_CREDENTIALS.
		/// </summary>
		public void LoadUpdaterApplet(UpdaterInstanceType ut)
		{
			CommandAPDU packageSelect = new CommandAPDU(CLA._00, INS.SELECT, P1.P1_4, P2.P2_0, SecurityDomain.DEFAULT_OPEN_SECURITYDOMAIN_AID);
			Transmit(packageSelect);

			OpenSecureChannel(SecurityLevel.ENCRYPTION | SecurityLevel.INTEGRITY);

			// remove the previous cap if any
			TryDeleteInstance(QuaroFen.Smartcard.Reader.Artemis.Updater.AIDs.ConfigurationUpdater.Value, SecurityLevel.ENCRYPTION | SecurityLevel.INTEGRITY);
			TryDeleteInstance(QuaroFen.Smartcard.Reader.Artemis.Updater.AIDs.KeyrollerUpdater.Value, SecurityLevel.ENCRYPTION | SecurityLevel.INTEGRITY);
			TryDeleteInstance(QuaroFen.Smartcard.Reader.Artemis.Updater.AIDs.DotNetAppUpdater.Value, SecurityLevel.ENCRYPTION | SecurityLevel.INTEGRITY);
			TryDeleteInstance(QuaroFen.Smartcard.Reader.Artemis.Updater.AIDs.UpdaterPackage.Value, SecurityLevel.ENCRYPTION | SecurityLevel.INTEGRITY);

			LoadInstance(SecurityLevel.ENCRYPTION | SecurityLevel.INTEGRITY);
			AID loadInstanceAID = null;
			switch (ut)
			{
				case UpdaterInstanceType.SNMPKeyRoll:
					loadInstanceAID = QuaroFen.Smartcard.Reader.Artemis.Updater.AIDs.KeyrollerUpdater;
					break;
				case UpdaterInstanceType.Config:
					loadInstanceAID = QuaroFen.Smartcard.Reader.Artemis.Updater.AIDs.ConfigurationUpdater;
					break;
				case UpdaterInstanceType.AppLoader:
					loadInstanceAID = QuaroFen.Smartcard.Reader.Artemis.Updater.AIDs.DotNetAppUpdater;
					break;
				default:
					throw new NotSupportedException();
			}

			log.InfoFormat("Loading updater instance {0}", ut);
			// The two-byte array is passed as install parameters and gets its length prefix in
			// LoadInstance.
			LoadInstance(QuaroFen.Smartcard.Reader.Artemis.Updater.AIDs.UpdaterPackage, QuaroFen.Smartcard.Reader.Artemis.Updater.AIDs.UpdaterApplet, loadInstanceAID, new byte[] { 0xc9, 0x00 }, SecurityLevel.ENCRYPTION | SecurityLevel.INTEGRITY);

			switch (ut)
			{
				case UpdaterInstanceType.SNMPKeyRoll:
					SelectKeyRollerCard();
					break;
				case UpdaterInstanceType.Config:
					SelectConfigCard();
					break;
				case UpdaterInstanceType.AppLoader:
					SelectAppLoaderCard();
					break;
				default:
					throw new NotSupportedException();
			}

			// A new channel is needed because selecting the installed applet follows the channel
			// opened against the security domain.
			OpenSecureChannel(SecurityLevel.ENCRYPTION | SecurityLevel.INTEGRITY);
			log.Info("Sending CLOSE_SECURITY_CREDENTIALS");
			String data = ((int)CardType.CLOSE_SECURITY_CREDENTIALS).ToString("X2");
			Transmit(Util.HexStringToByteArray(data));
		}

		#endregion


		/// <summary>
		/// Closes the base secure session only when a client channel exists; nothing else is
		/// released here.
		/// </summary>
		public void Dispose()
		{
			log.Info("Disposing object.");

			if (secClient != null)
			{
				base.CloseSecureSession();
			}
		}
	}
}
