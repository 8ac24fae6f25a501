using System;
using System.Text;

namespace QuaroFen
{
    /// <summary>
    /// Builds and reads BER-TLV objects as hex text (and bytes). Lengths are written in the
    /// shortest DER form: up to 127 in one byte, then 81 xx, 82 xx xx, 83 xx xx xx, 84 xx xx xx xx.
    /// </summary>
    public static class ASN1Util
    {
        /// <summary>
        /// When set, the builders that take no length-form argument write every length in the
        /// three-byte form 82 xx xx.
        /// </summary>
        public static bool UseMaxDERLength { get; set; }

        #region Building

        /// <summary>
        /// The length field for hex data: its byte count, encoded as described on the class.
        /// GetLength("0102", false) is "02".
        /// </summary>
        public static string GetLength(string hexData, bool useMaxDERLength)
        {
            return EncodeLength((hexData ?? string.Empty).Length / 2, useMaxDERLength);
        }

        /// <summary>
        /// tag + length + value. A null value gives an empty object: Build("7C81", null) is "7C8100".
        /// </summary>
        public static string Build(string tag, string value)
        {
            return Build(tag, value, UseMaxDERLength);
        }

        public static string Build(string tag, string value, bool useMaxDERLength)
        {
            value = value ?? string.Empty;
            return tag + GetLength(value, useMaxDERLength) + value;
        }

        /// <summary>
        /// An OCTET STRING (tag 04) holding the hex data.
        /// </summary>
        public static string BuildOctectString(string hexData)
        {
            return Build("04", hexData);
        }

        public static string BuildOctectString(string hexData, bool useMaxDERLength)
        {
            return Build("04", hexData, useMaxDERLength);
        }

        /// <summary>
        /// A SEQUENCE (tag 30) holding the given encoded objects one after another.
        /// </summary>
        public static string BuildSequence(params string[] elements)
        {
            return Build("30", string.Concat(elements));
        }

        /// <summary>
        /// An INTEGER (tag 02) in the fewest two's complement bytes: 5 is "020105", 128 is
        /// "02020080", -1 is "0201FF".
        /// </summary>
        public static string BuildInteger(int value)
        {
            return BuildInteger(value, UseMaxDERLength);
        }

        public static string BuildInteger(int value, bool useMaxDERLength)
        {
            return Build("02", IntegerContent(value), useMaxDERLength);
        }

        public static string BuildInteger(uint value)
        {
            return BuildInteger(value, UseMaxDERLength);
        }

        public static string BuildInteger(uint value, bool useMaxDERLength)
        {
            return Build("02", UnsignedIntegerContent(value), useMaxDERLength);
        }

        public static string BuildInteger(ulong value)
        {
            return BuildInteger(value, UseMaxDERLength);
        }

        public static string BuildInteger(ulong value, bool useMaxDERLength)
        {
            return Build("02", UnsignedIntegerContent(value), useMaxDERLength);
        }

        private static string EncodeLength(int length, bool useMaxDERLength)
        {
            if (useMaxDERLength)
            {
                return "82" + length.ToString("X4");
            }
            if (length < 0x80)
            {
                return length.ToString("X2");
            }
            string bytes = length.ToString("X");
            if ((bytes.Length % 2) != 0)
            {
                bytes = "0" + bytes;
            }
            return (0x80 + bytes.Length / 2).ToString("X2") + bytes;
        }

        private static string IntegerContent(long value)
        {
            byte[] bytes = BitConverter.GetBytes(value);
            Array.Reverse(bytes);
            int start = 0;
            // A leading byte is dropped while the next byte's top bit still carries the sign.
            while (start < bytes.Length - 1
                && ((bytes[start] == 0x00 && (bytes[start + 1] & 0x80) == 0)
                    || (bytes[start] == 0xFF && (bytes[start + 1] & 0x80) != 0)))
            {
                start++;
            }
            return Util.ByteArrayToHexString(bytes, start, bytes.Length - start);
        }

        private static string UnsignedIntegerContent(ulong value)
        {
            StringBuilder sb = new StringBuilder();
            do
            {
                sb.Insert(0, ((byte)value).ToString("X2"));
                value >>= 8;
            }
            while (value != 0);
            // A set top bit would read as negative, so a zero byte goes in front.
            if (Convert.ToByte(sb.ToString(0, 2), 16) >= 0x80)
            {
                sb.Insert(0, "00");
            }
            return sb.ToString();
        }

        #endregion

        #region Reading

        /// <summary>
        /// Reads the first object of the hex text and returns its value as hex. tag is its first
        /// tag byte and length its value's byte count.
        /// </summary>
        public static string GetNextObject(string hexData, out byte tag, out int length)
        {
            string remaining;
            return GetNextObject(hexData, out tag, out length, out remaining);
        }

        /// <summary>
        /// Like <see cref="GetNextObject(string, out byte, out int)"/>; remaining gets the hex
        /// that follows the object, so a loop can read objects placed back to back.
        /// </summary>
        public static string GetNextObject(string hexData, out byte tag, out int length, out string remaining)
        {
            byte[] data = Util.HexStringToByteArray(hexData);
            int index = 0;
            byte[] value;
            GetNextObject(data, ref index, out tag, out length, out value);
            remaining = hexData.Substring(index * 2);
            return Util.ByteArrayToHexString(value);
        }

        /// <summary>
        /// Reads the object that starts at index in data and moves index past it. A multi-byte
        /// tag is skipped whole; tag gets its first byte. Throws FormatException when the object
        /// runs past the end of data or uses the indefinite length form.
        /// </summary>
        public static void GetNextObject(byte[] data, ref int index, out byte tag, out int length, out byte[] value)
        {
            int i = index;
            if (i >= data.Length)
            {
                throw new FormatException("No ASN.1 object at offset " + index + ".");
            }

            tag = data[i++];
            if ((tag & 0x1F) == 0x1F)
            {
                while (i < data.Length && (data[i] & 0x80) != 0)
                {
                    i++;
                }
                i++;
            }

            if (i >= data.Length)
            {
                throw new FormatException("ASN.1 object without a length at offset " + index + ".");
            }

            int first = data[i++];
            if (first < 0x80)
            {
                length = first;
            }
            else
            {
                int count = first & 0x7F;
                if (count == 0 || count > 4 || i + count > data.Length)
                {
                    throw new FormatException("Unsupported ASN.1 length at offset " + index + ".");
                }
                length = 0;
                for (int n = 0; n < count; n++)
                {
                    length = (length << 8) | data[i++];
                }
            }

            if (length < 0 || i + length > data.Length)
            {
                throw new FormatException("ASN.1 object at offset " + index + " runs past the end of the data.");
            }

            value = new byte[length];
            Array.Copy(data, i, value, 0, length);
            index = i + length;
        }

        #endregion
    }
}
