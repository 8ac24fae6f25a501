/*
 * Drives a card encoder by building small hex-encoded commands and sending them to the reader over
 * the base programmer's secure channel. Each public operation checks its key OIDs and writes a
 * one-byte command code followed by length-prefixed OIDs: 1 authenticates, 2 configures, and 3 is
 * the key change built by the parameters object. It then converts the hex to bytes and passes them
 * to ExecuteCommand, which turns reader errors into exceptions. Dispose closes any open secure
 * session.
 */
using System;
using System.Text;
using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.Asn1.Messaging.Artemis.Support;
using QuaroFen.Smartcard.CardEdge.Artemis;
using QuaroFen.UniversalEncoder.Stubs.BaseProgrammer;
using log4net;

namespace QuaroFen.UniversalEncoder.Stubs.LegacyConfigCardProgrammer
{
    /// <summary>
    /// Implements the Legacy Config Card Programmer
    /// </summary>
    public class LegacyConfigCardProgrammer : BaseProgrammer.BaseProgrammer, IDisposable
    {
        protected const String DEFAULT_APPDOMAIN_NAME = "LegacyConfigCardProgrammerApp_app";

        private static readonly ILog log = LogManager.GetLogger(typeof(LegacyConfigCardProgrammer));

        public override String AppDomainName
        {
            get
            {
                return "LegacyConfigCardProgrammer_app";
            }
        }
         /// <summary>
         /// Constructor
         /// </summary>
         /// <param name="artemisSAM">Artemis SAM to be used for Configuration</param>
        public LegacyConfigCardProgrammer(ArtemisSam artemisSAM)
            : base(artemisSAM)
        {
        }
        /// <summary>
        ///  Performs mutual authentication with the reader providing service
        /// </summary>
        /// <param name="keyOid">Key Identifier to be used for authentication</param>
        public void Authenticate(String keyOid)
        {
            Guard.NullOrEmptyString(keyOid, ExceptionMessages.m_LegacyConfigCardProgrammer_keyOid);
            StringBuilder sb = new StringBuilder();
            // The OID is a hex string, so half its length is its byte count. For example, "0A1B2C"
            // becomes "01030A1B2C", which is sent as the bytes 01 03 0A 1B 2C.
            sb.Append(((byte)1).ToString("X2"));
            sb.Append((keyOid.Length/2).ToString("X2"));
            sb.Append(keyOid);
            byte[] commandBytes = Util.HexStringToByteArray(sb.ToString());
            ExecuteCommand(commandBytes);
        }
        /// <summary>
        /// Sets the Key ID of the new debit key .
        /// </summary>
        /// <param name="parameters">key change parameters</param>
        public void PersonalizeMedia(LegacyConfigCardKeyChangeParameters parameters)
        {
            Guard.NullArgument(parameters, ExceptionMessages.m_LegacyConfigCardProgrammer_parameters);
            log.Info("Starting: PersonalizeMedia()");
            // BuildPayload checks its three OIDs and produces command code 3 followed by the three
            // length-prefixed OIDs.
            byte[] commandBytes = parameters.BuildPayload();
            ExecuteCommand(commandBytes);
        }

        /// <summary>
        /// Sends command code 2 to replace the default transport debit and credit keys with new
        /// ones. All four OIDs must be non-empty hex strings.
        /// </summary>
        public void ConfigureMedia(String defaultTransportDebitKeyOid, String defaultTransportCreditKeyOid, String newDebitKeyOid, String newCreditKeyOid)
        {
            Guard.NullOrEmptyString(defaultTransportDebitKeyOid, ExceptionMessages.m_LegacyConfigCardProgrammer_defaultTransportDebitKeyOid);
            Guard.NullOrEmptyString(defaultTransportCreditKeyOid, ExceptionMessages.m_LegacyConfigCardProgrammer_defaultTransportCreditKeyOid);
            Guard.NullOrEmptyString(newDebitKeyOid, ExceptionMessages.m_LegacyConfigCardProgrammer_newDebitKeyOid);
            Guard.NullOrEmptyString(newCreditKeyOid, ExceptionMessages.m_LegacyConfigCardProgrammer_newCreditKeyOid);

            StringBuilder sb = new StringBuilder();
            sb.Append(((byte)2).ToString("X2"));
            // A zero byte follows the command code. The four length-prefixed OIDs come after it in
            // this order: transport debit, transport credit, new debit, new credit.
            sb.Append(((byte)0).ToString("X2"));
            sb.Append((defaultTransportDebitKeyOid.Length/2).ToString("X2"));
            sb.Append(defaultTransportDebitKeyOid);
            sb.Append((defaultTransportCreditKeyOid.Length / 2).ToString("X2"));
            sb.Append(defaultTransportCreditKeyOid);
            sb.Append((newDebitKeyOid.Length / 2).ToString("X2"));
            sb.Append(newDebitKeyOid);
            sb.Append((newCreditKeyOid.Length / 2).ToString("X2"));
            sb.Append(newCreditKeyOid);
            byte[] commandBytes = Util.HexStringToByteArray(sb.ToString());
            ExecuteCommand(commandBytes);
        }
        public FrameProtocol.EnumType[] SupportedProtocols
        {
            get
            {
                // Only ISO 14443 type A is listed, the same protocol that ScanFieldForCard always
                // scans with.
                FrameProtocol.EnumType[] supportedProtocols = {FrameProtocol.EnumType.iso14443A};
                return supportedProtocols;
            }
        }
        public new CardInfo ScanFieldForCard()
        {
            return base.ScanFieldForCard(FrameProtocol.EnumType.iso14443A);
        }
        private InterpreterResponse ExecuteCommand(byte[] command)
        {
            Payload cmdPayload = PrepareInterpreterCommand(command);
            // The SAM is pointed at this programmer's secure channel before the exchange, and the
            // channel's UID is sent with the request.
            artemisSAM.CurrentClientSecureChannel = secClient;
            Payload rspPayload = GetResponse(NodeID.EnumType.Reader, cmdPayload, secClient.secureChannelUID);
            if (rspPayload.isErrorResponseSelected())
            {
                // A command error whose data is exactly two bytes forming a defined status, such
                // as 0xAF05, is thrown as LegacyConfigCardProgrammerException with
                // CARD_ALREADY_CONFIGURED. Any other error response is thrown as
                // ArtemisMessageException.
                if (rspPayload.ErrorResponse.ErrorCode.Value == ErrorCode.EnumType.command_error &&
                    rspPayload.ErrorResponse.Data.Length == 2 && Enum.IsDefined(typeof(LegacyConfigCardProgrammerStatus), Util.GetUInt16(rspPayload.ErrorResponse.Data)))
                {
                    throw new LegacyConfigCardProgrammerException((LegacyConfigCardProgrammerStatus)Util.GetUInt16(rspPayload.ErrorResponse.Data));
                }
                throw new ArtemisMessageException(rspPayload);
            }
            InterpreterResponse response = rspPayload.Response.SamResponse2.ResponseInterpreter;
            return response;
        }
        /// <summary>
        /// Closes the secure session only when one exists. With no session, it just logs.
        /// </summary>
        public void Dispose()
        {
            log.Info("Releasing all resources");
            if (null != secClient)
            {
                CloseSecureSession();
            }
        }
    }
}
