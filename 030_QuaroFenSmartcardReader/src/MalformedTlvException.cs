using System;

namespace QuaroFen.Smartcard.Reader
{
    /// <summary>
    /// Exception thrown when a TLV structure is malformed or cannot be parsed correctly.
    /// </summary>
    public class MalformedTlvException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MalformedTlvException"/> class.
        /// </summary>
        public MalformedTlvException()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MalformedTlvException"/> class with a specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public MalformedTlvException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MalformedTlvException"/> class with a specified error message
        /// and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="innerException">The exception that is the cause of the current exception.</param>
        public MalformedTlvException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
