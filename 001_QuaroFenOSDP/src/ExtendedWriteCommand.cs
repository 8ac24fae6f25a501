/*
 * Builds an extended write command: byte 0 is the profile, byte 1 the profile command, and every
 * later byte the encapsulated command, with no length field. Assigning EncapsulatedCommand
 * reallocates the buffer but keeps both header bytes. FromXml reads VendorBytes as hex, then sets
 * profile and profile command.
 */
using System;
using System.Collections.Generic;

using System.Xml;

namespace QuaroFen.OSDP
{
	[OSDPMessageAttribute(OSDPMessageType.Command)]
	public class ExtendedWriteCommand : OSDPMessage
	{
		public ExtendedWriteCommand(byte[] encapsulatedCommand) : this()
		{
			this.EncapsulatedCommand = encapsulatedCommand;
		}
		
		public ExtendedWriteCommand() : base((byte)CommandCode.EXTENDED_WRITE)
		{
			data = new byte[2];
		}

		public byte[] EncapsulatedCommand
		{
			get
			{
				// Returns null when nothing follows the two header bytes, so an empty encapsulated
				// command cannot be told apart from none.
				if (data.Length < 3)
				{
					return null;
				}
				byte[] encapsulatedCommand = new byte[data.Length-2];
				Array.Copy(data, 2, encapsulatedCommand, 0, data.Length-2);

				return encapsulatedCommand;
			}
			set
			{
				byte[] head = new byte[]{data[0], data[1]};

				// value.Length is read before the assignment, so a null value throws while the old
				// buffer is still in place.
				data = new byte[2 + value.Length];
				head.CopyTo(data, 0);
				value.CopyTo(data, 2);
			}
		}
		public OSDPProfile Profile
		{
			get
			{
				return (OSDPProfile)data[0];
			}
			set
			{
				data[0] = (byte)value;
			}
		}
		public byte ProfileCommand
		{
			get
			{
				return data[1];
			}
			set
			{
				data[1] = (byte)value;
			}
		}
		public static ExtendedWriteCommand FromXml(string xmlFragment)
		{
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.LoadXml(xmlFragment);

			XmlNode message = xmlDocument.SelectSingleNode("//ExtendedWriteCommand");
			ExtendedWriteCommand cmd = new ExtendedWriteCommand(Util.HexStringToByteArray(message["VendorBytes"].InnerText.Trim()));
			cmd.Profile = (OSDPProfile)OSDPMessage.ReadXmlElementAsByte(message, "OSDPProfile");
			cmd.ProfileCommand = OSDPMessage.ReadXmlElementAsByte(message, "ProfileCommand");
			return cmd;
		}
	}

}
