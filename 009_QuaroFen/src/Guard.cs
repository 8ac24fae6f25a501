using System;
using System.Reflection;

namespace QuaroFen
{
    /// <summary>
    /// Argument and state checks that throw when a condition is not met.
    /// </summary>
    public static class Guard
    {
        /// <summary>
        /// Throws a new TException with the message when assertion is true. With args, the
        /// message is a format string.
        /// </summary>
        public static void Against<TException>(bool assertion, string message, params object[] args) where TException : Exception
        {
            if (!assertion)
            {
                return;
            }

            if (args != null && args.Length > 0)
            {
                message = string.Format(message, args);
            }

            // The (message, inner) constructor is taken first because it sets the message on
            // every exception type, whereas ArgumentNullException(string) takes a parameter name.
            ConstructorInfo ctor = typeof(TException).GetConstructor(new[] { typeof(string), typeof(Exception) });
            if (ctor != null)
            {
                throw (TException)ctor.Invoke(new object[] { message, null });
            }
            throw (TException)Activator.CreateInstance(typeof(TException), message);
        }

        /// <summary>
        /// Throws ArgumentNullException naming the argument when value is null.
        /// </summary>
        public static void NullArgument(object value, string argumentName)
        {
            if (value == null)
            {
                throw new ArgumentNullException(argumentName);
            }
        }

        /// <summary>
        /// Throws ArgumentNullException when value is null and ArgumentException when it is
        /// empty.
        /// </summary>
        public static void NullOrEmptyString(string value, string argumentName)
        {
            if (value == null)
            {
                throw new ArgumentNullException(argumentName);
            }
            if (value.Length == 0)
            {
                throw new ArgumentException("Value cannot be empty.", argumentName);
            }
        }

        /// <summary>
        /// Checks that data is not null and that length bytes from offset lie inside it.
        /// </summary>
        public static void OnArray(byte[] data, int offset, int length)
        {
            NullArgument(data, "data");
            if (offset < 0 || offset > data.Length)
            {
                throw new ArgumentOutOfRangeException("offset");
            }
            if (length < 0 || offset + length > data.Length)
            {
                throw new ArgumentOutOfRangeException("length");
            }
        }
    }
}
