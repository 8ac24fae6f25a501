using System;
using System.Runtime.Serialization;

namespace QuaroFen.Asn1.Messaging.Artemis.Support
{
	/// <summary>
	///     Error associated with duplicate file ids in a File System being built.
	/// </summary>
	[Serializable]
	public class DuplicatedFileIdException : AssertLogParserException
	{
		/// <summary>
		///     Default constructor.
		/// </summary>
		public DuplicatedFileIdException()
		{
		}

		/// <summary>
		///     Creates an exception with a message.
		/// </summary>
		/// <param name="message">The error message that explains the reason for the exception. </param>
		public DuplicatedFileIdException(string message)
			: base(message)
		{
		}

		/// <summary>
		///     Creates an exception, with an explanatory message and a reference to the inner exception that is the cause of this
		///     exception.
		/// </summary>
		/// <param name="message">The error message that explains the reason for the exception. </param>
		/// <param name="innerException">The exception that is the cause of the current exception.</param>
		public DuplicatedFileIdException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		/// <summary>
		///     Constructor used for serialization.
		/// </summary>
		/// <param name="info">Serialized object data about the exception being thrown.</param>
		/// <param name="context">Contextual information about the source or destination.</param>
		protected DuplicatedFileIdException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
