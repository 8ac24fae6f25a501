namespace QuaroFen.OSDP
{
    [OSDPMessageAttribute(OSDPMessageType.Deprecated)]
    public class MessageContinueCommand : OSDPMessage
    {
        public MessageContinueCommand()
            : base(0x79)
        {
            // Starts with empty data, so encoding emits only the code.
            data = new byte[0];
        }
    }
}
