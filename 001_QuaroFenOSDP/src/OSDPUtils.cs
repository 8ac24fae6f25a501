using System;
using System.Collections.Generic;
using System.Text;
using log4net;
using System.Xml;
namespace QuaroFen.OSDP
{
    /// <summary>
    /// Specifies the range of allowable values for a &lt; 8 bit property (e.g. enum type member)
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class OSDPValueRangeAttribute : Attribute
    {
        int min;
        int max;
        /// <summary>
        /// Only stores the bounds; nothing here checks a property against them. Min and Max are
        /// both inclusive.
        /// </summary>
        public OSDPValueRangeAttribute(int min, int max)
        {
            Min = min;
            Max = max;
        }
        /// <summary>
        /// Specifies the inclusive minimum value for this property
        /// </summary>
        public int Min
        {
            get
            {
                return min;
            }
            private set
            {
                min = value;
            }
        }
        /// <summary>
        /// Specifies the inclusive maximum value for this property
        /// </summary>
        public int Max
        {
            get
            {
                return max;
            }
            private set
            {
                max = value;
            }
        }
    }
    /// <summary>
    /// Implements an Output control command (0x68)
    /// </summary>
    [OSDPMessageAttribute(OSDPMessageType.Command)]
    public class OutputControlCommand : OSDPMessage
    {
        /// <summary>
        /// Default constructor (useful for use by serializer)
        /// </summary>
        public OutputControlCommand() : this(0, OutputControlCode.nop, 0) { }
        /// <summary>
        /// Output Control Command 
        /// </summary>
        /// <param name="outNum"></param>
        /// <param name="code"></param>
        /// <param name="time"></param>
        public OutputControlCommand(byte outNum, OutputControlCode code, ushort time) : base((byte)CommandCode.OUTPUT_CONTROL)
        {
            // Layout is 0 output number, 1 control code, 2 timer LSB, 3 timer MSB.
            data = new byte[4];
            OutputNumber = outNum;
            OutputControlCode = code;
            // The timer is split little-endian. For example, 300 gives LSB 0x2C and MSB 0x01.
            TimerLsb = (byte)time;
            TimerMsb = (byte)(time >> 8);
        }
        /// <summary>
        /// Gets or sets the output number.
        /// </summary>
        /// <value>The output number.</value>
        public byte OutputNumber
        {
            get
            {
                return this.data[0];
            }
            set
            {
                this.data[0] = value;
            }
        }
        /// <summary>
        /// Gets or sets the output control code.
        /// </summary>
        /// <value>The output control code.</value>
        public OutputControlCode OutputControlCode
        {
            get
            {
                return (OutputControlCode)this.data[1];
            }
            set
            {
                this.data[1] = (byte)value;
            }
        }
        /// <summary>
        /// Gets or sets the timer LSB.
        /// </summary>
        /// <value>The timer LSB.</value>
        public byte TimerLsb
        {
            get
            {
                return this.data[2];
            }
            set
            {
                this.data[2] = value;
            }
        }
        /// <summary>
        /// Gets or sets the timer MSB.
        /// </summary>
        /// <value>The timer MSB.</value>
        public byte TimerMsb
        {
            get
            {
                return this.data[3];
            }
            set
            {
                this.data[3] = value;
            }
        }
        /// <summary>
        /// This is a static factory method to create a packet from XML fragment
        /// </summary>
        /// <param name="xmlFragment"></param>
        /// <returns></returns>
        public static OutputControlCommand FromXml(string xmlFragment)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched during LoadXml.
            doc.XmlResolver = null;
            doc.LoadXml(xmlFragment);
            XmlNode n = doc.SelectSingleNode("/OutputControlCommand");
            OutputControlCommand toRet = new OutputControlCommand();
            toRet.OutputNumber = GetValue(n, "OutputNumber");
            toRet.OutputControlCode = (OutputControlCode)GetValue(n, "OutputControlCode");
            // The XML element names TimerLL and TimerML feed the timer LSB and MSB bytes.
            toRet.TimerLsb = GetValue(n, "TimerLL");
            toRet.TimerMsb = GetValue(n, "TimerML");
            return toRet;
        }
    }
    /// <summary>
    /// This class is responsible for the OUTPUT_STATUS_REPORT_REQUEST 
    /// </summary>
    [OSDPMessageAttribute(OSDPMessageType.Command)]
    public class OutputStatusReportRequest : OSDPMessage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OutputStatusReportRequest"/> class.
        /// </summary>
        public OutputStatusReportRequest() : base((byte)CommandCode.OUTPUT_STATUS_REPORT) 
        {
            // Empty payload, so the request carries only its command code.
            data = new byte[0];
        }
        /// <summary>
        /// This is a static factory method to create a packet from XML fragment
        /// </summary>
        /// <param name="xmlFragment"></param>
        /// <returns></returns>
        public static OutputStatusReportRequest FromXml(String xmlFragment)
        {
            return new OutputStatusReportRequest();
        }
    }
    /// <summary>
    /// No data array is assigned in this constructor.
    /// </summary>
    [OSDPMessageAttribute(OSDPMessageType.Reply)]
    public class PDBusyReply : OSDPMessage
    {
        /// <summary> Default Constructor</summary>
        public PDBusyReply() : base((byte)ReplyCode.BUSY) { }
    }
    /// <summary>
    /// Implements the OSDP Poll command
    /// </summary>
    [OSDPMessageAttribute(OSDPMessageType.Command)]
    public class PollCommand : OSDPMessage
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        public PollCommand() : base((byte)CommandCode.POLL) 
        {
            data = new byte[0];
        }
        /// <summary>
        /// This is a static factory method to create a packet from XML fragment
        /// </summary>
        /// <param name="xmlFragment"></param>
        /// <returns></returns>
        public static PollCommand FromXml(String xmlFragment)
        {
            return new PollCommand();
        }
    }
    [OSDPMessageAttribute(OSDPMessageType.Reply)]
    public class RawBitArrayCardDataReport : OSDPMessage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RawBitArrayCardDataReport"/> class.
        /// </summary>
        public RawBitArrayCardDataReport()
            : base((byte)ReplyCode.CARD_DATA_REPORT)
        {
        }
        /// <summary> gets the format code of the dat
        /// </summary>
        public FormatCode FormatCode
        {
            // Byte 1 holds the format. Bytes 2–3 hold the bit count little-endian, and card data
            // starts at byte 4.
            get { return (FormatCode)data[1]; }
        }
        /// <summary> gets the total bit count of the card. Since OSDP messages
        /// are not bit aligned, there will be an offset to the actual number of significant bit
        /// /// </summary>
        public int BitCount
        {
            get
            {
                // BitCount can be smaller than eight times the CardData length. Bits past it in
                // the last byte carry no meaning.
                return LittleEndian.GetUInt16(data, 2);
            }
        }
        /// <summary> Returns the card read by the reader</summary>
        public byte[] CardData
        {
            get
            {
                // The 1 + 1 + 2 header bytes are removed. A 7-byte data array yields 3 card bytes,
                // and one shorter than 4 bytes throws.
                byte[] buffer = new byte[data.Length - 1 - 1 - 2];
                Array.Copy(data, 4, buffer, 0, buffer.Length);
                return buffer;
            }
        }
    }
    /// <summary>
    /// This message class represents Transparent Mode Control command
    /// <see cref="OSDP"/>) it is defined here for completeness only
    /// </summary>
    [OSDPMessageAttribute(OSDPMessageType.Deprecated)]
    public class ReaderModeControlCommand : OSDPMessage
    {
        /// <summary>
        /// Three bytes: reader number, mode and flags.
        /// </summary>
        public ReaderModeControlCommand() : base((byte)CommandCode.READMODE_CONTROL) { data = new byte[3]; }
        /// <summary>
        /// Reader Number
        /// </summary>
        public byte ReaderNumber
        {
            get
            {
                return data[0];
            }
            set
            {
                data[0] = value;
            }
        } 
        /// <summary> Normal/Transparent</summary>
        public ReaderMode Mode
        {
            get
            {
                return (ReaderMode)data[1];
            }
            set
            {
                data[1] = (byte)value;
            }
        }
        /// <summary> Mode Flags</summary>
        public byte ModeFlags
        {
            get
            {
                return data[2];
            }
            set
            {
                data[2] = value;
            }
        }
        /// <summary>
        /// This is a static factory method to create a packet from XML fragment
        /// </summary>
        /// <param name="xmlFragment"></param>
        /// <returns></returns>
        public static ReaderModeControlCommand FromXml(String xmlFragment)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(xmlFragment);
            // The root element for this command is Transparent, not the class name.
            XmlNode n = doc.SelectSingleNode("/Transparent");
            ReaderModeControlCommand toRet = new ReaderModeControlCommand();
            toRet.Mode = (ReaderMode)GetValue(n, "Mode");
            toRet.ReaderNumber = GetValue(n, "ReaderNumber");
            toRet.ModeFlags = GetValue(n, "Flags");
            return toRet;
        }
    }
    /// <summary>
    /// This class is responsible for the READER_STATUS_REPORT_REQUEST 
    /// </summary>
    [OSDPMessageAttribute(OSDPMessageType.Command)]
    public class ReaderStatusReportRequest : OSDPMessage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReaderStatusReportRequest"/> class.
        /// </summary>
        public ReaderStatusReportRequest() : base((byte)CommandCode.READER_STATUS_REPORT) 
        {
            data = new byte[0];
        }
        /// <summary>
        /// This is a static factory method to create a packet from XML fragment
        /// </summary>
        /// <param name="xmlFragment"></param>
        /// <returns></returns>
        public static ReaderStatusReportRequest FromXml(String xmlFragment)
        {
            return new ReaderStatusReportRequest();
        }
    }
    /// <summary>
    /// Initial RMAC value
    /// </summary>
    [OSDPMessageAttribute(OSDPMessageType.Reply)]
    public class RMACIReply : OSDPMessage
    {
        /// <summary>Default Constructor</summary>
        public RMACIReply() : base((byte)ReplyCode.RMAC_I) { data = new byte[16]; }
        /// <summary>
        /// Gets the initial MAC value
        /// </summary>
        /// <value>The initial mac value.</value>
        public byte[] InitialMac
        {
            get
            {
                // Returns the payload array itself, not a copy.
                return data;
            }
        }
    }
    /// <summary>
    /// This message class represents the Secure Channel Done command
    /// <see cref="OSDP"/>) it is defined here for completeness only
    /// </summary>
    [OSDPMessageAttribute(OSDPMessageType.Deprecated)]
    public class SCDoneCommand : OSDPMessage
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        public SCDoneCommand() : base((byte)CommandCode.SC_DONE) { data = new byte[0]; }
        /// <summary>
        /// This is a static factory method to create a packet from XML fragment
        /// </summary>
        /// <param name="xmlFragment"></param>
        /// <returns></returns>
        public static SCDoneCommand FromXml(String xmlFragment)
        {
            return new SCDoneCommand();
        }
    }
    /// <summary>
    /// This command asks the PD to process the encrypted data
    /// And respond with appropriate results
    /// </summary>
    [OSDPMessageAttribute(OSDPMessageType.Command)]
    public class ServerCryptCommand : OSDPMessage
    {
        /// <summary>
        /// Creates the command with the provided cryptogram
        /// </summary>
        public ServerCryptCommand(byte[] cryptogram) : base((byte)CommandCode.SCRYPT) { Cryptogram = cryptogram; }
        /// <summary>
        /// For serialization
        /// </summary>
        public ServerCryptCommand() : base((byte)CommandCode.SCRYPT) { }
        /// <summary> byte array containing encrypted data</summary>
        /// <value>The cryptogram.</value>
        public byte[] Cryptogram
        {
            get
            {
                return data;
            }
            set
            {
                // The value is copied so later changes to the caller's array do not reach the
                // message. Every assignment also marks the security block as SCS_13 with a single
                // zero byte.
                data = new byte[value.Length];
                value.CopyTo(data, 0);
                SecurityBlockPresent = true;
                SetSecurityBlock(SecurityBlockType.SCS_13, new byte[] { 0x00 });
            }
        }
    }
    /// <summary>
    /// This class is responsible for the the TEXT_OUTPUT_REQUEST 
    /// </summary>
    [OSDPMessageAttribute(OSDPMessageType.Command)]
    public class TextOutputCommand : OSDPMessage
    {
        /// <summary>
        /// Creates a Text Output Command with the provided text
        /// </summary>
        /// <param name="asciiBytes">Ascii characters array</param>
        public TextOutputCommand(Byte[] asciiBytes)
            : base((byte)CommandCode.TEXT_OUTPUT)
        {
            // Layout is 0 reader, 1 text command, 2 temp time, 3 row, 4 column, 5 text length,
            // with text from byte 6. The length is cast to a byte, so a 300-byte text records 44.
            data = new byte[6 + asciiBytes.Length];
            data[5] = (byte)asciiBytes.Length;
            Array.Copy(asciiBytes, 0, data, 6, asciiBytes.Length);
        }
        /// <summary> Constructor</summary>
        public TextOutputCommand() : base((byte)CommandCode.TEXT_OUTPUT) { data = new byte[6]; }
        /// <summary>
        /// ASCII Text to be displayed
        /// </summary>
        public byte[] Text
        {
            get
            {
                // Returns null, not an empty array, when no text is present.
                if (data.Length < 7) return null;
                byte[] text = new byte[data.Length - 6];
                Array.Copy(data, 6, text, 0, data.Length - 6);
                return text;
            }
            set
            {
                // The five header bytes are kept while the array is resized for the new text.
                byte[] header = new byte[5];
                Array.Copy(data, header, 5);
                data = new byte[6 + value.Length];
                header.CopyTo(data, 0);
                data[5] = (byte)value.Length;
                value.CopyTo(data, 6);
            }
        }
        /// <summary>Reader Number 0-254</summary>
        public byte ReaderNumber
        {
            get
            {
                return data[0];
            }
            set
            {
                data[0] = value;
            }
        }
        /// <summary> Normal Message/ Temp Message</summary>
        public TextCommand TextCommand
        {
            get
            {
                return (TextCommand)data[1];
            }
            set
            {
                data[1] = (Byte)value;
            }
        }
        /// <summary>Temp Text Duration</summary>
        public Byte TempTextTime
        {
            get
            {
                return data[2];
            }
            set
            {
                data[2] = value;
            }
        }
        /// <summary> Display Screen Row</summary>
        public byte Row
        {
            get
            {
                return data[3];
            }
            set
            {
                data[3] = value;
            }
        }
        /// <summary> Display Screen Column</summary>
        public Byte Column
        {
            get
            {
                return data[4];
            }
            set
            {
                data[4] = value;
            }
        }
        /// <summary>
        /// This is a static factory method to create a packet from XML fragment
        /// </summary>
        /// <param name="xmlFragment"></param>
        /// <returns></returns>
        public static TextOutputCommand FromXml(String xmlFragment)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(xmlFragment);
            XmlNode n = doc.SelectSingleNode("/ASCIITextOutput");
            // The text is trimmed and ASCII-encoded, so characters outside ASCII become '?'. The
            // header fields are filled in afterwards because this constructor leaves them zero.
            TextOutputCommand toRet = new TextOutputCommand(System.Text.Encoding.ASCII.GetBytes(n["Text"].InnerText.Trim()));
            toRet.ReaderNumber = GetValue(n, "ReaderNumber");
            toRet.Row = GetValue(n, "Row");
            toRet.Column = GetValue(n, "Column");
            toRet.TextCommand = (TextCommand)GetValue(n, "TextCommand");
            toRet.TempTextTime = GetValue(n, "TempTextTime");
            return toRet;
        }
    }
    /// <summary>
    /// This message class represents LCD_PROMPT_SET command (it is deprecated and replaced with 
    /// Text_Output and LCD features <see cref="OSDP"/>) it is defined
    /// here for completeness only
    /// </summary>
    [OSDPMessageAttribute(OSDPMessageType.Command)]
    public class TextPromptCommand : OSDPMessage
    {
        /// <summary>Default Constructor </summary>
        /// <param name="message"></param>
        public TextPromptCommand(string message) : base((byte)CommandCode.PROMPT_SET)
        {
            // The locale takes bytes 3 to 7, the message length sits in byte 8, and the message
            // itself follows from byte 9.
            data = new byte[9 + message.Length];
            data[8] = (byte)message.Length;
            Buffer.BlockCopy(Encoding.ASCII.GetBytes(message), 0, data, 9, data[8]); ;
        }
        /// <summary>Sets the reader number.</summary>
        /// <value>The reader number.</value>
        public int ReaderNumber
        {
            set
            {
                this.data[0] = (byte)value;
            }
        }
        /// <summary>Sets the index of the dictionary.</summary>
        /// <value>The index of the dictionary.</value>
        public int DictionaryIndex
        {
            set
            {
                this.data[1] = (byte)value;
            }
        }
        /// <summary>Sets the index of the string.</summary>
        /// <value>The index of the string.</value>
        public int StringIndex
        {
            set
            {
                this.data[2] = (byte)value;
            }
        }
        /// <summary>Sets the locale.</summary>
        /// <value>The locale.</value>
        public string Locale
        {
            set
            {
                var pValue = value.PadRight(5, '\0');
                Buffer.BlockCopy(Encoding.ASCII.GetBytes(pValue), 0, this.data, 3, 5);
            }
        }
    }
    /// <summary>
    /// This message class represents Transmit to Card command (it is deprecated and replaced with 
    /// Smart Card Profile <see cref="OSDP"/>) it is defined
    /// here for completeness only
    /// </summary>
    [OSDPMessageAttribute(OSDPMessageType.Deprecated)]
    public class TransmitCommand : OSDPMessage
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        /// <param name="apdu"></param>
        public TransmitCommand(byte[] apdu) : base((byte)CommandCode.TRANSMIT_TO_CARD)
        {
            // Byte 0 is the reader number and the APDU follows it.
            data = new byte[1 + apdu.Length];
            Array.Copy(apdu, 0, data, 1, apdu.Length);
        }
        /// <summary>Sets the reader number.</summary>
        /// <value>The reader number.</value>
        public byte ReaderNumber
        {
            set
            {
                this.data[0] = value;
            }
        }
    }
}
