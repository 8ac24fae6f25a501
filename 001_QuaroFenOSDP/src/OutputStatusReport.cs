/*
 * Reply message whose one-byte payload is read and written as an OutputStatus value.
 */
namespace QuaroFen.OSDP
{
    [OSDPMessage(OSDPMessageType.Reply)]
    public class OutputStatusReport : OSDPMessage
    {
        #region Constructors

        public OutputStatusReport() : base((byte)ReplyCode.OUTPUT_STATUS_REPORT)
        {
            // The property indexes byte 0, so this one-byte payload must exist before any access.
            base.data = new byte[1];
        }

        #endregion

        public OutputStatus OutputStatus
        {
            get
            {
                return (OutputStatus)base.data[0];
            }
            set
            {
                base.data[0] = (byte)value;
            }
        }
    }
}
