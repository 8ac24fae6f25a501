/*
 * Represents the manufacturer-specific OSDP reply after decoding. VendorCode1-3 expose the first
 * three payload bytes, and Response copies whatever follows them.
 */
using System;

namespace QuaroFen.OSDP
{
    [OSDPMessageAttribute(OSDPMessageType.Reply)]
    public class ManufacturerSpecificReply : OSDPMessage
    {
        public ManufacturerSpecificReply()
            : base((byte)ReplyCode.MANUFACTURER_SPECIFIC)
        { }

        public byte VendorCode1 { get { return data[0]; } }

        public byte VendorCode2 { get { return data[1]; } }

        public byte VendorCode3 { get { return data[2]; } }

        public byte[] Response
        {
            get
            {
                if (data.Length < 3)
                {
                    return null;
                }

                // A payload of exactly three bytes gives an empty array here, while anything
                // shorter gives null.
                byte[] reply = new byte[data.Length - 3];
                Array.Copy(data, 3, reply, 0, reply.Length);

                return reply;
            }
        }
    }
}
