using System.ComponentModel;
using System.Reflection;

namespace QuaroFen.Smartcard.PCSC
{
	/// <summary>
	/// Texts for the PC/SC return codes.
	/// </summary>
	internal static class PcscErrors
	{
		/// <summary>
		/// Gives the description of a return code, or its number for a code without one.
		/// </summary>
		public static string GetErrorDescription(ErrorType code)
		{
			FieldInfo field = typeof(ErrorType).GetField(code.ToString());
			if (field != null)
			{
				DescriptionAttribute[] attributes = (DescriptionAttribute[])field.GetCustomAttributes(typeof(DescriptionAttribute), false);
				if (attributes.Length > 0)
					return attributes[0].Description;
			}
			return string.Format("PC/SC error 0x{0:X8}.", (uint)code);
		}
	}
}
