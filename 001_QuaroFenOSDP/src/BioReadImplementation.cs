/*
 * Pairs a biometric read command with its reply. The command payload is four fixed bytes (reader,
 * type, format, quality), set field by field from code or from named XML elements. The reply
 * payload carries reader, status, format and quality, then a two-byte little-endian template
 * length at bytes 4 and 5, and the template from byte 6 onward.
 */
using System;

using System.Xml;

namespace QuaroFen.OSDP
{
	[OSDPMessageAttribute(OSDPMessageType.Command)]
	public class BioReadCommand : OSDPMessage
	{
		public BioReadCommand() : base((byte)CommandCode.BIO_READ)
		{
			data = new byte[4];
		}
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

		public BioType Type
		{
			get
			{
				return (BioType)data[1];
			}
			set
			{
				data[1] = (byte)value;
			}
		}
		
		public BioFormat Format
		{
			get
			{
				return (BioFormat)data[2];
			}
			set
			{
				data[2] = (byte)value;
			}
		}
		public byte Quality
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
		public static BioReadCommand FromXml(string xmlFragment)
		{
			BioReadCommand readCmd = new BioReadCommand();
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.LoadXml(xmlFragment);

			XmlNode message = xmlDocument.SelectSingleNode("//BioReadCommand");
			
			readCmd.ReaderNumber = OSDPMessage.ReadXmlElementAsByte(message, "ReaderNumber");
			readCmd.Type = (BioType)OSDPMessage.ReadXmlElementAsByte(message, "Type");
			readCmd.Format = (BioFormat)OSDPMessage.ReadXmlElementAsByte(message, "Format");
			readCmd.Quality = OSDPMessage.ReadXmlElementAsByte(message, "Quality");
			return readCmd;

		}

	}

	[OSDPMessageAttribute(OSDPMessageType.Reply)]
	public class BioReadReport : OSDPMessage
	{
		public BioReadReport() : base((byte)ReplyCode.BIO_READ_REPORT)
		{
			data = new byte[6];
		}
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
		public byte Status
		{
			get
			{
				return data[1];
			}
			set
			{
				data[1] = value;
			}
		}	
		public BioFormat Format
		{
			get
			{
				return (BioFormat)data[2];
			}
			set
			{
				data[2] = (byte)value;
			}
		}
		public byte Quality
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
		public short Length
		{
			get
			{
				// Combines byte 4 (low) and byte 5 (high): 0x2C and 0x01 give 300. Lengths of
				// 32768 and above come back negative because of the short cast.
				return (short)((data[5] << 8) | data[4]);
			}
		}
		public byte[] Template
		{
			get
			{
				// Takes every byte after the header, sized from the buffer rather than from
				// Length. A six-byte payload yields an empty array, not null.
				byte[] template = new byte[data.Length-6];
				Array.Copy(data, 6, template, 0, template.Length);
				return template;
			}
		}
	}
}
