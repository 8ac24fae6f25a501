namespace QuaroFen.UniversalEncoder.Stubs.PicopassProgrammer
{
    /// <summary>
    /// Pieces of the hex text from which interpreter commands are built: the format giving one
    /// byte as two hex digits, and the one-byte values for zero, true and false.
    /// </summary>
    internal static class Interpreter
    {
        internal const string DecimalByteForamt = "X2";
        internal const string NullByte = "00";
        internal const string TrueByte = "01";
        internal const string FalseByte = "00";
    }
}
