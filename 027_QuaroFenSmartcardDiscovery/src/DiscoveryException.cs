using System;

namespace QuaroFen.Smartcard.Discovery
{
    /// <summary>
    /// Thrown when an error occurs during a discovery process.
    /// </summary>
    public class DiscoveryException : Exception
    {
        /// <summary>
        /// DiscoveryException class constructor.
        /// </summary>
        /// <param name="message">Message describing the exception.</param>
        public DiscoveryException(String message) : base(message)
        {
        }

        /// <summary>
        /// DiscoveryException class constructor.
        /// </summary>
        /// <param name="message">Message describing the exception.</param>
        /// <param name="inner">The inner exception that caused this exception to be thrown.</param>
        public DiscoveryException(String message, Exception inner) : base(message, inner)
        {
        }
    }
}
