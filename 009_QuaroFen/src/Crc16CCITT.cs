namespace QuaroFen
{
    /// <summary>
    /// CRC-16 with the CCITT polynomial 0x1021, most significant bit first, no reflection and
    /// no final XOR, from the given seed. With seed 0x1D0F this is the OSDP frame CRC:
    /// "123456789" gives 0xE5CC.
    /// </summary>
    public static class Crc16CCITT
    {
        private const ushort Polynomial = 0x1021;

        public static ushort Compute(ushort seed, byte[] buffer, int offset, int length)
        {
            int crc = seed;
            for (int i = offset; i < offset + length; i++)
            {
                crc ^= buffer[i] << 8;
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 0x8000) != 0 ? ((crc << 1) ^ Polynomial) & 0xFFFF : (crc << 1) & 0xFFFF;
                }
            }
            return (ushort)crc;
        }
    }
}
