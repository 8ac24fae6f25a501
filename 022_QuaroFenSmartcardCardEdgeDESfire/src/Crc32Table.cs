namespace QuaroFen.Smartcard.CardEdge.DESfire
{
    /// <summary>
    /// Table driven CRC-32 (IEEE 802.3, reflected polynomial 0xEDB88320).
    /// </summary>
    internal class Crc32Table
    {
        private static readonly uint[] table = CreateTable();

        private static uint[] CreateTable()
        {
            uint[] t = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++)
                    c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                t[n] = c;
            }
            return t;
        }

        /// <summary>
        /// Computes the CRC-32 of the data: register preset to 0xFFFFFFFF and inverted at the end.
        /// </summary>
        public uint e(byte[] data)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in data)
                crc = table[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return crc ^ 0xFFFFFFFF;
        }
    }
}
