/*
 * Drives a SAM over an ITransmit link: most public operations build an ASN.1 Payload command, hand
 * it to Exchange, which routes it to the store node, sends it through the overridden Transmit and
 * decodes the answer, and throw ArtemisMessageException on an error response. Transmit is the
 * point every framed command passes through: while a secure channel client is current it wraps
 * outgoing commands and unwraps responses, and in encapsulation mode it adds the APDU prefix,
 * length byte and suffix. Administrative operations travel as SNMP messages inside a
 * ProcessSNMPMessage command. Exchange and ExchangeSnmpMessage can loop, storing out-of-band
 * responses in a shared list that callers drain through OutOfBandMessages. Opening and closing a
 * secure channel raise a flag that stops Transmit from wrapping the handshake itself.
 */
using QuaroFen.Smartcard.Cryptography.SecureMessaging;

namespace QuaroFen.Smartcard.CardEdge.Artemis
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using QuaroFen.Smartcard;
    using QuaroFen.Smartcard.Reader;
    using log4net;
    using QuaroFen.Asn1.Messaging.Artemis;
    using QuaroFen.Asn1.Messaging.Artemis.Support;
    using QuaroFen.Asn1;
    using QuaroFen.SDI.SnmpV3;

    /// <summary>
    /// Adds Artemis message framing, out-of-band handling and secure channel wrapping on top of the
    /// SNMP-capable SAM base class, which supplies m_transmitInterface, the admin engine id and
    /// username, and Reset.
    /// </summary>
    public class ArtemisSam : SamWithSnmpSupport
    {
        /// <summary>
        /// Public value with no use in this class; the miniloader switch below sends the member of
        /// the same name on Constants.Artemis, not this constant.
        /// </summary>
        public const string ARTEMIS_DEPRECATED_SWITH_TO_MINILOADER = "A0000000";

        /// <summary>
        /// Two-valued result used only by IsError4211, so the replay decision in Exchange reads as
        /// an explicit Yes or No comparison.
        /// </summary>
        private enum Result
        {
            No,
            Yes
        }

        /// <summary>
        /// When true, Transmit puts the Artemis prefix, a one-byte length and the suffix around
        /// each command before sending. The constructor sets it from the link type, and
        /// ForceAPDUEncapsulationMode can override it at any time.
        /// </summary>
        private bool m_bForceAPDUEncapsulationMode;
        /// <summary>
        /// Off by default. When on, Exchange and ExchangeSnmpMessage keep out-of-band responses and
        /// transmit the same command again instead of returning them.
        /// </summary>
        private bool m_bReplayOnOutOfBandMessage = false;
        /// <summary>
        /// Out-of-band responses collected by Exchange and ExchangeSnmpMessage. They accumulate
        /// across calls until OutOfBandMessages is read or FlushOutOfBandMessages is called.
        /// </summary>
        private readonly List<Payload> m_listOutOfBandMessages;
        /// <summary>
        /// The secure channel that Transmit currently wraps and unwraps through; null means plain
        /// traffic. It is set only at the end of a successful OpenSecureChannel, and cleared by
        /// CloseSecureChannel, by any unwrap failure in Transmit, and by an error response seen
        /// while unwrapping.
        /// </summary>
        private ElbetoSecureChannelClient m_clientSecureChannel;
        /// <summary>
        /// Raised only while a secure channel is being opened or closed, so that Transmit sends the
        /// handshake and terminate messages exactly as they were built, even if another channel is
        /// current.
        /// </summary>
        private bool m_bInOpenCloseSecureChannel = false;
        /// <summary>
        /// Delegate that builds an encrypted SNMP set message from engine id, username, value and
        /// MIB identifier. SetTestMode (on newer firmware) and ResetInternalStore throw
        /// MissingMethodException while it is null.
        /// </summary>
        private SnmpEncryptionService m_snmpEncryptionService;

        #region Misc (initialization, out-of-band messages)

        /// <summary>
        /// Sets only local state and sends nothing; call Initialize afterwards to check that the
        /// Artemis application answers.
        /// </summary>
        public ArtemisSam(ITransmit transmitInterface) : base(transmitInterface) 
        {
            // Created here once and never replaced, so OutOfBandMessages and the two exchange
            // loops always share this one list.
            m_listOutOfBandMessages  = new List<Payload>();

            //if the SAM is connected to a reader we have to somehow encapsulate the apdus and we have to parse the answers
            if (transmitInterface is IReader)
            {
                // A reader link carries commands through its own framing (Initialize uses a direct
                // transmit for this), so the Artemis prefix and suffix are left off.
                this.m_bForceAPDUEncapsulationMode = false;
            }
            else
            {
                // Any other link gets raw bytes, so commands are given the Artemis prefix, length
                // and suffix in Transmit.
                this.m_bForceAPDUEncapsulationMode = true;
            }
        }

        /// <summary>
        /// One logger shared by all instances, named after this class.
        /// </summary>
        private static readonly ILog m_logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Forces or not the APDU encapsulation. HyperthinClient returns LE field and would not work with the SAM's response.
        /// </summary>
        /// <param name="mode"></param>
        public void ForceAPDUEncapsulationMode(bool mode)
        {
            // Affects the next and all later Transmit calls; it can be switched between commands,
            // but not while one is in flight.
            m_bForceAPDUEncapsulationMode = mode;
        }

        /// <summary>
        /// If out-of-band message were detected in last APDUExchange, return a list of them and empty the
        /// out-of-band messages virtual file.
        /// </summary>
        public List<Payload> OutOfBandMessages
        {
            // Reading is destructive: the list is copied and then cleared, so a second read
            // straight after the first returns an empty list. The returned list is a new copy, so
            // the caller can change it without touching the internal list.
            get
            {
                List<Payload> listOfMessages = new List<Payload> (m_listOutOfBandMessages);
                FlushOutOfBandMessages();
                return listOfMessages;
            }
        }

        /// <summary>
        /// Empty the out-of-band messages file
        /// </summary>
        public void FlushOutOfBandMessages()
        {
            // Drops every collected out-of-band response without returning it.
            m_listOutOfBandMessages.Clear();
        }

        /// <summary>
        /// If set to true every APDUExchange is replayed if an out-of-band message is detected.
        /// </summary>
        public bool ReplayOnOutOfBandMessage
        {
            get
            {
                // Plain access to m_bReplayOnOutOfBandMessage; the exchange loops read it once per
                // transmitted answer.
                return m_bReplayOnOutOfBandMessage;
            }
            set
            {
                 // Takes effect from the next answer the exchange loops check, even in the middle
                 // of a run of replays.
                 m_bReplayOnOutOfBandMessage = value;
            }
        }

        /// <summary>
        /// If the SAM admin interface is encrypted, it may be necessary to inject an appropriate encryption service. Similar 
        /// to PasswordDerivationService in SCE, injecting a lambda is recommended.
        /// </summary>
        public SnmpEncryptionService SnmpEncryptionService
        {
            get
            {
                // Null until a caller injects a delegate; see the field for the methods that
                // depend on it.
                return m_snmpEncryptionService;
            }
            set
            {
                // Replacing the delegate affects only later SNMP set operations; no message is
                // sent here.
                m_snmpEncryptionService = value;
            }
        }

        /// <summary>
        /// Sends the version APDU and throws unless the answer's status equals the success value.
        /// The status text is appended to the exception message, which makes an unknown application
        /// visible.
        /// </summary>
        public void Initialize()
        {
            // On both paths this ends up holding only the four-hex-character ISO 7816 status word
            // that is compared below.
            String answer;
            // The raw APDU skips the Artemis framing and the secure channel wrapping in this
            // class's Transmit. It goes straight to the underlying link, with reader framing added
            // by hand when that link is a reader.
            if (m_transmitInterface is IReader) {
                // Encapsulate this simple command in DIRECT TRANSMIT command (use Reader NONE Encrypted mode)
                String directTransmit = PCSCConstants.READER_DIRECT_TRANSMIT_COMMAND;
                // The version APDU becomes the value of an OCTET STRING appended to the direct
                // transmit command.
                directTransmit += ASN1Util.BuildOctectString(Constants.Artemis.ARTEMIS_VERSION_APDU);
                // The status returned by the reader's Transmit is ignored; only the answer body is
                // examined.
                m_transmitInterface.Transmit(directTransmit, out answer);
                // Skip reader headers
                answer = answer.Remove(0, 12);
                byte tag;
                int length;
                // Replaces the answer with the value of its first TLV, the card's response; its
                // tag and length are not checked.
                answer = QuaroFen.ASN1Util.GetNextObject(answer, out tag, out length);
                // Keep only ISO 7816 status code
                answer = answer.Substring(answer.Length - 4, 4);
            } else {
                // Non-reader links take the raw APDU directly, and their returned status string is
                // compared as is.
                answer = m_transmitInterface.Transmit(Constants.Artemis.ARTEMIS_VERSION_APDU);
            }
            // An exact string comparison, so the status must match in case and length as well as
            // in value.
            if (answer != Constants.Artemis.ARTEMIS_OPERATION_SUCCESS_APDU) {
                throw new System.Exception(Constants.Artemis.UNKNOWN_APPLICATION + answer);
            }
        }

        #endregion

        /// <summary>
        /// Returns characters 0 and 1, the first byte of a hex string such as a four-character
        /// status word. Throws for input shorter than two characters.
        /// </summary>
        private String GetFirstTwoChars(string input)
        {
            return input.Substring(0, 2);
        }

        /// <summary>
        /// Returns characters 2 and 3, which are the last two only for a four-character input such
        /// as the status word Exchange passes. Longer input still yields characters 2 and 3, and
        /// input shorter than four characters throws.
        /// </summary>
        private String GetLastTwoChars(string input)
        {
            return input.Substring(2, 2);
        }

        /// <summary>
        /// Test if the SAM's response is an error 4211 meaning that the command has to be replayed.
        /// In that case, we will re-post the command silently.
        /// </summary>
        /// <param name="response"></param>
        /// <returns>1 if the last command of the batch is an error 4211</returns>
        private Result IsError4211(Payload response, string lastAPDU)
        {
            // Reads ErrorResponse without checking it, so callers must pass only payloads whose
            // error alternative is selected.
            ErrorCode.EnumType error = response.ErrorResponse.ErrorCode.Value;
            if (error == ErrorCode.EnumType.errorCatsSAMErr)
            {
                if (Constants.Artemis.ARTEMIS_DEPRECATED_ERR01 == GetFirstTwoChars(lastAPDU) &&
                    Constants.Artemis.ARTEMIS_DEPRECATED_ERR02 == GetLastTwoChars(lastAPDU))
                {
                    // Logged at error level on every match, including the second match, after
                    // which Exchange throws.
                    m_logger.Error(Constants.Artemis.ARTEMIS_DEPRECATED_REPLAY_COMMAND);
                    return Result.Yes;
                }
            }

            return Result.No;
        }

        private String GetErrorMessageText(Payload response)
        {
            // Combines the numeric error code with the error data in hex, using the format in
            // SAM_ERROR_RESPONSE; Exchange logs this before deciding whether to replay or throw.
            return string.Format(Constants.Artemis.SAM_ERROR_RESPONSE, response.ErrorResponse.ErrorCode.Value, response.ErrorResponse.Data.ByteArrayToHexString());
        }

        /// <summary>
        /// Encode the passed root with routing information to the SAMs element.
        /// Send it off and decode any sync messages. Return
        /// either the Async response or throw an error.
        /// </summary>
        /// <param name="destNodeId"> SAM element to send this message to.</param>
        /// <param name="messageToSam"> Root to send to the SAM.</param>
        /// <param name="status"> Reader status (SW1, SW2) of the last command of the batch.</param>
        /// <returns>Decoded response from the SAM.</returns>
        /// <exception cref="ArtemisMessageException">Thrown if the response was another message.</exception>
        private Payload Exchange(NodeID.EnumType destNodeId, Payload messageToSam, out byte[] status)
        {
            // Single-use flag: cleared on the first replay, so the next matching error takes the
            // throwing branch.
            bool triggerObjectReload = true;
            // The route goes from Host to the given node and back to Host, with no secure channel
            // id; Transmit adds the channel id while a channel is current.
            String syncEncoding = MessageBuilder.Create()
                .WithRoute(NodeID.EnumType.Host, destNodeId, NodeID.EnumType.Host)
                .Build(messageToSam);
            String strAnswer;
            Payload decodedResponse;
            do
            {
                m_logger.DebugFormat(Constants.Artemis.DEBUG_SENDING, syncEncoding); 
                // This call goes through the overridden Transmit, so secure channel wrapping and
                // encapsulation apply. The returned string is the link status and strAnswer is the
                // message body.
                String response = Transmit(syncEncoding, out strAnswer);
                if (string.IsNullOrEmpty(strAnswer))
                    throw new System.Exception(Constants.Artemis.UNDEFINED_SAM_ERROR + response);
                // The first six bytes (12 hex characters) of the answer's header, not the status
                // returned by Transmit. Callers pass byte 0 of this array to
                // ArtemisMessageException. An answer shorter than 12 characters throws here.
                status = strAnswer.Substring(0, 12).HexStringToByteArray();
                // Takes the last four hex characters of the answer.
                // IsError4211 compares these against the deprecated error codes.
                string lastAPDUsw = strAnswer.Substring(strAnswer.Length - 4, 4);
                // Decodes the whole answer, header included. Decoding errors from MessageBuilder
                // pass straight out of the loop.
                decodedResponse = MessageBuilder.Create()
                    .Decode<Payload>(strAnswer);
                if (decodedResponse.isErrorResponseSelected())
                {
                    m_logger.Error(GetErrorMessageText(decodedResponse));
                    //hunt for the unstable state error 4211 and command it to be replayed.
                    if (Result.Yes == IsError4211(decodedResponse, lastAPDUsw))
                    {
                        //replay the original command if our method got replayed.
                        if (triggerObjectReload == true)
                        {
                            triggerObjectReload = false;
                            m_logger.Error(Constants.Artemis.ARTEMIS_DEPRECATED_NOTIFY_REPLAY);
                            // Goes back to the loop condition, which is always true, and sends
                            // syncEncoding again.
                            continue;
                        }
                        else
                        {
                            // Second replayable error for the same call: it is treated like any
                            // other error instead of being resent again.
                            throw new ArtemisMessageException(decodedResponse, status[0]);
                        }
                    }
                    else
                    {
                        throw new ArtemisMessageException(decodedResponse, status[0]);
                    }
                }
                else
                {
                    // Successful answers are logged only at debug level, unlike errors.
                    m_logger.DebugFormat(Constants.Artemis.DEBUG_RESPONDED_WITH, strAnswer);
                }
                // Only with the replay flag on and the Response choice set to Other. A SamResponse
                // or SamResponse2 answer, or any answer while the flag is off, leaves the loop
                // even if it carries the Other alternative.
                if (m_bReplayOnOutOfBandMessage && decodedResponse.isResponseSelected() && decodedResponse.Response.isOtherSelected())
                {
                    // The stored payload stays in the shared list until it is drained, and the
                    // same command is then sent again.
                    m_listOutOfBandMessages.Add(decodedResponse);
                }
                else
                {
                    break;
                }
            } while (true);
            // Never an error response, since every such path above either throws or loops.
            return decodedResponse;
        }

        /// <summary>
        /// Passing null makes GetItemKCV send an empty selector, which asks for the global value.
        /// </summary>
        public String GetGlobalKCV()
        {
            // Same round trip and checks as GetItemKCV, only with an empty item selector.
            return GetItemKCV(null);
        }

        /// <summary>
        /// The oid is a hex string. A null or empty oid selects the command with a zero-length
        /// argument instead of an item identifier. The result is the SamResponse value in hex. An
        /// error answer, a non-SamResponse answer or an empty value throws.
        /// </summary>
        public String GetItemKCV(String oid)
        {
            Payload root = new Payload();
            root.SamCommand = new SAMCommand();

            if (!String.IsNullOrEmpty(oid))
                root.SamCommand.SamCommandGetItemKCV = oid.HexStringToByteArray();
            else
                root.SamCommand.selectSamCommandGetItemKCV(new byte[0]);

            byte[] chainingStatus;
            Payload response = Exchange(NodeID.EnumType.store, root, out chainingStatus);
            // Exchange already throws on error responses; this also rejects answers whose Response
            // holds another alternative, such as SamResponse2.
            if (response.isErrorResponseSelected() || !response.Response.isSamResponseSelected())
                throw new ArtemisMessageException(response, chainingStatus[0]);
            // An empty value is reported as a fatal error instead of returning an empty string.
            if (response.Response.SamResponse.Value.Length == 0)
            {
                m_logger.Error(Constants.Artemis.EMPTY_RESPONSE);
                throw new System.Exception(Constants.Artemis.ARTEMIS_FATAL_ERROR);
            }
            return response.Response.SamResponse.Value.ByteArrayToHexString();
        }

        /// <summary>
        /// Same round trip and checks as GetItemKCV. The value bytes are then wrapped in an ASN.1
        /// SEQUENCE with BuildSequence, because DecodeAny expects a complete SamVersionInfo
        /// encoding and the response carries only the sequence contents.
        /// </summary>
        public SamVersionInfo GetVersionInfo()
        {
            Payload root = new Payload();
            root.SamCommand = new SAMCommand();
            root.SamCommand.SamCommandGetVersionInfo = new NoArgument();

            byte[] chainingStatus;
            Payload response = Exchange(NodeID.EnumType.store, root, out chainingStatus);
            if (response.isErrorResponseSelected() || !response.Response.isSamResponseSelected())
                throw new ArtemisMessageException(response, chainingStatus[0]);
            if (response.Response.SamResponse.Value.Length == 0)
            {
                m_logger.Error(Constants.Artemis.EMPTY_RESPONSE);
                throw new System.Exception(Constants.Artemis.ARTEMIS_FATAL_ERROR);
            }

            // Example: value bytes rendered as "0201..." become a SEQUENCE tag and length followed
            // by those same characters, which is then decoded as SamVersionInfo.
            return MessageBuilder.Create().DecodeAny<SamVersionInfo>(ASN1Util.BuildSequence(response.Response.SamResponse.Value.ByteArrayToHexString()));
        }

        /// <summary>
        /// Sends the suspend command and ignores any response content. Only error answers throw.
        /// </summary>
        public void SuspendAutonomousMode()
        {
            Payload root = new Payload();
            root.SamCommand = new SAMCommand();
            root.SamCommand.SamCommandSuspendAutonomousMode = new NoArgument();

            byte[] chainingStatus;
            Payload response = Exchange(NodeID.EnumType.store, root, out chainingStatus);
            // Exchange throws on errors already, so this check is reached only if an error somehow
            // survives it.
            if (response.isErrorResponseSelected())
                throw new ArtemisMessageException(response, chainingStatus[0]);
        }

        /// <summary>
        /// Reads the persistent usage value over SNMP. The value holds four consecutive TLVs read
        /// in order: APDM allocated, APDM size, MIS allocated, MIS size. allocated comes from the
        /// third and available from the first; the two size fields are parsed but not used. Returns
        /// their sum. Example: first value "0100" (256) and third "80" (128) give allocated 128,
        /// available 256 and a return of 384.
        /// </summary>
        public int GetPersistentMemoryUsage(out int allocated, out int available) 
        {
            SnmpV3 snmpMessage        = new SnmpV3();
            // Engine id and username come from the base class's current admin settings and must be
            // set before this call.
            snmpMessage.EngineId      = CurrentElbetoAdminEngineId;
            snmpMessage.Username      = CurrentElbetoAdminUsername;

            // A plain GET request with the Report flag, so no encryption delegate is needed here,
            // unlike the set operations.
            string snmpReq            = snmpMessage.buildSnmpMessage(PDUType.GETREQUEST, Constants.Artemis.ARTEMIS_MIB_ID_META_DATA_USAGE_PERSISTENT_VALUES, null, ProtocolFlags.Report);
            String snmpMetricsResponse = ExchangeSnmpMessage(snmpReq);
            // AnalyseSnmpAnswer parses the reply of this same SnmpV3 object, so the request and
            // the answer must use the same instance.
            SnmpV3Message snmpAnswer   = snmpMessage.AnalyseSnmpAnswer(snmpMetricsResponse);

            // Only the first variable binding is read; a reply with none throws an index exception
            // here.
            String persistentUsage      = snmpAnswer.VarBinds[0].Value.ByteArrayToHexString();
            byte tag;
            int length;
            // Each call returns one TLV value and, through the last out parameter, the remaining
            // text, so the four calls consume the value in order.
            String allocatedApdm        = ASN1Util.GetNextObject(persistentUsage, out tag, out length, out persistentUsage);
            String sizeApdm             = ASN1Util.GetNextObject(persistentUsage, out tag, out length, out persistentUsage);
            String allocatedMis         = ASN1Util.GetNextObject(persistentUsage, out tag, out length, out persistentUsage);
            String sizeMis              = ASN1Util.GetNextObject(persistentUsage, out tag, out length, out persistentUsage);
            // Hex values are parsed without a sign; values over 0x7FFFFFFF fail to parse as int.
            allocated                   = int.Parse(allocatedMis, NumberStyles.HexNumber);
            available                   = int.Parse(allocatedApdm, NumberStyles.HexNumber);            
            return allocated + available;
        }

        /// <summary>
        /// Sends an interpreter persistent memory info request and copies the five fields of the
        /// SamResponse2 answer into the out parameters, casting each to int. An answer without
        /// SamResponse2 throws a null reference exception when it is read.
        /// </summary>
        public void GetInterpreterPersistentMemoryInfo(out int totalSlotNumber, out int allocatedSlotNumber, out int totalMem, out int allocatedMem, out int linearFreeMem)
        {
            Payload root = new Payload();
            root.SamCommand = new SAMCommand();
            root.SamCommand.SamCommandInterpreter = new InterpreterCommand();
            root.SamCommand.SamCommandInterpreter.GetPersistentMemoryInfo = new NoArgument();

            byte[] chainingStatus;
            Payload response = Exchange(NodeID.EnumType.store, root, out chainingStatus);
            if (response.isErrorResponseSelected())
                throw new ArtemisMessageException(response, chainingStatus[0]);

            totalSlotNumber = (int) response.Response.SamResponse2.ResponseInterpreter.PersistentMemoryInfo.TotalSlotNumber;
            allocatedSlotNumber = (int)response.Response.SamResponse2.ResponseInterpreter.PersistentMemoryInfo.AllocatedSlotNumber;
            totalMem = (int)response.Response.SamResponse2.ResponseInterpreter.PersistentMemoryInfo.TotalMem;
            allocatedMem = (int)response.Response.SamResponse2.ResponseInterpreter.PersistentMemoryInfo.AllocatedMem;
            linearFreeMem = (int)response.Response.SamResponse2.ResponseInterpreter.PersistentMemoryInfo.LinearFreeMem;
        }

        /// <summary>
        /// Sends an interpreter global delete whose option is a single bit: 1 keeps the base
        /// framework and 0 removes it. The answer must be a SamResponse2 acknowledge, otherwise
        /// ArtemisMessageException is thrown.
        /// </summary>
        public void GlobalDotNetDelete(bool keepBaseFramework)
        {
            m_logger.InfoFormat(Constants.Artemis.GLOBALDOTNETDELETE_INFO, keepBaseFramework ? Constants.Artemis.WITH : Constants.Artemis.WITHOUT);
            Payload root = new Payload();
            root.SamCommand = new SAMCommand();
            root.SamCommand.SamCommandInterpreter = new InterpreterCommand();
            root.SamCommand.SamCommandInterpreter.GlobalDelete = new InterpreterGlobalDeleteOption();

            // Counts the bits in use. Both branches add one, so it is always 1, and the bit string
            // has 8 - 1 = 7 trailing unused bits.
            byte Size;
            Size = 0;

            // Starts as 0x00, which is why clearing the top bit in the else branch changes
            // nothing.
            byte[] adminData = new byte[1];
            if (keepBaseFramework) 
            {
                // Example: keepBaseFramework true gives the byte 0x80, which with 7 unused bits
                // encodes the one-bit string "1".
                adminData[0] |= 0x80;
                Size += 1;
            }
            else
            {
                adminData[0] &= unchecked((byte)0x7F);
                Size += 1;
            }
            // The second argument is the count of unused trailing bits, 7 here, so only the top
            // bit of adminData[0] is sent.
            root.SamCommand.SamCommandInterpreter.GlobalDelete.Value = new org.bn.types.BitString(adminData, 8 - Size);

            byte[] chainingStatus;
            Payload response = Exchange(NodeID.EnumType.store, root, out chainingStatus);
            if (response.isErrorResponseSelected())
                throw new ArtemisMessageException(response, chainingStatus[0]);
            // Any other response alternative, or a SamResponse2 that is not an acknowledge, counts
            // as failure, even though the SAM sent no error.
            if (!response.Response.isSamResponse2Selected())
                throw new ArtemisMessageException(response, chainingStatus[0]);
            if (!response.Response.SamResponse2.isResponseAcknowledgeSelected())
                throw new ArtemisMessageException(response, chainingStatus[0]);
        }

        /// <summary>
        /// Returns the SamResponse2 ResponsePersistentStoreInfo as it stands. An answer without
        /// SamResponse2 throws a null reference exception instead of ArtemisMessageException.
        /// </summary>
        public PersistentStoreInfo GetPersistentStoreInfo()
        {
            Payload root = new Payload();
            root.SamCommand = new SAMCommand();
            root.SamCommand.SamCommandGetPersistentStoreInfo = new NoArgument();

            byte[] chainingStatus;
            Payload response = Exchange(NodeID.EnumType.store, root, out chainingStatus);
            if (response.isErrorResponseSelected())
                throw new ArtemisMessageException(response, chainingStatus[0]);

            return response.Response.SamResponse2.ResponsePersistentStoreInfo;
        }

        /// <summary>
        /// The oid is a hex string sent as the entry identifier; a null oid throws before anything
        /// is sent. The result comes from SamResponse2.
        /// </summary>
        public StoreEntryInfo GetStoreEntryInfo(string oid)
        {
            Payload root = new Payload();
            root.SamCommand = new SAMCommand();
            root.SamCommand.SamCommandGetStoreEntryInfo = oid.HexStringToByteArray();

            byte[] chainingStatus;
            Payload response = Exchange(NodeID.EnumType.store, root, out chainingStatus);
            if (response.isErrorResponseSelected())
                throw new ArtemisMessageException(response, chainingStatus[0]);

            return response.Response.SamResponse2.ResponseStoreEntryInfo;
        }

        /// <summary>
        /// Counterpart of SuspendAutonomousMode. Only error answers throw, and the response content
        /// is ignored.
        /// </summary>
        public void ResumeAutonomousMode()
        {
            Payload root = new Payload();
            root.SamCommand = new SAMCommand();
            root.SamCommand.SamCommandResumeAutonomousMode = new NoArgument();

            byte[] chainingStatus;
            Payload response = Exchange(NodeID.EnumType.store, root, out chainingStatus);
            if (response.isErrorResponseSelected())
                throw new ArtemisMessageException(response, chainingStatus[0]);
        }

        /// <summary>
        /// Each read sends a command to the SAM; the value is not cached, so repeated reads cost
        /// one round trip each.
        /// </summary>
        public String ChipSerialNumber
        {
            get
            {
                Payload root = new Payload();
                root.SamCommand = new SAMCommand();
                root.SamCommand.SamCommandGetSerialNumber = new NoArgument();

                byte[] chainingStatus;
                Payload response = Exchange(NodeID.EnumType.store, root, out chainingStatus);
                if (response.isErrorResponseSelected())
                    throw new ArtemisMessageException(response, chainingStatus[0]);

                // Returns the hex of the SamResponse value. An empty value gives an empty string,
                // because this getter has no empty check.
                return response.Response.SamResponse.Value.ByteArrayToHexString();
            }
        }

        /// <summary>
        /// Sends the backup command and checks only for error answers. RestoreInternalStore below
        /// is the matching command.
        /// </summary>
        public void BackupInternalStore()
        {
            Payload root = new Payload();
            root.SamCommand = new SAMCommand();
            root.SamCommand.SamCommandBackupInternalStore = new NoArgument();

            byte[] chainingStatus;
            Payload response = Exchange(NodeID.EnumType.store, root, out chainingStatus);
            if (response.isErrorResponseSelected())
                throw new ArtemisMessageException(response, chainingStatus[0]);
        }

        /// <summary>
        /// Sends the restore command with the same error handling as the backup.
        /// </summary>
        public void RestoreInternalStore()
        {
            Payload root = new Payload();
            root.SamCommand = new SAMCommand();
            root.SamCommand.SamCommandRestoreInternalStore = new NoArgument();

            byte[] chainingStatus;
            Payload response = Exchange(NodeID.EnumType.store, root, out chainingStatus);
            if (response.isErrorResponseSelected())
                throw new ArtemisMessageException(response, chainingStatus[0]);
        }

        /// <summary>
        /// Sends the RF field off command; only error answers throw.
        /// </summary>
        public void TurnOffField()
        {
            Payload root = new Payload();
            root.SamCommand = new SAMCommand();
            root.SamCommand.SamCommandTurnRfFieldOff = new NoArgument();

            byte[] chainingStatus;
            Payload response = Exchange(NodeID.EnumType.store, root, out chainingStatus);
            if (response.isErrorResponseSelected())
                throw new ArtemisMessageException(response, chainingStatus[0]);
        }

        /// <summary>
        /// Firmware older than version 345 receives a fixed APDU with an on or off nibble appended.
        /// Newer firmware receives an SNMP set built by the injected encryption delegate. Both
        /// paths first query the version with a full Exchange round trip.
        /// </summary>
        public void SetTestMode(bool activate)
        {
            m_logger.Debug(Constants.Artemis.SETTESTMODE);

            // Use optimized APDU for older versions of SAM firmware
            SamVersionInfo samVersion = GetVersionInfo();
            // GetUInt16 reads the version field as an unsigned 16-bit number for this comparison.
            if (samVersion.Version.GetUInt16() < 345)
            {
                string response;
                string apdu = Constants.Artemis.ARTEMIS_SET_TEST_MODE + (activate ? Constants.Bits.ON_NIBBLE : Constants.Bits.OFF_NIBBLE);
                // Goes through the overridden Transmit, so wrapping and encapsulation apply, but
                // without Exchange's replay and out-of-band loop.
                Transmit(apdu, out response);
                // Same six-byte header slice as in Exchange; byte 0 goes to the exception.
                byte[] status = response.Substring(0, 12).HexStringToByteArray();
                Payload decodedResponse = MessageBuilder.Create().Decode<Payload>(response);
                if (decodedResponse.isErrorResponseSelected())
                {
                    throw new ArtemisMessageException(decodedResponse, status[0]);
                }
            }
            else
            // Use SDI command
            {
                // Checked before anything is sent, so a missing delegate leaves the SAM unchanged.
                if (m_snmpEncryptionService == null)
                    throw new MissingMethodException(Constants.Artemis.ERR_MSG_INJECT_LAMBDA);
                // The delegate's returned string is sent as the SNMP message. Whatever the SAM
                // returns is ignored, but its errors still throw inside ExchangeSnmpMessage.
                ExchangeSnmpMessage(m_snmpEncryptionService(CurrentElbetoAdminEngineId, CurrentElbetoAdminUsername, activate ? Constants.Bits.ON_NIBBLE : Constants.Bits.OFF_NIBBLE,
                    Constants.Artemis.ARTEMIS_MIB_ID_USE_TEST_PRIVATE_KEY_VALUE));
            }
        }

        /// <summary>
        /// Sends the reset internal store MIB set over SNMP (always with the off nibble as value)
        /// and then, if requested, calls the base class Reset. The reboot runs only after the SNMP
        /// exchange returns without throwing.
        /// </summary>
        public void ResetInternalStore(bool withReboot)
        {
            m_logger.Debug(Constants.Artemis.SDI_RESET_INTERNAL_STORE);
            if (m_snmpEncryptionService == null)
                throw new MissingMethodException(Constants.Artemis.ERR_MSG_INJECT_LAMBDA);
            ExchangeSnmpMessage(m_snmpEncryptionService(CurrentElbetoAdminEngineId, CurrentElbetoAdminUsername, Constants.Bits.OFF_NIBBLE,
                Constants.Artemis.ARTEMIS_MIB_ID_RESET_INTERNAL_STORE));

            // reset if required
            if (withReboot)
                Reset();
        }

        /// <summary>
        /// Asks the SAM to scan and process media. An empty SamResponse value is reported as no
        /// card found. Otherwise the value bytes, decoded directly without a SEQUENCE wrapper, form
        /// the tagged data.
        /// </summary>
        public SamResponseTaggedData ScanAndProcessMedia()
        {
            m_logger.Debug(Constants.Artemis.SCAN);
            Payload root = new Payload();
            root.SamCommand = new SAMCommand();
            root.SamCommand.SamCommandScanAndProcessMedia = new NoArgument();

            byte[] chainingStatus;
            Payload response = Exchange(NodeID.EnumType.store, root, out chainingStatus);

            if (response.isErrorResponseSelected())
                throw new ArtemisMessageException(response, chainingStatus[0]);
            if (response.Response.SamResponse.Value.Length == 0)
            {
                m_logger.Error(Constants.Artemis.EMPTY_RESPONSE);
                throw new System.Exception(Constants.Artemis.NO_CARD_FOUND);
            }

            return MessageBuilder.Create().DecodeAny<SamResponseTaggedData>(response.Response.SamResponse.Value.ByteArrayToHexString());
        }

        /// <summary>
        /// Builds a scan command from the given frame protocols, keeping their order, and decodes
        /// the found card. Calling with no protocols sends an empty list. An empty answer throws
        /// with the no-card message.
        /// </summary>
        public CardInfo ScanFieldForCard(params FrameProtocol.EnumType[] protocols)
        {
            Payload root = new Payload();
            root.SamCommand = new SAMCommand();
            root.SamCommand.SamCommandScanFieldForCard = new HFScanParameters();
            List<byte> headerFramesAsByte = new List<byte>();
            //convert the parameters to a byte array list instead...
            foreach (FrameProtocol.EnumType headerFrame in protocols)
            {
                // GetEnumTag gives the protocol's encoding tag, and the cast keeps only its low
                // byte.
                headerFramesAsByte.Add((byte)MessageBuilder.GetEnumTag(headerFrame));
            }
            root.SamCommand.SamCommandScanFieldForCard.FrameProtocolList = new FrameProtocolList(headerFramesAsByte.ToArray());
            byte[] chainingStatus;
            Payload response = Exchange(NodeID.EnumType.store, root, out chainingStatus);

            if (response.isErrorResponseSelected())
                throw new ArtemisMessageException(response, chainingStatus[0]);
            if (response.Response.SamResponse.Value.Length == 0)
            {
                m_logger.Error(Constants.Artemis.EMPTY_RESPONSE);
                throw new System.Exception(Constants.Artemis.NO_CARD_FOUND);
            }
            // The response value holds only the contents of CardInfo, so it is wrapped in a
            // SEQUENCE before decoding, as in GetVersionInfo.
            String sequence = ASN1Util.BuildSequence(response.Response.SamResponse.Value.ByteArrayToHexString());
            CardInfo cardInfo = Decoder.Decode<CardInfo>(sequence);

            return cardInfo;
        }

        /// <summary>
        /// Passes a previously detected card to the SAM so later commands can refer to it. The
        /// response content is ignored, and only error answers throw.
        /// </summary>
        public void SetCardInfo(CardInfo card)
        {
            Payload root = new Payload();
            root.SamCommand = new SAMCommand();
            root.SamCommand.SamCommandSetDetectedCardInfo = new SamCommandSetDetectedCardInfo();
            // The CardInfo object itself becomes part of the command; the command is encoded
            // inside Exchange, so changes made to the object before that point are included.
            root.SamCommand.SamCommandSetDetectedCardInfo.DetectedCardInfo = card;
            byte[] chainingStatus;
            Payload response = Exchange(NodeID.EnumType.store, root, out chainingStatus);

            if (response.isErrorResponseSelected())
                throw new ArtemisMessageException(response, chainingStatus[0]);
        }

        /// <summary>
        /// Returns the tracking result from the first byte of the SamResponse value; any further
        /// bytes are ignored. An empty value throws with the no-tag message.
        /// </summary>
        public SamResponseTrackCard.EnumType TrackCard()
        {
            Payload root = new Payload();
            root.SamCommand = new SAMCommand();
            root.SamCommand.SamCommandTrackCard = new NoArgument();

            byte[] chainingStatus;
            Payload response = Exchange(NodeID.EnumType.store, root, out chainingStatus);

            if (response.isErrorResponseSelected())
                throw new ArtemisMessageException(response, chainingStatus[0]);
            if (response.Response.SamResponse.Value.Length == 0)
            {
                m_logger.Error(Constants.Artemis.EMPTY_RESPONSE);
                throw new System.Exception(Constants.Artemis.SCAN_FAIL_NO_TAG);
            }

            return (SamResponseTrackCard.EnumType)response.Response.SamResponse.Value[0];
        }

        /// <summary>
        /// Forwards with a null second argument. Of the three-argument overloads only the one
        /// taking a String after the tag accepts null there, so this call goes to the pinData
        /// overload with pinData null, not to the soRootOID overload.
        /// </summary>
        public SamResponseGetContentElement GetContentElement(
            ContentElementTag.EnumType contentElementTag, 
            CardInfo detectedCardInfo = null)
        { return GetContentElement(contentElementTag, null, detectedCardInfo); }


        /// <summary>
        /// Builds a content element request for the given tag. The optional hex root OID and the
        /// card info are added only when non-null. An error answer throws, an empty SamResponse
        /// value throws RESPONSE_NO_DATA, and otherwise the value is decoded as
        /// SamResponseGetContentElement.
        /// </summary>
        public SamResponseGetContentElement GetContentElement(
            String soRootOID,
            ContentElementTag.EnumType contentElementTag,
            CardInfo detectedCardInfo = null)
        {
            Payload root = new Payload();
            root.SamCommand = new SAMCommand();
            root.SamCommand.SamCommandGetContentElement = new SamCommandGetContentElement();
            root.SamCommand.SamCommandGetContentElement.ContentElementTag = new ContentElementTag();
            root.SamCommand.SamCommandGetContentElement.ContentElementTag.Value = contentElementTag;
            if(detectedCardInfo != null)
                root.SamCommand.SamCommandGetContentElement.DetectedCardInfo = detectedCardInfo;
            if (soRootOID != null)
                root.SamCommand.SamCommandGetContentElement.SoRootOID = soRootOID.HexStringToByteArray();

            byte[] chainingStatus;
            Payload response = Exchange(NodeID.EnumType.store, root, out chainingStatus);

            if (response.isErrorResponseSelected())
                throw new ArtemisMessageException(response, chainingStatus[0]);
            if (response.Response.SamResponse.Value.Length == 0)
            {
                m_logger.Error(Constants.Artemis.EMPTY_RESPONSE);
                throw new System.Exception(Constants.Artemis.RESPONSE_NO_DATA);
            }

            return MessageBuilder.Create().DecodeAny<SamResponseGetContentElement>(response.Response.SamResponse.Value.ByteArrayToHexString());
        }

        /// <summary>
        /// Same request as the soRootOID overload, except that pinData, if it has data, is sent as
        /// PIN entry info in hex and no root OID is set.
        /// </summary>
        public SamResponseGetContentElement GetContentElement( 
            ContentElementTag.EnumType contentElementTag,
            String pinData,
            CardInfo detectedCardInfo = null)
        {
            Payload root = new Payload();
            root.SamCommand = new SAMCommand();
            root.SamCommand.SamCommandGetContentElement = new SamCommandGetContentElement();
            root.SamCommand.SamCommandGetContentElement.ContentElementTag = new ContentElementTag();
            root.SamCommand.SamCommandGetContentElement.ContentElementTag.Value = contentElementTag;
            if(detectedCardInfo != null)
                root.SamCommand.SamCommandGetContentElement.DetectedCardInfo = detectedCardInfo;
            if (pinData.HasData())
                root.SamCommand.SamCommandGetContentElement.PinEntryInfo = pinData.HexStringToByteArray();

            byte[] chainingStatus;
            Payload response = Exchange(NodeID.EnumType.store, root, out chainingStatus);

            if (response.isErrorResponseSelected())
                throw new ArtemisMessageException(response, chainingStatus[0]);
            if (response.Response.SamResponse.Value.Length == 0)
            {
                m_logger.Error(Constants.Artemis.EMPTY_RESPONSE);
                throw new System.Exception(Constants.Artemis.RESPONSE_NO_DATA);
            }

            return MessageBuilder.Create().DecodeAny<SamResponseGetContentElement>(response.Response.SamResponse.Value.ByteArrayToHexString());
        }

        /// <summary>
        /// Adds an exit RF action to the soRootOID request; the action is always set, while the
        /// root OID and the card info stay optional.
        /// </summary>
        public SamResponseGetContentElement GetContentElement(
           String soRootOID, 
           ContentElementTag.EnumType contentElementTag, 
           ExitRfAction.EnumType exitRfAction,
           CardInfo detectedCardInfo = null)
        {
            Payload root = new Payload();
            root.SamCommand = new SAMCommand();
            root.SamCommand.SamCommandGetContentElement = new SamCommandGetContentElement();
            root.SamCommand.SamCommandGetContentElement.ContentElementTag = new ContentElementTag();
            root.SamCommand.SamCommandGetContentElement.ContentElementTag.Value = contentElementTag;
            root.SamCommand.SamCommandGetContentElement.ExitRfAction = new ExitRfAction();
            root.SamCommand.SamCommandGetContentElement.ExitRfAction.Value = exitRfAction;
            if (soRootOID != null)
                root.SamCommand.SamCommandGetContentElement.SoRootOID = soRootOID.HexStringToByteArray();
            if(detectedCardInfo != null)
                root.SamCommand.SamCommandGetContentElement.DetectedCardInfo = detectedCardInfo;

            byte[] chainingStatus;
            Payload response = Exchange(NodeID.EnumType.store, root, out chainingStatus);

            if (response.isErrorResponseSelected())
                throw new ArtemisMessageException(response, chainingStatus[0]);
            if (response.Response.SamResponse.Value.Length == 0)
            {
                m_logger.Error(Constants.Artemis.EMPTY_RESPONSE);
                throw new System.Exception(Constants.Artemis.RESPONSE_NO_DATA);
            }

            return MessageBuilder.Create().DecodeAny<SamResponseGetContentElement>(response.Response.SamResponse.Value.ByteArrayToHexString());
        }

        /// <summary>
        /// Exit RF action variant without a root OID; the empty value and decoding rules are the
        /// same as in the other GetContentElement overloads.
        /// </summary>
        public SamResponseGetContentElement GetContentElement( 
            ContentElementTag.EnumType contentElementTag, 
            ExitRfAction.EnumType exitRfAction,
            CardInfo detectedCardInfo = null)
        {
            Payload root = new Payload();
            root.SamCommand = new SAMCommand();
            root.SamCommand.SamCommandGetContentElement = new SamCommandGetContentElement();
            root.SamCommand.SamCommandGetContentElement.ContentElementTag = new ContentElementTag();
            root.SamCommand.SamCommandGetContentElement.ContentElementTag.Value = contentElementTag;
            root.SamCommand.SamCommandGetContentElement.ExitRfAction = new ExitRfAction();
            root.SamCommand.SamCommandGetContentElement.ExitRfAction.Value = exitRfAction;
            if(detectedCardInfo != null)
                root.SamCommand.SamCommandGetContentElement.DetectedCardInfo = detectedCardInfo;

            byte[] chainingStatus;
            Payload response = Exchange(NodeID.EnumType.store, root, out chainingStatus);

            if (response.isErrorResponseSelected())
                throw new ArtemisMessageException(response, chainingStatus[0]);
            if (response.Response.SamResponse.Value.Length == 0)
            {
                m_logger.Error(Constants.Artemis.EMPTY_RESPONSE);
                throw new System.Exception(Constants.Artemis.RESPONSE_NO_DATA);
            }

            return MessageBuilder.Create().DecodeAny<SamResponseGetContentElement>(response.Response.SamResponse.Value.ByteArrayToHexString());
        }

        /// <summary>
        /// Uses the second form of the command and returns SamResponse2's
        /// ResponseGetContentElement2. Unlike GetContentElement there is no empty value check, and
        /// an answer without SamResponse2 throws a null reference exception.
        /// </summary>
        public SamResponseGetContentElement2 GetContentElement2( 
            String soRootOID,
            ContentElementTag.EnumType contentElementTag,
            CardInfo detectedCardInfo = null)
        {
            Payload root = new Payload();
            root.SamCommand = new SAMCommand();
            root.SamCommand.SamCommandGetContentElement2 = new SamCommandGetContentElement();
            root.SamCommand.SamCommandGetContentElement2.ContentElementTag = new ContentElementTag();
            root.SamCommand.SamCommandGetContentElement2.ContentElementTag.Value = contentElementTag;
            if (soRootOID != null)
                root.SamCommand.SamCommandGetContentElement2.SoRootOID = soRootOID.HexStringToByteArray();
            if(detectedCardInfo != null)
                root.SamCommand.SamCommandGetContentElement2.DetectedCardInfo = detectedCardInfo;

            byte[] chainingStatus;
            Payload response = Exchange(NodeID.EnumType.store, root, out chainingStatus);

            if (response.isErrorResponseSelected())
                throw new ArtemisMessageException(response, chainingStatus[0]);

            return response.Response.SamResponse2.ResponseGetContentElement2;
        }

        /// <summary>
        /// Adds the exit RF action to the basic GetContentElement2 request; the result is taken the
        /// same way.
        /// </summary>
        public SamResponseGetContentElement2 GetContentElement2(
            String soRootOID, 
            ContentElementTag.EnumType contentElementTag, 
            ExitRfAction.EnumType exitRfAction,
            CardInfo detectedCardInfo = null)
        {
            Payload root = new Payload();
            root.SamCommand = new SAMCommand();
            root.SamCommand.SamCommandGetContentElement2 = new SamCommandGetContentElement();
            root.SamCommand.SamCommandGetContentElement2.ContentElementTag = new ContentElementTag();
            root.SamCommand.SamCommandGetContentElement2.ContentElementTag.Value = contentElementTag;
            if (soRootOID != null)
                root.SamCommand.SamCommandGetContentElement2.SoRootOID = soRootOID.HexStringToByteArray();
            if(detectedCardInfo != null)
                root.SamCommand.SamCommandGetContentElement2.DetectedCardInfo = detectedCardInfo;
            root.SamCommand.SamCommandGetContentElement2.ExitRfAction = new ExitRfAction();
            root.SamCommand.SamCommandGetContentElement2.ExitRfAction.Value = exitRfAction;

            byte[] chainingStatus;
            Payload response = Exchange(NodeID.EnumType.store, root, out chainingStatus);

            if (response.isErrorResponseSelected())
                throw new ArtemisMessageException(response, chainingStatus[0]);

            return response.Response.SamResponse2.ResponseGetContentElement2;
        }

/// <summary>
/// Adds the SeOS SO tag to the exit RF action variant. The Int32 is set as given, without a range
/// check here.
/// </summary>
public SamResponseGetContentElement2 GetContentElement2(
            String soRootOID, 
            ContentElementTag.EnumType contentElementTag, 
            ExitRfAction.EnumType exitRfAction,
            Int32 seosSoTag,
            CardInfo detectedCardInfo = null)
        {
            Payload root = new Payload();
            root.SamCommand = new SAMCommand();
            root.SamCommand.SamCommandGetContentElement2 = new SamCommandGetContentElement();
            root.SamCommand.SamCommandGetContentElement2.ContentElementTag = new ContentElementTag();
            root.SamCommand.SamCommandGetContentElement2.ContentElementTag.Value = contentElementTag;
            if (soRootOID != null)
                root.SamCommand.SamCommandGetContentElement2.SoRootOID = soRootOID.HexStringToByteArray();
            if(detectedCardInfo != null)
                root.SamCommand.SamCommandGetContentElement2.DetectedCardInfo = detectedCardInfo;
            root.SamCommand.SamCommandGetContentElement2.ExitRfAction = new ExitRfAction();
            root.SamCommand.SamCommandGetContentElement2.ExitRfAction.Value = exitRfAction;
            root.SamCommand.SamCommandGetContentElement2.SeosSoTag = seosSoTag;

            byte[] chainingStatus;
            Payload response = Exchange(NodeID.EnumType.store, root, out chainingStatus);

            if (response.isErrorResponseSelected())
                throw new ArtemisMessageException(response, chainingStatus[0]);

            return response.Response.SamResponse2.ResponseGetContentElement2;
        }

        /// <summary>
        /// Fullest GetContentElement2 form: root OID, tag, exit RF action, SeOS SO tag and media
        /// type filter. Only the root OID and the card info are optional.
        /// </summary>
        public SamResponseGetContentElement2 GetContentElement2(
            String soRootOID, 
            ContentElementTag.EnumType contentElementTag, 
            ExitRfAction.EnumType exitRfAction,
            Int32 seosSoTag,
            MediaTypeFilter.EnumType mediaTypeFilter,
            CardInfo detectedCardInfo = null)
        {
            Payload root = new Payload();
            root.SamCommand = new SAMCommand();
            root.SamCommand.SamCommandGetContentElement2 = new SamCommandGetContentElement();
            root.SamCommand.SamCommandGetContentElement2.ContentElementTag = new ContentElementTag();
            root.SamCommand.SamCommandGetContentElement2.ContentElementTag.Value = contentElementTag;
            if (soRootOID != null)
                root.SamCommand.SamCommandGetContentElement2.SoRootOID = soRootOID.HexStringToByteArray();
            if(detectedCardInfo != null)
                root.SamCommand.SamCommandGetContentElement2.DetectedCardInfo = detectedCardInfo;
            root.SamCommand.SamCommandGetContentElement2.ExitRfAction = new ExitRfAction();
            root.SamCommand.SamCommandGetContentElement2.ExitRfAction.Value = exitRfAction;
            root.SamCommand.SamCommandGetContentElement2.SeosSoTag = seosSoTag;
            root.SamCommand.SamCommandGetContentElement2.MediaTypeFilter = new MediaTypeFilter();
            root.SamCommand.SamCommandGetContentElement2.MediaTypeFilter.Value = mediaTypeFilter;

            byte[] chainingStatus;
            Payload response = Exchange(NodeID.EnumType.store, root, out chainingStatus);

            if (response.isErrorResponseSelected())
                throw new ArtemisMessageException(response, chainingStatus[0]);

            return response.Response.SamResponse2.ResponseGetContentElement2;
        }

/// <summary>
/// Writes newData to the content element identified by the OID bytes. rootOIDLen is passed through
/// as SoRootOIDLen without being checked against the length of oid. The result is SamResponse2's
/// ResponseSetContentElement.
/// </summary>
public SamResponseSetContentElement SetContentElement(
            Byte[] oid, 
            Int32 rootOIDLen, 
            Byte[] newData, 
            ContentElementTag.EnumType contentElementTag,
            CardInfo detectedCardInfo = null)
        {
            Payload root = new Payload();
            root.SamCommand = new SAMCommand();
            root.SamCommand.SamCommandSetContentElement = new SamCommandSetContentElement();
            root.SamCommand.SamCommandSetContentElement.ContentElementTag = new ContentElementTag();
            root.SamCommand.SamCommandSetContentElement.ContentElementTag.Value = contentElementTag;
            root.SamCommand.SamCommandSetContentElement.NewData = newData;
            root.SamCommand.SamCommandSetContentElement.SoOID = oid;
            root.SamCommand.SamCommandSetContentElement.SoRootOIDLen = rootOIDLen;
            if(detectedCardInfo != null)
                root.SamCommand.SamCommandSetContentElement.DetectedCardInfo = detectedCardInfo;

            byte[] chainingStatus;
            Payload response = Exchange(NodeID.EnumType.store, root, out chainingStatus);

            if (response.isErrorResponseSelected())
                throw new ArtemisMessageException(response, chainingStatus[0]);

            return response.Response.SamResponse2.ResponseSetContentElement;
        }

        /// <summary>
        /// Same write request with an exit RF action added.
        /// </summary>
        public SamResponseSetContentElement SetContentElement(
            Byte[] oid, 
            Int32 rootOIDLen, 
            Byte[] newData, 
            ContentElementTag.EnumType contentElementTag,
            ExitRfAction.EnumType exitRfAction,
            CardInfo detectedCardInfo = null)
        {
            Payload root = new Payload();
            root.SamCommand = new SAMCommand();
            root.SamCommand.SamCommandSetContentElement = new SamCommandSetContentElement();
            root.SamCommand.SamCommandSetContentElement.ContentElementTag = new ContentElementTag();
            root.SamCommand.SamCommandSetContentElement.ContentElementTag.Value = contentElementTag;
            root.SamCommand.SamCommandSetContentElement.NewData = newData;
            root.SamCommand.SamCommandSetContentElement.SoOID = oid;
            root.SamCommand.SamCommandSetContentElement.SoRootOIDLen = rootOIDLen;
            root.SamCommand.SamCommandSetContentElement.ExitRfAction = new ExitRfAction();
            root.SamCommand.SamCommandSetContentElement.ExitRfAction.Value = exitRfAction;
            if(detectedCardInfo != null)
                root.SamCommand.SamCommandSetContentElement.DetectedCardInfo = detectedCardInfo;

            byte[] chainingStatus;
            Payload response = Exchange(NodeID.EnumType.store, root, out chainingStatus);

            if (response.isErrorResponseSelected())
                throw new ArtemisMessageException(response, chainingStatus[0]);

            return response.Response.SamResponse2.ResponseSetContentElement;
        }
        /// <summary>
        /// Sends the deprecated switch APDU the same way Initialize sends the version APDU, and
        /// reports success only when the resulting status word equals the success value, instead of
        /// throwing.
        /// </summary>
        public bool SwitchToMiniloaderUsingDeprecatedFunction()
        {
            String response;
            if (m_transmitInterface is IReader)
            {
                // Encapsulate this simple command in DIRECT TRANSMIT command (use Reader NONE Encrypted mode)
                String directTransmit = PCSCConstants.READER_DIRECT_TRANSMIT_COMMAND;
                directTransmit += ASN1Util.BuildOctectString(Constants.Artemis.ARTEMIS_DEPRECATED_SWITH_TO_MINILOADER);
                // Sent straight to the underlying link, so no secure channel wrapping or Artemis
                // encapsulation applies even while a channel is current.
                m_transmitInterface.Transmit(directTransmit, out response);
                // Skip reader headers
                response = response.Remove(0, 12);
                byte tag;
                int length;
                // Keeps the value of the first TLV, then the last four characters of it, as in
                // Initialize.
                response = QuaroFen.ASN1Util.GetNextObject(response, out tag, out length);
                // Keep only ISO 7816 status code
                response = response.Substring(response.Length - 4, 4);
            }
            else
            {
                response = m_transmitInterface.Transmit(Constants.Artemis.ARTEMIS_DEPRECATED_SWITH_TO_MINILOADER);
            }
            // Example: an answer whose last four characters equal ARTEMIS_OPERATION_SUCCESS_APDU
            // gives true; any other status word gives false.
            return response == Constants.Artemis.ARTEMIS_OPERATION_SUCCESS_APDU;
        }

        /// <summary>
        /// Direct access to the current channel. Setting it makes Transmit wrap through the given
        /// client from then on, without any handshake.
        /// </summary>
        public ElbetoSecureChannelClient CurrentClientSecureChannel
        {
            get { return m_clientSecureChannel; }
            set { m_clientSecureChannel = value; }
        }

        /// <summary>
        /// Formats the key index as two upper-case hex digits and opens with it as the master key
        /// reference, for example 5 becomes "05" and 200 becomes "C8".
        /// </summary>
        public void OpenSecureChannel(ElbetoSecureChannelClient clientSecureChannel, byte masterKeyIndex, bool startTransactionForCardAPI)
        {
            OpenSecureChannel(clientSecureChannel, masterKeyIndex.ToString("X2"), startTransactionForCardAPI);
        }

        /// <summary>
        /// Runs a two-step handshake. InitAuth carries the client challenge, version 0 and the
        /// master key reference. ContinueAuth carries the client cryptogram and C-MAC computed from
        /// the server answer. The confirmation must unwrap to nothing. A failure after the channel
        /// id is known triggers a best-effort close before the error is rethrown.
        /// </summary>
        public void OpenSecureChannel(ElbetoSecureChannelClient clientSecureChannel, String masterKeyOID, bool startTransactionForCardAPI)
        {
            // The flag must be set before anything is sent so Transmit neither wraps nor unwraps
            // the handshake. The finally block always clears it.
            // Reopening the instance that is already current is refused. A different instance can
            // be opened while one is current, but only the first becomes current.
            if (m_clientSecureChannel == clientSecureChannel)
            {
                // Checked before the flag is raised, so a refused reopen leaves all state
                // unchanged.
                throw new ArgumentException(Constants.Artemis.OPENNESTEDSECURECHANNELS);
            }
            m_bInOpenCloseSecureChannel = true;
            try
            {
                Payload root = new Payload();
                root.SamCommand = new SAMCommand();
                root.SamCommand.SamCommandSecureChannelInitAuth = new SamCommandSecureChannelInitAuth();
                root.SamCommand.SamCommandSecureChannelInitAuth.ClientRandom = clientSecureChannel.ClientChallenge;
                root.SamCommand.SamCommandSecureChannelInitAuth.Version = 0;
                root.SamCommand.SamCommandSecureChannelInitAuth.MasterKeyReference = masterKeyOID.HexStringToByteArray();
                root.SamCommand.SamCommandSecureChannelInitAuth.StartTransactionForCardAPI = startTransactionForCardAPI;
                Payload decodedResponse;
                // The InitAuth message has no channel id in its route, since the SAM has not
                // assigned one yet.
                String syncEncoding = MessageBuilder.Create()
                    .WithRoute(NodeID.EnumType.Host, NodeID.EnumType.store, NodeID.EnumType.Host)
                    .Build(root);
                String strAnswer;
                Transmit(syncEncoding, out strAnswer);
                decodedResponse = MessageBuilder.Create()
                    .Decode<Payload>(strAnswer);
                // An error here is raised before the inner try, so no close is attempted for a
                // channel that never got an id.
                if (decodedResponse.isErrorResponseSelected())
                    throw new ArtemisMessageException(decodedResponse, Constants.Artemis.OPENSECURECHANNELERROR );
                // Takes the sixth byte of the answer header (hex characters 10 and 11) as the
                // channel id. This is the same header byte that WrapCommandAPDUBy sets and
                // UnwrapRapduOf checks.
                clientSecureChannel.secureChannelUID = Convert.ToByte(strAnswer.Substring(10, 2), 16);
                try
                {
                    byte[] secureChannelResponse = decodedResponse.Response.SamResponse.Value;
                    // Must return at least 32 bytes: the first 16 are the client cryptogram and
                    // the next 16 the C-MAC. A shorter array makes Array.Copy throw, which runs
                    // the close path below.
                    byte[] clientCryptogramAndCMac = clientSecureChannel.CheckServerAuthentication(secureChannelResponse);
                    byte[] clientCryptogram = new byte[16];
                    byte[] cmac = new byte[16];
                    Array.Copy(clientCryptogramAndCMac, 0, clientCryptogram, 0, 16);
                    Array.Copy(clientCryptogramAndCMac, 16, cmac, 0, 16);
                    root = new Payload();
                    root.SamCommand = new SAMCommand();
                    root.SamCommand.SamCommandSecureChannelContinueAuth = new SamCommandSecureChannelContinueAuth();
                    root.SamCommand.SamCommandSecureChannelContinueAuth.ClientCryptogram = clientCryptogram;
                    root.SamCommand.SamCommandSecureChannelContinueAuth.C_Mac = cmac;
                    // From here on the route carries the new channel id, so the SAM links
                    // ContinueAuth to this channel.
                    syncEncoding = MessageBuilder.Create()
                        .WithRoute(NodeID.EnumType.Host, NodeID.EnumType.store, NodeID.EnumType.Host, 0, clientSecureChannel.secureChannelUID)
                        .Build(root);
                    Transmit(syncEncoding, out strAnswer);
                    decodedResponse = MessageBuilder.Create()
                        .Decode<Payload>(strAnswer);
                    byte[] confirmationSecureChannelResponse = decodedResponse.Response.SamResponse.Value;
                    // Unwrap also checks the confirmation, so a bad MAC fails here. A non-empty
                    // result is rejected as well.
                    byte[] emptyResponse = clientSecureChannel.Unwrap(confirmationSecureChannelResponse);
                    if (emptyResponse.Length != 0)
                    {
                        throw new Exception(Constants.Artemis.UNEXPECTED_NON_EMPTY_RESPONSE + confirmationSecureChannelResponse + Constants.Artemis.FROM_TERMINATE_SECURE_CHANNEL);
                    }
                    // A second channel opened while another is current completes the handshake but
                    // does not take over the wrapping in Transmit.
                    if (m_clientSecureChannel == null)
                    {
                        m_clientSecureChannel = clientSecureChannel;
                    }
                }
                catch
                {
                    try
                    {
                        // Sends terminate unwrapped, since the handshake did not finish. This
                        // call's finally clears the flag and, if this channel had become current,
                        // clears it too.
                        CloseSecureChannel(clientSecureChannel, false);
                    }
                    catch
                    {
                    }
                    // Rethrows the handshake failure, not any error raised by the close attempt.
                    throw;
                }
            }
            finally
            {
                // Runs after the rethrow as well, so Transmit returns to wrapping through
                // whichever channel is current.
                m_bInOpenCloseSecureChannel = false;
            }
        }

        /// <summary>
        /// Sends a terminate command for the given channel and accepts only an empty SamResponse as
        /// success. Whatever the outcome, the finally drops the channel from m_clientSecureChannel
        /// if it was current, so a failed close still ends local wrapping.
        /// </summary>
        protected void CloseSecureChannel(ElbetoSecureChannelClient clientSecureChannel, bool sendOverSC)
        {
            // With the flag up, Transmit neither wraps nor unwraps. The command is therefore
            // wrapped by hand below when it must go over the channel, and the answer is decoded as
            // it arrives.
            m_bInOpenCloseSecureChannel = true;

            try
            {
                Payload root = new Payload();
                root.SamCommand = new SAMCommand();
                root.SamCommand.SamCommandSecureChannelTerminate = new NoArgument();
                Payload decodedResponse;
                // The route includes the channel id, so the SAM knows which channel to terminate.
                String syncEncoding = MessageBuilder.Create()
                    .WithRoute(NodeID.EnumType.Host, NodeID.EnumType.store, NodeID.EnumType.Host, 0, clientSecureChannel.secureChannelUID)
                    .Build(root);
                if (sendOverSC)
                {
                    // The manual wrap sets the same header byte and applies the same tags as
                    // Transmit would, but with the given client, not necessarily the current one.
                    syncEncoding = WrapCommandAPDUBy(clientSecureChannel, syncEncoding);
                }
                String strAnswer;
                Transmit(syncEncoding, out strAnswer);
                decodedResponse = MessageBuilder.Create()
                    .Decode<Payload>(strAnswer);
                if (decodedResponse.isErrorResponseSelected())
                    throw new ArtemisMessageException(decodedResponse, Constants.Artemis.CLOSESECURECHANNELERROR);
                // Success needs all three: a Response, holding the SamResponse alternative, with a
                // zero-length value. Any other answer falls through to the generic close error.
                if (decodedResponse.isResponseSelected() && decodedResponse.Response.isSamResponseSelected() && decodedResponse.Response.SamResponse.Value.Length == 0)
                    return;
                throw new Exception(Constants.Artemis.CLOSESECURECHANNELERROR);
            }
            finally
            {
                if (m_clientSecureChannel == clientSecureChannel)
                {
                    m_clientSecureChannel = null;
                }
                m_bInOpenCloseSecureChannel = false;
            }
        }

        /// <summary>
        /// The public close always sends the terminate over the channel being closed. The unwrapped
        /// form is used only by OpenSecureChannel's error path.
        /// </summary>
        public void CloseSecureChannel(ElbetoSecureChannelClient clientSecureChannel)
        {
            CloseSecureChannel(clientSecureChannel, true);
        }

        /// <summary>
        /// Splits off the 12-hex-character header and writes the channel id into its sixth byte.
        /// The value of the first TLV of the body is encrypted with the channel's Wrap and rebuilt
        /// under the CPORT tag. The original body tag is discarded, so it is not carried in the
        /// wrapped message.
        /// </summary>
        private String WrapCommandAPDUBy(ElbetoSecureChannelClient secureChannel, String command)
        {
            String apduHeader = command.Substring(0, 12);
            byte[] headerByTab = apduHeader.HexStringToByteArray();
            // Example: header bytes 01 02 03 04 05 00 with channel id 07 become 01 02 03 04 05 07.
            headerByTab[5] = secureChannel.secureChannelUID;
            apduHeader = headerByTab.ByteArrayToHexString();
            String apduDataAndLength = command.Remove(0, 12);
            byte encodingType;
            int len;
            // Only the first TLV is taken; anything after it in the body does not reach the
            // wrapped output.
            String data = ASN1Util.GetNextObject(apduDataAndLength, out encodingType, out len);
            String secureData = secureChannel.Wrap(data);
            return apduHeader + ASN1Util.Build(Constants.Artemis.ARTEMIS_ASN1_CPORT, secureData);
        }

        /// <summary>
        /// Leaves the response untouched unless its header's sixth byte carries this channel's id.
        /// A matching response has that byte reset to 0 and its body handled by shape: an error
        /// CPORT body, a 0xBD body holding 0xB3, or a 0xBD body decoded as a Payload. Any other
        /// outer tag throws NotSupportedException.
        /// </summary>
        private String UnwrapRapduOf(ElbetoSecureChannelClient secureChannel, String response)
        {
            String apduHeader = response.Substring(0, 12);
            byte[] headerByTab = apduHeader.HexStringToByteArray();
            if (headerByTab[5] == secureChannel.secureChannelUID)
            {
                headerByTab[5] = 0;
                apduHeader = headerByTab.ByteArrayToHexString();
                String apduDataAndLength = response.Remove(0, 12);
                // Matches on the first two hex characters only, the tag byte.
                if (apduDataAndLength.Substring(0, 2) == Constants.Artemis.ARTEMIS_ERROR_ASN1_CPORT)
                {
                    // Skips four hex characters, one tag byte and one length byte, so this branch
                    // expects a body length that fits in a single length byte.
                    String unwrappedData = secureChannel.Unwrap(apduDataAndLength.Substring(4));
                    return apduHeader + ASN1Util.Build(Constants.Artemis.ARTEMIS_ERROR_ASN1_CPORT, unwrappedData);
                }
                byte encodingType;
                int len;
                String followingData = ASN1Util.GetNextObject(apduDataAndLength, out encodingType, out len);
                // Only 0xBD bodies are unwrapped further; the value below is the content of that
                // outer object.
                if (encodingType == 0xBD)
                {
                    byte subEncodingType;
                    int subLen;
                    String subData = ASN1Util.GetNextObject(followingData, out subEncodingType, out subLen);
                    // A 0xB3 inner object holds the encrypted reply. It is decrypted and rebuilt
                    // as an ID-tagged object inside the RAPDU tag, so the plain decoder sees an
                    // ordinary response.
                    if (subEncodingType == 0xB3)
                    {
                        String unwrappedData;
                        unwrappedData = secureChannel.Unwrap(subData);
                        return apduHeader + ASN1Util.Build(Constants.Artemis.ARTEMIS_ASN1_RAPDU_TAG, ASN1Util.Build(Constants.Artemis.ARTEMIS_ASN1_ID_TAG, unwrappedData));
                    }

                    // Other 0xBD bodies are decoded as a complete Payload from the body, without
                    // the header.
                    Payload decodedResponse = MessageBuilder.Create().DecodeAny<Payload>(apduDataAndLength);
                    if (decodedResponse.isErrorResponseSelected())
                    {
                        if (m_clientSecureChannel == secureChannel)
                        {
                            // An error from the SAM ends the channel locally. The response is then
                            // returned unchanged, original channel id included, and Exchange's
                            // decoder reports the error.
                            m_clientSecureChannel = null;
                        }
                    }
                    else if (decodedResponse.isResponseSelected())
                    {
                        // The SamResponse value is passed through the channel's Unwrap, and the
                        // result becomes the value of a fresh plain SamResponse.
                        byte[] defaultRMAC = secureChannel.Unwrap(decodedResponse.Response.SamResponse.Value);
                        Payload unwrapResponse = new Payload();
                        unwrapResponse.Response = new Response();
                        unwrapResponse.Response.SamResponse = new SamResponse();
                        unwrapResponse.Response.SamResponse.Value = defaultRMAC;
                        // The rebuilt Payload's own first 12 hex characters are dropped, and the
                        // adjusted header is placed in front of the rebuilt body.
                        return apduHeader + MessageBuilder.Create()
                            .Build(unwrapResponse)
                            .Remove(0,12);
                    }
                }
                else
                {
                    throw new NotSupportedException(Constants.Artemis.UNEXPECTED_RESPONSE_ASN1_TAGGING);
                }
            }
            // Reached for responses with another channel id, and for 0xBD bodies whose Payload is
            // an error or holds neither alternative checked above.
            return response;
        }

        /// <summary>
        /// Order matters: secure channel wrapping is applied before encapsulation, so the length
        /// byte counts the wrapped command, and the answer is unwrapped after the link returns.
        /// Both wrapping steps are skipped while a channel is being opened or closed. Returns the
        /// link status; the message body comes back through output.
        /// </summary>
        public override String Transmit(String input, out String output)
        {
            m_logger.Debug(Constants.Artemis.TRANSMIT_INPUT + input);
            if (!m_bInOpenCloseSecureChannel && m_clientSecureChannel != null)
            {
                input = WrapCommandAPDUBy(m_clientSecureChannel, input);
                m_logger.Debug(Constants.Artemis.TRANSMIT_INPUT_SECURE_CHANNEL + input);
            }
            if (m_bForceAPDUEncapsulationMode)
            {
                // We need to fill LE field with answer length in order for this command to be correctly handled at next stages.
                input = Constants.Artemis.ARTEMIS_APDU_COMMAND_PREFIX + (input.Length / 2).ToString("X2") + input + Constants.Artemis.ARTEMIS_APDU_COMMAND_SUFFIX;
                m_logger.Debug(Constants.Artemis.TRANSMIT_INPUT_PREFIX_SUFFIX + input);
            }
            // The underlying link sees only the final form, wrapped and encapsulated as needed.
            string status = m_transmitInterface.Transmit(input, out output);
            m_logger.Debug(Constants.Artemis.TRANSMIT_OUTPUT + output);
            if (!m_bInOpenCloseSecureChannel && m_clientSecureChannel != null)
            {
                try
                {
                    // Unwrapping uses m_clientSecureChannel, and the unwrap call itself can clear
                    // that field, when it meets an error response.
                    output = UnwrapRapduOf(m_clientSecureChannel, output);
                    m_logger.Debug(Constants.Artemis.TRANSMIT_OUTPUT_SECURE_CHANNEL + output);
                }catch
                {
                    // Any unwrap failure, including a MAC or tag error, ends the channel locally
                    // before the exception reaches the caller. Later commands are then sent in
                    // plain form until a new channel is opened.
                    m_clientSecureChannel = null;
                    throw;
                }
            }
            // The status comes from the link and is never changed by unwrapping.
            m_logger.Debug(Constants.Artemis.TRANSMIT_STATUS + status);
            return status;
        }

        public override String Transmit(String input)
        {
            // The body goes through the same wrapping and unwrapping but is thrown away; only the
            // link status is returned.
            String output;
            return Transmit(input, out output);
        }

        /// <summary>
        /// Sends with an answer expected, so SAM errors raise exceptions; the returned SNMP body is
        /// discarded.
        /// </summary>
        public override void SendSnmpMessage(string snmpMessage)
        {
            SendSnmpMessage(snmpMessage, true);
        }

        /// <summary>
        /// With expectAnswer false the message is routed to no return node and this returns right
        /// after sending, without waiting for or checking an answer.
        /// </summary>
        public void SendSnmpMessage(string snmpMessage, bool expectAnswer)
        {
            ExchangeSnmpMessage(snmpMessage, expectAnswer);
        }

        /// <summary>
        /// Default form: the SAM is expected to answer, and its SNMP reply is returned as hex.
        /// </summary>
        public override string ExchangeSnmpMessage(string snmpMessage)
        {
            return ExchangeSnmpMessage(snmpMessage, true);
        }

        /// <summary>
        /// Wraps the hex SNMP message in a ProcessSNMPMessage command for the store node and
        /// returns the SamResponse value in hex. When replay on out-of-band messages is on, an
        /// answer holding the Other alternative is stored and the message is sent again, as in
        /// Exchange, but there is no replay for the deprecated error.
        /// </summary>
        public string ExchangeSnmpMessage(string snmpMessage, bool expectAnswer)
        {
            Payload root = new Payload();
            root.SamCommand = new SAMCommand();
            root.SamCommand.SamCommandProcessSNMPMessage = snmpMessage.HexStringToByteArray();
            Payload decodedResponse;
            String strAnswer;
            // The third route node says where the reply goes: Host when an answer is expected,
            // none otherwise.
            String syncEncoding = MessageBuilder.Create()
                .WithRoute(NodeID.EnumType.Host, NodeID.EnumType.store,
                    expectAnswer ? NodeID.EnumType.Host : NodeID.EnumType.none)
                .Build(root);

            while(true) {
                String response = Transmit(syncEncoding, out strAnswer);
                // Returns before any status check, so failures of fire-and-forget messages stay
                // unseen here.
                if (!expectAnswer)
                    return String.Empty;

                // From APDU response, remove the status and check if an error occured
                if (response != String.Empty && response != Constants.Artemis.ARTEMIS_OPERATION_SUCCESS_APDU)
                    throw new System.Exception(Constants.Artemis.UNDEFINED_SAM_ERROR + response);
                // now check for Artemis Errors
                decodedResponse = MessageBuilder.Create().Decode<Payload>(strAnswer);
                if (decodedResponse.isErrorResponseSelected())
                {
                    // Built without a status byte, unlike the exceptions thrown by Exchange.
                    throw new ArtemisMessageException(decodedResponse);
                }
                if (!decodedResponse.isResponseSelected())
                    throw new System.Exception(Constants.Artemis.UNEXPECTED_RESPONSE + strAnswer);
                // The out-of-band check happens only after the answer is known to be a Response,
                // so Other answers go to the shared list and loop.
                if (m_bReplayOnOutOfBandMessage && decodedResponse.Response.isOtherSelected())
                {
                    m_listOutOfBandMessages.Add(decodedResponse);
                }
                else
                {
                    break;
                }
            }
            // After the loop the Response must be the SamResponse alternative; SamResponse2 and
            // Other (when replay is off) are rejected with the raw answer in the message.
            if (!decodedResponse.Response.isSamResponseSelected())
                throw new System.Exception(Constants.Artemis.UNEXPECTED_RESPONSE + strAnswer);
            return decodedResponse.Response.SamResponse.Value.ByteArrayToHexString();
        }
    }
}
