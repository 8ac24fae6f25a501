namespace QuaroFen.OSDP
{
    /// <summary>
    /// 07060612 Table 34 Controlled (Synchronous)
    /// Input Status Report Reply.<br />
    /// This is a reply message.
    /// </summary>
    [OSDPMessageAttribute(OSDPMessageType.Reply)]
    public class InputStatusReport : OSDPMessage
    {
        /// <summary>
        ///Constructor of InputStatusReport class.
        /// </summary>
        ///<example>
        ///<code source="..\..\Tests\Code\CardHolderInterfaces\InputStatusReport.cs" region="InputStatusReport" lang="cs"/>
        /// </example>
        public InputStatusReport()
            : base((byte)ReplyCode.INPUT_STATUS_REPORT)
        {
            // One byte holds the whole input status value.
            data = new byte[1];
        }
        /// <summary>
        /// Input Status.
        /// </summary>
        public InputStatus InputStatus
        {
            // The cast does not check the value, so a byte with no matching InputStatus member
            // still comes back as that raw number.
            get { return (InputStatus)data[0]; }
            set { data[0] = (byte)value; }
        }
    }
}
