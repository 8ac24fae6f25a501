using System;
using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.Asn1.Messaging.Artemis.Support;

namespace QuaroFen.Smartcard.Reader.Artemis
{
    /// <summary>
    /// An Artemis reader reached through a link that carries routed, hex-encoded ASN.1 messages.
    /// Every exchange goes through Transmit; the board, processor and version data come from
    /// the reader's core version info, read once and kept until the next reboot.
    /// </summary>
    public partial class ArtemisReader : ITransmit, IDisposable
    {
        /// <summary>
        /// Reply timeout in milliseconds used until TimeOut is changed, and restored by
        /// ResetTimeOut.
        /// </summary>
        public const int DEFAULT_TIMEOUT = RpsArtemisReaderSerialConnector.DEFAULT_TIMEOUT_IN_MS;

        private readonly ITransmit m_transmitter;
        private int m_timeOut = DEFAULT_TIMEOUT;
        private CoreVersionInfo m_versionInfo;
        private bool m_isDisposed;

        /// <summary>
        /// Uses the given link for every message; the link is disposed with the reader.
        /// </summary>
        public ArtemisReader(ITransmit transmitter)
        {
            m_transmitter = transmitter;
            ModuleI2C = ModuleI2CAddress.EnumType.Secure;
            Description = String.Empty;
        }

        /// <summary>
        /// For readers that carry the messages themselves by overriding Transmit.
        /// </summary>
        protected ArtemisReader() : this(null)
        {
        }

        /// <summary>
        /// Reply timeout in milliseconds.
        /// </summary>
        public virtual int TimeOut
        {
            get { return m_timeOut; }
            set { m_timeOut = value; }
        }

        public void ResetTimeOut()
        {
            TimeOut = DEFAULT_TIMEOUT;
        }

        /// <summary>
        /// I2C address of the smart module that module messages are sent to.
        /// </summary>
        public ModuleI2CAddress.EnumType ModuleI2C { get; set; }

        /// <summary>
        /// The reader model, as the settings files name it.
        /// </summary>
        public string Description { get; set; }

        public CoreBoardType.EnumType CoreBoardType
        {
            get { return VersionInfo.BoardType.Value; }
        }

        public CoreCPUType.EnumType CoreCpuType
        {
            get { return VersionInfo.CoreCPUType.Value; }
        }

        /// <summary>
        /// Version info of the reader core, asked for on first use.
        /// </summary>
        public CoreVersionInfo VersionInfo
        {
            get
            {
                if (m_versionInfo == null)
                {
                    Payload request = new Payload();
                    request.CoreCommand = new CoreCommand();
                    request.CoreCommand.CoreCommandGetVersionInfo = new NoArgument();

                    Payload response = GetResponse(NodeID.EnumType.Core, request);
                    if (!response.isResponseSelected() || !response.Response.isCoreResponseSelected())
                        throw new ArtemisMessageException(response);

                    m_versionInfo = MessageBuilder.Create().DecodeAny<CoreVersionInfo>(
                        ASN1Util.BuildSequence(Util.ByteArrayToHexString(response.Response.CoreResponse.Value)));
                }
                return m_versionInfo;
            }
        }

        /// <summary>
        /// Sends the payload to the given node of the reader and returns the decoded reply. An
        /// error reply is thrown as ArtemisMessageException.
        /// </summary>
        public Payload GetResponse(NodeID.EnumType toNode, Payload payload)
        {
            String request = MessageBuilder.Create()
                .WithRoute(NodeID.EnumType.Host, toNode, NodeID.EnumType.Host)
                .Build(payload);
            return Exchange(request);
        }

        /// <summary>
        /// Sends the payload to the given node of the smart module at the given I2C address,
        /// wrapped in an I2C command, and returns the decoded reply.
        /// </summary>
        public Payload GetResponse(NodeID.EnumType toNode, Payload payload, ModuleI2CAddress.EnumType module)
        {
            String request = I2CMessageBuilder.Create()
                .ToI2CModule(module)
                .WithRoute(NodeID.EnumType.Host, toNode, NodeID.EnumType.Host)
                .Build(payload);
            return Exchange(request);
        }

        private Payload Exchange(String request)
        {
            String output;
            Transmit(request, out output);
            if (String.IsNullOrEmpty(output))
                throw new ArtemisReaderException(ArtemisReaderStatus.UnknownReaderResponseMessage, "No reply from the reader.");

            Payload response = MessageBuilder.Create().Decode<Payload>(output);
            if (response.isErrorResponseSelected())
                throw new ArtemisMessageException(response);
            return response;
        }

        /// <summary>
        /// Switches the HF field off.
        /// </summary>
        public void TurnOffField()
        {
            Payload request = new Payload();
            request.HfCommand = new HFCommand();
            request.HfCommand.HfCommandSetFieldOff = new HFCommandSetFieldOff();

            Payload response = GetResponse(NodeID.EnumType.HF, request);
            if (!response.isResponseSelected() || !response.Response.isHfResponseSelected()
                || !response.Response.HfResponse.isHfCommandResponseAckSelected())
                throw new ArtemisMessageException(response);
        }

        #region ITransmit

        /// <summary>
        /// Sends one routed message (hex) and gives the reader's routed reply in output.
        /// </summary>
        public virtual string Transmit(string input, out string output)
        {
            Guard.Against<ObjectDisposedException>(m_isDisposed, "The reader has been disposed.");
            return m_transmitter.Transmit(input, out output);
        }

        public string Transmit(string input)
        {
            String output;
            Transmit(input, out output);
            return output;
        }

        #endregion

        /// <summary>
        /// Called after the reader or its SAM was reset: the cached version info is dropped, so
        /// the next read asks the reader again.
        /// </summary>
        public virtual void RebootEvent(bool commSpeedAutoDetectionRequested, bool maxSpeedActivationRequested)
        {
            m_versionInfo = null;
        }

        public virtual void Dispose()
        {
            if (!m_isDisposed)
            {
                m_isDisposed = true;
                if (m_transmitter != null)
                    m_transmitter.Dispose();
            }
        }
    }
}
