using System;
using System.Runtime.Serialization;

namespace QuaroFen.Asn1.Messaging.Artemis.Support
{
	/// <summary>
	///     Base class for exceptions interacting with protocol trace log output.
	/// </summary>
	[Serializable]
	public class AssertLogParserException : Exception
	{
		/// <summary>
		///     Default constructor.
		/// </summary>
		public AssertLogParserException()
		{
		}

		/// <summary>
		///     Creates an exception with a message.
		/// </summary>
		/// <param name="message">The error message that explains the reason for the exception. </param>
		public AssertLogParserException(string message)
			: base(message)
		{
		}

		/// <summary>
		///     Creates an exception, with an explanatory message and a reference to the inner exception that is the cause of this
		///     exception.
		/// </summary>
		/// <param name="message">The error message that explains the reason for the exception. </param>
		/// <param name="innerException">The exception that is the cause of the current exception.</param>
		public AssertLogParserException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		/// <summary>
		///     Constructor used for serialization.
		/// </summary>
		/// <param name="info">Serialized object data about the exception being thrown.</param>
		/// <param name="context">Contextual information about the source or destination.</param>
		protected AssertLogParserException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
