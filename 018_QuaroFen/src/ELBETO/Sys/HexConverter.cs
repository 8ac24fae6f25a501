using System;
using System.Collections.Generic;
using System.Text;
using QuaroFen.PAC.Formats.CDF;

namespace ELBETO.Sys
{
    #region HexConverter

    /// <summary>
    /// Provides conversion methods between hexadecimal representations of data and their byte value. Also there are some methods to work on hex 4bit values.
    /// </summary>
    /// <remarks>
    /// Methods provided by this class are safe to pass all value to it. If an error occurs, it simply throws <see cref="CdfException"/>
    /// </remarks>
    public class HexConverter
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="HexConverter"/> class.
        /// </summary>
        public HexConverter()
        { }

        #endregion

        #region Public Methods

        #region Get bytes and chars

        /// <summary>
        /// Gets the byte representation of the HEX Character
        /// </summary>
        /// <param name="hexValue">4bit Hex Character.</param>
        /// <returns>4bit byte value</returns>
        public static Byte Get4bitsValue(char hexValue)
        {
            // Accepts upper and lower case. For example, 'b' and 'B' both give 11.
            byte retVal;
            if (hexValue >= '0' && hexValue <= '9')
                retVal = (byte)(hexValue - '0');
            else if (hexValue >= 'a' && hexValue <= 'f')
                retVal = (byte)(10 + hexValue - 'a');
            else if (hexValue >= 'A' && hexValue <= 'F')
                retVal = (byte)(10 + hexValue - 'A');
            else
            {
                // The assignment after Throw is needed because the compiler cannot see that Throw
                // does not return.
                CdfException.Throw(StringLookup.q(870346752), CdfExceptionType.Error);
                retVal = 0;
            }

            return retVal;
        }

        /// <summary>
        /// Gets the Character representation of four bit value
        /// </summary>
        /// <param name="hexValue">4bit byte value</param>
        /// <returns>Hex charcater</returns>
        public static Char Get4bitsChar(Byte hexValue)
        {
            char retVal;
            // Produces upper-case letters for 10 to 15.
            if (hexValue >= 0 && hexValue <= 9)
                retVal = (char)('0' + hexValue);
            else if (hexValue >= 10 && hexValue <= 15)
                retVal = (char)('A' + hexValue - 10);
            else
            {
                CdfException.Throw(StringLookup.q(870346809), CdfExceptionType.Error);
                retVal = '0';
            }

            return retVal;
        }

        /// <summary>
        /// Gets the high byte of two byte value.
        /// </summary>
        /// <param name="value">two byte value</param>
        /// <returns>High byte</returns>
        public static Byte GetHighByte(UInt16 value)
        {
            // For example, 0x1234 gives high byte 0x12 and low byte 0x34.
            return (byte)((value & 0xFF00) >> 8);
        }

        public static Byte GetLowByte(UInt16 value)
        {
            return (byte)(value & 0xFF);
        }

        /// <summary>
        /// Gets the character value (EX: hex <c>B</c>) from byte value (EX: byte 11)
        /// </summary>
        /// <param name="value">byte value</param>
        /// <returns>Character value.</returns>
        public static Char GetCharValue(Byte value)
        {
            // Returns upper-case hex digits. Values above 15 are rejected.
            switch (value)
            {
                case 0:
                    return '0';
                case 1:
                    return '1';
                case 2:
                    return '2';
                case 3:
                    return '3';
                case 4:
                    return '4';
                case 5:
                    return '5';
                case 6:
                    return '6';
                case 7:
                    return '7';
                case 8:
                    return '8';
                case 9:
                    return '9';
                case 10:
                    return 'A';
                case 11:
                    return 'B';
                case 12:
                    return 'C';
                case 13:
                    return 'D';
                case 14:
                    return 'E';
                case 15:
                    return 'F';
                default:
                    CdfException.Throw(StringLookup.q(870346967), CdfExceptionType.Error);
                    return '0';
            }
        }

        #endregion

        #region Data validation

        /// <summary>
        /// Checks whether given string holds valid hex chars.
        /// </summary>
        /// <param name="value">String value to be checked</param>
        /// <param name="acceptSpace">Specifies whether to accept spaces as valid characters</param>
        /// <returns>True if string holds valid hex characters, otherwise false</returns>
        public static bool IsValid(string value, bool acceptSpace)
        {
            // GetHexCount returns -1 for any invalid character, so a count of 0 (an empty or
            // all-space string) still counts as valid.
            int count = GetHexCount(value, acceptSpace);
            return count >= 0;
        }

        /// <summary>
        /// Counts the number of hex characters.
        /// </summary>
        /// <param name="value">String value to be counted.</param>
        /// <param name="acceptSpace">Specifies whether to accept spaces as valid characters</param>
        /// <returns>The hex character count in given string</returns>
        /// <remarks>
        /// If a character is not a valid hex character and if <paramref name="acceptSpace"/> is true, it also checks for space character, otherwise returns -1.
        /// </remarks>
        public static int GetHexCount(string value, bool acceptSpace)
        {
            // Spaces are never counted, even when acceptSpace is true.
            int count = 0;

            for (int i = 0; i < value.Length; i++)
            {
                char character = value[i];

                bool isHex = ((character >= '0' && character <= '9') ||
                            (character >= 'a' && character <= 'f') ||
                            (character >= 'A' && character <= 'F')) ? true : false;

                if (isHex)
                    count++;
                else if (acceptSpace)
                {
                    if (character != ' ')
                        return -1;
                }
                else
                    return -1;
            }

            return count;
        }

        #endregion

        #region Get bytes from hex string or byte

        /// <summary>
        /// Gets the byte representation of two hex characters from the given string.
        /// </summary>
        /// <param name="value">The string value to get 2 hex chars from.</param>
        /// <returns>Byte form of the hex chars in the string</returns>
        /// <example>
        /// <code>
        /// byte b = HexConverter.GetByte("ff");
        /// // Holds FF.
        /// </code>
        /// </example>
        public static byte GetByte(string value)
        {
            try
            {
                // Parsing is done by Convert.ToByte with base 16. Any failure from it is wrapped
                // in a CdfException, with the input stored in Data.
                return Convert.ToByte(value, 16);
            }
            catch (Exception e)
            {
                CdfException ex = new CdfException(StringLookup.q(870346892), e);
                ex.Data[StringLookup.q(870346915)] = value;
                CdfException.HandleException(ex);
                return 0;
            }
        }

        /// <summary>
        /// Get 8bit byte values from hex characters of the give string.
        /// </summary>
        /// <param name="value">Hex characters</param>
        /// <returns>8 bit byte array.</returns>
        public static Byte[] GetBytes(string value)
        {
            // The capacity of half the length plus one covers the extra byte produced by an odd
            // digit count.
            List<Byte> bytes = new List<Byte>((value.Length / 2) + 1);
            HexConverter.GetBytes(value, bytes);
            return bytes.ToArray();
        }

        /// <summary>
        /// Get 8bit byte values from hex characters of the give string.
        /// </summary>
        /// <param name="value">Hex characters</param>
        /// <returns>8 bit byte array.</returns>
        public static Byte[] GetBytes(StringBuilder value)
        {
            List<Byte> bytes = new List<Byte>((value.Length / 2) + 1);
            HexConverter.GetBytes(value, bytes);
            return bytes.ToArray();
        }

        /// <summary>
        /// Get 8bit byte values from hex characters of the give string and stores in the defined array starting from given index.
        /// </summary>
        /// <param name="value">Hex characters.</param>
        /// <param name="bytes">Where to store converted bytes.</param>
        /// <param name="startIndex">Array indice to start storing converted values in.</param>
        public static void GetBytes(string value, ref Byte[] bytes, int startIndex)
        {
            List<Byte> nBytes = new List<Byte>((value.Length / 2) + 1);
            HexConverter.GetBytes(value, nBytes);
            // An array is created only when bytes is null. A supplied array is written into from
            // startIndex and must be large enough.
            if (bytes == null)
                bytes = new Byte[nBytes.Count];

            for (int i = 0; i < nBytes.Count; i++)
                bytes[i + startIndex] = nBytes[i];
        }

        /// <summary>
        /// Gets the 8bit byte values from hex characters of the give string and stores in the defined array starting from given index.
        /// </summary>
        /// <param name="value">Hex characters.</param>
        /// <param name="bytes">Where to store converted bytes.</param>
        /// <param name="startIndex">Array indice to start storing converted values in.</param>
        public static void GetBytes(StringBuilder value, ref Byte[] bytes, int startIndex)
        {
            List<Byte> nBytes = new List<Byte>((value.Length / 2) + 1);
            HexConverter.GetBytes(value, nBytes);
            if (bytes == null)
                bytes = new Byte[nBytes.Count];

            for (int i = 0; i < nBytes.Count; i++)
                bytes[i + startIndex] = nBytes[i];
        }

        /// <summary>
        /// Gets the 8bit byte values from hex characters of the give string and stores in the defined array starting from given index.
        /// </summary>
        /// <param name="value">Hex characters.</param>
        /// <param name="bytes">Where to store converted bytes.</param>
        public static void GetBytes(string value, ref Byte[] bytes)
        {
            HexConverter.GetBytes(value, ref bytes, 0);
        }

        /// <summary>
        /// Gets the 8bit byte values from hex characters of the give string and stores in the defined array starting from given index.
        /// </summary>
        /// <param name="value">Hex characters.</param>
        /// <param name="bytes">Where to store converted bytes.</param>
        public static void GetBytes(StringBuilder value, ref Byte[] bytes)
        {
            HexConverter.GetBytes(value, ref bytes, 0);
        }

        /// <summary>
        /// Get 8bit byte values from hex characters of the give string and stores in the given generic list.
        /// </summary>
        /// <param name="value">Hex character.</param>
        /// <param name="bytes">List to store converted bytes in.</param>
        public static void GetBytes(string value, List<Byte> bytes)
        {
            // The non-space digits are counted first so that odd-length input can be detected
            // before any byte is built.
            int n = 0;

            for (int i = 0; i < value.Length; i++)
                if (value[i] != ' ')
                    n++;

            byte curByte = 0;
            int low = -1;
            int high = -1;

            // With an odd digit count, the first high nibble is taken as 0, so the first digit
            // becomes a whole byte. For example, "ABC" gives 0x0A, 0xBC.
            if ((n % 2) != 0)
                high = 0;

            for (int i = 0; i < value.Length; i++)
            {
                char curChar = value[i];
                // Spaces are skipped anywhere, including between the two digits of one byte. For
                // example, "A B" gives 0xAB.
                if (curChar != ' ')
                {
                    if (high == -1)
                        high = Get4bitsValue(curChar);
                    else if (low == -1)
                        low = Get4bitsValue(curChar);
                    if (low > -1 && high > -1)
                    {
                        curByte = (byte)((high << 4) + low);
                        bytes.Add(curByte);

                        low = -1;
                        high = -1;
                    }
                }
            }
        }

        /// <summary>
        /// Get 8bit byte values from hex characters of the give string and stores in the given generic list.
        /// </summary>
        /// <param name="value">Hex character.</param>
        /// <param name="bytes">List to store converted bytes in.</param>
        public static void GetBytes(StringBuilder value, List<Byte> bytes)
        {
            int n = 0;

            for (int i = 0; i < value.Length; i++)
                if (value[i] != ' ')
                    n++;

            byte curByte = 0;
            int low = -1;
            int high = -1;

            // Same odd-length rule as the string overload: "ABC" gives 0x0A, 0xBC.
            if ((n % 2) != 0)
                high = 0;

            for (int i = 0; i < value.Length; i++)
            {
                char curChar = value[i];
                if (curChar != ' ')
                {
                    if (high == -1)
                        high = Get4bitsValue(curChar);
                    else if (low == -1)
                        low = Get4bitsValue(curChar);
                    if (low > -1 && high > -1)
                    {
                        curByte = (byte)((high << 4) + low);
                        bytes.Add(curByte);

                        low = -1;
                        high = -1;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the Ascii chars on the given string (this simply returns the Ascii.GetBytes)
        /// </summary>
        /// <param name="value">String to return its ascii chars</param>
        /// <returns>Ascii byte array.</returns>
        public static Byte[] GetAsciiBytes(string value)
        {
            return Encoding.ASCII.GetBytes(value);
        }

        /// <summary>
        /// Gets the byte array representation of the decimal string.
        /// </summary>
        /// <param name="value">String numeric value in decimal form.</param>
        /// <remarks>
        /// Method throws an exception if given value is not in decimal format and can't be parused to ulong type.
        /// </remarks>
        /// <returns>Byte array representation of the UInt64.</returns>
        public static Byte[] GetDecBytes(string value)
        {
            // One byte per two digits, rounded up. For example, "123" gives 2 bytes.
            Byte[] bytes = new byte[(value.Length / 2) + ((value.Length % 2 == 0) ? 0 : 1)];
            HexConverter.GetDecBytes(value, ref bytes);
            return bytes;
        }

        /// <summary>
        /// Gets the byte array representation of the decimal string.
        /// </summary>
        /// <param name="value">String numeric value in decimal form.</param>
        /// <param name="bytes">Byte array to store results in.</param>
        /// <remarks>
        /// Method throws an exception if given value is not in decimal format and can't be parused to ulong type.
        /// </remarks>
        /// <returns>Byte array representation of the UInt64.</returns>
        public static Byte[] GetDecBytes(string value, ref Byte[] bytes)
        {
            return GetDecBytes(value, ref bytes, false);
        }

        /// <summary>
        /// Gets the byte array representation of the decimal string.
        /// </summary>
        /// <param name="value">String numeric value in decimal form.</param>
        /// <param name="bytes">Byte array to store results in. If noThrow is true, value of bytes is cleared when an error occurs.</param>
        /// <param name="noThrow">Specifies whether not to throw exception if value can't be converted. If so, bytes is returned cleared.</param>
        /// <remarks>
        /// Method throws an exception if given value is not in decimal format and can't be parused to ulong type.
        /// </remarks>
        /// <returns>Byte array representation of the UInt64.</returns>
        public static Byte[] GetDecBytes(string value, ref Byte[] bytes, bool noThrow)
        {
            try
            {
                // ulong.Parse only checks that the text is a decimal number. The digits are then
                // packed as hex nibbles, so "1234" gives { 0x12, 0x34 }.
                ulong.Parse(value);
                HexConverter.GetBytes(value, ref bytes);
            }
            catch (Exception e)
            {
                // With noThrow set, bytes is replaced with a zeroed array of value.Length / 2
                // bytes, discarding any partial result.
                if (noThrow)
                    bytes = new byte[value.Length / 2];
                else
                    CdfException.HandleException(e);
            }

            return bytes;
        }

        /// <summary>
        /// Gets the byte array representation of the decimal string.
        /// </summary>
        /// <param name="value">String numeric value in decimal form.</param>
        /// <remarks>
        /// Method throws an exception if given value is not in decimal format and can't be parused to ulong type.
        /// </remarks>
        /// <returns>Byte array representation of the UInt32.</returns>
        public static Byte[] GetDecBytes(uint value)
        {
            return GetDecBytes(value.ToString());
        }

        /// <summary>
        /// Gets the byte array representation of the decimal string.
        /// </summary>
        /// <param name="value">String numeric value in decimal form.</param>
        /// <remarks>
        /// Method throws an exception if given value is not in decimal format and can't be parused to ulong type.
        /// </remarks>
        /// <returns>Byte array representation of the UInt64.</returns>
        public static Byte[] GetDecBytes(ulong value)
        {
            return GetDecBytes(value.ToString());
        }


        /// <summary>
        /// Gets the byte array representation of the UInt32 value
        /// </summary>
        /// <param name="value">Value to return as byte array</param>
        /// <param name="byteOrdering">Whether to return value as MS or MSB</param>
        /// <returns>Bit array representation of given value</returns>
        public static Byte[] GetBytes(uint value, ByteOrdering byteOrdering)
        {
            //Little endian?
            if (byteOrdering == ByteOrdering.LittleEndian && BitConverter.IsLittleEndian)
                return BitConverter.GetBytes(value);

            //Big endian?
            if (byteOrdering == ByteOrdering.BigEndian && !BitConverter.IsLittleEndian)
                return BitConverter.GetBytes(value);

            // The loop always writes the most significant byte at index 0.
            Byte[] bytes = new Byte[4];

            for (int i = 0; i < 4; i++)
            {
                bytes[4 - i - 1] = (byte)(value & 0xff);
                value >>= 8;
            }

            return bytes;
        }

        /// <summary>
        /// Gets the byte array representation of the UInt64 value
        /// </summary>
        /// <param name="value">Value to return as byte array</param>
        /// <param name="byteOrdering">Whether to return value as MS or MSB</param>
        /// <returns>Bit array representation of given value</returns>
        public static Byte[] GetBytes(ulong value, ByteOrdering byteOrdering)
        {
            //Little endian?
            if (byteOrdering == ByteOrdering.LittleEndian && BitConverter.IsLittleEndian)
                return BitConverter.GetBytes(value);

            //Big endian?
            if (byteOrdering == ByteOrdering.BigEndian && !BitConverter.IsLittleEndian)
                return BitConverter.GetBytes(value);

            // The loop always writes the most significant byte at index 0.
            Byte[] bytes = new Byte[8];

            for (int i = 0; i < 8; i++)
            {
                bytes[8 - i - 1] = (byte)(value & 0xff);
                value >>= 8;
            }

            return bytes;
        }

        /// <summary>
        /// Transforms bytes into UInt32
        /// </summary>
        /// <param name="bytes">bytearray</param>
        /// <param name="FirstIndex">FirstIndex</param>
        /// <param name="Length">lenght</param>
        /// <param name="byteOrdering">byteordering</param>
        /// <returns></returns>        
        public static uint ToUInt32(Byte[] bytValues, int FirstIndex, int Length, ByteOrdering byteOrdering)
        {
            // Length is clamped to 4 so no byte is shifted past 32 bits. A FirstIndex past the end
            // of the array gives 0.
            if (Length > 4)
                Length = 4;
            uint Result = 0;
            if (FirstIndex < bytValues.Length)
            {
                // Example for { 0x12, 0x34 }: big endian gives 0x1234, and little endian gives
                // 0x3412.
                if (byteOrdering == ByteOrdering.BigEndian)
                {
                    for (int i = 0; i < Length; i++)
                    {
                        uint Temp = (uint)(bytValues[FirstIndex + i] << (8 * (Length - 1 - i)));
                        Result |= Temp;
                    }
                }
                else
                {
                    for (int i = 0; i < Length; i++)
                    {
                        uint Temp = (uint)(bytValues[FirstIndex + i] << (8 * i));
                        Result |= Temp;
                    }
                }
            }
            return Result;
        }

        /// <summary>
        /// Transforms bytes into UINT64
        /// </summary>
        /// <param name="bytes">bytearray</param>
        /// <param name="FirstIndex">FirstIndex</param>
        /// <param name="Length">lenght</param>
        /// <param name="byteOrdering">byteordering</param>
        /// <returns></returns>
        public static ulong ToUInt64(Byte[] bytValues, int FirstIndex, int Length, ByteOrdering byteOrdering)
        {
            // Length is clamped to 8. Unlike ToUInt32, FirstIndex is not checked against the array
            // length.
            if (Length > 8)
                Length = 8;
            UInt64 Result = 0;
            if (byteOrdering == ByteOrdering.BigEndian)
            {
                for (int i = 0; i < Length; i++)
                {
                    UInt64 Temp = bytValues[FirstIndex + i];
                    Temp <<= (8 * (Length - 1 - i));
                    Result |= Temp;
                }
            }
            else
            {
                for (int i = 0; i < Length; i++)
                {
                    UInt64 Temp = bytValues[FirstIndex + i];
                    Temp <<= (8 * (i));
                    Result |= Temp;
                }
            }
            return Result;
        }

        /// <summary>
        /// Transforms bytes into UInt32 assuming that the given bytes are in hexadecimal repesentation
        /// </summary>
        /// <param name="value">bytearray</param>
        /// <returns>UInt32 value</returns>
        /// <example>
        /// <p>byte array { 0x31, 0x32, 0x33 }, transforms into UInt32 <c>123</c>.</p>
        /// </example>
        public static uint ToDecUInt32(Byte[] value)
        {            
            // The bytes are written as hex text and that text is parsed as decimal. For example, {
            // 0x12, 0x34 } gives "1234", which is 1234. Any byte with a nibble above 9 makes the
            // parse fail.
            return UInt32.Parse(String.Concat(ToString(value)));
        }
        
        /// <summary>
        /// Transforms bytes into UInt64 assuming that the given bytes are in hexadecimal repesentation
        /// </summary>
        /// <param name="value">bytearray</param>
        /// <returns>UInt64 value</returns>
        /// <example>
        /// <p>byte array { 0x31, 0x32, 0x33 }, transforms into UInt64 <c>123</c>.</p>
        /// </example>
        public static ulong ToDecUInt64(Byte[] value)
        {
            // Same as ToDecUInt32: { 0x12, 0x34 } gives 1234.
            String byte2string = ToString(value);

            return UInt64.Parse(byte2string);
        }
        
        #endregion

        #region Types and Bytes

        /// <summary>
        /// Converts two 8 bit bytes to 16 bit byte
        /// </summary>
        /// <param name="highValue">High byte</param>
        /// <param name="lowValue">Low byte</param>
        /// <returns>ushort</returns>
        public static ushort ToUShort(byte highValue, byte lowValue)
        {
            // The shift is done in int before narrowing, so the high byte lands in bits 8 to 15.
            return (ushort)(((ushort)(highValue << 8)) | lowValue);
        }

        /// <summary>
        /// Converts the given byte array into the bit array.
        /// </summary>
        /// <param name="values">Byte array to be converted.</param>
        /// <returns>Bit array representation of the given byte array.</returns>
        public static Boolean[] ToBitArray(IList<Byte> values)
        {
            int arrLength = values.Count * 8;
            int arrIndex = 0;
            bool[] arr = new bool[arrLength];
            for (int i = 0; i < values.Count; i++)
            {
                int value = values[i];

                // Each byte is emitted most significant bit first. For example, 0x80 gives true
                // followed by seven falses.
                for (int n = 7; n >= 0; n--)
                {
                    int comp = 1 << n;
                    arr[arrIndex++] = (value & comp) > 0;
                }
            }

            return arr;
        }

        /// <summary>
        /// Converts the given byte array into the bit array.
        /// </summary>
        /// <param name="values">Byte array to be converted.</param>
        /// <param name="bitArray">Bit array representation of the given byte array.</param>
        public static void ToBitArray(IList<Byte> values, List<Boolean> bitArray)
        {
            for (int i = 0; i < values.Count; i++)
            {
                int value = values[i];

                for (int n = 7; n >= 0; n--)
                {
                    int comp = 1 << n;
                    bitArray.Add((value & comp) > 0);
                }
            }
        }

        /// <summary>
        /// Reverses the bits of the given byte.
        /// </summary>
        /// <param name="value">Byte value to reverse bits.</param>
        public static void ReverseBits(ref Byte value)
        {
            byte currValue = value;

            value = 0;
            for (int i = 0; i < 8; i++)
            {
                int curNumber = 1 << i;
                if ((currValue & curNumber) > 0)
                {
                    // Substracted 1 from 8 to get the actual index range
                    // We loop from right to left (LSB->MSB)
                    int reverseNumber = 1 << (8 - i - 1);
                    value = (byte)(value | reverseNumber);
                }
            }
        }

        /// <summary>
        /// Reverses the bits of the given byte.
        /// </summary>
        /// <param name="value">Byte value to reverse bits.</param>
        public static void ReverseBits(ref UInt32 value)
        {
            uint currValue = value;

            value = 0;
            for (int i = 0; i < 32; i++)
            {
                uint curNumber = (uint)1 << i;
                if ((currValue & curNumber) > 0)
                {
                    // Substracted 1 from 32 to get the actual index range
                    // We loop from right to left (LSB->MSB)
                    uint reverseNumber = (uint)1 << (32 - i - 1);
                    value = value | reverseNumber;
                }
            }
        }

        /// <summary>
        /// Reverses the bits of the given byte.
        /// </summary>
        /// <param name="values">Byte values to reverse bits.</param>
        public static void ReverseBits(ref Byte[] values)
        {
            HexConverter.ReverseBits(ref values, 0, values.Length);
        }

        /// <summary>
        /// Reverses the bits of the given byte.
        /// </summary>
        /// <param name="values">Byte values to reverse bits.</param>
        /// <param name="firstIndex">First Index to start reversing bits.</param>
        /// <param name="length">Length of reversing bytes.</param>
        public static void ReverseBits(ref Byte[] values, int firstIndex, int length)
        {
            byte tempValue1;
            byte tempValue2;            

            // Reverses the whole bit sequence of the range: byte order is swapped end for end, and
            // each byte is bit-reversed. For example, { 0x01, 0x02 } becomes { 0x40, 0x80 }.
            int endIndex = firstIndex + length / 2;

            for (int i = firstIndex; i < endIndex; i++)
            {
                // index is the mirror of i within [firstIndex, firstIndex + length).
                int index = firstIndex + length - 1 - (i - firstIndex);

                tempValue1 = values[i];
                tempValue2 = values[index];

                HexConverter.ReverseBits(ref tempValue2);
                HexConverter.ReverseBits(ref tempValue1);

                values[i] = tempValue2;
                values[index] = tempValue1;
            }

            // With an odd length the middle byte has no partner, so it is only bit-reversed in
            // place.
            if (length % 2 > 0)
            {
                tempValue1 = values[endIndex];
                HexConverter.ReverseBits(ref tempValue1);
                values[endIndex] = tempValue1;
            }
        }

        #endregion

        #region String representations of data

        /// <summary>
        /// Same as ToString but pads the value using String.Format("{0:X2}", value) i.e. enough zeros to make the lenght 2
        /// </summary>
        /// <param name="value">byte which we want to be converted to Hexstring with 2 chars</param>
        /// <returns>padded hex string</returns>
        public static String ToString(Byte value)
        {
            return String.Format(StringLookup.q(870346943), value);
        }

        /// <summary>
        /// Returns a string representation representing the given bytes.
        /// </summary>
        /// <param name="value">Bytes to be returned as string</param>
        /// <param name="addSpace">Specifies whether to add space character in between the byte values in the returned string.</param>
        /// <returns>String representation of the bytes</returns>
        public static String ToString(IList<Byte> value, bool addSpace)
        {
            return HexConverter.ToStringBuilder(value, addSpace).ToString();
        }

        /// <summary>
        /// Returns a string representation representing the given bytes.
        /// </summary>
        /// <param name="value">Bytes to be returned as string</param>
        /// <returns>String representation of the bytes</returns>
        public static String ToString(IList<Byte> value)
        {
            return ToString(value, false);
        }

        #endregion

        #region String builder representations of data

        /// <summary>
        /// Appends the two hex characters of the given byte to the string builder.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="hexString"></param>
        public static void ToStringBuilder(Byte value, ref StringBuilder hexString)            
        {
            // The high nibble is written first, so 0xAB is written as "AB".
            byte b1 = (byte)(value >> 4);
            byte b2 = (byte)(value & 0x0F);

            hexString.Append(HexConverter.GetCharValue(b1));
            hexString.Append(HexConverter.GetCharValue(b2));
        }

        /// <summary>
        /// Returns a string representation representing the given bytes.
        /// </summary>
        /// <param name="value">Bytes to be returned as string</param>
        /// <param name="addSpace">Specifies whether to add space character in between the byte values in the returned string.</param>
        /// <returns>String representation of the bytes</returns>
        public static StringBuilder ToStringBuilder(IList<Byte> value, bool addSpace)
        {
            StringBuilder hexString = new StringBuilder();

            if (value != null)
            {
                // Three characters per byte leave room for the optional space after each byte.
                hexString.Capacity = value.Count * 3;
                ToStringBuilder(value, addSpace, ref hexString);
            }

            return hexString;
        }
        
        /// <summary>
        /// Returns a string representation representing the given bytes.
        /// </summary>
        /// <param name="value">Bytes to be returned as string</param>
        /// <param name="addSpace">Specifies whether to add space character in between the byte values in the returned string.</param>
        /// <param name="hexString">String builder</param>
        /// <returns>String representation of the bytes</returns>
        public static void ToStringBuilder(IList<Byte> value, bool addSpace, ref StringBuilder hexString)            
        {
            if (value != null)
            {
                for (int i = 0; i < value.Count; i++)
                {
                    ToStringBuilder(value[i], ref hexString);
                    // When addSpace is set, a space follows every byte, including the last one.
                    if (addSpace)
                        hexString.Append(' ');
                }
            }
            else
            {
                // A null input clears whatever the builder already holds.
                hexString.Length = 0;
            }
        }

        #endregion

        /// <summary>
        /// Converts byte array to string assuming that the byte array is representation of hex chars
        /// </summary>
        /// <param name="value">byte array which values will be considered as HEX caharacters</param>
        /// <returns>String value of the byte array if given byte array is a valid decimal number, otherwise string representation of zeros will be returned.</returns>        
        /// <example>
        /// <p>
        /// <code>ToDecString(new byte { 0X31, 0x32, 0x33 })</code>
        /// will return "123" string value.
        /// </p>
        /// </example>
        public static String ToDecString(byte[] value)
        {
            return HexConverter.ToDecString(value, false);
        }

        /// <summary>
        /// Converts byte array to string assuming that the byte array is representation of hex chars
        /// </summary>
        /// <param name="value">byte array which values will be considered as HEX caharacters</param>
        /// <param name="noThrow">If set for true, when an error occurs while converting, string representation of zeros will be returned instead of thrown exception.</param>
        /// <returns>String value of the byte array if given byte array is a valid decimal number, otherwise string representation of zeros will be returned.</returns>
        /// <example>
        /// <p>
        /// <code>ToDecString(new byte { 0X31, 0x32, 0x33 })</code>
        /// will return "123" string value.
        /// </p>        
        /// </example>
        public static String ToDecString(byte[] value, bool noThrow)
        {
            try
            {
                // The bytes are returned as hex text only if that text is also a valid ulong in
                // decimal. For example, { 0x12, 0x34 } gives "1234".
                string ret = HexConverter.ToString(value, false);
                ulong.Parse(ret);
                return ret;
            }
            catch (Exception e)
            {
                if (noThrow)
                {
                    // The fallback string of zeros is two characters per input byte, matching the
                    // normal output length.
                    byte[] nByte = new byte[value.Length];
                    return HexConverter.ToString(nByte);
                }
                else
                    CdfException.HandleException(e);
            }

            return null;
        }

        /// <summary>
        /// Gets the string representation of the bytes which represents ansii characters
        /// </summary>
        /// <param name="value">byte array of ascii characters</param>
        /// <returns>string representation of ascii characters.</returns>
        public static String ToAsciiString(byte[] value)
        {
            return Encoding.ASCII.GetString(value);
        }

        #endregion

        /// <summary>
        /// Compares two byte arrays
        /// </summary>
        /// <param name="left"></param>
        /// <param name="rigth"></param>
        /// <returns></returns>
        public static bool Equals(byte[] left, byte[] rigth)
        {
            // Arrays of different lengths are never equal. Otherwise the bytes are compared in
            // order until the first mismatch.
            if (left.Length != rigth.Length)
                return false;

            for (int i = 0; i < left.Length; i++)
            {
                if (left[i] != rigth[i])
                    return false;
            }
            return true;
        }

    }

    #endregion
}
