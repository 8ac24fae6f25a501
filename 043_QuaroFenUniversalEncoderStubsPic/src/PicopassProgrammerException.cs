using System;

namespace QuaroFen.UniversalEncoder.Stubs.PicopassProgrammer
{
	/// <summary>
	/// Exception thrown when an error has occrred in the Picopass Programmer environment.
	/// </summary>
	public class PicopassProgrammerException: Exception
	{
		/// <summary>
		/// Public field carrying the interpreter status that caused the failure. The exception
		/// message is that status's enum description.
		/// </summary>
		public PicopassProgrammerStatus Status;
		
		public PicopassProgrammerException(PicopassProgrammerStatus status)
			: base(Util.GetEnumDescription(status))
		{
			Status = status;
		}
	}
}
