/*
 * Converts reader LED control settings between a list of plain records and the command payload.
 * Each record takes fourteen bytes: reader, LED, temporary command code, on time, off time, on
 * color and off color, then a little-endian 16-bit timer at offsets 7 and 8. The permanent command
 * code, on time, off time, on color and off color follow at 9 to 13. Setting LEDCommands rewrites
 * the whole payload, while reading it decodes a new list each time. Edits to returned records
 * therefore reach the payload only when the list is assigned back. FromXml builds one record per
 * LEDCommand element.
 */
using System;
using System.Collections.Generic;

using System.Xml;

namespace QuaroFen.OSDP
{
	/// <summary>
	/// Command Reader LED Control Specifies Temporary and Permanent Control
	/// </summary>
	public class LEDCommandFormat
	{
		/// <summary>
		/// These are plain backing stores; the byte layout exists only in LEDControlCommand.
		/// </summary>
		private byte readerNumber;
		public byte ReaderNumber
		{
			get { return readerNumber; }
			set { readerNumber = value; }
		}
		private byte ledNumber;
		public byte LEDNumber
		{
			get { return ledNumber; }
			set { ledNumber = value; }
		}
		private TemporaryLEDCommandCode tempCommandCode;
		public TemporaryLEDCommandCode TempCommandCode
		{
			get { return tempCommandCode; }
			set { tempCommandCode = value; }
		}
		private byte tempOnTime;
		public byte TempOnTime
		{
			get { return tempOnTime; }
			set { tempOnTime = value; }
		}
		private byte tempOffTime;
		public byte TempOffTime
		{
			get { return tempOffTime; }
			set { tempOffTime = value; }
		}
		private LEDColor tempOnColor;
		public LEDColor TempOnColor
		{
			get { return tempOnColor; }
			set { tempOnColor = value; }
		}
		private LEDColor tempOffColor;
		public LEDColor TempOffColor
		{
			get { return tempOffColor; }
			set { tempOffColor = value; }
		}
		/// <summary>
		/// The only two-byte field, serialized low byte first.
		/// </summary>
		private UInt16 timer;
		public UInt16 Timer
		{
			get { return timer; }
			set { timer = value; }
		}
		private PermLEDCommandCode permCommandCode;
		public PermLEDCommandCode PermCommandCode
		{
			get { return permCommandCode; }
			set { permCommandCode = value; }
		}
		private byte permOnTime;
		public byte PermOnTime
		{
			get { return permOnTime; }
			set { permOnTime = value; }
		}
		private byte permOffTime;
		public byte PermOffTime
		{
			get { return permOffTime; }
			set { permOffTime = value; }
		}
		private LEDColor permOnColor;
		public LEDColor PermOnColor
		{
			get { return permOnColor; }
			set { permOnColor = value; }
		}
		private LEDColor permOffColor;
		public LEDColor PermOffColor
		{
			get { return permOffColor; }
			set { permOffColor = value; }
		}
	}
	
	[OSDPMessageAttribute(OSDPMessageType.Command)]
	public class LEDControlCommand : OSDPMessage
	{
		public LEDControlCommand(List<LEDCommandFormat> commandFormats)
			: base((byte)CommandCode.READER_LED_CONTROL)
		{
			// Goes through the LEDCommands setter, which sizes the payload at fourteen bytes per
			// record.
			LEDCommands = commandFormats;
		}

		public LEDControlCommand()
			: base((byte)CommandCode.READER_LED_CONTROL)
		{
            data = new byte[14]; // Set to most common SINGLE command length.
		}

		/// <summary>
		/// List of LED commands
		/// </summary>
		public List<LEDCommandFormat> LEDCommands
		{
			get
			{
				List<LEDCommandFormat> commandFormats = new List<LEDCommandFormat>();

				// The record count is the payload length divided by fourteen, rounded down: 28
				// bytes give two records, and so do 30, with the last two bytes ignored.
				for (int i = 0; i < data.Length / 0x0E; i++)
				{
					LEDCommandFormat format = new LEDCommandFormat();
					int baseOffset = i * 0x0E;
					format.ReaderNumber = data[baseOffset];
					format.LEDNumber = data[baseOffset + 1];
					format.TempCommandCode = (TemporaryLEDCommandCode) data[baseOffset + 2];
					format.TempOnTime = data[baseOffset + 3];
					format.TempOffTime = data[baseOffset + 4];
					format.TempOnColor = (LEDColor) data[baseOffset + 5];
					format.TempOffColor = (LEDColor) data[baseOffset + 6];
					// The timer bytes are read low first: 0x2C at offset 7 and 0x01 at offset 8
					// give 300.
					format.Timer = LittleEndian.GetUInt16(data, baseOffset + 7);
					format.PermCommandCode = (PermLEDCommandCode) data[baseOffset + 9];
					format.PermOnTime = data[baseOffset + 0x0A];
					format.PermOffTime = data[baseOffset + 0x0b];
					format.PermOnColor = (LEDColor) data[baseOffset + 0x0C];
					format.PermOffColor = (LEDColor) data[baseOffset + 0x0D];
					commandFormats.Add(format);
				}
				return commandFormats;
			}
			set
			{            
                // An empty list yields an empty payload.
                data = new byte[0x0E * value.Count];

				int i = 0;
				foreach(LEDCommandFormat format in value)
				{
					data[i++] = format.ReaderNumber;
					data[i++] = format.LEDNumber;
					data[i++] = (byte)format.TempCommandCode;
					data[i++] = format.TempOnTime;
					data[i++] = format.TempOffTime;
					data[i++] = (byte)format.TempOnColor;
					data[i++] = (byte)format.TempOffColor;
					// SetUInt16 does not move the index, so it is advanced by two by hand to keep
					// the later fields at offsets 9 to 13.
					LittleEndian.SetUInt16(data, i, format.Timer);
					i +=2;
					data[i++] = (byte)format.PermCommandCode;
					data[i++] = format.PermOnTime;
					data[i++] = format.PermOffTime;
					data[i++] = (byte)format.PermOnColor;
					data[i++] = (byte)format.PermOffColor;
				}
			}
		}

		public static LEDControlCommand FromXml(string xmlFragment)
		{
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.LoadXml(xmlFragment);

			// Only LEDCommand elements directly under LEDControlCommand are read. No matches give
			// an empty list, and so an empty payload.
			XmlNodeList xmlNodeList = xmlDocument.SelectNodes("//LEDControlCommand/LEDCommand");
			List<LEDCommandFormat> commandFormats = new List<LEDCommandFormat>();

			foreach (XmlNode command in xmlNodeList)
			{
				LEDCommandFormat format = new LEDCommandFormat();
				// Convert.ToByte parses the text as decimal and throws for non-numeric text or
				// values above 255. A missing element fails on the InnerText access.
				format.ReaderNumber = Convert.ToByte(command.SelectSingleNode("ReaderNumber").InnerText);
				format.LEDNumber = Convert.ToByte(command.SelectSingleNode("LEDNumber").InnerText);

				XmlNode tempCmd = command.SelectSingleNode("TempLEDCommand");
				
				// The fields are read in a different order from the payload layout, which is
				// harmless: each goes to its own property, and the layout is fixed only in the
				// setter.
				format.TempCommandCode = (TemporaryLEDCommandCode) OSDPMessage.ReadXmlElementAsByte(tempCmd, "TempCommandCode");
				format.TempOffColor = (LEDColor) OSDPMessage.ReadXmlElementAsByte(tempCmd, "TempOffColor");
				format.TempOffTime = OSDPMessage.ReadXmlElementAsByte(tempCmd, "TempOffTime");
				format.TempOnColor = (LEDColor)OSDPMessage.ReadXmlElementAsByte(tempCmd, "TempOnColor");
				format.TempOnTime = OSDPMessage.ReadXmlElementAsByte(tempCmd, "TempOnTime");
				format.Timer = OSDPMessage.ReadXmlElementAsUInt16(tempCmd, "Timer");

				XmlNode permCmd = command.SelectSingleNode("PermLEDCommand"); 
				format.PermCommandCode = (PermLEDCommandCode)OSDPMessage.ReadXmlElementAsByte(permCmd, "PermCommandCode");
				format.PermOffColor = (LEDColor) OSDPMessage.ReadXmlElementAsByte(permCmd, "PermOffColor");
				format.PermOffTime = OSDPMessage.ReadXmlElementAsByte(permCmd, "PermOffTime");
				format.PermOnColor = (LEDColor)OSDPMessage.ReadXmlElementAsByte(permCmd, "PermOnColor");
				format.PermOnTime = OSDPMessage.ReadXmlElementAsByte(permCmd, "PermOnTime");

				commandFormats.Add(format);
			}

			return new LEDControlCommand(commandFormats);
		}
	}
}
