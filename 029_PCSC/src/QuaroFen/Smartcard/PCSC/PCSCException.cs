using System;

namespace QuaroFen.Smartcard.PCSC
{
    /// <summary>
    /// Represents an exception in the PCSC Architecture.
    /// </summary>
    [Serializable]
    public class PCSCException : ApplicationException
    {
        /// <summary>
        /// Internal reference to the ErrorCode.
        /// </summary>
        private ErrorType code;

        /// <summary>
        /// Builds an instance of the Exception.
        /// </summary>
        /// <param name="code">The error code coming from the PCSC Architecture.</param>
        internal PCSCException(ErrorType code)
            : this(code, string.Empty) { }

        /// <summary>
        /// Builds an instance of the Exception.
        /// </summary>
        /// <param name="code">The error code.</param>
        /// <param name="text">An additional text to be attached to the description.</param>
        internal PCSCException(ErrorType code, string text)
            : base(PcscErrors.GetErrorDescription(code) + text)
        {
            // The code is kept apart from the message so callers can branch on it. The message is
            // the code's description with any extra text appended directly, with no separator.
            this.code = code;
        }
        /// <summary>
        /// Builds an instance of the Exception.
        /// </summary>
        /// <param name="message">The text to be attached to the exception.</param>
        private PCSCException(string  message)
            : base(message)
        {
        }

        #region Properties
        /// <summary>
        /// Gets the internal error code for this Exception.
        /// </summary>
        public ErrorType ErrorCode
        {
            get
            {
                // This is left at the default ErrorType value when the exception is built through
                // the message-only constructor.
                return code;
            }
        }
        #endregion
    }
}
