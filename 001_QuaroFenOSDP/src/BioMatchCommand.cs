/*
 * Builds a biometric match command whose payload has a six-byte header followed by the template
 * bytes. The header holds reader number, biometric type, format and quality, then the template
 * length as two little-endian bytes. Assigning Template reallocates the buffer, carries over
 * header bytes 0 to 3 and rewrites the length. FromXml parses the hex template first, then fills
 * the other header fields.
 */
using System;
using System.Collections.Generic;

using System.Xml;

namespace QuaroFen.OSDP
{
	[OSDPMessageAttribute(OSDPMessageType.Command)]
	public class BioMatchCommand : OSDPMessage
	{
		public BioMatchCommand(byte[] template) : this()
		{
			this.Template = template;
		}
		
		public BioMatchCommand() : base((byte)CommandCode.BIO_MATCH)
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
		public byte[] Template
		{
			get
			{
				// Returns null unless at least one template byte follows the six header bytes.
				if (data.Length < 7)
				{
					return null;
				}
				byte[] template = new byte[data.Length-6];
				Array.Copy(data, 6, template, 0, data.Length-6);

				return template;
			}
			set
			{
				byte[] head = new byte[]{data[0], data[1], data[2], data[3], 
					data[4], data[5]};

				data = new byte[6 + value.Length];
				head.CopyTo(data, 0);
				value.CopyTo(data, 6);
				// The length is stored low byte first: a 300-byte template gives data[4] = 0x2C
				// and data[5] = 0x01. For longer lengths, only the low 16 bits are kept.
				data[4] = (byte) value.Length;
				data[5] = (byte) (value.Length >> 8);
			}
		}
		public static BioMatchCommand FromXml(string xmlFragment)
		{
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.LoadXml(xmlFragment);

			XmlNode message = xmlDocument.SelectSingleNode("//BioMatchCommand");
			BioMatchCommand cmd = new BioMatchCommand(Util.HexStringToByteArray(message["Template"].InnerText.Trim()));
			cmd.ReaderNumber = OSDPMessage.ReadXmlElementAsByte(message, "ReaderNumber");
			cmd.Type = (BioType)OSDPMessage.ReadXmlElementAsByte(message, "Type");
			cmd.Format = (BioFormat)OSDPMessage.ReadXmlElementAsByte(message, "Format");
			cmd.Quality = OSDPMessage.ReadXmlElementAsByte(message, "Quality");
			return cmd;
		}

	}
}
