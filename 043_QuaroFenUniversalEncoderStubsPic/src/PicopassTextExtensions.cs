namespace QuaroFen.UniversalEncoder.Stubs.PicopassProgrammer
{
    /// <summary>
    /// Text conversions for the PIN and the legacy application name: the text is sent as the hex
    /// of its ASCII bytes and read back the same way.
    /// </summary>
    internal static class PicopassTextExtensions
    {
        internal static string StringPICOPasetoHex(this string value)
        {
            return Util.AsciiStringToHexString(value);
        }

        internal static string HexPICOPasetoASCII(this string value)
        {
            return Util.HexStringToAsciiString(value);
        }
    }
}
