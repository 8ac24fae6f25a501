/*
 * Computes an 8-bit CRC over a whole byte array, most significant bit first, with caller-chosen
 * start value, polynomial and final XOR.
 */
using System;

namespace QuaroFen.Smartcard.Cryptography
{ 
    /// <summary>
    /// CRC implementation used in template record. 8 Bit.
    /// </summary>
    public class Crc8
    {
        /// <summary>
        /// Neither input nor result is bit-reflected; empty data returns iStart XOR iPost.
        /// </summary>
        public static Byte Compute(byte iStart, byte iPost, byte iPoly, byte[] data)
        {
            int ilen = data.Length;
            Byte uchCRC = iStart;

            for (int i = 0; i < ilen; i++)
            {
                Byte bi = (Byte)data[i];
                uchCRC ^= bi;
                for (int j = 0; j < 8; j++)
                {
                    // A set top bit would be shifted out of the byte, so the polynomial is XORed
                    // in after the shift.
                    if ((uchCRC & 0x80) != 0)
                    {
                        uchCRC <<= 1;
                        uchCRC ^= iPoly;
                    }
                    else
                    {
                        uchCRC <<= 1;
                    }
                }
            }
            uchCRC ^= iPost;

            return (Byte)(uchCRC & 0xFF);

        }
    }


}
