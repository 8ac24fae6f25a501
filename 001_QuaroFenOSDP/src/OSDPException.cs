/*
 * Base exception of the OSDP library, optionally carrying an OSDPStatus code alongside the
 * message.
 */
using System;

namespace QuaroFen.OSDP
{
    public class OSDPException : Exception
    {
        /// <summary>
        /// Set only by the status constructors; the message-only constructors leave it at the
        /// enum's default value.
        /// </summary>
        private OSDPStatus status;

        public OSDPException(String message)
            : base(message)
        { }

        public OSDPException(String message, Exception inner)
            : base(message, inner)
        { }

        /// <summary>
        /// The exception text is the status's description as returned by Util.GetEnumDescription.
        /// </summary>
        public OSDPException(OSDPStatus status)
            : base(Util.GetEnumDescription(status))
        {
            this.status = status;
        }

        public OSDPException(OSDPStatus status, Exception inner)
            : base(Util.GetEnumDescription(status), inner)
        {
            this.status = status;
        }

        public OSDPStatus Status { get { return status; } }
    }
}
