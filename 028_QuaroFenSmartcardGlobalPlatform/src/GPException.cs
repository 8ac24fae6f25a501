/*
 * Defines an exception for GlobalPlatform smartcard errors that can carry a GPStatus code;
 * constructors given only a status use that status's enum description as the message.
 */
using System;

namespace QuaroFen.Smartcard.GlobalPlatform
{
    [SerializableAttribute()]
    public class GPException : System.Exception
    {
        /// <summary>
        /// Chains to the message-only constructor, so the caller's text replaces the status
        /// description.
        /// </summary>
        public GPException(GPStatus status, string message)
            : this(message)
        {

            this.status = status;
        }

        public GPException(string message)
            : base(message)
        { }

        public GPException(string message, Exception inner)
            : base(message, inner)
        { }

        public GPException(GPStatus status)
            : base(Util.GetEnumDescription(status))
        {
            this.status = status;
        }

        public GPException(GPStatus status, Exception inner)
            : base(Util.GetEnumDescription(status), inner)
        {

            this.status = status;
        }
        

        /// <summary>
        /// Holds default(GPStatus) when built from the message-only constructors.
        /// </summary>
        public GPStatus Status
        {
            get { return status; }
        }

        GPStatus status;


    }
}
