/*
 * Builds byte commands for a MIFARE card interpreter behind an Artemis SAM and sends them all
 * through one helper, GetInterpreterResponseData. That helper routes each command over the secure
 * client channel held by the base programmer and turns error replies into exceptions. Most
 * commands start with a one-byte opcode followed by fields. Several are assembled as text with a
 * shared format string and then converted with Util.HexStringToByteArray, so OID lengths are taken
 * as half the string length. The parameter classes serialise their own properties into such
 * commands, and PerformKeyRolling chains authentication, block reads and MAD parsing before its
 * final command.
 */
using System;
using System.Collections.Generic;
using System.Text;
using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.Asn1.Messaging.Artemis.Support;
using QuaroFen.Smartcard;
using QuaroFen.Smartcard.CardEdge.Artemis;
using QuaroFen.Smartcard.CardEdge.Mifare;
using QuaroFen.Smartcard.Reader.Artemis.Configuration;
using log4net;
using QuaroFen.UniversalEncoder.Stubs.BaseProgrammer;


namespace QuaroFen.UniversalEncoder.Stubs.MifareProgrammer
{
	/// <summary>
	/// Uses artemisSAM and secClient inherited from BaseProgrammer. Every command path reads
	/// secClient.secureChannelUID, so a null secClient throws a NullReferenceException before
	/// anything is sent. Dispose closes the session only when secClient is non-null.
	/// </summary>
	public class MifareProgrammer : BaseProgrammer.BaseProgrammer, IDisposable
	{ 
        private static readonly ILog Log = LogManager.GetLogger(typeof(MifareProgrammer));
        /// <summary>
        /// PerformKeyRolling looks this application ID up among the MAD entries; the entries
        /// carrying it locate the SO application.
        /// </summary>
        public const int SO_APPLICATION_AID = 0x13D; //317 Decimal        
        public const int GENUINE_SO_APPLICATION_AID = 0X053D;

	    /// <summary>
	    /// Returned by AppDomainName and also passed to the ConfigurationManager in
	    /// GetRemainingCredentials, so both use the same name.
	    /// </summary>
	    protected const string DEFAULT_APPDOMAIN_NAME = "MifareProgrammerApp_app"; 
        
	    public MifareProgrammer(ArtemisSam artemisSAM) : base(artemisSAM) { }


        /// <summary>
        /// Builds a new array on each get. It lists the two frame protocols in the same order in
        /// which the parameterless ScanFieldForCard tries them.
        /// </summary>
        public static FrameProtocol.EnumType[] SupportedProtocols
		{
			get 
			{
			    return new FrameProtocol.EnumType[]
			    {
			        FrameProtocol.EnumType.PROTOCOL_ISO14443_3A,
			        FrameProtocol.EnumType.PROTOCOL_ISO14443_3B
			    };
			}
		}

		/// <summary>
		/// Tries ISO 14443-3A first. Any exception from that attempt, not only a missing card,
		/// makes it retry with 3B. An exception from the 3B attempt propagates to the caller.
		/// </summary>
		public CardInfo ScanFieldForCard() 
		{
			CardInfo cardInfo = null;
			try
			{ cardInfo = ScanFieldForCard(FrameProtocol.EnumType.PROTOCOL_ISO14443_3A); }
			catch
			{ cardInfo = ScanFieldForCard(FrameProtocol.EnumType.PROTOCOL_ISO14443_3B); }
			return cardInfo;
		}

        public override string AppDomainName
        {
            get
            {
                return DEFAULT_APPDOMAIN_NAME;
            }
        }

        /// <summary>
        /// Shared send path for every interpreter command. It wraps the raw bytes in a payload,
        /// makes secClient the SAM's current channel before requesting the response, and returns
        /// the interpreter's CommandResponse bytes. An error reply with code INTERPRETER_ERROR,
        /// exactly two data bytes, and a value defined in MifareProgrammerStatus becomes a
        /// MifareProgrammerException carrying that status. Any other error reply becomes an
        /// ArtemisMessageException.
        /// </summary>
        private byte[] GetInterpreterResponseData(byte[] commandData)
        {
            Payload command = PrepareInterpreterCommand(commandData);

            artemisSAM.CurrentClientSecureChannel = secClient;
            Payload response = GetResponse(NodeID.EnumType.SAM_RESPONSE_INTERPRETER, command, secClient.secureChannelUID);
            if (response.isErrorResponseSelected())
            {
                if ((((response.ErrorResponse.ErrorCode.Value == ErrorCode.EnumType.INTERPRETER_ERROR)
                            && (response.ErrorResponse.Data.Length == 2))
                            && (Enum.IsDefined(typeof(MifareProgrammerStatus), Util.GetUInt16(response.ErrorResponse.Data)) == true)))
                { throw new MifareProgrammerException((MifareProgrammerStatus)Util.GetUInt16(response.ErrorResponse.Data)); }
                
                else
                { throw new ArtemisMessageException(response); }
            }
            // Reached only for a non-error reply, so the interpreter response is taken without
            // further status checks here.
            InterpreterResponse interpreterResponse = response.Response.SamResponse2.ResponseInterpreter;
            return interpreterResponse.CommandResponse;
        }
        
        
        /// <summary>
        /// Sends the single-byte command 0x0E and treats byte 2 of the reply as the flag: 0x01
        /// means genuine, any other value means false. A reply shorter than three bytes makes the
        /// index throw.
        /// </summary>
        public bool IsGenuineELBETOCard()
        {
            Log.Info("IsGenuineELBETOCard");
            byte[] data = new byte[] { 0x0E };
            byte[] returnValue = GetInterpreterResponseData(data);
            return returnValue[2] == 0x01 ? true : false;
        }

        /// <summary>
        /// Sends the same 0x0E query as the parameterless overload. It also reads byte 3 as the
        /// sector number and byte 4 (0x01 or not) as the MAD flag, so the reply must hold at least
        /// five bytes.
        /// </summary>
        public bool IsGenuineELBETOCard(out int sector, out bool isMad)
        {
            Log.Info("IsGenuineELBETOCard X 3");
            byte[] data = new byte[] { 0x0E };
            byte[] returnValue = GetInterpreterResponseData(data);
            bool isGenuine = returnValue[2] == 0x01 ? true : false;
            sector = returnValue[3];
            isMad = returnValue[4] == 0x01 ? true : false;
            return isGenuine;
        }

        /// <summary>
        /// Opens a ConfigurationManager in ONLINE mode for this SAM and application domain and asks
        /// for the nine MIFARE counter types listed. The using block disposes the manager on exit,
        /// including when GetCounters throws.
        /// </summary>
        public Dictionary<CounterType, int> GetRemainingCredentials()
        {
            Log.Info("GetRemainingCredentials");

            using (ConfigurationManager confMgr = new ConfigurationManager(this.artemisSAM, DEFAULT_APPDOMAIN_NAME))
            {
                confMgr.ConfigurationMode = ConfigurationMode.ONLINE;
                return confMgr.GetCounters(
                            new List<CounterType>{
                                CounterType.MIFARE_LEGACY_APP, 
                                CounterType.MIFARE_LEGACY_APP_GENUINE, 
                                CounterType.MIFARE_SO, 
                                CounterType.MIFARE_SO_ELITE, 
                                CounterType.MIFARE_SO_ELITE_GENUINE, 
                                CounterType.MIFARE_SO_GENUINE, 
                                CounterType.MIFARE_SO_APP_CRED_GENUINE_CUST_DATA, 
                                CounterType.MIFARE_CUSTOM_DATA, 
                                CounterType.MIFARE_CUSTOM_DATA_GENUINE
                                                }
                    );
            }
        }

        /// <summary>
        /// Command layout: opcode 0x02, key type byte, block index, OID length in bytes, then the
        /// OID hex string itself. The reply is not inspected; failures surface only as exceptions
        /// from GetInterpreterResponseData. PerformKeyRolling calls this before each group of block
        /// reads.
        /// </summary>
        public void Authenticate(int blockIndex, MifareKeyType keyType, string keyOid)
        {
            Log.InfoFormat("Authenticate. blockIndex = {0}", blockIndex);
            Guard.NullOrEmptyString(keyOid, "keyOid");
            
            StringBuilder strCmd = new StringBuilder();

            strCmd.Append(((byte)0x02).ToString(StringLookup.p(-1193250624)));
            strCmd.Append(((byte)keyType).ToString(StringLookup.p(-1193250624)));
            // The block index is cast to byte, so only values 0 to 255 reach the command
            // unchanged.
            strCmd.Append(((byte)blockIndex).ToString(StringLookup.p(-1193250624)));
            // keyOid is a hex string, so two characters make one byte; an OID of 28 characters
            // gives a length field of 14.
            strCmd.Append((keyOid.Length / 2).ToString(StringLookup.p(-1193250624)));
            strCmd.Append(keyOid);

            byte[] command = Util.HexStringToByteArray(strCmd.ToString());
            GetInterpreterResponseData(command);
        }


        /// <summary>
        /// Logs the command as hex before sending it. The reply bytes are discarded, so success
        /// means only that no exception was thrown.
        /// </summary>
        private void SendCommandAndParseResponse(byte[] commandData)
        {
            Log.DebugFormat("SendCommandAndParseResponse. data = {0}", Util.ByteArrayToHexString(commandData));
            GetInterpreterResponseData(commandData);
        }


        /// <summary>
        /// BuildCommand on the parameters produces the whole command; this method only rejects null
        /// and sends it.
        /// </summary>
        public void PrepareSector(MifarePrepareSectorParameters parameters)
        {
            Log.Info("PrepareSector");
            Guard.NullArgument(parameters, "parameters");
            GetInterpreterResponseData(parameters.BuildCommand());
        }

        /// <summary>
        /// Overwrites the caller's block numbers and access conditions with fixed values (blocks 4
        /// to 7), so the passed object keeps them afterwards.
        /// </summary>
        public void CreateELBETOApplication(MifarePrepareSectorParameters parameters)
        {
            Log.Info("CreateELBETOApplication");
            parameters.FirstBlockNumber = 4;
            parameters.TrailerBlockNumber = 7;
            parameters.AccessConditions = Util.HexStringToByteArray("7F078869");

            this.PrepareSector(parameters);
        }

        /// <summary>
        /// Fixes the target to blocks 0 to 3 with its own access-condition bytes and mutates the
        /// caller's object in the same way as CreateELBETOApplication.
        /// </summary>
        public void PrepareMAD1(MifarePrepareSectorParameters parameters)
        {
            Log.Info("PrepareMAD1");
            parameters.FirstBlockNumber = 0;
            parameters.TrailerBlockNumber = 3;
            parameters.AccessConditions = Util.HexStringToByteArray("788069");
            this.PrepareSector(parameters);
        }

        /// <summary>
        /// Sends two PrepareSector commands in order on one parameters object: first blocks 0 to 3,
        /// then blocks 16 to 19 with different access conditions. If the first throws, the second
        /// is never sent. After success, the object holds the second set of values.
        /// </summary>
        public void PrepareMAD2(MifarePrepareSectorParameters parameters)
        {
            Log.Info("PrepareMAD1");
            parameters.FirstBlockNumber = 0;
            parameters.TrailerBlockNumber = 3;
            parameters.AccessConditions = Util.HexStringToByteArray("7F07FF69");
            this.PrepareSector(parameters);

            Log.Info("PrepareMAD2");
            parameters.FirstBlockNumber = 16;
            parameters.TrailerBlockNumber = 19;
            parameters.AccessConditions = Util.HexStringToByteArray("7F078869");
            this.PrepareSector(parameters);
        }

        /// <summary>
        /// Sums byte counts: a base of 27, the encoded PAC plus 16, the ObjectIdentifier, and the
        /// encryption key OID adjusted by the prefix check. It pads the sum up to a multiple of 8,
        /// then divides by 48 rounding up. Example: a 6-byte PAC string, a 10-byte ObjectIdentifier
        /// and a 16-byte key OID that matches the prefix give 27+22+10+2 = 61, padded to 64, and
        /// (64+47)/48 = 2.
        /// </summary>
        public int DetermineNumberOfSectors(MifareWriteSOParameters soParameters)
        {
            // This byte prefix is compared against the start of SOEncryptionKeyOID. The other two
            // lists are used only for their lengths (15 and 14).
            List<byte> oidBytes = new List<byte>() { 0x2B, 0x06, 0x01, 0x04, 0x01, 0x81, 0xE4, 0x38, 0x01, 
                                                        0x01, 0x02, 0x01, 0x0C, 0x03 };
            List<byte> genuineOidBytes = new List<byte>() { 0x2B, 0x06, 0x01, 0x04, 0x01, 0x81, 0xE4, 0x38, 
                                                            0x01, 0x01, 0x02, 0x01, 0x0C, 0x04, 0x01 };
            List<byte> elbetoOidBytes = new List<byte>() { 0x2B, 0x06, 0x01, 0x04, 0x01, 0x81, 0xE4, 0x38, 0x01, 
                                                        0x01, 0x02, 0x01, 0x0C, 0x04 };

            int totalBytes = 27;
            totalBytes += (soParameters.GetPacHexString().Length / 2) + 16;
            totalBytes += (soParameters.ObjectIdentifier.Length / 2);

            //determine whether the encryption key oid is genuine
            bool genuine = Util.Compare(oidBytes.ToArray(),
                                        0,
                                        Util.HexStringToByteArray(soParameters.SOEncryptionKeyOID),
                                        0,
                                        oidBytes.Count);

            // When the key OID starts with the full oidBytes prefix, only the part after the
            // prefix is counted. Otherwise the whole OID is counted, plus 29 bytes and the 1-byte
            // length difference between genuineOidBytes (15) and elbetoOidBytes (14).
            if (genuine)
                totalBytes += (soParameters.SOEncryptionKeyOID.Length / 2) - oidBytes.Count;
            else
            {
                // Example with the same PAC and ObjectIdentifier sizes but a non-matching 16-byte
                // key OID: 27+22+10+16+29+1 = 105, padded by 7 to 112, and (112+47)/48 = 3.
                totalBytes += (soParameters.SOEncryptionKeyOID.Length / 2);
                totalBytes += 29 + (genuineOidBytes.Count - elbetoOidBytes.Count);
            }

            int padding = 0;

            // A total already divisible by 8 gets no padding; otherwise it is raised to the next
            // multiple, e.g. 61 becomes 64.
            if (totalBytes % 8 != 0)
            {
                padding = 8 - (totalBytes % 8);
                totalBytes += padding;
            }

            // Adding 47 before the integer division rounds up, so 48 gives 1 and 49 gives 2.
            return ((totalBytes + 47) / 48);
        }


        /// <summary>
        /// Prepares numOfSector sectors in sequence from firstBlockNumber, all with the same access
        /// conditions. sectorParameters is mutated on each pass and holds the last sector's values
        /// at the end. Below block 128, each sector spans 4 blocks with its trailer 3 after the
        /// first. From 128 on, a sector spans 16 blocks with its trailer 15 after. A numOfSector of
        /// zero or less sends nothing.
        /// </summary>
        public void CreateSOApplication(MifarePrepareSectorParameters sectorParameters, int firstBlockNumber, int numOfSector)
        {
            sectorParameters.AccessConditions = Util.HexStringToByteArray("7F078869");

            for (int loop = 0; loop < numOfSector; loop++)
            {
                sectorParameters.FirstBlockNumber = firstBlockNumber;
                sectorParameters.TrailerBlockNumber = firstBlockNumber + ((firstBlockNumber < 128 ? 3 : 15));
                PrepareSector(sectorParameters);

                // Example: starting at 60 for three sectors prepares 60–63. The step then lands on
                // 64, which is replaced by 68, giving 68–71 and 72–75. Only a step landing on 64
                // is skipped; a start of 64 is used as given. Starting at 124 gives 124–127 then
                // 128–143.
                firstBlockNumber += (firstBlockNumber < 128 ? 4 : 16);
                if (firstBlockNumber == 64)
                    firstBlockNumber = 64 + 4;
            }
        }

        /// <summary>
        /// Command layout: opcode 0x12, current sector, new sector, key type, OID length in bytes,
        /// OID. Unlike the key type, the two sector numbers are formatted as ints without a byte
        /// cast. The reply is ignored; errors arrive as exceptions.
        /// </summary>
        public void MoveGenuineSOMarker(int currentSOSector, int newSOSector, MifareKeyType newSOSectorAuthKeyType,
            string newSOSectorAuthKeyOid)
        {
            Log.Info("MoveGenuineSOMarker X 4");
            Guard.NullOrEmptyString(newSOSectorAuthKeyOid, "newSOSectorAuthKeyOid");

            // Guarded so the four debug lines are formatted only when debug logging is on.
            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat("currentSOSector = {0}", currentSOSector);
                Log.DebugFormat("newSOSector = {0}", newSOSector);
                Log.DebugFormat("newSOSectorAuthKeyType = {0}", newSOSectorAuthKeyType);
                Log.DebugFormat("newSOSectorAuthKeyOid = {0}", newSOSectorAuthKeyOid);
            }

            StringBuilder strCmd = new StringBuilder();

            strCmd.Append(((byte)0x12).ToString(StringLookup.p(-1193250624)));
            strCmd.Append(currentSOSector.ToString(StringLookup.p(-1193250624)));
            strCmd.Append(newSOSector.ToString(StringLookup.p(-1193250624)));
            strCmd.Append(((byte)newSOSectorAuthKeyType).ToString(StringLookup.p(-1193250624)));
            strCmd.Append((newSOSectorAuthKeyOid.Length / 2).ToString(StringLookup.p(-1193250624)));
            strCmd.Append(newSOSectorAuthKeyOid);

            byte[] command = Util.HexStringToByteArray(strCmd.ToString());

            GetInterpreterResponseData(command);
        }

        /// <summary>
        /// Each overload serialises its own parameter type and sends it through
        /// SendCommandAndParseResponse. The three overloads differ only in which builder they call
        /// (ToCommandBytes or BuildCommand) and in the log text.
        /// </summary>
        public void PersonalizeMedia(MifareWriteELBETOAppParameters parameters)
        {
            Log.Info("PersonalizeMedia - ELBETO Application");
            Guard.NullArgument(parameters, "parameters");
            SendCommandAndParseResponse(parameters.ToCommandBytes());
        }

        public void PersonalizeMedia(MifareWriteSOParameters parameters)
        {
            Log.Info("PersonalizeMedia - SO Application");
            Guard.NullArgument(parameters, "parameters");
            SendCommandAndParseResponse(parameters.ToCommandBytes());
        }

        public void PersonalizeMedia(MifarePrepareInitializationParameters parameters)
        {
            Log.Info("PersonalizeMedia - Media Initialization");
            Guard.NullArgument(parameters, "parameters");
            SendCommandAndParseResponse(parameters.BuildCommand());
        }

        /// <summary>
        /// Order matters here. It authenticates block 0 with the MAD key A, reads blocks 0 to 3 and
        /// parses the MAD. For MAD version 2, it also authenticates block 16 and reads blocks 16 to
        /// 18. It then collects the MAD entries equal to SO_APPLICATION_AID, reads the SO
        /// credential bits with the current key A, and sends the key-roll command built from those
        /// values.
        /// </summary>
        public void PerformKeyRolling(MifareKeyRollParameters parameters)
        {
            Log.Info("PerformKeyRolling");
            Guard.NullArgument(parameters, "parameters");

            Authenticate(0,
                         MifareKeyType.KeyA,
                         parameters.MADPublicKeyAOID);

            List<byte[]> madBlocks = new List<byte[]>()
            {
                ReadBlock(0),
                ReadBlock(1),
                ReadBlock(2),
                ReadBlock(3)
            };

            MADReader mad = new MADReader(0,
                                          madBlocks);

            // Both checks throw MifareProgrammerException directly here, with statuses that do not
            // come from the card.
            if (!mad.IsMAD)
                throw new MifareProgrammerException(MifareProgrammerStatus.MAD_NOT_PRESENT);

            if (mad.Version == MadVersion.MAD_V2)
            {
                Authenticate(16,
                             MifareKeyType.KeyA,
                             parameters.MADPublicKeyAOID);

                List<byte[]> mad2Blocks = new List<byte[]>()
                {
                    ReadBlock(16),
                    ReadBlock(17),
                    ReadBlock(18)
                };
                mad.AddMAD2Blocks(mad2Blocks);
            }

            if (!mad.AIDInfo.ContainsValue(SO_APPLICATION_AID))
                throw new MifareProgrammerException(MifareProgrammerStatus.SO_APPLICATION_NOT_PRESENT);


            // Every AIDInfo entry whose value is the SO ID is collected, but only the first one
            // found is used below.
            List<int> soAppIndexes = new List<int>();
            foreach (KeyValuePair<int, int> kvp in mad.AIDInfo)
                if (kvp.Value == SO_APPLICATION_AID)
                    soAppIndexes.Add(kvp.Key);

            // The first SO entry's key times 4 is used as the first block number, e.g. key 5 gives
            // block 20. That number goes both to the credential read and to SetRollCount.
            parameters.SetRollMask(ReadSOCredentials(MifareKeyType.KeyA,
                                                     parameters.CurrentKeyAOID,
                                                     soAppIndexes[0] * 4));
            parameters.SetRollCount(soAppIndexes[0] * 4);
            GetInterpreterResponseData(parameters.BuildCommand());
        }

        /// <summary>
        /// Command layout: opcode 0x05, key type, OID length, OID, first block number. In the
        /// reply, byte 2 holds how many trailing bits to ignore and bytes 3 onward hold the
        /// credential bits. Example: if the bytes from index 3 convert to the string 11110000 and
        /// byte 2 is 3, the result is true, true, true, true, false. An offset larger than the bit
        /// count makes the array size negative and throws.
        /// </summary>
        public bool[] ReadSOCredentials(MifareKeyType authKeyType, string authKeyOID, int firstBlockNumber)
        {
            Guard.NullOrEmptyString(authKeyOID, "authKeyOID");
            Log.InfoFormat("authKeyOID = {0}", authKeyOID);

            string strCommand;

            strCommand = ((byte)0x05).ToString(StringLookup.p(-1193250624));
            strCommand += ((byte)authKeyType).ToString(StringLookup.p(-1193250624));
            strCommand += (authKeyOID.Length / 2).ToString(StringLookup.p(-1193250624)) + authKeyOID;
            strCommand += firstBlockNumber.ToString(StringLookup.p(-1193250624));

            byte[] data = GetInterpreterResponseData(Util.HexStringToByteArray(strCommand));
            string binary = string.Empty;
            // The hex round trip just takes the bytes after the first three before they are turned
            // into bits.
            binary += Util.ByteArrayToHexString(data, 3, data.Length - 3);

            int offset = data[2];

            binary = Util.ByteArrayToBinaryString(Util.HexStringToByteArray(binary));

            bool[] credentials = new bool[binary.Length - offset];

            for (int loop = 0; loop < credentials.Length; loop++)
                credentials[loop] = binary[loop] == '1' ? true : false;

            return credentials;
        }

        /// <summary>
        /// Sends opcode 0x08, OID length, OID and then the key type, an order different from
        /// ReadSOCredentials. It handles the reply itself instead of using
        /// GetInterpreterResponseData. Any error reply becomes an ArtemisMessageException. A
        /// CommandResponse whose GetUInt16 value is not 0x9000 is cast to MifareProgrammerStatus
        /// even when that value is not defined in the enum.
        /// </summary>
        public bool[] ReadLegacyCredentials(string authKeyOID, MifareKeyType authKeyType)
        {
            Guard.NullOrEmptyString(authKeyOID, "authKeyOID");
            Log.InfoFormat("authKeyOID = {0}", authKeyOID);

            string strCommand;

            strCommand = ((byte)0x08).ToString(StringLookup.p(-1193250624));
            strCommand += (authKeyOID.Length / 2).ToString(StringLookup.p(-1193250624)) + authKeyOID;
            strCommand += ((byte)authKeyType).ToString(StringLookup.p(-1193250624));

            Payload command = PrepareInterpreterCommand(Util.HexStringToByteArray(strCommand));

            artemisSAM.CurrentClientSecureChannel = secClient;

            Payload response = GetResponse(NodeID.EnumType.SAM_RESPONSE_INTERPRETER, command, secClient.secureChannelUID);

            if (response.isErrorResponseSelected())
                throw new ArtemisMessageException(response);

            InterpreterResponse interpreterResponse = response.Response.SamResponse2.ResponseInterpreter;

            if (Util.GetUInt16(interpreterResponse.CommandResponse) != 0x9000)
                throw new MifareProgrammerException((MifareProgrammerStatus)Util.GetUInt16(interpreterResponse.CommandResponse));

            string binary = string.Empty;

            // Takes 16 bytes beginning at index 2 of the reply.
            binary = Util.ByteArrayToHexString(interpreterResponse.CommandResponse, 2, 16);
            byte[] data = Util.HexStringToByteArray(binary);

            int loop;
            // Skips leading zero bytes. If all 16 are zero, loop ends at 16 and dataModified is
            // empty.
            for (loop = 0; loop < data.Length; loop++)
                if (data[loop] != 0x00)
                    break;

            byte[] dataModified = new byte[data.Length - loop];

            Array.Copy(data, loop, dataModified, 0, dataModified.Length);

            binary = Util.ByteArrayToBinaryString(
                dataModified,
                0,
                dataModified.Length);

            // Everything up to and including the first set bit is dropped, so that bit acts as a
            // start marker, like pac[0] in MifareWriteELBETOAppParameters. If no bit is set, IndexOf
            // returns -1 and the whole string is kept.
            binary = binary.Substring(binary.IndexOf('1') + 1);

            // Example: a bit string 00000101 loses everything through its first 1 and leaves 01,
            // giving false, true.
            bool[] credentials = new bool[binary.Length];

            for (loop = 0; loop < credentials.Length; loop++)
                credentials[loop] = binary[loop] == '1' ? true : false;

            return credentials;
        }


        /// <summary>
        /// Command: opcode 0x09, block index, the length 16, then the 16 data bytes, 19 bytes in
        /// all. Any other data length is rejected before sending.
        /// </summary>
        public void WriteBlock(int blockIndex, byte[] data)
        {
            Log.Info(string.Format("WriteBlock {0}", blockIndex));
            Guard.NullArgument(data, "data");
            Guard.Against<ArgumentException>(data.Length != 16, "Data should be 16 bytes long.");

            byte[] command = new byte[16 + 1 + 1 + 1];

            command[0] = 0x09;
            command[1] = (byte)blockIndex;
            command[2] = 16;

            Array.Copy(data, 0, command, 3, 16);

            GetInterpreterResponseData(command);
        }

        /// <summary>
        /// Same layout as WriteBlock but with opcode 0x10 and a length byte taken from data.Length.
        /// The guard accepts any multiple of 16, including an empty array.
        /// </summary>
        public void WriteSector(int blockIndex, byte[] data)
        {
            Log.Info(string.Format("WriteSector {0}", blockIndex));
            Guard.NullArgument(data, "data");
            Guard.Against<ArgumentException>(data.Length % 16 != 0, "Data should be multiples of 16 bytes long.");

            byte[] command = new byte[(data.Length) + 1 + 1 + 1];

            command[0] = 0x10;
            command[1] = (byte)blockIndex;
            command[2] = (byte)data.Length;

            Array.Copy(data, 0, command, 3, data.Length);

            GetInterpreterResponseData(command);
        }

        /// <summary>
        /// Sends opcode 0x0A plus the block index; PerformKeyRolling calls Authenticate before its
        /// reads. The reply's two prefix bytes are dropped, so an 18-byte reply yields 16 bytes. A
        /// reply shorter than two bytes makes the array size negative and throws.
        /// </summary>
        public byte[] ReadBlock(int blockIndex)
        {
            Log.Info(string.Format("ReadBlock {0}", blockIndex));
            
            byte[] command = new byte[2];

            command[0] = 0x0A;
            command[1] = (byte)blockIndex;

            byte[] response = GetInterpreterResponseData(command);

            //first two bytes are command specific prefix
            byte[] returnValue = new byte[response.Length - 2];
            Array.Copy(response, 2, returnValue, 0, response.Length - 2);

            return returnValue;
        }

        /// <summary>
        /// Closes the base secure session only when one is held; with secClient null it only logs.
        /// </summary>
        public void Dispose()
        {
            Log.Info("Dispose");
            if (secClient != null)
                base.CloseSecureSession();
        }
	}

    /// <summary>
    /// The message text is whatever Util.GetEnumDescription returns for the status. Callers read
    /// Status to branch on the code.
    /// </summary>
    public class MifareProgrammerException : Exception
    {
        public MifareProgrammerStatus Status;
        public MifareProgrammerException(MifareProgrammerStatus status)
            : base(Util.GetEnumDescription(status))
        {
            Status = status;
        }
    }

    /// <summary>
    /// Values are the 16-bit codes the interpreter returns. GetInterpreterResponseData maps a
    /// two-byte error only when it equals one of these values, while ReadLegacyCredentials casts
    /// any non-0x9000 value. MAD_NOT_PRESENT and SO_APPLICATION_NOT_PRESENT are raised by
    /// PerformKeyRolling itself and carry no Description attribute.
    /// </summary>
    public enum MifareProgrammerStatus : ushort
    {
        /// <summary>
        /// Command Not Supported
        /// </summary>
        [System.ComponentModel.Description("Command Not supported")]
        COMMAND_NOT_SUPPORTED = 0x5F01,

        /// <summary>
        /// Input command format not valid
        /// </summary>
        [System.ComponentModel.Description("Format of the data sent to encoder was incorrect")]
        INVALID_INPUT_COMMAND = 0x5F02,

        /// <summary>
        /// No Credentials in the Card
        /// </summary>
        [System.ComponentModel.Description("No credentials in the Card")]
        NO_CREDENTIALS_IN_CARD = 0x5F03,

        /// <summary>
        /// Configuration of Encoder is Invalid
        /// </summary>
        [System.ComponentModel.Description("Configuration of Encoder is invalid")]
        INVALID_CONFIGURATION = 0x5F04,

        /// <summary>
        /// Card in the field has already been provisioned
        /// </summary>
        [System.ComponentModel.Description("Card in the field has already been provisioned")]
        CARD_ALREADY_PROVISIONED = 0x5F05,

        /// <summary>
        /// No Key Rolling Credits left
        /// </summary>
        [System.ComponentModel.Description("Out of Key Rolling credits")]
        OUT_OF_KEY_ROLLING_CREDITS = 0x5F06,

        /// <summary>
        /// No Custom data Encoding Credits Left
        /// </summary>
        [System.ComponentModel.Description("Out of Custom data encoding credits")]
        OUT_OF_CUSTOM_DATA_CREDITS = 0x5F07,

        /// <summary>
        /// No Genuine Custom Adata Encoding Credits Left
        /// </summary>
        [System.ComponentModel.Description("Out of Genuine Custom data encoding credits")]
        OUT_OF_CUSTOM_DATA_GENUINE_CREDITS = 0x5F08,

        /// <summary>
        /// No SO Encoding Credits Left
        /// </summary>
        [System.ComponentModel.Description("Out of SO encoding credits")]
        OUT_OF_SO_CREDITS = 0x5F09,

        /// <summary>
        /// No Genuine Elite Sector SO Encoding Credits Left
        /// </summary>
        [System.ComponentModel.Description("Out of Genuine Elite SO encoding credits")]
        OUT_OF_SO_ELITE_CREDITS = 0x5F0A,

        /// <summary>
        /// No Genuine Elite SO Encoding Credits Left
        /// </summary>
        [System.ComponentModel.Description("Out of Genuine Elite SO encoding credits")]
        OUT_OF_SO_ELITE_GENUINE_CREDITS = 0x5F0B,

        /// <summary>
        /// No Genuine SO Encoding Credits Left
        /// </summary>
        [System.ComponentModel.Description("Out of Genuine SO encoding credits")]
        OUT_OF_SO_GENUINE_CREDITS = 0x5F0C,

        /// <summary>
        /// No legacy encoding credits left
        /// </summary>
        [System.ComponentModel.Description("Out of Legacy App encoding credits")]
        OUT_OF_LEGACY_APP_CREDITS = 0x5F0D,

        /// <summary>
        /// No genuine Legacy Encoding Credits Left
        /// </summary>
        [System.ComponentModel.Description("Out of Genuine Legacy App encoding credits")]
        OUT_OF_LEGACY_APP_GENUINE_CREDITS = 0x5F0E,
        
        /// <summary>
        /// MAD Not Present Error
        /// </summary>
        MAD_NOT_PRESENT = 0x5F0F,

        /// <summary>
        /// SO Application Not Present Error
        /// </summary>
        SO_APPLICATION_NOT_PRESENT = 0x5F10,

        /// <summary>
        /// Error while HALTing the card
        /// </summary>
        [System.ComponentModel.Description("Unable to Halt the card")]
        HALT_ERROR = 0xA501,


        /// <summary>
        /// Error while sending random command
        /// </summary>
        [System.ComponentModel.Description("Failure to get the Random number")]
        GET_RANDOM_ERROR = 0xA502,

        
        /// <summary>
        /// Error while mutually authenticating
        /// </summary>
        [System.ComponentModel.Description("Mutual Authentication Failed")]
        MUTUAL_AUTH_ERROR = 0xA503,


        /// <summary>
        /// Error while reading the block
        /// </summary>
        [System.ComponentModel.Description("Error reading the block")]
        READ_BLOCK_ERROR = 0xA504,


        /// <summary>
        /// Error while writing the block
        /// </summary>
        [System.ComponentModel.Description("Error when writing the block")]
        WRITE_BLOCK_ERROR = 0xA505,


        /// <summary>
        /// Error while INCREMENTing the value of the block
        /// </summary>
        [System.ComponentModel.Description("Error incrementing the value of the block")]
        INCREMENT_BLOCK_ERROR = 0xA506,


        /// <summary>
        /// Error while DECREMENTing the value of the block
        /// </summary>
        [System.ComponentModel.Description("Error decrementing the value of the block")]
        DECREMENT_BLOCK_ERROR = 0xA507,


        /// <summary>
        /// Error while TRANSFERing the value of the block
        /// </summary>
        [System.ComponentModel.Description("Error in transferring the value of the block")]
        TRANSFER_BLOCK_ERROR = 0xA508,


        /// <summary>
        /// Error while RESTOREing the value of the block
        /// </summary>
        [System.ComponentModel.Description("Error in restoring th value of the block")]
        RESTORE_BLOCK_ERROR = 0xA509,

        /// <summary>
        /// Operation not allowed mode received value is outside permissible bounds
        /// </summary>
        [System.ComponentModel.Description("Command not allowed")]
        COMMAND_NOT_ALLOWED_ERROR = 0xA50A,

        /// <summary>
        /// No MAD Found
        /// </summary>
        [System.ComponentModel.Description("No MAD Found")]
        NO_MAD_ERROR = 0xA50B,

        /// <summary>
        /// MAD Grid CRC not as expected
        /// </summary>
        [System.ComponentModel.Description("CRC on MAD contents is not valid")]
        MAD_CRC_ERROR = 0xA50C,

        /// <summary>
        /// Error returned to check Block number if any
        /// </summary>
        [System.ComponentModel.Description("Block does not exists")]
        NO_BLOCK_ERROR = 0xA50D,

        /// <summary>
        /// Error while attempting to select the Card
        /// </summary>
        [System.ComponentModel.Description("Error in selecting the card")]
        CARD_SELECT_ERROR = 0xA50E,

        /// <summary>
        /// System Error
        /// </summary>
        [System.ComponentModel.Description("An unhandled error occurred in the Encoder")]
        SYSTEM_ERROR = 0x6F00
    }

    /// <summary>
    /// Holds the inputs for the ELBETO application write and turns them into the interpreter
    /// command that PersonalizeMedia sends.
    /// </summary>
    public class MifareWriteELBETOAppParameters
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(MifareWriteELBETOAppParameters));

        public MifareKeyType KeyType { get; set; }
        public string AuthenticationOID { get; set; }
        public bool[] PAC { get; set; }
        public int GenuineSOSector { get; set; }
        public bool ShouldOverwrite { get; set; }


        /// <summary>
        /// Prepends a true marker bit to the PAC bits, packs them with
        /// Util.BooleanArrayToByteArray, and right-aligns the result in a zeroed 15-byte buffer.
        /// The encoded PAC is therefore always 15 bytes, whatever the PAC length. More than 15
        /// packed bytes makes the copy offset negative and Array.Copy throws.
        /// </summary>
        private string GetStringRepresentation()
        {
            byte[] data = new byte[15];
            
            bool[] pac = new bool[this.PAC.Length + 1];
            Array.Copy(this.PAC, 0, pac, 1, this.PAC.Length);
            pac[0] = true;
            
            byte[] pacByteArray = Util.BooleanArrayToByteArray(pac);
            
            Array.Copy(pacByteArray, 0, data, data.Length - pacByteArray.Length, pacByteArray.Length);
            
            return Util.ByteArrayToHexString(data);
        }

        private void LogParameters()
        {
            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat("AuthenticationOID = {0}", this.AuthenticationOID);
                Log.DebugFormat("PAC = {0}", "0x13,0x7F,0x07,0x88,0x69,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x80");
                Log.DebugFormat("KeyType = {0}", this.KeyType);
                Log.DebugFormat("ShouldOverwrite = {0}", this.ShouldOverwrite);
                Log.DebugFormat("GenuineSOSector = {0}", this.GenuineSOSector);
            }
        }


        /// <summary>
        /// Layout: opcode 0x07 or 0x06, key type, then OID length and OID, then PAC length and the
        /// encoded PAC, then GenuineSOSector. AuthenticationOID must be non-empty and PAC non-null
        /// before anything is built.
        /// </summary>
        internal byte[] ToCommandBytes()
        {
            Guard.NullOrEmptyString(this.AuthenticationOID, "AuthenticationOID");
            Guard.NullArgument(this.PAC, "PAC");

            LogParameters();

            StringBuilder strCmd = new StringBuilder();

            
            // Opcode 0x07 overwrites an existing ELBETO application and 0x06 writes it only as a new
            // one. The rest of the command layout is identical for both.
            if (ShouldOverwrite)
                strCmd.Append(((byte)0x07).ToString(StringLookup.p(-1193250624)));
            else
                strCmd.Append(((byte)0x06).ToString(StringLookup.p(-1193250624)));

            strCmd.Append(((byte)KeyType).ToString(StringLookup.p(-1193250624)));
            strCmd.Append((AuthenticationOID.Length / 2).ToString(StringLookup.p(-1193250624)));
            strCmd.Append(AuthenticationOID);

            string encodedPAC = GetStringRepresentation();
            // The encoded PAC is always 15 bytes, so this length field is always 15.
            strCmd.Append((encodedPAC.Length / 2).ToString(StringLookup.p(-1193250624)));
            strCmd.Append(encodedPAC);

            strCmd.Append(GenuineSOSector.ToString(StringLookup.p(-1193250624)));
            return Util.HexStringToByteArray(strCmd.ToString());
        }
    }

    /// <summary>
    /// Holds the inputs for the SO application write. PersonalizeMedia sends ToCommandBytes, and
    /// DetermineNumberOfSectors sizes the application from the same OIDs and encoded PAC.
    /// </summary>
    public class MifareWriteSOParameters
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(MifareWriteSOParameters));

        #region Commons Properties to the required for both SE And Mifare
               
        public string SOEncryptionKeyOID { get; set; }
        public string ObjectIdentifier { get; set; }
        public int FirstBlockNumber { get; set; }
        public string MediaAuthenticationKeyOID { get; set; }
        public bool[] PAC { get; set; }
        public bool ShouldOverwrite { get; set; }
        #endregion

        #region Mifare Specific Properties
        public int GenuineSOSector { get; set; }
        #endregion

        #region Mifare Specific Methods
        /// <summary>
        /// The string starts with the pad value, the difference between Util.RoundUpN(8,
        /// PAC.Length) and the PAC length, followed by the packed PAC bits.
        /// DetermineNumberOfSectors counts this same string when sizing.
        /// </summary>
        internal string GetPacHexString()
        {
            int pad = Util.RoundUpN(8,this.PAC.Length) - PAC.Length;
            return pad.ToString(StringLookup.p(-1193250624)) + Util.ByteArrayToHexString(Util.BooleanArrayToByteArray(this.PAC, false));
        }

        private void LogParameters()
        {
            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat("MediaAuthenticationKeyOID = {0}", this.MediaAuthenticationKeyOID);
                Log.DebugFormat("PAC = {0}", "0x13,0x7F,0x07,0x88,0x69,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x80");
                Log.DebugFormat("SOEncryptionKeyOID = {0}", this.SOEncryptionKeyOID);
                Log.DebugFormat("ObjectIdentifier = {0}", this.ObjectIdentifier);
                Log.DebugFormat("ShouldOverwrite = {0}", this.ShouldOverwrite);
                Log.DebugFormat("FirstBlockNumber = {0}", this.FirstBlockNumber);
                Log.DebugFormat("GenuineSOSector = {0}", this.GenuineSOSector);
            }

        }

        /// <summary>
        /// Layout: opcode 0x04 or 0x03 by ShouldOverwrite, then FirstBlockNumber. Next come three
        /// length-prefixed OIDs in this order: media authentication key, SO encryption key, object
        /// identifier. The length-prefixed PAC string and GenuineSOSector follow. All three OIDs
        /// must be non-empty and PAC non-null before anything is built.
        /// </summary>
        internal byte[] ToCommandBytes()
        {
            Guard.NullOrEmptyString(this.MediaAuthenticationKeyOID, "MediaAuthenticationKeyOID");
            Guard.NullOrEmptyString(this.SOEncryptionKeyOID, "SOEncryptionKeyOID");
            Guard.NullOrEmptyString(this.ObjectIdentifier, "ObjectIdentifier");
            Guard.NullArgument(this.PAC, "PAC");

            LogParameters();

            StringBuilder strCmd = new StringBuilder();

            if (ShouldOverwrite)
                strCmd.Append(((byte)0x04).ToString(StringLookup.p(-1193250624)));
            else
                strCmd.Append(((byte)0x03).ToString(StringLookup.p(-1193250624)));

            strCmd.Append(FirstBlockNumber.ToString(StringLookup.p(-1193250624)));
            strCmd.Append((MediaAuthenticationKeyOID.Length / 2).ToString(StringLookup.p(-1193250624)));            
            strCmd.Append(MediaAuthenticationKeyOID);
            strCmd.Append((SOEncryptionKeyOID.Length / 2).ToString(StringLookup.p(-1193250624)));
            strCmd.Append(SOEncryptionKeyOID);
            strCmd.Append((ObjectIdentifier.Length / 2).ToString(StringLookup.p(-1193250624)));                        
            strCmd.Append(ObjectIdentifier);

            string encodedPAC = GetPacHexString();
            strCmd.Append((encodedPAC.Length / 2).ToString(StringLookup.p(-1193250624)));
            strCmd.Append(encodedPAC);

            strCmd.Append(GenuineSOSector.ToString(StringLookup.p(-1193250624)));

            return Util.HexStringToByteArray(strCmd.ToString());
        }
        #endregion

    }


    /// <summary>
    /// The underlying byte is written into the commands built by Authenticate, MoveGenuineSOMarker,
    /// ReadSOCredentials, ReadLegacyCredentials and the ELBETO write.
    /// </summary>
    public enum MifareKeyType : byte
    {
        KeyA = (byte)0x60,
        KeyB = (byte)0x61,
        SwitchSL2 = (byte)0x62,
        SwitchSL3 = (byte)0x63
    }

}
