namespace QuaroFen.Smartcard.PCSC
{
	/// <summary>
	/// Command APDU cases with short (s) and extended (e) length fields.
	/// </summary>
	internal enum APDUCase : int
	{
		/// <summary>
		/// Values run consecutively from 0, with the extended-length cases after the short ones.
		/// </summary>
		case1 = 0,
		case2s = 1,
		case3s = 2,
		case4s = 3,
		case2e = 4,
		case3e = 5,
		case4e = 6
	}
}
