using System;

namespace QuaroFen.Smartcard.CardEdge.Picopass
{
    /// <summary>
    /// PicoPass smart card exception.
    /// </summary>
    public class PicoPassException : Exception
    {
        /// <summary>
        /// Left at the enum's default value by the two constructors that take no status, so Status
        /// cannot tell those apart from an explicit status whose underlying value is zero.
        /// </summary>
        private PicoPassStatus _status;

        /// <summary>
        /// Initializes a new instance of the <see cref="PicoPassException"/> class.
        /// </summary>
        /// <param name="message">Message.</param>
        public PicoPassException(String message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PicoPassException"/> class.
        /// </summary>
        /// <param name="message">Message.</param>
        /// <param name="inner">Inner.</param>
        public PicoPassException(String message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PicoPassException"/> class.
        /// </summary>
        /// <param name="status">Status.</param>
        public PicoPassException(PicoPassStatus status)
            : base(Util.GetEnumDescription(status))
        {            
            // The message comes from Util.GetEnumDescription for this status, so callers need not
            // supply text.
            _status = status;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PicoPassException"/> class.
        /// </summary>
        /// <param name="status">Status.</param>
        /// <param name="message">Message.</param>
        public PicoPassException(PicoPassStatus status, String message)
            : base(message)
        {
            // The given message replaces the status description, while Status still reports the
            // code.
            _status = status;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PicoPassException"/> class.
        /// </summary>
        /// <param name="status">Status.</param>
        /// <param name="message">Message.</param>
        /// <param name="inner">Inner.</param>
        public PicoPassException(PicoPassStatus status, String message, Exception inner)
            : base(message, inner)
        {
            _status = status;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PicoPassException"/> class.
        /// </summary>
        /// <param name="status">Status.</param>
        /// <param name="inner">Inner.</param>
        public PicoPassException(PicoPassStatus status, Exception inner)
            : base(Util.GetEnumDescription(status), inner)
        {
            _status = status;
        }

        /// <summary>
        /// Gets the status.
        /// </summary>
        /// <value>The status.</value>
        public PicoPassStatus Status
        {
            // Read-only, and the field is assigned only in constructors, so the value never
            // changes after construction.
            get { return _status; }
        }
    }
}
