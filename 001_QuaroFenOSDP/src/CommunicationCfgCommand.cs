namespace QuaroFen.OSDP
{
    /// <summary>
    ///  07060612 Table 26 Controlled (Synchronous)
    ///  Communication Configuration command.<br />
    ///  This is a command message.
    /// </summary>
    [OSDPMessage(OSDPMessageType.Command)]
    public class CommunicationCfgCommand:OSDPMessage
    {
        ///<summary>
        ///Construcot of Communication Configuration Command.
        ///</summary>
        ///<example>
        ///<code source="..\..\Tests\Code\Comunication\CommCfgCmd.cs" region="CommCfgCmd" lang="cs" />
        ///</example>
        public CommunicationCfgCommand()
            : base((byte)CommandCode.COMMUNICATION_CFG)
        {
            // Five bytes: the address at offset 0, then the baud rate as a four-byte little-endian
            // value at offsets 1 to 4.
            data = new byte[5];
        }
        /// <summary>
        /// OSDP New Address.<br />
        /// defines the new address  to use.
        /// </summary>
        public byte NewAddress
        {
            get { return data[0]; }
            set { data[0] = value; }
        }
        /// <summary>
        /// OSDP Baud Rate.<br />
        /// defines the new Baud Rate to use.
        /// </summary>
        public uint BaudRate
        {
            // The baud rate starts at offset 1, straight after the address, with no alignment
            // padding. For example, 9600 (0x2580) is stored as bytes 80 25 00 00.
            get { return LittleEndian.GetUInt32(data, 1); }
            set { LittleEndian.SetUInt32(data, 1, value); }
        }
    }
}
