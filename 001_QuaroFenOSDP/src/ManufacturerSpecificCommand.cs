/*
 * Represents the manufacturer-specific OSDP command. Its payload is three fixed vendor bytes
 * followed by the caller's command bytes. The Command setter builds that payload, and the getter
 * strips the vendor prefix back off. FromXml rebuilds a command from hex text held in an XML
 * fragment.
 */
using System;
using System.Xml;

namespace QuaroFen.OSDP
{
    [OSDPMessageAttribute(OSDPMessageType.Command)]
    public class ManufacturerSpecificCommand : OSDPMessage
    {
        /// <summary>
        /// These three vendor bytes are written, in this order, at the front of every payload the
        /// Command setter builds.
        /// </summary>
        public const byte VENDOR_CODE_BYTE1 = 0;
        public const byte VENDOR_CODE_BYTE2 = 6;
        public const byte VENDOR_CODE_BYTE3 = 142;

        public ManufacturerSpecificCommand(byte[] commandData)
            : base((byte)CommandCode.MANUFACTURER_SPECIFIC)
        {
            Command = commandData;
        }

        public ManufacturerSpecificCommand()
            : base((byte)CommandCode.MANUFACTURER_SPECIFIC)
        { }

        public byte VendorCode1 { get { return data[0]; } }

        public byte VendorCode2 { get { return data[1]; } }

        public byte VendorCode3 { get { return data[2]; } }

        public byte[] Command
        {
            get
            {
                if (data.Length < 4)
                {
                    return null;
                }

                // Returns a fresh copy of the bytes after the vendor prefix. A prefix-only payload
                // of 3 bytes is caught by the check above and yields null, not an empty array.
                byte[] cmds = new byte[data.Length - 3];
                Array.Copy(data, 3, cmds, 0, data.Length - 3);

                return cmds;
            }

            set
            {
                data = new byte[3 + value.Length];

                data[0] = VENDOR_CODE_BYTE1;
                data[1] = VENDOR_CODE_BYTE2;
                data[2] = VENDOR_CODE_BYTE3;

                value.CopyTo(data, 3);
            }
        }

        public static ManufacturerSpecificCommand FromXml(string xmlFragment)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xmlFragment);

            XmlNode parentNode = doc.SelectSingleNode("//OSDPMessage[@name=\"ManufacturerSpecificCommand\"]");

            // The Command child's hex text is converted with Util.HexStringToByteArray and passed
            // through the setter, so the vendor prefix is added again.
            return new ManufacturerSpecificCommand(Util.HexStringToByteArray(parentNode["Command"].InnerText));
        }
    }
}
