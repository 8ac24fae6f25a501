namespace QuaroFen.OSDP
{
    /// <summary>
    /// 07060612 Table 39 Controlled (Asynchronous)
    /// Biometric Match Report reply.<br />
    /// This is a reply message.
    /// </summary>
    [OSDPMessage(OSDPMessageType.Reply)] 
    public class BioMatchReport : OSDPMessage
    {
        ///<summary>
        ///Construcot of Biometric Match Report message.
        ///</summary>
        ///<example>
        ///<code source="..\..\Tests\Code\Security\SecureChannel\BioMatchReport.cs" region="BioMatchReport" lang="cs" />
        ///</example>
        public BioMatchReport()
            : base((byte)ReplyCode.BIO_MATCH_REPORT)
        {
            // The payload is fixed at three bytes, one per property in order: reader number,
            // status, quality. Each property reads and writes its own offset directly, so the
            // order here is the wire layout.
            data = new byte[3];
        }
        /// <summary>
        /// OSDP Reader Number.
        /// </summary>
        public byte ReaderNumber
        {
            get { return data[0]; }
            set { data[0] = value; }
        }
        /// <summary>
        /// OSDP Status.<br />
        /// Specifies the match result or error code.
        /// </summary>
        public byte Status
        {
            get { return data[1]; }
            set { data[1] = value; }
        }
        /// <summary>
        /// OSDP Quality.<br />
        /// Specifies the minutia quaity of the template read in the biometric match database. 
        /// </summary>
        public byte Quality
        {
            get { return data[2]; }
            set { data[2] = value; }
        }
    }
}
