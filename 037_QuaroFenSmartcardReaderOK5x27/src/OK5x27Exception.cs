using System;

namespace QuaroFen.Smartcard.Reader.OK5x27
{
    /// <summary>
    /// Raised when an OK5x27 reader refuses a command.
    /// </summary>
    public class OK5x27Exception : Exception
    {
        public OK5x27Exception() : base() { }
        public OK5x27Exception(string message) : base(message) { }
    }
}
