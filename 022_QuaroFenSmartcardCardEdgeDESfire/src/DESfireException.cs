using System;
using System.Reflection;
using System.ComponentModel;


namespace QuaroFen.Smartcard.CardEdge.DESfire
{
    /// <summary>
    /// This class represents a DESfire exception.
    /// </summary>
    public class DESfireException : Exception
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public DESfireException()
            : base()
        {

        }

        /// <summary>
        /// Constructor with a defined status.
        /// </summary>
        /// <param name="status">The status to set to the exception.</param>
        public DESfireException(DESfireStatus status)
            : base(GetDescription(status))
        {
            _status = status;
        }

        /// <summary>
        /// Constructor with a defined status. And a list of parameters to restitute into the message description
        /// </summary>
        /// <param name="status">The status to set to the exception.</param>
        /// <param name="arguments">The parameters to restitute into the message description.</param>
        public DESfireException(DESfireStatus status, params Object[] arguments)
            : base(GetDescription(status))
        {
            _status = status;
            // The message is still the bare status description. The arguments go to Add and are
            // not formatted into it here.
            this.Add(arguments);
        }

        /// <summary>
        /// Constructor with a defined status. And an inner exception
        /// </summary>
        /// <param name="status">The status to set to the exception.</param>
        /// <param name="inner">The inner exception.</param>
        public DESfireException(DESfireStatus status, Exception inner)
            : base(GetDescription(status), inner)
        {
            _status = status;
        }

        /// <summary>
        /// Constructor with a defined message.
        /// </summary>
        /// <param name="message">The message with which to create the exception.</param>
        public DESfireException(String message) :
            base(message)
        {

        }

        /// <summary>
        /// Constructor with a defined message, and an inner exception.
        /// </summary>
        /// <param name="message">The message with which to create the exception.</param>
        /// <param name="inner">The inner exception.</param>
        public DESfireException(String message, Exception inner) :
            base(message, inner)
        {

        }

        /// <summary>
        /// Gets the DESfire status of the exception.
        /// </summary>
        public DESfireStatus DESfireStatus
        {
            get
            {
                // The constructors that take only a message or nothing never set this, so it stays
                // at the enum's zero value.
                return _status;
            }
        }

        /// <summary>
        /// Finds in the enumerabled item the description attribute if there is one.
        /// </summary>
        /// <param name="value">The enum value for which to find a description</param>
        /// <returns>
        /// The description of the enum item if one is defined, otherwise the enumerated item string.
        /// </returns>
        static string GetDescription(Enum value)
        {
            // The value must be a named member of its enum. An undefined number or a combination
            // of flags gives a name with no matching field, so fi would be null.
            FieldInfo fi = value.GetType().GetField(value.ToString());

            DescriptionAttribute[] attributes =
                (DescriptionAttribute[])fi.GetCustomAttributes(
                typeof(DescriptionAttribute), false);

            // Only the first Description attribute is used. Members without one fall back to their
            // name, so the message is never empty for a named member.
            if (attributes.Length > 0)
                return attributes[0].Description;
            else
                return value.ToString();
        }

        /// <summary>
        /// Outputs a string representing the exception.
        /// </summary>
        /// <returns>The exception string representation.</returns>
        public override string ToString()
        {
            // Formatting goes through Print instead of the base Exception layout.
            return this.Print();
        }

        /// <summary>
        /// Exception status
        /// </summary>
        DESfireStatus _status;

    }
}
