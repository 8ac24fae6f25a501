using System;
using System.Runtime.Serialization;

namespace QuaroFen.Asn1.Messaging.Artemis.Support
{
    /// <summary>
    ///     InvalidAssertSource Exception.
    /// </summary>

    public class InvalidAssertSourceException : Exception
    {
        /// <summary>
        ///     Default constructor
        /// </summary>

        public InvalidAssertSourceException()
        {
        }

        /// <summary>
        ///     Constructor with message
        /// </summary>
        /// <param name="message">exception Message</param>

        public InvalidAssertSourceException
        (
            string message
        )
            : base(message)
        {
        }

        /// <summary>
        ///     Constructor with message and inner exception
        /// </summary>
        /// <param name="message">exception Message</param>
        /// <param name="innerException">Inner exception</param>

        public InvalidAssertSourceException
        (
            string message,
            Exception innerException
        )
            : base(message, innerException)
        {
        }

        /// <summary>
        ///   Serialization constructor.
        /// </summary>
        /// <param name="info">Serialization info</param>
        /// <param name="context">Streaming context</param>

        protected InvalidAssertSourceException
        (
            SerializationInfo info, StreamingContext context
        )
            : base(info, context)
        {
        }
    }
}
