using System;


namespace QuaroFen.UniversalEncoder.Stubs.DESFireProgrammer
{
	/// <summary>
	/// Exception thrown by methods when the firmware's response idicates an error.
	/// </summary>
	public class DESFireProgrammerException : Exception
	{
		
		/// <summary>
		/// Status as returned by the firmware.
		/// </summary>
		public DESFireProgrammerStatus Status;
			
		/// <summary>
		/// The exception message comes from the status's Description attribute.
		/// </summary>
		public DESFireProgrammerException(DESFireProgrammerStatus status) : base(Util.GetEnumDescription(status)) { Status = status; }
	}
}
