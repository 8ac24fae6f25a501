using System;
using System.Text;

namespace QuaroFen.Smartcard.CardEdge.DESfire
{
    /// <summary>
    /// Extra details attached to an exception and its text form.
    /// </summary>
    internal static class DESfireExceptionExtensions
    {
        private const string ArgumentsKey = "Arguments";

        /// <summary>
        /// Appends the arguments, as text, to the exception's details.
        /// </summary>
        public static void Add(this Exception exception, params object[] arguments)
        {
            StringBuilder sb = new StringBuilder(exception.Data[ArgumentsKey] as string);
            foreach (object argument in arguments)
                sb.Append(argument);
            exception.Data[ArgumentsKey] = sb.ToString();
        }

        /// <summary>
        /// Type, message, the details added with <see cref="Add"/>, inner exception and stack trace.
        /// </summary>
        public static string Print(this Exception exception)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(exception.GetType().FullName).Append(": ").Append(exception.Message);
            string arguments = exception.Data[ArgumentsKey] as string;
            if (!string.IsNullOrEmpty(arguments))
                sb.Append(" ").Append(arguments);
            if (exception.InnerException != null)
                sb.AppendLine().Append(" ---> ").Append(exception.InnerException);
            if (exception.StackTrace != null)
                sb.AppendLine().Append(exception.StackTrace);
            return sb.ToString();
        }
    }
}
