using System;

namespace Plugin.CommunicationChannel.Abstractions
{
    /// <summary>
    /// Thrown, or set on a pending task, when the link to the reader is gone.
    /// </summary>
    public class LinkLossException : Exception
    {
        /// <summary>
        /// Without a message, the status name is the message.
        /// </summary>
        public LinkLossException(LinkLossStatus status, string message = null)
            : base(message ?? status.ToString())
        {
            Status = status;
        }

        public LinkLossStatus Status { get; }
    }
}
