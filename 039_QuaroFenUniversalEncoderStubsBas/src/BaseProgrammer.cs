/*
 * Provides a base for components that send commands to a SAM as routed messages, with subclasses
 * supplying the application domain name. A caller sets the master key, keeps or changes the key
 * index, and calls StartSecureSession, which creates the secure channel client and opens it on the
 * SAM. ScanFieldForCard then sends a scan request over that channel and decodes the card data in
 * the reply, and CloseSecureSession ends the session. Commands are wrapped by
 * PrepareInterpreterCommand and sent through GetResponse, which routes them from the programmer
 * node and decodes the reply. The secClient field and the open flag are state shared by these
 * calls.
 */
using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.Asn1.Messaging.Artemis.Support;
using QuaroFen.Smartcard.CardEdge.Artemis;
using QuaroFen.Smartcard.Cryptography.SecureMessaging;
using QuaroFen.Smartcard.Reader.Artemis.Configuration;
using log4net;
using System;
using System.Text;

namespace QuaroFen.UniversalEncoder.Stubs.BaseProgrammer
{
	public abstract class BaseProgrammer
    {
        /// <summary>
        /// Set only after OpenSecureChannel returns, so CloseSecureSession skips closing on the SAM
        /// when the open failed or threw.
        /// </summary>
        private bool secureChannelIsOpen = false;
        protected ArtemisSam artemisSAM;
        protected ElbetoSecureChannelClient secClient;
        protected  string _secureChannelMasterKey;
        protected SecureChannelKeyType _secureChannelIndex;
        private static readonly ILog log = LogManager.GetLogger(typeof(BaseProgrammer));
        public string SecureChannelMasterKey { get => _secureChannelMasterKey; set => _secureChannelMasterKey = value; }
        public SecureChannelKeyType SecureChannelIndex { get => _secureChannelIndex; set => _secureChannelIndex = value; }
        public abstract string AppDomainName { get; }

        public BaseProgrammer(ArtemisSam artemisSAM)
        {
            this.artemisSAM = artemisSAM;
            // Because ART_BACKEND is the default, the zero check in StartSecureSession fails only
            // if a caller sets the index to zero.
            _secureChannelIndex = SecureChannelKeyType.ART_BACKEND;
        }

        protected Payload PrepareInterpreterCommand(byte[] inputCommand)
        {
            Payload payload = new Payload();
            payload.SamCommand = new SAMCommand();
            payload.SamCommand.SamCommandInterpreter = new InterpreterCommand();
            payload.SamCommand.SamCommandInterpreter.ProcessAppCommand = new ProcessInterpreterCommand();
            // Encoding.ASCII turns any non-ASCII character of the domain name into '?'.
            payload.SamCommand.SamCommandInterpreter.ProcessAppCommand.AppDomainName = Encoding.ASCII.GetBytes(AppDomainName);
            payload.SamCommand.SamCommandInterpreter.ProcessAppCommand.Command = inputCommand;

            return payload;
        }

        /// <summary>
        /// Send payload to given node
        /// </summary>
        /// <param name="toNode"></param>
        /// <param name="payload"></param>
        /// <param name="secureChannelId">should always be ElbetoSecureChannelClient.secureChannelUID except when we establish secure channel (then it should be SecureChannelUID.TEMP_RESPONDER)</param>
        /// <returns></returns>
        protected Payload GetResponse(NodeID.EnumType toNode, Payload payload, byte secureChannelId)
        {
            string request = MessageBuilder.Create()
                .WithRoute(NodeID.EnumType.PROGRAMMER, toNode, NodeID.EnumType.PROGRAMMER, 0, secureChannelId)
                .Build(payload);
            string response = String.Empty;
            artemisSAM.Transmit(request, out response);

            // The reply is decoded without an error check, so callers test isErrorResponseSelected
            // themselves, as ScanFieldForCard does.
            return MessageBuilder.Create()
                .Decode<Payload>(response);
        }

        public void StartSecureSession()
        {
            log.Info("StartSecureSession()");
            // Cleared first, so a failed check or a failed open leaves the session marked as not
            // open.
            secureChannelIsOpen = false;
            if (string.IsNullOrEmpty(SecureChannelMasterKey))
            {
                throw new InvalidOperationException("SecureChannelMasterKey must be set before SecureChannel is used.");
            }
            if (SecureChannelIndex == 0)
            {
                throw new InvalidOperationException("_secureChannelIndex must be set before SecureChannel is used.");
            }
            // create new secure channel client object
            secClient = new ElbetoSecureChannelClient(SecureChannelMasterKey);

            artemisSAM.OpenSecureChannel(secClient, (byte)SecureChannelIndex, true);
            secureChannelIsOpen = true;
        }

        public void CloseSecureSession()
        {
            log.Info("CloseSecureSession()");
            // Throws when no session was started, or after an earlier close, since secClient is
            // nulled below.
            if (secClient == null)
            {
                throw new InvalidOperationException("no active SecureSession to close");
            }
            if (secureChannelIsOpen)
            {
                artemisSAM.CloseSecureChannel(secClient);
            }
            // Dropped even if the channel never opened, so a second close throws instead of
            // closing twice.
            secClient = null;
        }

        /// <summary>
        /// ScanFieldForCard. 
        /// Assumes that the client has already created the secure channel object.
        /// </summary>
        /// <param name="protocol"></param>
        public CardInfo ScanFieldForCard(FrameProtocol.EnumType protocol)
        {
            log.Info("ScanFieldForCard()");
            Payload payload = new Payload();
            payload.SamCommand = new SAMCommand();
            payload.SamCommand.SamCommandScanFieldForCard = new HFScanParameters();
            // Only the one requested protocol is sent, as a single byte holding its enum tag.
            payload.SamCommand.SamCommandScanFieldForCard.FrameProtocolList
                = new FrameProtocolList(new byte[] { (byte)MessageBuilder.GetEnumTag(protocol) });

            // prepare channel and send it
            artemisSAM.CurrentClientSecureChannel = secClient;
            // secClient must already be set by StartSecureSession, because its channel id is read
            // here to address the UI node.
            var payloadResponse = GetResponse(NodeID.EnumType.UI, payload, secClient.secureChannelUID);
            if (payloadResponse.isErrorResponseSelected())
            {
                throw new ArtemisMessageException(payloadResponse);
            }

            // The raw response bytes are hex-encoded and wrapped in an ASN.1 sequence so the
            // decoder can read them as a CardInfo.
            string asn1Sequence = ASN1Util.BuildSequence(
                new string[]
                {
                    Util.ByteArrayToHexString(payloadResponse.Response.SamResponse.Value)
                });

            return QuaroFen.Asn1.Decoder.Decode<CardInfo>(asn1Sequence);
        }
    }
}
