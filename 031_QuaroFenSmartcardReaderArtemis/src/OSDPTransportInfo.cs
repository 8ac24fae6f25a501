using QuaroFen.OSDP;

namespace QuaroFen.Smartcard.Reader.Artemis
{
    /// <summary>
    /// Carries the reader's routed messages inside OSDP manufacturer specific commands and
    /// replies (with CRC) to the device at Address. The sequence number steps 1, 2, 3, 1, ...
    /// with every frame built.
    /// </summary>
    public class OSDPTransportInfo
    {
        private byte m_sqn = OSDPMessage.SQN_RESET;

        public OSDPTransportInfo(byte address)
        {
            Address = address;
            NumOfRetries = 3;
        }

        public byte Address { get; set; }

        /// <summary>
        /// Number of sends of one frame when no reply comes in time.
        /// </summary>
        public int NumOfRetries { get; set; }

        /// <summary>
        /// An OSDP device answers every command, so a reply is always awaited.
        /// </summary>
        public bool ExpectReply(byte[] input)
        {
            return true;
        }

        /// <summary>
        /// The OSDP frame that carries the given message.
        /// </summary>
        public byte[] GetInput(byte[] data)
        {
            m_sqn = OSDPMessage.GetNextSqn(m_sqn);
            ManufacturerSpecificCommand command = new ManufacturerSpecificCommand(data);
            command.Address = Address;
            command.SQN = m_sqn;
            command.UseCRC = true;
            return command.GetMessage();
        }

        /// <summary>
        /// The message carried by a received OSDP frame; any reply other than a manufacturer
        /// specific one is thrown as OSDPException.
        /// </summary>
        public byte[] GetOutput(byte[] packet)
        {
            ManufacturerSpecificReply reply = OSDPDecoder.Decode(packet) as ManufacturerSpecificReply;
            if (reply == null)
                throw new OSDPException("Unexpected OSDP reply: " + Util.ByteArrayToHexString(packet));
            return reply.Response;
        }
    }
}
