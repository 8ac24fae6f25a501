using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using QuaroFen.PAC.Formats.CDF;

namespace ELBETO.Sys
{
    #region BitConverterEx

    /// <summary>
    /// Provides methods for converting between byte and bit arrays.
    /// </summary>
    public static class BitConverterEx
    {        
        /// <summary>
        /// Converts a bit array into string.
        /// </summary>
        /// <remarks>
        /// Returns the bit array in binary format (contains only bits 0 or 1)
        /// </remarks>
        /// <param name="bitArray">Bit array to convert into string.</param>
        /// <returns>The string representation of the bit array.</returns>
        public static string ToString(BitArray bitArray)
        {
            // The highest index is written first, so bit 0 ends up as the rightmost character.
            StringBuilder sb = new StringBuilder(bitArray.Length);
            for (int i = bitArray.Length - 1; i >= 0; i--)
                sb.Append(bitArray[i] ? StringLookup.q(870348680) : StringLookup.q(870349647));
            return sb.ToString();
        }

        /// <summary>
        /// Gets the UInt32's bit array representation.
        /// </summary>
        /// <remarks>
        /// Returns bit array in either little endian or big endiean format, depending on the value of <paramref name="bitOrdering" />.
        /// </remarks>
        /// <param name="value">UInt32 value to be get bit array representation of.</param>
        /// <param name="bitOrdering">Bit ordering to be used when getting the bit array representation.</param>
        /// <returns>The UInt32's bit array representation</returns>
        public static bool[] GetBitArray(uint value, BitOrdering bitOrdering)
        {
            int one = 1;
            // Little endian puts bit 0 of value at index 0. Big endian puts it at index 31, so the
            // array reads most significant bit first.
            bool[] boolArr = new bool[UINT32BITLENGTH];
            for (int i = 0; i < UINT32BITLENGTH; i++)
            {
                // The shift stays below 32, so every bit position of a UInt32 is reached.
                uint number = (uint)one << i;
                bool isExist = ((value & number) > 0) ? true : false;
                if (bitOrdering == BitOrdering.LittleEndian)
                    boolArr[i] = isExist;
                else
                    boolArr[UINT32BITLENGTH - i - 1] = isExist;
            }

            return boolArr;
        }

        /// <summary>
        /// Gets the bit value of <paramref name="value"/> at bit position <paramref name="index"/>
        /// </summary>
        /// <param name="index">Bit index</param>
        /// <param name="bitsLength"> Bit Length</param>
        /// <param name="value">The uInt64 value</param>
        /// <param name="bitOrdering">Bit ordering</param>
        /// <returns></returns>
        public static bool GetBitValue(int index, int bitsLength, UInt64 value, BitOrdering bitOrdering)
        {
            bool bitValue;
            UInt64 number;

            // Little endian, left to right to index the bits
            if(bitOrdering == BitOrdering.LittleEndian)
                number = (UInt64)1 << index;
            // Big endian, right to left to index the bits
            else
                number = (UInt64)1 << (bitsLength - index - 1);

            bitValue = ((value & number) > 0) ? true : false;  

            return bitValue;
        }

        /// <summary>
        /// Gets the UInt32 value from given bit array.
        /// </summary>
        /// <param name="bitValues">Bit array to get UInt32 value from.</param>
        /// <returns>UInt32 value of the bit array</returns>
        public static uint ToInt32(params bool[] bitValues)
        {
            return ToInt32(bitValues, 0, bitValues.Length, BitOrdering.LittleEndian);
        }
        
        /// <summary>
        /// Gets the UInt32 value from given bit array.        
        /// </summary>
        /// <remarks>
        /// This method examines the interpretes "first bit" and "last bit" according to value of parameter <paramref name="bitOrdering" />.
        /// </remarks>
        /// <param name="bitValues">Bit array to get UInt32 value from.</param>
        /// <param name="bitOrdering">Whether to treat given bit array as bigendian or littleendian</param>
        /// <returns>UInt32 value of the bit array</returns>
        public static uint ToInt32(IList<bool> bitValues, BitOrdering bitOrdering)
        {
            return ToInt32(bitValues, 0, bitValues.Count, bitOrdering);
        }
        
        /// <summary>
        /// Gets the UInt32 value from given bit array starting from the defined startIndex with the defined length.
        /// </summary>
        /// <remarks>
        /// This method examines the interpretes "first bit" and "last bit" according to value of parameter <paramref name="bitOrdering" />.
        /// </remarks>
        /// <param name="bitValues">Bit array to get UInt32 value from.</param>
        /// <param name="bitOrdering">Whether to treat given bit array as bigendian or littleendian</param>
        /// <param name="startIndex">Start index to begin reading</param>
        /// <param name="length">Length of bits to read</param>
        /// <returns>UInt32 value of the bit array</returns>
        public static uint ToInt32(IList<bool> bitValues, int startIndex, int length, BitOrdering bitOrdering)
        {
            // Lengths over 32 are rejected because the extra bits could not fit in the result. A
            // length of 32 or less is accepted.
            if (length > UINT32BITLENGTH)
                CdfException.Throw(StringLookup.q(870348672), CdfExceptionType.Error);

            uint one = 1;
            uint value = 0;

            // Reads bitValues[startIndex] through bitValues[startIndex + length - 1]. The caller
            // must keep that range inside the list.
            for (int i = startIndex; i < startIndex + length; i++)
            {
                // Example for bits 1,0,1,1: big endian gives 1011b = 11, and little endian gives
                // 1101b = 13.
                if (bitValues[i])
                {
                    // Little Endian, first bit is index 0
                    if (bitOrdering == BitOrdering.LittleEndian)
                        value |= one << i - startIndex;
                    // Big endian, first bit is the highest index
                    else
                        value |= one << (length - (i - startIndex) - 1);
                }
            }

            return value;
        }

        /// <summary>
        /// Gets the UInt64 value from given bit array.
        /// </summary>
        /// <param name="bitValues">Bit array to get UInt64 value from.</param>
        /// <returns>UInt64 value of the bit array</returns>
        public static ulong ToInt64(params bool[] bitValues)
        {
            return ToInt64(bitValues, 0, bitValues.Length, BitOrdering.LittleEndian);
        }

        /// <summary>
        /// Gets the UInt64 value from given bit array.        
        /// </summary>
        /// <remarks>
        /// This method examines the interpretes "first bit" and "last bit" according to value of parameter <paramref name="bitOrdering" />.
        /// </remarks>
        /// <param name="bitValues">Bit array to get UInt64 value from.</param>
        /// <param name="bitOrdering">Whether to treat given bit array as bigendian or littleendian</param>
        /// <returns>UInt64 value of the bit arra</returns>
        public static ulong ToInt64(IList<bool> bitValues, BitOrdering bitOrdering)
        {
            return ToInt64(bitValues, 0, bitValues.Count, bitOrdering);
        }
        
        /// <summary>
        /// Gets the UInt64 value from given bit array starting from the defined startIndex with the defined length.
        /// </summary>
        /// <remarks>
        /// This method examines the interpretes "first bit" and "last bit" according to value of parameter <paramref name="bitOrdering" />.
        /// </remarks>
        /// <param name="bitValues">Bit array to get UInt64 value from.</param>
        /// <param name="bitOrdering">Whether to treat given bit array as bigendian or littleendian</param>
        /// <param name="startIndex">Start index to begin reading</param>
        /// <param name="length">Length of bits to read</param>
        /// <returns>UInt64 value of the bit array</returns>
        public static ulong ToInt64(IList<bool> bitValues, int startIndex, int length, BitOrdering bitOrdering)
        {
            // Same rule as ToInt32, with a limit of 64 bits.
            if (length > UINT64BITLENGTH)
                CdfException.Throw(StringLookup.q(870348732), CdfExceptionType.Error);

            ulong one = 1;
            ulong value = 0;

            for (int i = startIndex; i < startIndex + length; i++)
            {
                if (bitValues[i])
                {
                    // Little Endian, first bit is index 0
                    if (bitOrdering == BitOrdering.LittleEndian)
                        value |= one << i - startIndex;
                    // Big endian, first bit is the highest index
                    else
                        value |= one << (length - (i - startIndex) - 1);
                }
            }

            return value;
        }

        /// <summary>
        /// Gets a byte value from a bit array.
        /// </summary>
        /// <param name="bitValues">Bit array to get byte value from.</param>
        /// <param name="startIndex">The zero-based starting character position of a substring in bitValues in the hexadecimal number system.</param>
        /// <param name="length">Length of byte.</param>
        /// <param name="bitOrdering">Whether to treat given bit array as bigendian or littleendian</param>
        /// <returns>Byte value of bit array.</returns>
        public static byte ToByte(IList<bool> bitValues, int startIndex, int length, BitOrdering bitOrdering)
        {
            // ToByte accepts fewer than 8 bits. The short field is read as a right-aligned value.
            if (length > BYTEBITLENGTH)
                CdfException.Throw(StringLookup.q(870346856), CdfExceptionType.Error);

            return (byte)(ToInt32(bitValues, startIndex, length, bitOrdering));
        }

        /// <summary>
        /// Gets the bytes from given bit array starting from the given initial index.
        /// </summary>
        /// <param name="bitValues">Bit array to get bytes from.</param>
        /// <param name="startIndex">Start index of bit array.</param>
        /// <param name="length">Length of bits to read.</param>
        /// <returns>Byte array.</returns>
        public static byte[] ToBytes(IList<bool> bitValues, int startIndex, int length)
        {
            // When length is not a multiple of 8, the first byte takes the leftover bits and every
            // later byte takes 8. For example, length 12 gives two bytes: the first from 4 bits,
            // then one from 8.
            int count = length / BYTEBITLENGTH;
            int bitCount = length % BYTEBITLENGTH;

            // An exact multiple of 8 makes the first chunk a full byte.
            if ((length % BYTEBITLENGTH) > 0)
                count++;
            else
                bitCount = BYTEBITLENGTH;

            byte[] result = new byte[count];

            int startPos = startIndex;
            int endPos = bitCount;
            for (int i = 0; i < count; i++)
            {
                // Bytes are always read big endian, so the first bit of each chunk becomes its
                // most significant bit.
                byte b = ToByte(bitValues, startPos, endPos, BitOrdering.BigEndian);
                result[i] = b;
                startPos += endPos;
                endPos = BYTEBITLENGTH;
            }
            return result;
        }

        /// <summary>
        /// Gets the bytes from given bit array.
        /// </summary>
        /// <param name="bitValues">Bit array to get bytes from.</param>
        /// <returns>Byte array</returns>
        public static byte[] ToBytes(IList<bool>bitValues, string mask)
        {
            // Every mask character other than '0' selects the bit at the same index in bitValues.
            // The mask and bitValues are therefore read in step.
            int maskLen = 0;
            for (int i = 0; i < mask.Length; i++)
                if (mask[i] != '0')
                    maskLen++;

            // As in the overload above, a partial chunk goes in the first byte. For example, 10
            // selected bits give 2 bytes: the first holds 2 bits in its low positions, the second
            // holds 8.
            int len = maskLen / BYTEBITLENGTH;
            int mod = maskLen % BYTEBITLENGTH;
            if ((maskLen % BYTEBITLENGTH) > 0)
                len++;
            else
                mod = BYTEBITLENGTH;

            byte[] result = new byte[len];

            int currIndex = 0;

            for (int i = 0; i < mask.Length; i++)
            {
                if (mask[i] != '0')
                {
                    // Bits fill each byte from its high end down. When mod reaches 0 the byte is
                    // full and the next one starts at 8 bits.
                    mod--;
                    if(bitValues[i])
                        result[currIndex] |= (byte)(1 << mod);
                    if (mod <= 0)
                    {
                        currIndex++;
                        mod = BYTEBITLENGTH;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Calculates even parity.
        /// </summary>
        /// <param name="bitValues">Bits to check.</param>
        /// <returns>1 if number of odd number of 1s are encountered </returns>
        public static uint CalculateEvenParity(params bool[] bitValues)
        {
            return CalculateEvenParity(bitValues, 0, bitValues.Length);
        }
        
        /// <summary>
        /// Calculates even parity.
        /// </summary>
        /// <param name="bitValues">Byte array to check.</param>
        /// <param name="startIndex">Start index of bit array.</param>
        /// <param name="length">Length of bit array.</param>
        /// <returns>1 if odd number count of 1s are encountered</returns>
        public static uint CalculateEvenParity(IList<bool>bitValues, int startIndex, int length)
        {
            // The result is the XOR of all the bits: 1 when the count of set bits is odd.
            // bitValues[startIndex] is read even when length is 0, so length must be at least 1.
            uint one = 1;
            uint zero = 0;
            uint parity = bitValues[startIndex] ? one : zero;
            for (int i = startIndex+1; i < startIndex + length; i++)
                parity ^= bitValues[i] ? one : zero;
            return parity;
        }

        /// <summary>
        /// Calculates odd parity.
        /// </summary>
        /// <param name="bitValues">Bits to check.</param>
        /// <returns>1 if an even number of 1s are encountered </returns>
        public static uint CalculateOddParity(params bool[] bitValues)
        {
            return CalculateOddParity(bitValues, 0, bitValues.Length);
        }

        /// <summary>
        /// Calculates odd parity.
        /// </summary>
        /// <param name="bitValues">Byte array to check.</param>
        /// <param name="startIndex">Start index of bit array.</param>
        /// <param name="length">Length of bit array.</param>
        /// <returns>1 if an even number count of 1s are encountered</returns>
        public static uint CalculateOddParity(IList<bool> bitValues, int startIndex, int length)
        {
            uint one = 1;
            uint zero = 0;
            // Odd parity is the inverse of even parity, so it is 1 when the count of set bits is
            // even.
            uint parity = CalculateEvenParity(bitValues, startIndex, length);                                
            parity = parity > 0 ? zero : one;
            return parity;
        }

        #region Byte Bit Length Constants

        /// <summary>
        /// Byte bit length.
        /// </summary>
        public const int BYTEBITLENGTH = 8;

        /// <summary>
        /// UInt32 bit length.
        /// </summary>
        public const int UINT32BITLENGTH = 32;

        /// <summary>
        /// UInt64 bit length.
        /// </summary>
        public const int UINT64BITLENGTH = 64;

        #endregion

    }
    
    #endregion
}
