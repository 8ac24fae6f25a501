/*
 * Runs Seos card commands through a SAM's interpreter. Each public operation builds a byte command
 * whose first byte is a SeosInputCommand code, followed by fields that are often assembled as hex
 * text with length prefixes. It then passes the command to SendPayloadAndGetCommandResponse, which
 * sends it on the secure channel in secClient and returns the raw response bytes or throws.
 * CipherAlgoId and HashAlgoId are shared state: key loading and ADF creation copy them into their
 * parameter objects and refuse to run while they are zero, so they must be set first.
 * PerformKeyRolling chains several of the other commands in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using log4net;
using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.Asn1.Messaging.Artemis.Support;
using QuaroFen.Smartcard.CardEdge.Artemis;
using QuaroFen.Smartcard.Reader.Artemis.Configuration;
using QuaroFen.UniversalEncoder.Stubs.BaseProgrammer;
using QuaroFen.Smartcard.CardEdge.SEos;


namespace QuaroFen.UniversalEncoder.Stubs.SeosProgrammer
{
    /// <summary>
    /// Disposing the programmer closes the base class secure session, if one was opened.
    /// </summary>
    public class SeosProgrammer : BaseProgrammer.BaseProgrammer, IDisposable
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(SeosProgrammer));

        /// <summary>
        /// Returned unchanged by the AppDomainName override.
        /// </summary>
        protected const string DEFAULT_APPDOMAIN_NAME = "SeosProgrammerApp_app";

        /// <summary>
        /// Zero counts as not set: LoadOrChangePrivacyKey, LoadOrChangeAuthenticationKey and
        /// CreateADF throw InvalidOperationException before sending anything while this is zero.
        /// </summary>
        public SEosAlgoID CipherAlgoId { get; set;}
        /// <summary>
        /// Only LoadOrChangeAuthenticationKey requires and sends this value.
        /// </summary>
        public SEosAlgoID HashAlgoId { get; set;}

        public SeosProgrammer(ArtemisSam artemisSAM) : base(artemisSAM) { }

        /// <summary>
        /// Lists only the 11b frame protocol, the same one ScanFieldForCard passes to the base
        /// scan; a new array is built on every read.
        /// </summary>
        public static FrameProtocol.EnumType[] SupportedProtocols
        {
            get
            {
                return new FrameProtocol.EnumType[] {FrameProtocol.EnumType._11b};
            }
        }

        public CardInfo ScanFieldForCard()
        {
            return base.ScanFieldForCard(FrameProtocol.EnumType._11b);
        }

        public override string AppDomainName
        {
            get
            {
                return DEFAULT_APPDOMAIN_NAME;
            }
        }

        /// <summary>
        /// Every command in this class goes through here. The command is wrapped as an interpreter
        /// command and sent to the security association module node. On success it returns the
        /// interpreter's CommandResponse bytes, which callers slice or ignore. On failure it
        /// throws, so callers that discard the result still learn of errors.
        /// </summary>
        private byte[] SendPayloadAndGetCommandResponse(byte[] command)
        {
            // Create a payload and prepare with command
            Payload commandPayload = base.PrepareInterpreterCommand(command);

            #region sending command

            // The SAM is pointed at this programmer's secure channel before sending, and the same
            // channel's UID is passed to GetResponse, so secClient must already be open.
            artemisSAM.CurrentClientSecureChannel = secClient;

            // Send Command and get the reponse
            Payload resp = base.GetResponse(NodeID.EnumType.TagPlatform_securityAssociationModule, commandPayload, secClient.secureChannelUID);
            
            // Only an interpreter syntax error whose data field is exactly two bytes is checked
            // against SeosProgramerStatus. Any other error, including a two-byte value the enum
            // does not define, falls through to ArtemisMessageException carrying the whole
            // response.
            if (resp.isErrorResponseSelected())
            {
                if (resp.ErrorResponse.ErrorCode.Value == ErrorCode.EnumType.TagPlatform_interpreterCommandSyntaxError)
                {
                    if (resp.ErrorResponse.Data.Length == 2)
                    {
                        if (Enum.IsDefined(typeof(SeosProgramerStatus), Util.GetUInt16(resp.ErrorResponse.Data)))
                            throw new SeosProgrammerException((SeosProgramerStatus)Util.GetUInt16(resp.ErrorResponse.Data));
                    }

                }
                throw new ArtemisMessageException(resp);
            }
            
            // The success path assumes the response holds a SamResponse2 interpreter response.
            InterpreterResponse commandRsp = resp.Response.SamResponse2.ResponseInterpreter;

            return commandRsp.CommandResponse;
           
            #endregion
        }

        /// <summary>
        /// Unlike AuthenticateGDF, an ADF OID is required here, so the command always carries a
        /// non-empty ADF field.
        /// </summary>
        public void Authenticate(string adfOid, string privacyEncKeyOid, string privacyMacKeyOid, string authKeyOid, SEosKeyID privKeyId, SEosKeyID authKeyId)
        {
            Guard.NullOrEmptyString(adfOid, "adfOid");

            AuthenticateInternal(adfOid, privacyEncKeyOid, privacyMacKeyOid, authKeyOid, privKeyId, authKeyId);
        }


        /// <summary>
        /// Passing a null ADF makes AuthenticateInternal encode a zero-length ADF field.
        /// </summary>
        public void AuthenticateGDF(string privacyEncKeyOid, string privacyMacKeyOid, string authKeyOid, SEosKeyID privKeyId, SEosKeyID authKeyId)
        {
            AuthenticateInternal(null, privacyEncKeyOid, privacyMacKeyOid, authKeyOid, privKeyId, authKeyId);
        }

        /// <summary>
        /// Prefixes a hex string with its byte count as at least two hex digits. For example
        /// "2B0601" has 6 characters, 6/2 = 3, giving "032B0601". Integer division drops an odd
        /// trailing nibble from the count, and counts above 255 produce three digits.
        /// </summary>
        static string WithLen(string value)
        {
            return (value.Length/2).ToString("X2") + value;
        }

        /// <summary>
        /// Builds the AUTHENTICATE command as hex text in this order: command byte, length-prefixed
        /// ADF OID or 00, the three length-prefixed key OIDs, then the fixed output fields. The
        /// order must match what the interpreter parses.
        /// </summary>
        private void AuthenticateInternal(string adfOid, string privacyEncKeyOid, string privacyMacKeyOid, string authKeyOid, SEosKeyID privKeyId, SEosKeyID authKeyId)
        {
            Guard.NullOrEmptyString(privacyEncKeyOid, "privacyEncKeyOid");
            Guard.NullOrEmptyString(privacyMacKeyOid, "privacyMacKeyOid");
            Guard.NullOrEmptyString(authKeyOid, "authKeyOid");

            StringBuilder sb = new StringBuilder();
            sb.Append(((byte)SeosInputCommand.AUTHENTICATE).ToString("X2"));

            // Null means no ADF and is encoded as a single 00 length byte.
            if (adfOid == null) sb.Append("00");
            else sb.Append(WithLen(adfOid));

            sb.Append(WithLen(privacyEncKeyOid));
            sb.Append(WithLen(privacyMacKeyOid));
            sb.Append(WithLen(authKeyOid));
            sb.Append("00"); //out-ht
            sb.Append("03"); //out-f-current-len
            // The key identifiers are written as their one-byte enum values.
            sb.Append(((byte)authKeyId).ToString("X2")); //out-f1 AK id
            sb.Append("FF"); //out-f2 VK id
            sb.Append(((byte)privKeyId).ToString("X2")); //out-f3 SK id
            sb.Append("00"); //out-authenticate logging option
            

            // The response is discarded; a failed authentication reaches the caller only as an
            // exception.
            SendPayloadAndGetCommandResponse(Util.HexStringToByteArray(sb.ToString()));
        }

        public string GetData(string doTag, int maxLengthRequested)
        {
            // The tag is parsed as hexadecimal, so "5F10" becomes 0x5F10, and the returned bytes
            // are converted back to a hex string.
            byte[] data= GetData(Convert.ToUInt16(doTag, 16), maxLengthRequested);
            return Util.ByteArrayToHexString(data);
        }

        public byte[] GetData(ushort doTag, int maxLengthRequested)
        {
            log.Info(String.Format("Get Data form DO {0}, max length requested {1}", doTag.ToString("X"), maxLengthRequested));

            if (doTag > 0xFFFF) throw new SeosProgrammerException(SeosProgramerStatus.PARAMETER_NOT_SUPPORTED);

            // The request is 7 bytes: the command code at index 0, the 16-bit tag at index 1 and
            // the 32-bit maximum length at index 3, both written by Util.
            byte[] arr = new byte[1 + 2 + 4];

            arr[0] = (byte)SeosInputCommand.GET_DATA;
            Util.SetUInt16(arr, 1, doTag);
            // A negative maxLengthRequested is reinterpreted by the unchecked cast as a large
            // unsigned length.
            Util.SetUInt32(arr, 3, (UInt32)maxLengthRequested);

            byte[] data = SendPayloadAndGetCommandResponse(arr);
            // The first two response bytes are dropped and the rest is returned; a response
            // shorter than two bytes makes the array allocation throw.
            byte[] dataToReturn = new byte[data.Length - 2];
            Array.Copy(data, 2, dataToReturn, 0, data.Length - 2);
            return dataToReturn;
        }

        public void PutData(string doTag, string dataAsHexString)
        {
            // A null or empty hex string sends a PUT_DATA with zero data bytes.
            byte[] arr = string.IsNullOrEmpty(dataAsHexString) ? new byte[0] : Util.HexStringToByteArray(dataAsHexString);
            PutData(doTag, arr, 0, arr.Length);
        }

        public void PutData(string doTag, byte[] data, int dataOffset, int dataLength)
        {
            PutData(Convert.ToUInt16(doTag, 16), data, dataOffset, dataLength);
        }

        public void PutData(ushort doTag, byte[] data, int dataOffset, int dataLength)
        {
            log.Info(String.Format("Put Data {1} bytes to DO {0}", doTag.ToString("X"), dataLength));

            if (doTag > 0xFFFF) throw new SeosProgrammerException(SeosProgramerStatus.PARAMETER_NOT_SUPPORTED);
            // Guard.OnArray checks data, offset and length before the copy below.
            Guard.OnArray(data, dataOffset, dataLength);

            // The layout is a 7-byte header like GET_DATA, with the data appended at index 7; for
            // example, 4 data bytes give an 11-byte command.
            byte[] arr = new byte[1 + 2 + 4 + dataLength];

            arr[0] = (byte)SeosInputCommand.PUT_DATA;
            Util.SetUInt16(arr, 1, doTag);
            Util.SetUInt32(arr, 3, (UInt32)dataLength);

            Array.Copy(data, dataOffset, arr, 7, dataLength);

            SendPayloadAndGetCommandResponse(arr);
        }

        public void AMR(byte[] data, int dataOffset, int dataLength)
        {
            log.Info(String.Format("AMR command"));

            Guard.OnArray(data, dataOffset, dataLength);

            // AMR uses a 3-byte header whose length field is 16 bits, unlike PUT_DATA's 32-bit
            // field, and the data is copied from index 3.
            byte[] arr = new byte[1 + 2 + dataLength];

            arr[0] = (byte)SeosInputCommand.AMR;
            Util.SetUInt16(arr, 1, (ushort)dataLength);

            Array.Copy(data, dataOffset, arr, 3, dataLength);

            SendPayloadAndGetCommandResponse(arr);
        }


        public void LoadOrChangePrivacyKey(SeosPrivacyKeyObject privacyKeyObject)
        {            
            // CipherAlgoId overwrites whatever algorithm the caller set on the key object, so the
            // caller's object is changed by this call.
            if (CipherAlgoId == 0) throw new InvalidOperationException("CipherAlgoId for the programmer object not specified");

            privacyKeyObject.CipherAlgoId = CipherAlgoId;

            StringBuilder sb = new StringBuilder();
            sb.Append(((byte)SeosInputCommand.CHANGE_PRIV_KEY).ToString("X2"));
            sb.Append(privacyKeyObject.ToEncodedString());

            SendPayloadAndGetCommandResponse(Util.HexStringToByteArray(sb.ToString()));
        }

        /// <summary>
        /// The cipher ID is copied into the key object and both algorithm IDs are also sent as
        /// single bytes ahead of the encoded key object.
        /// </summary>
        public void LoadOrChangeAuthenticationKey(SeosAuthenticationKeyObject authKeyObject)
        {
            if (CipherAlgoId == 0) throw new InvalidOperationException("CipherAlgoId for the programmer object not specified");
            if (HashAlgoId == 0) throw new InvalidOperationException("HashAlgoId for the programmer object not specified");

            authKeyObject.CipherAlgoId = CipherAlgoId;

            StringBuilder sb = new StringBuilder();
            sb.Append(((byte)SeosInputCommand.CHANGE_AUTH_KEY).ToString("X2"));
            sb.Append(((byte)CipherAlgoId).ToString("X2"));
            sb.Append(((byte)HashAlgoId).ToString("X2"));
            sb.Append(authKeyObject.ToEncodedString());

            SendPayloadAndGetCommandResponse(Util.HexStringToByteArray(sb.ToString()));
        }

        public void PersonalizeMedia(SeosWriteSOParameters parameters)
        {
            log.Info("Personalize the media with SO ..");

            Guard.NullArgument(parameters, "parameters");

            // Nothing is prepended here, so the parameter object's ToByteArray output is the whole
            // command, including its command byte.
            SendPayloadAndGetCommandResponse(parameters.ToByteArray());
        }

        public void CreateADF(SeosCreateADFParameters parameters)
        {
            log.Info("Creating an ADF ..");
            
            Guard.NullArgument(parameters, "parameters");
           
            // This is checked before the key objects are changed, so a throw leaves the parameters
            // untouched.
            if (CipherAlgoId == 0) throw new InvalidOperationException("CipherAlgoId for the programmer object not specified");

            // Null key collections are skipped; every key object present receives the programmer's
            // cipher ID before encoding.
            if (parameters.PrivacyKeyObjects != null)
            {
                foreach (var item in parameters.PrivacyKeyObjects)
                {
                    item.CipherAlgoId = CipherAlgoId;
                }
            }

            if (parameters.AuthenticationKeyObjects != null)
            {
                foreach (var item in parameters.AuthenticationKeyObjects)
                {
                    item.CipherAlgoId = CipherAlgoId;
                }
            }
            
            byte[] arr = parameters.ToByteArray();

            SendPayloadAndGetCommandResponse(arr);
        }

        public void CreatePACSOApplication(SeosCreateSOApplicationParameters parameters)
        {
            log.Info("Creating SO application on the Seos media");

            Guard.NullArgument(parameters, "parameters");

            byte[] arr = parameters.ToByteArray();

            SendPayloadAndGetCommandResponse(arr);
        }

        /// <summary>
        /// Returns flags read from the response. Byte 2 is taken as a count, and bytes from index 3
        /// on are turned into a binary string. The last count characters are dropped, and each
        /// remaining '1' becomes true. For example, a 16-character string with byte 2 equal to 3
        /// yields 13 flags.
        /// </summary>
        public bool[] ReadSOCredentials(SeosReadSOParameters parameters)
        {
            log.Info("Read SO credential ..");

            Guard.NullArgument(parameters, "parameters");

            byte[] arr = parameters.ToByteArray();

            byte[] rsp = SendPayloadAndGetCommandResponse(arr);

            int credLen = rsp[2];

            string s = Util.ByteArrayToBinaryString(rsp, 3, rsp.Length - 3);

            bool[] pac = new bool[s.Length - credLen];

            for (int i = 0; i < pac.Length; i++)
            {
                pac[i] = s[i] == '1';
            }

            return pac;
        }

        /// <summary>
        /// True only when response byte 2 equals 1.
        /// </summary>
        public bool IsGenuineELBETOCard()
        {
            log.Info("Checking if Card is Genuine ..");

            byte[] arr = new byte[] { (byte)SeosInputCommand.IS_GENUINE_ELBETO_CARD };

            byte[] rsp = SendPayloadAndGetCommandResponse(arr);

            return rsp[2] == 1;
        }

        /// <summary>
        /// The ADF OID is sent as 06 followed by the length-prefixed OID, the same per-OID form
        /// SelectADF uses.
        /// </summary>
        public void RemoveADF(string adfOid)
        {
            log.InfoFormat("Removing the ADF {0}", adfOid);

            StringBuilder sb = new StringBuilder();
            sb.Append(((byte)SeosInputCommand.REMOVE_ADF).ToString("X2"));
            sb.Append("06");
            sb.Append(WithLen(adfOid));

            SendPayloadAndGetCommandResponse(Util.HexStringToByteArray(sb.ToString()));
        }

        /// <summary>
        /// Moves the stored flags to a new ADF. It reads them with the current ADF parameters,
        /// creates the new SO application, writes the flags under the new application's keys as a
        /// key roll, then selects and authenticates to the GDF with the new application's GDF keys,
        /// and only then removes the old ADF. Any exception stops the chain, and steps already done
        /// stay done.
        /// </summary>
        public void PerformKeyRolling(SeosKeyRollingParameters keyRollParameters)
        {
            log.Info("Performing Key Rolling ..");

            Guard.NullArgument(keyRollParameters, "keyRollParameters");
            Guard.NullArgument(keyRollParameters.CurrentADFReadParmaeters, "CurrentADFReadParmaeters");
            Guard.NullArgument(keyRollParameters.NewADFCreateApplicationParameters, "NewADFCreateApplicationParameters");
            Guard.NullOrEmptyString(keyRollParameters.NewObjectIdentifier, "NewObjectIdentifier");
            Guard.NullOrEmptyString(keyRollParameters.NewSOEncryptionKeyOID, "NewSOEncryptionKeyOID");

            // The flags are read before anything is created, so a failed read leaves the card
            // unchanged.
            bool[] pac = this.ReadSOCredentials(keyRollParameters.CurrentADFReadParmaeters);

            this.CreatePACSOApplication(keyRollParameters.NewADFCreateApplicationParameters);

            SeosWriteSOParameters woParam = new SeosWriteSOParameters();
            woParam.ADFKey0EncOid = keyRollParameters.NewADFCreateApplicationParameters.ADFKey0EncOid;
            woParam.ADFKey0MacOid = keyRollParameters.NewADFCreateApplicationParameters.ADFKey0MacOid;
            woParam.ADFOid = keyRollParameters.NewADFCreateApplicationParameters.ADFOid;
            // The new application's key 2 OID serves as the write key for the new SO.
            woParam.ADFWriteKeyOid = keyRollParameters.NewADFCreateApplicationParameters.ADFKey2Oid;
            woParam.ObjectIdentifier = keyRollParameters.NewObjectIdentifier;
            woParam.PAC = pac;
            woParam.SOEncryptionKeyOID = keyRollParameters.NewSOEncryptionKeyOID;
            woParam.IsKeyRoll = true;

            this.PersonalizeMedia(woParam);

            // The old ADF is removed only after the GDF has been selected and authenticated with
            // the new keys.
            this.SelectGDF();

            this.AuthenticateGDF(keyRollParameters.NewADFCreateApplicationParameters.GDFPrivEncKeyOid
                               , keyRollParameters.NewADFCreateApplicationParameters.GDFPrivMacKeyOid
                               , keyRollParameters.NewADFCreateApplicationParameters.GDFAuthKeyOid
                               , keyRollParameters.NewADFCreateApplicationParameters.GDFPrivKeyId
                               , keyRollParameters.NewADFCreateApplicationParameters.GDFAuthKeyId);

            this.RemoveADF(keyRollParameters.CurrentADFReadParmaeters.ADFOid);
        }

        /// <summary>
        /// Returns the response with its first two bytes removed.
        /// </summary>
        public byte[] SelectByAID()
        {
            log.Info("Selecting the Seos Application ..");

            byte[] arr = new byte[] { (byte)SeosInputCommand.SELECT_SEOS_APP };

            byte[] rsp = SendPayloadAndGetCommandResponse(arr);

            byte[] res = new byte[rsp.Length - 2];

            Array.Copy(rsp, 2, res, 0, res.Length);

            return res;
        }

        public void SelectGDF()
        {
            log.Info("Select the GDF ..");

            byte[] arr = new byte[] { (byte)SeosInputCommand.SELECT_GDF };

            SendPayloadAndGetCommandResponse(arr);
        }

        /// <summary>
        /// Each OID is encoded as 06 plus WithLen and concatenated after the command byte and key
        /// ID. For example, the single OID "2B06" gives "0F", the key byte, then "06022B06". With
        /// no OIDs, only the command byte and key ID are sent.
        /// </summary>
        public byte[] SelectADF(SEosKeyID keyId, params string[] adfOids)
        {
            log.Info("Select ADF ...");

            string s = string.Empty;
            foreach (var adfOid in adfOids)
            {
                s += "06" + WithLen(adfOid);
            }

            StringBuilder sb = new StringBuilder();
            sb.Append(((byte)SeosInputCommand.SELECT_ADF).ToString("X2"));
            sb.Append(((byte)keyId).ToString("X2"));
            sb.Append(s);

            byte[] rsp = SendPayloadAndGetCommandResponse(Util.HexStringToByteArray(sb.ToString()));

            // As in SelectByAID, the first two response bytes are removed before the rest is
            // returned.
            byte[] res = new byte[rsp.Length - 2];

            Array.Copy(rsp, 2, res, 0, res.Length);

            return res;
        }

        /// <summary>
        /// Bypasses the interpreter command path: a ConfigurationManager on the same SAM is opened
        /// in secure mode, the seven listed counters are read, and the manager is disposed when the
        /// using block exits.
        /// </summary>
        public Dictionary<CounterType, int> GetRemainingCredentials()
        {
            log.Info("Get the Remaining Encoding Credentials ..");
            
            using (ConfigurationManager cfg = new ConfigurationManager(artemisSAM, "03010704"))
            {
                cfg.ConfigurationMode = ConfigurationMode.Secure;
                return cfg.GetCounters(new List<CounterType>() {CounterType.SmokeKeyCounter
                                                              , CounterType.SEOS_KEY_ROLLING
                                                              , CounterType.SEOS_CUSTOM_DATA
                                                              , CounterType.SEOS_SO
                                                              , CounterType.SEOS_SO_ELITE
                                                              , CounterType.SEOS_SO_GENUINE
                                                              , CounterType.SEOS_CUSTOM_DATA_GENUINE});
            }
        }


        #region IDisposable Members

        public void Dispose()
        {
            log.Info("Disposing ..");

            // The session is closed only when secClient is set; when none was opened, disposal
            // just logs.
            if (secClient != null) base.CloseSecureSession();
        }

        #endregion

    }	//end Class

    /// <summary>
    /// The exception message is the Description attribute text of the status.
    /// </summary>
    public class SeosProgrammerException : Exception
    {
        internal const UInt16 EXCEPTION_BASE = 40700 + 4;
        internal const UInt16 ARTEMIS_SEOS_BASE_EXCEPTION = 42700 + 52;

        /// <summary>
        /// The status that SendPayloadAndGetCommandResponse decoded from the two-byte error data.
        /// </summary>
        public SeosProgramerStatus Status;

        public SeosProgrammerException(SeosProgramerStatus status)
            : base(Util.GetEnumDescription(status))
        {
            this.Status = status;
        }
    }

    /// <summary>
    /// Each value is the first byte of a command built in SeosProgrammer and sent through the
    /// interpreter.
    /// </summary>
    enum SeosInputCommand : byte
    {
        AUTHENTICATE = 0x01, 
        AMR = 0x03, 
        GET_DATA = 0x04, 
        PUT_DATA = 0x05, 
        GET_REMAINING_CREDENTIALS = 0x06, 
        WRITE_SO = 0x07, 
        OVERWRITE_SO = 0x08, 
        READ_SO = 0x09, 
        CREATE_SO_APPLICATION = 0x0A,
        IS_GENUINE_ELBETO_CARD = 0x0B, 
        KEY_ROLL = 0x0C, 
        SELECT_SEOS_APP = 0x0D, 
        SELECT_GDF = 0x0E, 
        SELECT_ADF = 0x0F, 
        REMOVE_ADF = 0x10, 
        CREATE_ADF =0x11, 
        CHANGE_AUTH_KEY =0x12, 
        CHANGE_PRIV_KEY = 0x13,
    }

    /// <summary>
    /// Values come in two ranges. Members without an explicit value follow the previous member plus
    /// one: SRO_SEOS_COMMAND_NOT_SUPPORTED is 42701 + 52 = 42753, so SRO_SEOS_WRONG_STATUS is
    /// 42754. Only values defined here are turned into SeosProgrammerException.
    /// </summary>
    public enum SeosProgramerStatus : ushort
    {
        [System.ComponentModel.Description("Command Not supported")]
        COMMAND_NOT_SUPPORTED = 40701 + 4,
        [System.ComponentModel.Description("Format of the data sent to encoder was incorrect")]
        PARAMETER_NOT_SUPPORTED = 40701 + 5,
        [System.ComponentModel.Description("Configuration of Encoder is invalid")]
        INVALID_CONFIGURATION = 40701 + 7,
        [System.ComponentModel.Description("Card in the field has already been provisioned")]
        CARD_ALREADY_PROVISIONED = 40701 + 8, 
        [System.ComponentModel.Description("Card is not configured so encoding is not allowed")]
        CARD_NOT_CONFIGURED = 40701 + 9, 
        [System.ComponentModel.Description("Card is already configured")]
        CARD_ALREADY_CONFIGURED = 40701 + 10,
        [System.ComponentModel.Description("No Credentials found")]
        NO_CREDENTIALS_IN_CARD = 40701 + 11,
        [System.ComponentModel.Description("Out of Key Rolling Credits")]
        OUT_OF_KEY_ROLLING_CREDITS = 40701 + 12,
        [System.ComponentModel.Description("Out of Custom data encoding credits")]
        OUT_OF_CUSTOM_DATA_CREDITS = 40701 + 13,
        [System.ComponentModel.Description("Out of Genuine custom data encoding credits")]
        OUT_OF_CUSTOM_DATA_GENUINE_CREDITS = 40701 + 14,
        [System.ComponentModel.Description("Out of SO encoding credits")]
        OUT_OF_SO_CREDITS = 40701 + 15,
        [System.ComponentModel.Description("Out of Elite SO encoding credits")]
        OUT_OF_SO_ELITE_CREDITS = 40701 + 16,
        [System.ComponentModel.Description("Out of Genuine Elite SO encoding credits")]
        OUT_OF_SO_ELITE_GENUINE_CREDITS = 40701 + 17,
        [System.ComponentModel.Description("Out of Genuine SO encoding credits")]
        OUT_OF_SO_GENUINE = 40701 + 18,
        [System.ComponentModel.Description("GDF OID does not match")]
        GDF_OID_MISMATCH = 40701 + 19,
        [System.ComponentModel.Description("Invalid input command, check your sequence")]
        INVALID_INPUT_COMMAND = 40701 + 20,
        [System.ComponentModel.Description("Command not supported")]
        SRO_SEOS_COMMAND_NOT_SUPPORTED = 42701 + 52,
        [System.ComponentModel.Description("Wrong Status")]
        SRO_SEOS_WRONG_STATUS,
        [System.ComponentModel.Description("Authentication Failed")]
        SRO_SEOS_AUTHENTICATION_ERROR,
        [System.ComponentModel.Description("Communication Error")]
        SRO_SEOS_COMMUNICATION_ERROR,
        [System.ComponentModel.Description("Command is very long")]
        SRO_SEOS_TOO_LONG,
        [System.ComponentModel.Description("Invalid command sequence")]
        SRO_SEOS_INVALID_COMMAND_SEQUENCE,
        /// <summary>
        /// The second explicit value restarts the numbering at 42769 for the members after it.
        /// </summary>
        [System.ComponentModel.Description("Command is not allowed")]
        SRO_SEOS_COMMAND_NOT_ALLOWED_ERROR = 42701 + 68,
        [System.ComponentModel.Description("There is no configuration")]
        SRO_SEOS_NO_CONFIGURATION_ERROR,
        [System.ComponentModel.Description("Wrong Keys")]
        SRO_SEOS_WRONG_KEYS_ERROR,
        [System.ComponentModel.Description("Operation not allowed")]
        SRO_SEOS_OPERATION_NOT_ALLOWED_ERROR,
    }
}
