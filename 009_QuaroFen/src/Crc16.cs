namespace QuaroFen
{
    /// <summary>
    /// CRC-16 with the CCITT polynomial x^16 + x^12 + x^5 + 1 in its bit-reversed form (0x8408),
    /// as ISO/IEC 13239 frames use it (ISO 15693, Picopass) and the reader's serial framing.
    /// The seed is the starting register value and no final XOR is applied: callers that need
    /// the inverted ISO 15693 value invert the result themselves.
    /// The result is returned with its two bytes swapped, so that writing it high byte first
    /// puts the CRC's low byte first, the order in which these frames carry it.
    /// For example, seed 0xE012 over { 0x00 } gives 0x7333: the frame bytes 73 33.
    /// </summary>
    public static class Crc16
    {
        private const ushort ReversedPolynomial = 0x8408;

        public static ushort Compute(ushort seed, byte[] buffer, int offset, int length)
        {
            int crc = seed;
            for (int i = offset; i < offset + length; i++)
            {
                crc ^= buffer[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ ReversedPolynomial : crc >> 1;
                }
            }
            return (ushort)(((crc & 0xFF) << 8) | (crc >> 8));
        }

        /// <summary>
        /// The CRC over the bytes of hex text, as four upper case hex characters in frame order
        /// (low byte first).
        /// </summary>
        public static string Compute(ushort seed, string hex)
        {
            byte[] data = Util.HexStringToByteArray(hex);
            return Compute(seed, data, 0, data.Length).ToString("X4");
        }
    }
}
