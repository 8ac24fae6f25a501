/*
 * Requests and decodes device capabilities; the command carries a single request byte. The reply
 * payload is read as three-byte entries of function code, compliance level and count. Each public
 * property scans those entries for its own function code and returns the matching byte, so a code
 * absent from the reply reads as zero. The receive buffer and combined-message sizes instead join
 * an entry's two bytes into one 16-bit number.
 */
using System.Xml;

namespace QuaroFen.OSDP
{
	/// <summary>
	/// Command Device Configuration
	/// </summary>
	[OSDPMessageAttribute(OSDPMessageType.Command)]
	public class DeviceCapCommand : OSDPMessage
	{
		public DeviceCapCommand() : base((byte)CommandCode.PD_CAPABILITY)
		{
			data = new byte[1];
		}

		public byte RequestCode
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
		public static DeviceCapCommand FromXml(string xmlFragment)
		{
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.LoadXml(xmlFragment);

			XmlNode message = xmlDocument.SelectSingleNode("//DeviceCapCommand");
			DeviceCapCommand capCmd = new DeviceCapCommand();
			// Only RequestCode is read from the fragment, and the DeviceCapCommand element may sit
			// at any depth.
			capCmd.RequestCode = OSDPMessage.ReadXmlElementAsByte(message, "RequestCode");
							
			return capCmd;
		}
	}
	
	[OSDPMessageAttribute(OSDPMessageType.Reply)]
	public class DeviceCapReport : OSDPMessage
	{
		public DeviceCapReport() : base((byte)ReplyCode.DEVICE_CAP_REPORT)
		{
			data = new byte[12];
		}
        private byte GetValue(FunctionCode functionCode)
        {
            // A fresh entry holds zero in every field, which is what the caller gets back when no
            // entry matches.
            FunctionEntry entry = new FunctionEntry();
            FindFunction(functionCode, ref entry);
            return entry.Compliance;
        }
        private byte GetCount(FunctionCode functionCode)
        {
            FunctionEntry entry = new FunctionEntry();
            FindFunction(functionCode, ref entry);
            return entry.Count;
        }
        /// <summary>
        /// Scans in steps of three from offset 0, and the first entry with a matching code wins, so
        /// later duplicates are never seen. The stride assumes the payload length is a multiple of
        /// three; the default twelve bytes hold four entries.
        /// </summary>
        private void FindFunction(FunctionCode functionCode, ref FunctionEntry entry)
        {
            for(int i=0;i<data.Length;i+=3)    
			{				
				if (data[i] == (byte)functionCode)
				{
					// Fills the caller's object in place. Code is recorded, but callers read only
					// Compliance and Count.
					entry.Code = (FunctionCode)data[i];
					entry.Compliance = data[i+1];
					entry.Count = data[i+2];
					return;
				}
			}
        }
		public ContactStatusCompliance ContactStatusCompliance
		{
			get
			{
                // Every compliance and count property below follows this pattern, each doing its
                // own full scan of the entries.
                return (ContactStatusCompliance)GetValue(FunctionCode.ContactStatusMonitoring);
			}
		}

	    public byte ContactStatusCount
		{
			get
			{
                return GetCount(FunctionCode.ContactStatusMonitoring);
			}
		}

		public OutputControlCompliance OutputControlCompliance
		{
			get
			{
                return (OutputControlCompliance)GetValue(FunctionCode.OutputControl);
			}
		}

        public byte OutputControlCount
		{
			get
			{
                return GetCount(FunctionCode.OutputControl);
			}
		}

		public CardFormatCompliance CardDataFormatCompliance
		{
			get
			{
                return (CardFormatCompliance)GetValue(FunctionCode.CardDataFormat);
			}
		}

        public byte CardDataFormatCount
		{
			get
			{
                return GetCount(FunctionCode.CardDataFormat);
			}
		}

		public LEDControlCompliance LEDControlCompliance
		{
			get
			{
                return (LEDControlCompliance)GetValue(FunctionCode.LEDControl);
			}
		}

        public byte LEDControlCount
		{
			get
			{
                return GetCount(FunctionCode.LEDControl);
			}
		}
	
		public AudibleOutputCompliance AudibleOutputCompliance
		{
			get
			{
                return (AudibleOutputCompliance)GetValue(FunctionCode.AudibleOutput);
			}
		}

        public byte AudibleOutputCount
		{
			get
			{
                return GetCount(FunctionCode.AudibleOutput);
			}
		}

        public TextOutputCompliance TextOutputCompliance
		{
			get
			{
                return (TextOutputCompliance)GetValue(FunctionCode.TextOutput);
			}
		}

        public byte TextOutputCount
		{
			get
			{
                return GetCount(FunctionCode.TextOutput);
			}
		}

		public TimeKeepingCompliance TimeKeepingCompliance
		{
			get
			{
                return (TimeKeepingCompliance)GetValue(FunctionCode.TimeKeeping);
			}
		}
		
        public byte TimeKeepingCount
		{
			get
			{
                return GetCount(FunctionCode.TimeKeeping);
			}
		}

		public CRCCompliance CRCSupportCompliance
		{
			get
			{
                return (CRCCompliance)GetValue(FunctionCode.CRCSupport);
			}
		}

        public byte CRCSupportCount
		{
			get
			{
                return GetCount(FunctionCode.CRCSupport);
			}
		}

		public CommSecurityCompliance CommSecurityCompliance
		{
			get
			{
                return (CommSecurityCompliance)GetValue(FunctionCode.CommSecurity);
			}
		}

        public CommSecurityKeyExchange CommSecurityKeyExchange
		{
			get
			{
                // For the security function, the count byte is read as the key exchange value.
                return (CommSecurityKeyExchange)GetCount(FunctionCode.CommSecurity);
			}
		}

        public SmartCardCompliance SmartCardCompliance
        {
            get
            {
                return (SmartCardCompliance)GetValue(FunctionCode.SmartCardSupport);
            }
        }

        public byte SmartCardCount
        {
            get
            {
                return GetCount(FunctionCode.SmartCardSupport);
            }
        }

        public short ReceiveBufferSize
        {
            get
            {
                // Compliance is the low byte and count the high byte: compliance 0x00 and count
                // 0x04 give 1024. Results of 32768 and above turn negative in the short cast, and
                // each call scans the entries twice.
                return (short)(GetCount(FunctionCode.ReceiveBuffer) << 8 | GetValue(FunctionCode.ReceiveBuffer));
            }
        }

        public short LargestCombinedMessageSize
        {
            get
            {
                // Uses the same byte pairing as the receive buffer size, read from the
                // combined-message entry.
                return (short)(GetCount(FunctionCode.LargestCombinedMessage) << 8 | GetValue(FunctionCode.LargestCombinedMessage));
            }
        }

        /// <summary>
        /// Mutable holder for one decoded entry, passed into FindFunction to be filled.
        /// </summary>
        private sealed class FunctionEntry
        {
            private FunctionCode code;
            private byte compliance;
            private byte count;

            public FunctionCode Code
            {
                get { return code; }
                set { code = value; }
            }
            public byte Compliance
            {
                get { return compliance; }
                set { compliance = value; }
            }
            public byte Count
            {
                get { return count; }
                set { count = value; }
            }
        }
    }
}
