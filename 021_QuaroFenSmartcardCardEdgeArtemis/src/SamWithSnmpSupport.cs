using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

using QuaroFen;
using QuaroFen.SDI.SnmpV3;
using QuaroFen.Smartcard;
using QuaroFen.Smartcard.Cryptography;
using QuaroFen.Smartcard.Reader;
using QuaroFen.Smartcard.PCSC;
using log4net;
using log4net.Config;
using log4net.Repository.Hierarchy;

namespace QuaroFen.Smartcard.CardEdge.Artemis
{
    /// <summary>
    /// Special version for SAM objects allowing SNMP transactions
    /// </summary>
    public abstract class SamWithSnmpSupport: GenericSam
    {
        #region Constants

        /// <summary>
        /// SNMP Engine ID for Loader chips.
        /// </summary>
        public const string SLE88_GENESIS_ENGINEID = "2B0601040181E438010103050601";

        /// <summary>
        /// SNMP username targetting the 2b0601040181e4380101040804 Management Information 
        /// Base (MIB) node.
        /// </summary>
        public const string SLE88_GENESIS_USERNAME = "2B0601040181E4380101040804";

        /// <summary>
        /// SNMP username used to target the 2b0601040181e438010104080C Management Information 
        /// Base (MIB) node.
        /// </summary>
        public const string SNMPLOADER_ADMIN_USERNAME = "2B0601040181E438010104080C";

        /// <summary>
        /// SNMP username targetting the 2b0601040181e438010104080F Management Information 
        /// Base (MIB) node, used to access the Artemis SAM administrative API.
        /// </summary>
        public const string ARTEMIS_SAM_HIDADMIN_USERNAME = "2B0601040181E438010104080F";

        /// <summary>
        /// Target Management Information Base (MIB) node for external applications communications. External applications
        /// include the Miniloader, the SnmpLoader and the ArtemisSAM.
        /// </summary>
        protected const string EXTERNAL_APP_NODE = "44";

        /// <summary>
        /// Target Management Information Base (MIB) node for direct access SAM communications. External applications
        /// include the Miniloader, the SnmpLoader and the ArtemisSAM.
        /// </summary>
        protected const string DIRECT_ACCESS_SAM_NODE = "58";

        /// <summary>
        /// SMx component timeout.
        /// </summary>
        protected const string TIMEOUT = "0000";

        /// <summary>
        /// SMx component priority.
        /// </summary>
        protected const string PRIORITY = "00";

        #endregion

        #region Private Elements

        /// <summary>
        /// Each cached value stays null until first read and is reset to null by
        /// ClearSnmpContextCache, so null always means "query the SAM again".
        /// </summary>
        private string cachedElbetoAdminEngineId;
        private string cachedElbetoAdminUsername;
        /// <summary>
        /// Holds the chip specific engine ID, which is queried within the context of the current
        /// engine ID rather than the username.
        /// </summary>
        private string cachedChipSpecificEngineId;
        private List<string> cachedRegisteredEngineIds;


        #endregion

        /// <summary>
        /// Sends an SNMP Message to the target SMx.
        /// </summary>
        /// <param name="snmpMessage">SNMP Message to Send, SNMP established framing is not needed.</param>
        public abstract void SendSnmpMessage(string snmpMessage);

        /// <summary>
        /// Exchanges an SNMP Message with the target SMx.
        /// </summary>
        /// <param name="snmpMessage">SNMP Message to Exchange, SNMP established framing is not needed.</param>
        /// <returns>The SMx' SNMP Response, SNMP established framing is removed.</returns>
        public abstract string ExchangeSnmpMessage(string snmpMessage);

        /// <summary>
        /// All SNMP traffic goes through the transmit interface handed to the base class, so the
        /// caches below belong to that one connection.
        /// </summary>
        protected SamWithSnmpSupport(ITransmit transmitInterface) : base(transmitInterface)
        {
            
        }

        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #region SnmpSam Interface

        /// <summary>
        /// Clears the cached variables pertaining to SNMP.
        /// </summary>
        public override void ClearCachedVariables()
        {
            // The base caches are cleared first, then the SNMP ones, so that no stale engine ID or
            // username survives a reset of the base state.
            base.ClearCachedVariables();
            ClearSnmpContextCache();
        }

        /// <summary>
        /// Builds an SNMP ContextEngineIdDiscoveryRequest
        /// </summary>
        /// <param name="transactionId">Transaction ID used in the message. It is usually recommended this number
        /// is incremental.</param>
        /// <returns>The ContextEngineIdDiscoveryRequest with the given parameters.</returns>
        private string BuildContextEngineIdDiscoveryRequest(uint transactionId)
        {
            // The request is sent with no username, key, context engine ID or context name, so the
            // SAM answers with a report that carries its own context engine ID.
            SnmpV3 snmpV3 = new SnmpV3();
            snmpV3.SetConfiguration(username: null, authKey: null, contextEngineId: null, privKey: null);
            const uint zeroValue = 0;
            return snmpV3.buildSnmpMessage(
                type: PDUType.SNMP_V3_GET_REQ_MSG,
                oid: string.Empty,
                value: string.Empty,
                flags: ProtocolFlags.SNMP_V3_USE_REPORTABLE,
                maxSize: zeroValue,
                nonRepeaters: zeroValue,
                requestId: transactionId,
                errorIndex: zeroValue,
                errorStatus: zeroValue,
                contextEngineId: string.Empty,
                contextName: string.Empty);
        }

        /// <summary>
        /// Executes an SNMP request within the given SnmpV3 objects' contextEngineID, getting the answer
        /// from the target SAM and interpreting it to output a relevant list of answers.
        /// </summary>
        private List<VarBind> ExecuteSnmpRequestInContext(SnmpV3 snmpContext, string snmpOid)
        {
            // The request is built with the reportable flag, so a SAM that cannot serve it replies
            // with a report instead of staying silent.
            string snmpMessage = snmpContext.buildSnmpMessage(
                PDUType.SNMP_V3_GET_REQ_MSG,
                oid: snmpOid,
                value: null,
                flags: ProtocolFlags.SNMP_V3_USE_REPORTABLE);

            // This is a full round trip: the request is split into APDUs and the reply is
            // collected again before it is parsed.
            string snmpAnswer = ExchangeSnmpMessage(snmpMessage);
            SnmpV3Message myAnswer = snmpContext.AnalyseSnmpAnswer(snmpAnswer);
            return myAnswer.VarBinds;
        }

        /// <summary>
        /// Gets the list of Engine IDs registered within the SMx, queried in the context of a given EngineID.
        /// </summary>
        /// <param name="engineId">String representation of the Engine ID used as context.</param>
        /// <returns>List of string representations of registered Engine IDs.</returns>
        private List<string> GetRegisteredEngineIdList(string engineId)
        {
            // Every returned VarBind is compared with this OID, so the string must use the same
            // hex form that Util.ByteArrayToHexString produces.
            string engineIdListSnmpOid = "<registered engine ids OID>";

            SnmpV3 snmpContext = new SnmpV3();
            snmpContext.SetConfiguration(username: null, authKey: null, contextEngineId: engineId, privKey: null);

            // Only the first VarBind whose OID matches is decoded. Other VarBinds in the reply are
            // skipped.
            foreach (VarBind varBind in ExecuteSnmpRequestInContext(snmpContext, engineIdListSnmpOid))
            {
                if (Util.ByteArrayToHexString(varBind.Oid) != engineIdListSnmpOid)
                {
                    continue;
                }

                List<string> engineIds = new List<string>();
                string remaining = Util.ByteArrayToHexString(varBind.Value);
                byte tag;
                int length;
                // The value is a run of ASN.1 objects placed back to back. Each call consumes one
                // object, so an empty value gives an empty list rather than an exception.
                while (remaining.Length > 0)
                {
                    engineIds.Add(ASN1Util.GetNextObject(remaining, out tag, out length, out remaining));
                }
                return engineIds;
            }

            // This is reached only when no returned VarBind carries the requested OID.
            throw new ApplicationException("GetRegisteredEngineIdList: The engine ID list could not be retrieved.");
        }

        /// <summary>
        /// Gets the list of registered username for a given EngineID. That both are registered within the SMx
        /// is a prerequisite so that the answer is valid, else exception is thrown.
        /// </summary>
        /// <param name="engineId">String representation of an Engine ID.</param>
        /// <returns>List of string representations of registered usernames.</returns>
        private List<string> GetRegisteredUsernameList(string engineId)
        {
            //Artemis Customization SNMP Object Identifier
            string getUsernameSnmpOid = "2B0601040181E438010103010701";

            // The query runs in the context of the given engine ID. If that engine is not
            // registered, no matching VarBind comes back and the method throws.
            SnmpV3 snmpContext = new SnmpV3();
            snmpContext.SetConfiguration(username: null, authKey: null, contextEngineId: engineId, privKey: null);

            List<VarBind> myAnswer = ExecuteSnmpRequestInContext(snmpContext, getUsernameSnmpOid);

            foreach (VarBind myVarBind in myAnswer)
            {
                if (Util.ByteArrayToHexString(myVarBind.Oid) == getUsernameSnmpOid)
                {
                    List<string> usernameList = new List<string>();
                    string remainingBytes = Util.ByteArrayToHexString(myVarBind.Value);
                    byte objectTag;
                    int objectLength;
                    // Each registered username is a separate ASN.1 object inside the value, and
                    // the loop stops once the remaining hex string is empty.
                    while (remainingBytes.Length > 0)
                    {
                        usernameList.Add(ASN1Util.GetNextObject(remainingBytes, out objectTag, out objectLength, out remainingBytes));
                    }
                    return usernameList;
                }
            }

            //If we reach this point, that means we could not find the useful VarBind to interpret
            //the answer.
            throw new ApplicationException("GetRegisteredUsernameList: The username is not registered.");
        }

        /// <summary>
        /// Gets theEngineID within which the SAM has been targeted
        /// </summary>
        /// <returns>The EngineID within which the SAM replied.</returns>
        private string GetCurrentEngineId()
        {
            // The parser needs no configuration, because only the context engine ID is read from
            // the discovery reply.
            SnmpV3 snmpV3 = new SnmpV3();
            // Request ID 257 is fixed, so every discovery uses the same transaction ID.
            string answerToDiscovery = ExchangeSnmpMessage(BuildContextEngineIdDiscoveryRequest(257));
            SnmpV3Message answer = snmpV3.AnalyseSnmpAnswer(answerToDiscovery);
            return Util.ByteArrayToHexString(answer.ContextEngineID);
        }
        /// <summary>
        /// Picks the username to use for administration on the current engine. The well known admin
        /// name is preferred, and a single registered name is accepted as a fallback; anything else
        /// throws.
        /// </summary>
        private string GetCurrentUsername(string currentEngineId)
        {
            // The Genesis engine is matched by constant and never queried, so no SNMP round trip
            // happens for it.
            if (currentEngineId == SLE88_GENESIS_ENGINEID)
            {
                return SLE88_GENESIS_USERNAME;
            }

            List<string> registeredUsernames  = GetRegisteredUsernameList(currentEngineId);

            // The expected admin username depends on the concrete type: SnmpLoader looks for the
            // loader admin name, and every other subclass looks for the Artemis SAM admin name.
            if (this is SnmpLoader)
            {
                if (registeredUsernames.Contains(SNMPLOADER_ADMIN_USERNAME))
                {
                    return SNMPLOADER_ADMIN_USERNAME;
                }
                else if (registeredUsernames.Count == 1)
                {
                    return registeredUsernames[0];
                }
                else
                {
                    throw new Exception("Unknown username.  Unable to determines full admin privileges.");
                }
                
            }
            else
            {
                if (registeredUsernames.Contains(ARTEMIS_SAM_HIDADMIN_USERNAME))
                {
                    return ARTEMIS_SAM_HIDADMIN_USERNAME;
                }
                else if (registeredUsernames.Count == 1)
                {
                    return registeredUsernames[0];
                }
                else
                {
                    throw new Exception("Unknown username.  Unable to determines full admin privileges.");
                }
                
            }
        }

        /// <summary>
        /// Reads the chip specific admin engine ID as the raw hex of the matching VarBind value,
        /// queried within the given engine's context.
        /// </summary>
        private string GetChipSpecificEngineId(string engineId)
        {
            //Chip specific admin EngineID
            string engineIdRequestNumber = "2B0601040181E438010103040601";

            SnmpV3 snmpContext = new SnmpV3();
            snmpContext.SetConfiguration(username: null, authKey: null, contextEngineId: engineId, privKey: null);

            List<VarBind> myAnswer = ExecuteSnmpRequestInContext(snmpContext, engineIdRequestNumber);

            foreach (VarBind myVarBind in myAnswer)
            {
                if (Util.ByteArrayToHexString(myVarBind.Oid) == engineIdRequestNumber)
                {
                    return Util.ByteArrayToHexString(myVarBind.Value); ;
                }
            }

            //If we reach this point, that means we could not find the useful VarBind to interpret
            //the answer.
            throw new ApplicationException("GetSpecificEngineId: Engine Id could not be retrieved.");
        }

        /// <summary>
        /// Creates the SNMP capable SAM object for the given transmission interface.
        /// </summary>
        /// <param name="transmitInterface">The interface of the transmission.</param>
        /// <returns>A new SnmpLoader using the given interface.</returns>
        public static SamWithSnmpSupport CreateInstance(ITransmit transmitInterface)
        {
            // Every instance made by this factory is an SnmpLoader, whatever kind of transmit
            // interface is passed in.
            return new SnmpLoader(transmitInterface);
        }

        /// <summary>
        /// Clears the cachedElbetoAdminEngineID variable that should be considered as constant once 
        /// it has been read from the SAM. Must be explicitely done when the SNMP context has been
        /// ended.
        /// </summary>
        public void ClearSnmpContextCache()
        {
            // All four caches are reset together because the username, the registered list and the
            // chip ID are all derived from the current engine ID.
            cachedElbetoAdminEngineId = null;
            cachedElbetoAdminUsername = null;
            cachedRegisteredEngineIds = null;
            cachedChipSpecificEngineId = null;
        }

        /// <summary>
        /// Retrieves the Engine ID of the SAM's SNMP agent that is being targetted.
        /// </summary>
        public string CurrentElbetoAdminEngineId
        {
            get
            {
                if (cachedElbetoAdminEngineId == null)
                {
                    // The first read triggers a discovery round trip, and later reads return the
                    // cached value until the cache is cleared.
                    cachedElbetoAdminEngineId = GetCurrentEngineId();
                }
                return cachedElbetoAdminEngineId;
            }
        }

        /// <summary>
        /// Retrieves the Username of the SAM's SNMP agent that is being targetted.
        /// </summary>
        public string CurrentElbetoAdminUsername
        {
            get
            {
                if (cachedElbetoAdminUsername == null)
                {
                    // This reads CurrentElbetoAdminEngineId first, so a cold cache can cost two or
                    // more exchanges with the SAM.
                    cachedElbetoAdminUsername = GetCurrentUsername(CurrentElbetoAdminEngineId);
                }
                return cachedElbetoAdminUsername;
            }
        }

        /// <summary>
        /// Retrieves the list of Engine IDs registered on the SAM's SNMP agent that is being targetted.
        /// </summary>
        public List<string> RegisteredEngineIds
        {
            get
            {
                if (cachedRegisteredEngineIds == null)
                {
                    // The returned list is the cached instance itself, so changes made by a caller
                    // will be seen by later reads.
                    cachedRegisteredEngineIds = GetRegisteredEngineIdList(CurrentElbetoAdminEngineId);
                }
                return cachedRegisteredEngineIds;
            }
        }

        /// <summary>
        /// Cached in cachedChipSpecificEngineId and keyed
        /// only on the current engine ID.
        /// </summary>
        public string ChipSpecificEngineId
        {
            get
            {
                if (cachedChipSpecificEngineId == null)
                {
                    cachedChipSpecificEngineId = GetChipSpecificEngineId(CurrentElbetoAdminEngineId);
                }
                return cachedChipSpecificEngineId;
            }
        }

        /// <summary>
        /// Gets the List of Registered username on a given EngineId.
        /// </summary>
        public List<string> GetRegisteredUsernames(string engineId)
        {
            // Not cached: every call queries the SAM again.
            return GetRegisteredUsernameList(engineId);
        }


        /// <summary>
        /// Sets the Encrypted Genesis keys to the Target SMx.
        /// </summary>
        /// <param name="encryptedGenesisKeys">Genesis keys to set. Keys must be encrypted using the Loader's
        /// Public key via the ASOL or PKCS#7 encryption mechanism.</param>
        public void SetGenesisKeys(string encryptedGenesisKeys)
        {
            string rapdu;
            // A reader needs the SNMP framing added by hand, and the status word is then taken
            // from the last 4 hex characters of the unwrapped reply.
            if (m_transmitInterface is IReader)
            {
                // Explicit SNMPMessage Framing 
                string command = Constants.SNMPLOADER_FRAMING_BEGIN; // SEQ Framing
                // The length byte is the key length in bytes, with two hex characters per byte.
                // For example, 200 hex characters give 100 bytes, written as "64". Keys longer
                // than 255 bytes take more than two hex digits, which breaks the one-byte length
                // field.
                command += ASN1Util.BuildOctectString(Constants.SNMPLOADER_SET_COMMAND + (encryptedGenesisKeys.Length / 2).ToString("X2") + encryptedGenesisKeys);
                string snmpAnswer;
                m_transmitInterface.Transmit(command, out snmpAnswer);
                // Drops the 12 hex characters (6 bytes) of framing header before the ASN.1 object
                // that holds the APDU response.
                snmpAnswer = snmpAnswer.Remove(0, 12);
                byte objectTag;
                int objectLength;
                snmpAnswer = ASN1Util.GetNextObject(snmpAnswer, out objectTag, out objectLength);
                rapdu = snmpAnswer.Substring(snmpAnswer.Length - 4, 4);
            }
            else
            {
                rapdu = m_transmitInterface.Transmit(Constants.SNMPLOADER_SET_COMMAND + (encryptedGenesisKeys.Length / 2).ToString("X2") + encryptedGenesisKeys);
            }
            // Any status word other than 9000 is treated as failure, and its value is included in
            // the exception text.
            if (rapdu != "9000")
            {
                throw new Exception("Error Setting Genesis Keys : " + rapdu);
            }
        }
        #endregion
    }

    /// <summary>
    /// A description of internal state of the variable eeprom area
    /// New states are added as needed
    /// </summary>
    public enum SamState
    {
        [Description("Virgin")]
        Virgin,
        [Description("MiniLoader")]
        MiniLoader,
        [Description("SnmpLoader")]
        SnmpLoader,
        [Description("ArtemisSAM")]
        ArtemisSAM,
        [Description("ProductionSAM")]
        ProductionSAM,
        [Description("MergeSAM")]
        MergeSAM,
        [Description("DanteConfigurationSAM")]
        DanteConfigurationSAM,
        [Description("FieldSAM")]
        FieldSAM,
        [Description("Unknown Chip")]
        Unknown,

    }

    /// <summary>
    /// Adapts SNMP exchanges to APDUs. On a reader it wraps every command in SNMP framing, and it
    /// splits long messages into chunks.
    /// </summary>
    public class SnmpLoader:SamWithSnmpSupport
    {
        public SnmpLoader(ITransmit transmitInterface)
            : base(transmitInterface)
        {
            // This is always true for this class, so the extended length path is the one used by
            // SendSnmpMessage and ExchangeSnmpMessage.
            cachedIsLoader = true;
            if (transmitInterface is QuaroFen.Smartcard.Reader.IReader)
            {
                // A reader transport needs the framing. Any other ITransmit is sent raw unless
                // OSDPMode is turned on later.
                framedMode = true;
            }
            else
            {
                framedMode = false;
            }
        }

        private static readonly log4net.ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private bool framedMode;

        private bool cachedIsLoader;

        private bool osdpMode = false;

        public bool OSDPMode
        {
            get { return osdpMode; }
            set { 
                osdpMode = value;
                // Turning OSDP off leaves framedMode as it was, so framing stays on once OSDP has
                // been enabled.
                if (value)
                    framedMode = true; // In OSDP mode Framed mode has to be true
            }
        }


        public override string Transmit(string input, out string output)
        {
            log.Debug("Transmit -> " + input);
            if (framedMode)
            {
                // In OSDP mode the caller's input is sent as it is, and only the reply is
                // unwrapped.
                if (!osdpMode)
                    input = Constants.SNMPLOADER_FRAMING_BEGIN + ASN1Util.BuildOctectString(input);
                log.Debug("Transmit Framed-> " + input);
            }
            string sw = m_transmitInterface.Transmit(input, out output);
            if (framedMode)
            {
                log.Debug("Received Framed-> " + output);
                if (osdpMode)
                {
                    // The OSDP reply header is 20 hex characters here, as in the
                    // single-argument overload. Change these offsets only together with the
                    // transport.
                    output = output.Remove(0, 20);
                }
                else
                {
                    output = output.Remove(0, 12);
                }
                byte objectTag;
                int objectLength;
                output = ASN1Util.GetNextObject(output, out objectTag, out objectLength);
                // The last 4 hex characters of the unwrapped object are the status word, and they
                // are removed from output so the caller gets the data only.
                sw = output.Substring(output.Length - 4, 4);
                output = output.Remove(output.Length - 4, 4);
            }
            log.Debug("Transmit Unframed-> " + output);
            log.Debug("Transmit SW-> " + sw);
            return sw;
        }

        public override string Transmit(string input)
        {
            log.Debug("Transmit -> " + input);
            string sw;
            if (framedMode)
            {
                if (!osdpMode)
                    input = Constants.SNMPLOADER_FRAMING_BEGIN + ASN1Util.BuildOctectString(input);
                log.Debug("Transmit Framed-> " + input);
                string output;
                sw = m_transmitInterface.Transmit(input, out output);
                log.Debug("Received Framed-> " + output);
                if (osdpMode)
                {
                    output = output.Remove(0, 20);
                }
                else
                {
                    output = output.Remove(0, 12);
                }
                byte objectTag;
                int objectLength;
                output = ASN1Util.GetNextObject(output, out objectTag, out objectLength);
                sw = output.Substring(output.Length - 4, 4);
                // Unlike the two-argument overload, the status word is left on the unwrapped
                // output. That output is used only for logging.
                log.Debug("Transmit Unframed-> " + output);
            }
            else
            {
                sw = m_transmitInterface.Transmit(input);
            }

            log.Debug("Transmit SW-> " + sw);
            return sw;
        }

        #region SnmpSam Interface
        /// <summary>
        /// SnmpLoader operates at APDU level, each packet is maximum 255 bytes long
        /// A single SNMP request may leads to multiple APDU sessions.
        /// </summary>
        /// <param name="snmpMessage">SNMP message to host in one or multiple APDU sessions</param>
        public override void SendSnmpMessage(string snmpMessage)
        {

            string sw;
            const int MAX_SIZE_PDU = 255;
            int chunk_size;
           
            // Loader chunks are 756 bytes with an extended length field, while other chunks are
            // 255 bytes with a one-byte length.
            if (cachedIsLoader) { 
                chunk_size = 756;
            } else {
                chunk_size = MAX_SIZE_PDU;
            }
            // Only whole chunks that are strictly larger than the last piece are sent here. A
            // message of exactly chunk_size bytes goes in a single last-part command.
            while ((snmpMessage.Length / 2) > chunk_size)
            {
                // snmpLoader max single APDU packet size is MAXSIZE_PDU
                string extractedSnmpMessage = snmpMessage.Substring(0, chunk_size * 2);
                snmpMessage = snmpMessage.Remove(0, extractedSnmpMessage.Length);

                string command = Constants.SNMPLOADER_SET_PART_OF_DATA;
                if (cachedIsLoader)
                    command += "<extended length tag>" + (extractedSnmpMessage.Length / 2).ToString("<extended length format>") + extractedSnmpMessage;
                else
                    command += (extractedSnmpMessage.Length / 2).ToString("X2") + extractedSnmpMessage;

                log.DebugFormat("SNMP Transmit Data : {0}", command);
                sw = Transmit(command);
                log.DebugFormat("SNMP Sw = : {0}", sw);
                // 6229 is accepted alongside 9000 for each intermediate part, and any other status
                // word aborts the send.
                if (sw != "9000" && sw != "6229")
                {
                    log.ErrorFormat("SNMP error sw : {0}", sw);
                    throw new Exception("Error while setting SNMP data apdu " + sw);
                }
            }

            // Send last portion of the snmpMessage
            if ((snmpMessage.Length / 2) > 0)
            {
                // snmpLoader max single APDU packet size is MAXSIZE_PDU
                string extractedSnmpMessage = snmpMessage;
                snmpMessage = snmpMessage.Remove(0, extractedSnmpMessage.Length);

                string command = Constants.SNMPLOADER_SET_LAST_PART_OF_DATA;
                if (cachedIsLoader)
                    command += "<extended length tag>" + (extractedSnmpMessage.Length / 2).ToString("<extended length format>") + extractedSnmpMessage;
                else
                    command += (extractedSnmpMessage.Length / 2).ToString("X2") + extractedSnmpMessage;

                log.DebugFormat("SNMP Transmit Data : {0}", command);
                sw = Transmit(command);
                log.DebugFormat("SNMP Sw = : {0}", sw);
                if (sw != "9000" && sw != "6229")
                {
                    log.ErrorFormat("SNMP error sw : {0}", sw);
                    throw new Exception("Error while setting SNMP data apdu " + sw);
                }
            }
        }

        /// <summary>
        /// Overloaded Reset() - Does nothing if OSDPMode is true
        /// </summary>
        public override ATR Reset()
        {
            // An OSDP link has no card reset, so null is returned instead of an ATR.
            if (!osdpMode)
                return base.Reset();
            return null;
        }

        public override string ExchangeSnmpMessage(string snmpMessage)
        {
            // The whole request must be sent before any read of the response starts.
            SendSnmpMessage(snmpMessage);

            string rapdu = string.Empty;
            string sw;
            string output;

            // The loader reads its reply with one command of fixed expected length. A status word
            // other than 9000 falls through to the throw below.
            if (cachedIsLoader)
            {
                string expectedLength = "<loader expected length>";
                string readCommand = "<loader read response command>" + expectedLength;
                sw = Transmit(readCommand, out output);
                if (sw == "9000")
                {
                    rapdu += output;
                    return rapdu;
                }
            }
            else
            {
                while (true)
                {
                    sw = Transmit(Constants.SNMPLOADER_GET_PART_OF_DATA, out output);
                    // Either pending status switches to GET RESPONSE. Otherwise each 9000 part is
                    // appended and polling continues until a status word other than 9000 arrives.
                    if (sw == Constants.SNMPLOADER_GET_ANSW_SW1SW2 || sw == Constants.SNMPLOADER_GET_PART_ANSW1SW2)
                    {
                        // The answer is pending, fetch it with as many GET RESPONSE commands as the SAM requests
                        string expectedLength = "<initial expected length>";
                        while (true)
                        {
                            string getResponse = "<get response command>" + expectedLength;
                            sw = Transmit(getResponse, out output);
                            if (sw == "9000")
                            {
                                rapdu += output;
                                return rapdu;
                            }
                            if (!sw.StartsWith("<more data status>"))
                            {
                                break;
                            }
                            // The second byte of the status word gives how many bytes to request
                            // in the next GET RESPONSE.
                            expectedLength = sw.Substring(2, 2);
                        }
                        log.ErrorFormat("SNMP get response error sw : {0}", sw);
                        throw new Exception("Error while getting SNMP response apdu " + sw);
                    }
                    if (sw != "9000")
                    {
                        // Any status word other than 9000 here, including the end of data, ends in
                        // the throw below, and the data gathered so far is discarded.
                        break;
                    }
                    rapdu += output;
                }
            }

            log.ErrorFormat("SNMP error sw : {0}", sw);
            throw new Exception("Error while reading SNMP data apdu " + sw);
        }

        #endregion
    }

    /// <summary>
    /// Arguments are the engine ID, the username, the data to encrypt and the OID it targets. The
    /// delegate returns the encrypted data as a string.
    /// </summary>
    public delegate string SnmpEncryptionService(string engineID, string userName, string inputData, string targetOid);
}
