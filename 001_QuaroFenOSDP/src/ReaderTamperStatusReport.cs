/*
 * Reply message whose one-byte payload is read and written as an ExternalReaderTamperStatus value.
 */
namespace QuaroFen.OSDP
{
    [OSDPMessage(OSDPMessageType.Reply)]
    public class ReaderTamperStatusReport : OSDPMessage
    {
        #region Constructors

        public ReaderTamperStatusReport() : base((byte)ReplyCode.TAMPER_STATUS_REPORT)
        {
            base.data = new byte[1];
        }
        #endregion

        public ExternalReaderTamperStatus TamperStatus
        {
            get
            {
                // The cast does no range check; any stored byte comes back, named member or not.
                return (ExternalReaderTamperStatus)base.data[0];
            }
            set
            {
                base.data[0] = (byte)value;
            }
        }
    }
}
