/*
 * Command message marked deprecated that carries an empty payload, so only its command code
 * identifies it.
 */
namespace QuaroFen.OSDP
{
    [OSDPMessage(OSDPMessageType.Deprecated)]
    public class SecurePinEntryCommand : OSDPMessage
    {
        #region Constructors

        public SecurePinEntryCommand() : base((byte)CommandCode.SECURE_PIN_ENTRY) 
        {
           base.data = new byte[0]; 
        }

        #endregion
   }
}
