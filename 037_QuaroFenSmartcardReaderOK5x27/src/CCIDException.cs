/*
 * Exception type with an optional message and no members of its own.
 */
using System;

namespace QuaroFen.Smartcard.Reader.OK5x27
{
    public class CCIDException : Exception
    {
        public CCIDException() : base() { }
        public CCIDException(string message) : base(message) { }
    }
}
