/*
 * Negative-acknowledge reply. ErrorCode casts the first payload byte to NegativeAcknowledge, so
 * Data needs at least one byte.
 */
namespace QuaroFen.OSDP
{
    [OSDPMessageAttribute(OSDPMessageType.Reply)]
    public class NegativeAcknowledgeReply : OSDPMessage
    {
        public NegativeAcknowledgeReply()
            : base((byte)ReplyCode.NEG_ACK)
        {
            data = new byte[1];
        }

        public NegativeAcknowledge ErrorCode { get { return (NegativeAcknowledge)data[0]; } }
    }
}
