using System;
using System.Collections.Generic;

namespace QuaroFen.Smartcard
{
    /// <summary>
    /// Command APDU as defined by ISO/IEC 7816-4: the header CLA INS P1 P2, the command data
    /// (Nc bytes) and the maximum number of expected response bytes (Ne). The four cases and the
    /// short or extended length fields follow from Nc and Ne.
    /// </summary>
    public class CommandAPDU
    {
        private readonly byte[] apdu;

        public CommandAPDU(CLA cla, INS ins, P1 p1, P2 p2)
            : this((int)cla, (int)ins, (int)p1, (int)p2, null, 0)
        {
        }

        public CommandAPDU(CLA cla, INS ins, P1 p1, P2 p2, byte[] data)
            : this((int)cla, (int)ins, (int)p1, (int)p2, data, 0)
        {
        }

        public CommandAPDU(CLA cla, INS ins, P1 p1, P2 p2, byte[] data, int ne)
            : this((int)cla, (int)ins, (int)p1, (int)p2, data, ne)
        {
        }

        public CommandAPDU(int cla, int ins, int p1, int p2, int ne)
            : this(cla, ins, p1, p2, null, ne)
        {
        }

        public CommandAPDU(int cla, int ins, int p1, int p2, byte[] data)
            : this(cla, ins, p1, p2, data, 0)
        {
        }

        /// <summary>
        /// Builds the APDU. Ne of 0 means no response data is expected; 256 (short) and 65536
        /// (extended) are encoded as zero.
        /// </summary>
        public CommandAPDU(int cla, int ins, int p1, int p2, byte[] data, int ne)
        {
            int nc = data == null ? 0 : data.Length;
            if (nc > 65535)
                throw new ArgumentOutOfRangeException("data", "Command data must not exceed 65535 bytes");
            if (ne < 0 || ne > 65536)
                throw new ArgumentOutOfRangeException("ne", "Ne must be in the range 0 to 65536");

            List<byte> result = new List<byte>();
            result.Add((byte)cla);
            result.Add((byte)ins);
            result.Add((byte)p1);
            result.Add((byte)p2);

            bool extended = nc > 255 || ne > 256;
            if (nc > 0)
            {
                if (extended)
                {
                    result.Add(0x00);
                    result.Add((byte)(nc >> 8));
                }
                result.Add((byte)nc);
                result.AddRange(data);
            }
            if (ne > 0)
            {
                if (extended)
                {
                    // The extended Le is two bytes; without command data it follows a 00 byte.
                    if (nc == 0)
                        result.Add(0x00);
                    result.Add((byte)(ne >> 8));
                }
                result.Add((byte)ne);
            }
            apdu = result.ToArray();
        }

        /// <summary>
        /// The encoded APDU.
        /// </summary>
        public byte[] ToBytes()
        {
            return (byte[])apdu.Clone();
        }

        /// <summary>
        /// The encoded APDU as hex.
        /// </summary>
        public string ToHexString()
        {
            return Util.ByteArrayToHexString(apdu);
        }
    }
}
