using System;
using System.Runtime.Serialization;

namespace QuaroFen.Asn1.Messaging.Artemis.Support
{
    /// <summary>
    ///     Exception if FileID is invalid (not defined on a card)
    /// </summary>

    [Serializable]
    public class InvalidFileIdException : AssertLogParserException
    {
        /// <summary>
        ///     Default constructor
        /// </summary>

        public InvalidFileIdException()
        {
        }

        /// <summary>
        ///     Constructor with message
        /// </summary>
        /// <param name="message">exception Message</param>

        public InvalidFileIdException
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

        public InvalidFileIdException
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

        protected InvalidFileIdException
        (
            SerializationInfo info, StreamingContext context
        )
            : base(info, context)
        {
        }
    }
}
