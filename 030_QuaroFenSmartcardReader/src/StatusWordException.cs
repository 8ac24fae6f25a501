using System;

namespace QuaroFen.Smartcard.Reader
{
    /// <summary>
    /// Indicates that smartcard hardware returned data has failed the communication level Status Word (SW) semantics.
    /// </summary>
    public class StatusWordException : Exception
    {
        #region Conctructos

        /// <summary>
        /// Constructs a user friendly exception.
        /// </summary>
        /// <param name="message">The details about the exception.</param>
        /// <param name="statusWord">The status word.</param>
        public StatusWordException(string message, StatusWord statusWord) : base(message)
        {
            this.statusWord = statusWord;
        }

        /// <summary>
        /// Constructs a user friendly exception.
        /// </summary>
        /// <param name="message">The details about the exception.</param>
        /// <param name="statusWord">The status word as an hex string.</param>
        public StatusWordException(string message, string statusWord)
            : base(message)
        {
            // Building from a string applies the same four-character rules and may throw for short
            // input.
            this.statusWord = new StatusWord(statusWord);
        }
        #endregion

        #region Properties

        public StatusWord StatusWord 
        {
            get{ return statusWord; } 
        }
        #endregion

        #region Private Fields

        /// <summary>
        /// Every constructor replaces this default, so it only holds before construction finishes.
        /// </summary>
        private StatusWord statusWord = new StatusWord("9000");
        #endregion
    }
}
