namespace QuaroFen.OSDP
{
    /// <summary>
    /// 07060612 Table 32 Controlled (Synchronous)
    /// Local Status Report reply.<br />
    /// This is a reply message.
    /// </summary>
    [OSDPMessage(OSDPMessageType.Reply)]
    public class LocalStatusReport:OSDPMessage
    {
        public LocalStatusReport()
            : base((byte)ReplyCode.LOCAL_STATUS_REPORT)
        {
            // Two bytes: tamper status at offset 0 and power status at offset 1.
            data = new byte[2]; 
        }

        /// <summary>
        /// Tamper Status.
        /// </summary>
        public TamperStatus TamperStatus
        {
            // Both properties cast the raw byte without a range check, so values outside the enum
            // pass through unchanged.
            get { return (TamperStatus)data[0]; }
            set { data[0] = (byte)value; }
        }

        /// <summary>
        /// Power Status.
        /// </summary>
        public PowerStatus PowerStatus
        {
            get { return (PowerStatus)data[1]; }
            set { data[1] = (byte)value; }
        }
    }
}
