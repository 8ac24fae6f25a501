/*
 * Deprecated continuation command that always starts with an empty payload, set in its
 * constructor.
 */
namespace QuaroFen.OSDP
{
    [OSDPMessageAttribute(OSDPMessageType.Deprecated)]
    public class MessageContinueCommand : OSDPMessage
    {
        public MessageContinueCommand()
            : base((byte)CommandCode.MESSAGE_CONT)
        {
            data = new byte[0];
        }
    }
}
