/*
 * Holds the five-byte reader buzzer control payload: reader number, tone, on time, off time and
 * number of cycles, each at its own fixed offset. FromXml creates a zeroed command, finds the
 * BuzzerControlCommand element anywhere in the fragment and copies one child element into each
 * field. The child names, such as ON and OFF, must match exactly.
 */
using System.Xml;

namespace QuaroFen.OSDP
{
	/// <summary>
	/// Params for Reader Buzzer Control
	/// </summary>
	[OSDPMessageAttribute(OSDPMessageType.Command)]
	public class BuzzerControlCommand : OSDPMessage
	{
		public BuzzerControlCommand() : base((byte)CommandCode.READER_BUZZER_CONTROL)
		{
			// Zero-filled until set; each property below reads or writes one of these five bytes.
			data = new byte[5];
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
		public Tone Tone
		{
			get
			{
				return (Tone)data[1];
			}
			set
			{
				data[1] = (byte)value;
			}
		}
		public byte ON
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
		public byte OFF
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
		public byte NumberOfCycles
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
		public static BuzzerControlCommand FromXml(string xmlFragment)
		{
			BuzzerControlCommand buzzerCmd = new BuzzerControlCommand();
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.LoadXml(xmlFragment);

			XmlNode message = xmlDocument.SelectSingleNode("//BuzzerControlCommand");
			
			buzzerCmd.ReaderNumber = OSDPMessage.ReadXmlElementAsByte(message, "ReaderNumber");
			buzzerCmd.Tone = (Tone)OSDPMessage.ReadXmlElementAsByte(message, "Tone");
			buzzerCmd.ON = OSDPMessage.ReadXmlElementAsByte(message, "ON");
			buzzerCmd.OFF = OSDPMessage.ReadXmlElementAsByte(message, "OFF");
			buzzerCmd.NumberOfCycles = OSDPMessage.ReadXmlElementAsByte(message, "NumberOfCycles");
			return buzzerCmd;
			
		}
	}
}
