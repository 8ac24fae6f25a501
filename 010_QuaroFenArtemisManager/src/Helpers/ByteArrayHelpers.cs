namespace QuaroFen.ArtemisManager.Helpers
{
    public static class ByteArrayHelpers
    {
        /// <summary>
        /// Reads the first four bytes as one 32-bit value, least significant byte first when
        /// littleEndian is set, else most significant byte first.
        /// </summary>
        public static uint GetUInt32(this byte[] data, bool littleEndian)
        {
            return littleEndian ? LittleEndian.GetUInt32(data, 0) : Util.GetUInt32(data, 0);
        }
    }
}
