/*
 * Command message with a seven-byte payload that starts zero-filled and that no member here sets.
 */
namespace QuaroFen.OSDP
{
    [OSDPMessage(OSDPMessageType.Command)]
    public class TimeDateSetCommand : OSDPMessage
    {
        #region Constructors

        public TimeDateSetCommand() : base((byte)CommandCode.TIME_DATE_SET)
        {
            base.data = new byte[7];
        }

        #endregion
    }
}
