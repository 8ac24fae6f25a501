using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

namespace QuaroFen
{
    /// <summary>
    /// Byte, hex and enum helpers shared by the libraries. Multi-byte values are big-endian
    /// (network order) unless a method says otherwise; hex text is upper case with no separators.
    /// </summary>
    public static class Util
    {
        #region Hex

        /// <summary>
        /// Converts hex text to bytes, two characters per byte: "0A1B" gives { 0x0A, 0x1B }.
        /// Null or empty text gives an empty array. An odd length or a non-hex character throws
        /// FormatException.
        /// </summary>
        public static byte[] HexStringToByteArray(string hex)
        {
            if (string.IsNullOrEmpty(hex))
            {
                return new byte[0];
            }

            if ((hex.Length % 2) != 0)
            {
                throw new FormatException("Hex string has an odd length: " + hex);
            }

            byte[] result = new byte[hex.Length / 2];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = (byte)((HexDigit(hex[2 * i]) << 4) | HexDigit(hex[2 * i + 1]));
            }
            return result;
        }

        /// <summary>
        /// Converts bytes to upper case hex text. Null gives an empty string.
        /// </summary>
        public static string ByteArrayToHexString(byte[] data)
        {
            if (data == null)
            {
                return string.Empty;
            }
            return ByteArrayToHexString(data, 0, data.Length);
        }

        /// <summary>
        /// Converts length bytes of data, starting at offset, to upper case hex text.
        /// </summary>
        public static string ByteArrayToHexString(byte[] data, int offset, int length)
        {
            StringBuilder sb = new StringBuilder(length * 2);
            for (int i = offset; i < offset + length; i++)
            {
                sb.Append(data[i].ToString("X2"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// True when the text is made of hex digits only and has an even length. Null is not
        /// valid hex.
        /// </summary>
        public static bool IsValidHexString(string hex)
        {
            if (hex == null || (hex.Length % 2) != 0)
            {
                return false;
            }
            foreach (char c in hex)
            {
                if (!Uri.IsHexDigit(c))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// True when the text is neither null nor empty.
        /// </summary>
        public static bool HasData(string value)
        {
            return !string.IsNullOrEmpty(value);
        }

        /// <summary>
        /// Converts text to the hex of its characters, one byte per character: "AB" gives "4142".
        /// </summary>
        public static string AsciiStringToHexString(string ascii)
        {
            if (ascii == null)
            {
                return string.Empty;
            }
            StringBuilder sb = new StringBuilder(ascii.Length * 2);
            foreach (char c in ascii)
            {
                sb.Append(((byte)c).ToString("X2"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Converts hex back to text, one character per byte: "4142" gives "AB".
        /// </summary>
        public static string HexStringToAsciiString(string hex)
        {
            byte[] bytes = HexStringToByteArray(hex);
            StringBuilder sb = new StringBuilder(bytes.Length);
            foreach (byte b in bytes)
            {
                sb.Append((char)b);
            }
            return sb.ToString();
        }

        private static int HexDigit(char c)
        {
            if (c >= '0' && c <= '9') return c - '0';
            if (c >= 'A' && c <= 'F') return c - 'A' + 10;
            if (c >= 'a' && c <= 'f') return c - 'a' + 10;
            throw new FormatException("Invalid hex character '" + c + "'");
        }

        #endregion

        #region Big-endian integers

        /// <summary>
        /// Reads a big-endian 16-bit value from the first two bytes.
        /// </summary>
        public static ushort GetUInt16(byte[] data)
        {
            return GetUInt16(data, 0);
        }

        /// <summary>
        /// Reads a big-endian 16-bit value at offset: { 0x90, 0x00 } gives 0x9000.
        /// </summary>
        public static ushort GetUInt16(byte[] data, int offset)
        {
            return (ushort)((data[offset] << 8) | data[offset + 1]);
        }

        /// <summary>
        /// Reads a big-endian 32-bit value at offset. When fewer than four bytes remain, the
        /// remaining bytes are read as a shorter big-endian number: { 0x01, 0x02, 0x03 } gives
        /// 0x010203.
        /// </summary>
        public static uint GetUInt32(byte[] data, int offset)
        {
            int count = Math.Min(4, data.Length - offset);
            if (count <= 0)
            {
                throw new IndexOutOfRangeException("No bytes to read at offset " + offset);
            }
            uint value = 0;
            for (int i = 0; i < count; i++)
            {
                value = (value << 8) | data[offset + i];
            }
            return value;
        }

        /// <summary>
        /// Reads a big-endian 32-bit value from the start of the array.
        /// </summary>
        public static uint GetUIn32(byte[] data)
        {
            return GetUInt32(data, 0);
        }

        /// <summary>
        /// Writes a 16-bit value big-endian at offset.
        /// </summary>
        public static void SetUInt16(byte[] data, int offset, ushort value)
        {
            data[offset] = (byte)(value >> 8);
            data[offset + 1] = (byte)value;
        }

        /// <summary>
        /// Writes a 32-bit value big-endian at the start of the array.
        /// </summary>
        public static void SetUInt32(byte[] data, uint value)
        {
            SetUInt32(data, 0, value);
        }

        /// <summary>
        /// Writes a 32-bit value big-endian at offset.
        /// </summary>
        public static void SetUInt32(byte[] data, int offset, uint value)
        {
            data[offset] = (byte)(value >> 24);
            data[offset + 1] = (byte)(value >> 16);
            data[offset + 2] = (byte)(value >> 8);
            data[offset + 3] = (byte)value;
        }

        /// <summary>
        /// Swaps the two bytes of a 16-bit value: 0x1234 gives 0x3412.
        /// </summary>
        public static ushort Swap2(ushort value)
        {
            return (ushort)((value << 8) | (value >> 8));
        }

        /// <summary>
        /// Reverses the low three bytes of a value: 0x100000 gives 0x000010. The top byte is
        /// dropped.
        /// </summary>
        public static uint Swap3(uint value)
        {
            return ((value & 0xFF) << 16) | (value & 0xFF00) | ((value >> 16) & 0xFF);
        }

        /// <summary>
        /// Reverses the byte order of a hex string: "123456" gives "563412".
        /// </summary>
        public static string Swap3(string hex)
        {
            StringBuilder sb = new StringBuilder(hex.Length);
            for (int i = hex.Length - 2; i >= 0; i -= 2)
            {
                sb.Append(hex, i, 2);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Reverses the four bytes of a 32-bit value: 0x12345678 gives 0x78563412.
        /// </summary>
        public static uint Swap4(uint value)
        {
            return (value << 24) | ((value & 0xFF00) << 8) | ((value >> 8) & 0xFF00) | (value >> 24);
        }

        #endregion

        #region Byte arrays

        /// <summary>
        /// True when both arrays hold the same bytes. Two nulls are equal.
        /// </summary>
        public static bool Compare(byte[] a, byte[] b)
        {
            if (a == null || b == null)
            {
                return a == b;
            }
            return a.Length == b.Length && Compare(a, 0, b, 0, a.Length);
        }

        /// <summary>
        /// True when length bytes of a from aOffset equal length bytes of b from bOffset. A range
        /// that runs past either array is not equal.
        /// </summary>
        public static bool Compare(byte[] a, int aOffset, byte[] b, int bOffset, int length)
        {
            if (a == null || b == null || aOffset < 0 || bOffset < 0 || length < 0
                || aOffset + length > a.Length || bOffset + length > b.Length)
            {
                return false;
            }
            for (int i = 0; i < length; i++)
            {
                if (a[aOffset + i] != b[bOffset + i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns a new array, a XOR b, as long as a. Bytes of a beyond the end of b are copied
        /// unchanged. Neither input is changed.
        /// </summary>
        public static byte[] XOR(byte[] a, byte[] b)
        {
            byte[] result = (byte[])a.Clone();
            int count = Math.Min(a.Length, b.Length);
            for (int i = 0; i < count; i++)
            {
                result[i] ^= b[i];
            }
            return result;
        }

        /// <summary>
        /// Returns a new array of length bytes, a[aOffset + i] XOR b[bOffset + i].
        /// </summary>
        public static byte[] XOR(byte[] a, int aOffset, byte[] b, int bOffset, int length)
        {
            byte[] result = new byte[length];
            for (int i = 0; i < length; i++)
            {
                result[i] = (byte)(a[aOffset + i] ^ b[bOffset + i]);
            }
            return result;
        }

        /// <summary>
        /// Packs flags into bytes, first flag in the most significant bit. The bit count is
        /// padded to a multiple of 8 with zero bits at the start (the flags end at the last bit
        /// of the last byte).
        /// </summary>
        public static byte[] BooleanArrayToByteArray(bool[] bits)
        {
            return BooleanArrayToByteArray(bits, true);
        }

        /// <summary>
        /// Packs flags into bytes, first flag first, most significant bit first. With alignRight
        /// the padding zero bits go before the flags; without it the flags start at the first
        /// bit and the padding goes after them, as in an ASN.1 BIT STRING.
        /// { 1, 0, 1 } gives 0x05 right-aligned and 0xA0 left-aligned.
        /// </summary>
        public static byte[] BooleanArrayToByteArray(bool[] bits, bool alignRight)
        {
            int byteCount = (bits.Length + 7) / 8;
            byte[] result = new byte[byteCount];
            int shift = alignRight ? byteCount * 8 - bits.Length : 0;
            for (int i = 0; i < bits.Length; i++)
            {
                if (bits[i])
                {
                    int bit = i + shift;
                    result[bit / 8] |= (byte)(0x80 >> (bit % 8));
                }
            }
            return result;
        }

        /// <summary>
        /// Writes each byte as eight '0'/'1' characters, most significant bit first:
        /// { 0xA0 } gives "10100000".
        /// </summary>
        public static string ByteArrayToBinaryString(byte[] data)
        {
            return ByteArrayToBinaryString(data, 0, data.Length);
        }

        /// <summary>
        /// Writes length bytes from offset as '0'/'1' characters, most significant bit first.
        /// </summary>
        public static string ByteArrayToBinaryString(byte[] data, int offset, int length)
        {
            StringBuilder sb = new StringBuilder(length * 8);
            for (int i = offset; i < offset + length; i++)
            {
                sb.Append(Convert.ToString(data[i], 2).PadLeft(8, '0'));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Lays the bytes over a sequential-layout structure and returns it boxed. Missing bytes
        /// read as zero; bytes beyond the structure's size are ignored.
        /// </summary>
        public static object RawDeserialize(byte[] rawData, Type type)
        {
            int size = Marshal.SizeOf(type);
            byte[] buffer = new byte[size];
            Array.Copy(rawData, 0, buffer, 0, Math.Min(size, rawData.Length));
            GCHandle handle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            try
            {
                return Marshal.PtrToStructure(handle.AddrOfPinnedObject(), type);
            }
            finally
            {
                handle.Free();
            }
        }

        /// <summary>
        /// Hex text form of <see cref="RawDeserialize(byte[], Type)"/>.
        /// </summary>
        public static object RawDeserialize(string rawHex, Type type)
        {
            return RawDeserialize(HexStringToByteArray(rawHex), type);
        }

        #endregion

        #region Numbers

        /// <summary>
        /// Rounds value up to a multiple of n: RoundUpN(8, 10) is 16.
        /// </summary>
        public static int RoundUpN(int n, int value)
        {
            return ((value + n - 1) / n) * n;
        }

        /// <summary>
        /// Rounds value down to a multiple of n: RoundDownN(8, 10) is 8.
        /// </summary>
        public static int RoundDownN(int n, int value)
        {
            return (value / n) * n;
        }

        /// <summary>
        /// The Picopass frame CRC as four hex characters, low byte first, over the bytes of the
        /// hex text: see <see cref="Crc16.Compute(ushort, string)"/>.
        /// </summary>
        public static string CalculateCRC16_CCITT(ushort seed, string hex)
        {
            return Crc16.Compute(seed, hex);
        }

        #endregion

        #region Enums

        /// <summary>
        /// The text of the member's [Description] attribute, or the member name when it has none.
        /// </summary>
        public static string GetEnumDescription(Enum value)
        {
            FieldInfo field = value.GetType().GetField(value.ToString());
            if (field != null)
            {
                DescriptionAttribute attribute = (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
                if (attribute != null)
                {
                    return attribute.Description;
                }
            }
            return value.ToString();
        }

        /// <summary>
        /// The member of enumType whose [Description] text (or else name) equals description,
        /// ignoring case. Throws ArgumentException when none matches.
        /// </summary>
        public static object GetEnumFromDescription(string description, Type enumType)
        {
            foreach (FieldInfo field in enumType.GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                DescriptionAttribute attribute = (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
                if (attribute != null && string.Equals(attribute.Description, description, StringComparison.OrdinalIgnoreCase))
                {
                    return field.GetValue(null);
                }
            }
            foreach (FieldInfo field in enumType.GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (string.Equals(field.Name, description, StringComparison.OrdinalIgnoreCase))
                {
                    return field.GetValue(null);
                }
            }
            throw new ArgumentException(string.Format("'{0}' is not a description of {1}.", description, enumType.Name), "description");
        }

        #endregion
    }
}
