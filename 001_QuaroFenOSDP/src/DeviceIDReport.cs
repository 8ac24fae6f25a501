/*
 * Decodes a twelve-byte device identification reply: three vendor code bytes, model number,
 * version, a four-byte serial number at offsets 5 to 8, and firmware major, minor and build at 9
 * to 11. All members are read-only views of the payload.
 */
using System;

namespace QuaroFen.OSDP
{
	[OSDPMessageAttribute(OSDPMessageType.Reply)]
	public class DeviceIDReport : OSDPMessage
	{
		public DeviceIDReport() : base((byte)ReplyCode.DEVICE_ID_REPORT)
		{
			data = new byte[12];
		}
        public Byte VendorCode1
        {
            get
            {
                return data[0];
            }
        }
        public Byte VendorCode2
        {
            get
            {
                return data[1];
            }
        }
        public Byte VendorCode3
        {
            get
            {
                return data[2];
            }
        }
		public byte[] VendorCode
		{
			get
			{
				byte[] vendorCode = new byte[3];
				vendorCode[0] = VendorCode1;
				vendorCode[1] = VendorCode2;
				vendorCode[2] = VendorCode3;
				return vendorCode;
			}
		}
		public byte ModelNumber
		{
			get
			{
				return data[3];
			}
		}
		public byte Version
		{
			get
			{
				return data[4];
			}
		}
		public byte[] SerialNumber
		{
			get
			{
				byte[] serialBytes = new Byte[4];
				Array.Copy(data, 5, serialBytes, 0, serialBytes.Length);
				// The serial comes back reversed from its payload order: bytes 01 02 03 04 at
				// offsets 5 to 8 are returned as 04 03 02 01.
				Array.Reverse(serialBytes);
				return serialBytes;
			}
		}
		public byte FirmwareMajorVersion
		{
			get
			{
				return data[9];
			}
		}
		public byte FirmwareMinorVersion
		{
			get
			{
				return data[10];
			}
		}
		public byte FirmwareBuildNumber
		{
			get
			{
				return data[11];
			}
		}
	}
}
