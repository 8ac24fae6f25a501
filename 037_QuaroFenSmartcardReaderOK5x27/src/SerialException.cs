using System;

namespace QuaroFen.Smartcard.Reader.OK5x27
{
	/// <summary>
	/// Summary description for SerialException.
	/// </summary>
	public class SerialException : Exception
	{
		/// <summary>
		/// Raised by SerialCCIDRawTransmit for framing, CRC, control byte and escape errors.
		/// </summary>
		public SerialException()
		{
		}

		public SerialException(string msg) : base(msg)
		{
		}
	}
}
