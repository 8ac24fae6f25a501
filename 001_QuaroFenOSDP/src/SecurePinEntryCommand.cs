namespace QuaroFen.OSDP
{
    [OSDPMessage(OSDPMessageType.Deprecated)]
    public class SecurePinEntryCommand : OSDPMessage
    {
        #region Constructors

        public SecurePinEntryCommand() : base(0x72) 
        {
           // Carries no payload bytes, so the message is the code alone.
           base.data = new byte[0]; 
        }

        #endregion
   }
}
