using System;

namespace QuaroFen.Smartcard.Reader.Artemis
{
    /// <summary>
    /// A transport error of the reader; Status tells which.
    /// </summary>
    public class ArtemisReaderException : Exception
    {
        public ArtemisReaderStatus Status { get; private set; }

        public ArtemisReaderException(ArtemisReaderStatus status)
            : this(status, status.ToString())
        {
        }

        public ArtemisReaderException(ArtemisReaderStatus status, string message)
            : base(message)
        {
            Status = status;
        }
    }
}
