namespace QuaroFen
{
    /// <summary>
    /// Extension-method forms of the <see cref="Util"/> conversions.
    /// </summary>
    public static class UtilExtensions
    {
        /// <summary>
        /// Upper case hex text of the bytes: { 0x0A, 0x1B } gives "0A1B". Null gives "".
        /// </summary>
        public static string ToHex(this byte[] data)
        {
            return Util.ByteArrayToHexString(data);
        }

        /// <summary>
        /// Bytes of the hex text: "0A1B" gives { 0x0A, 0x1B }.
        /// </summary>
        public static byte[] HexToBytes(this string hex)
        {
            return Util.HexStringToByteArray(hex);
        }

        public static string ByteArrayToHexString(this byte[] data)
        {
            return Util.ByteArrayToHexString(data);
        }

        public static byte[] HexStringToByteArray(this string hex)
        {
            return Util.HexStringToByteArray(hex);
        }

        public static bool HasData(this string value)
        {
            return Util.HasData(value);
        }

        public static bool IsValidHexString(this string hex)
        {
            return Util.IsValidHexString(hex);
        }

        /// <summary>
        /// The first two bytes as a big-endian value: { 0x01, 0x59 } gives 345.
        /// </summary>
        public static ushort GetUInt16(this byte[] data)
        {
            return Util.GetUInt16(data, 0);
        }
    }
}
