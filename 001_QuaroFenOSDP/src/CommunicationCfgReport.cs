namespace QuaroFen.OSDP
{
    /// <summary>
    /// 07060612 Table 27 Controlled (Synchronous)
    /// Communication Configuration Report reply.<br />
    /// This is a reply message.
    /// </summary>
    [OSDPMessage(OSDPMessageType.Reply)]
    public class CommunicationCfgReport:OSDPMessage
    {
        ///<summary>
        ///Construcot of Communication Configuration Report message.
        ///</summary>
        ///<example>
        ///<code source="..\..\Tests\Code\Comunication\CommCfgReport.cs" region="CommCfgReport" lang="cs" />
        ///</example>
        public CommunicationCfgReport()
            : base((byte)ReplyCode.COMMUNICATION_CFG_REPORT)
        {
            // Same five-byte layout as the configuration command: the address at offset 0, then
            // the little-endian baud rate at offsets 1 to 4.
            data = new byte[5];
        }
        /// <summary>
        /// OSDP New Address.<br />
        /// defines the requested address.
        /// </summary>
        public byte NewAddress
        {
            get { return data[0]; }
            set { data[0] = value; }
        }
        /// <summary>
        /// OSDP Baud Rate.<br />
        /// defines the requested Baud Rate .
        /// </summary>
        public uint BaudRate
        {
            // The value is read little-endian from offset 1, so bytes 00 96 00 00 give 38400
            // (0x9600).
            get { return LittleEndian.GetUInt32(data, 1); }
            set { LittleEndian.SetUInt32(data, 1, value); }
        }
    }
}
