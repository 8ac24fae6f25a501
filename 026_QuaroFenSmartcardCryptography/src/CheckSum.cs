namespace QuaroFen.Smartcard.Cryptography
{
    /// <summary>
    /// Checksum used in a GUID record.
    /// </summary>
    public class CheckSum
    {
        /// <summary>
        /// fast implementation to comute checksum.
        /// </summary>
        /// <param name="message">The message for which the checksum is calculated.</param>
        /// <param name="offset">The index in the byte array at which the checksum calculation starts.</param>
        /// <param name="length">The length of the byte array over which the checksum is calculated.</param>
        /// <returns>Returns the checksum as a byte value.</returns>
        public static byte Compute(byte[] message, int offset, int length)
        {
            // The result is the two's complement of the byte sum, so adding it to the summed bytes
            // gives zero mod 256. Example: bytes 0x01, 0x02 sum to 0x03 and the checksum is 0xFD.
            byte chkSum = 0;
            for (int i = 0; i < length; i++)
            {
                chkSum = (byte)(chkSum + (byte)message[i + offset]);
            }

            // Negation is written as complement plus one; byte casts keep every step mod 256.
            chkSum = (byte)~chkSum;
            chkSum = (byte)(chkSum + 1);
            return chkSum;
        }
    }
}
