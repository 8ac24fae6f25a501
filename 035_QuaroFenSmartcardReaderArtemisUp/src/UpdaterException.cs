/*
 * Exception that can carry an UpdaterStatus; the status constructors take their message from
 * GetEnumDescription of that status.
 */
using System;

namespace QuaroFen.Smartcard.Reader.Artemis.Updater
{
    public class UpdaterException : Exception
    {
        /// <summary>
        /// Left at UpdaterStatus's default value when a message-only constructor is used.
        /// </summary>
        private UpdaterStatus status;

        public UpdaterStatus Status
        {
            get { return this.status; }
        }

        public UpdaterException(string message) : base(message)
        {
        }

        public UpdaterException(string message, Exception inner)
            : base(message, inner)
        {
        }

        public UpdaterException(UpdaterStatus status)
            : base(QuaroFen.Util.GetEnumDescription(status))
        {
            this.status = status;
        }
        public UpdaterException(UpdaterStatus status, Exception inner)
            : base(QuaroFen.Util.GetEnumDescription(status), inner)
        {
            this.status = status;
        }
    }
}
