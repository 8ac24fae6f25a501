/*
 * Reads a keypad reply: reader number at byte 0, digit count at byte 1, digits after.
 */
using System;


namespace QuaroFen.OSDP
{
	[OSDPMessageAttribute(OSDPMessageType.Reply)]
	public class KeyPadDataReport : OSDPMessage
	{
		public KeyPadDataReport() : base((byte)ReplyCode.KEYPAD_DATA_REPORT)
		{
		}
		public byte ReaderNumber
		{
			get
			{
				return data[0];
			}
		}

		public byte DigitCount
		{
			get
			{
				return data[1];
			}
		}
		public byte[] KeyPadData
		{
			get
			{
				// The digit bytes are sized from the payload length, not from DigitCount.
				byte[] digits = new byte[data.Length-2];
				Array.Copy(data, 2, digits, 0, digits.Length);
				return digits;
			}
		}
	}
}
