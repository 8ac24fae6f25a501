namespace QuaroFen.Smartcard.PCSC
{
	/// <summary>
	/// Reader control codes passed to SCardControl, in the Windows form SCARD_CTL_CODE(code) =
	/// 0x00310000 | code &lt;&lt; 2. <see cref="PCSC"/> turns them into the pcsc-lite form
	/// 0x42000000 + code on other systems. Several names stand for one value.
	/// </summary>
	public enum ReaderControlCode : uint
	{
		/// <summary>
		/// The CCID escape, SCARD_CTL_CODE(3500): the command goes to the reader firmware.
		/// </summary>
		CM_IOCTL_ESCAPE = 0x003136B0,
		/// <summary>
		/// Application commands of an OK5x27 reader, sent as CCID escapes.
		/// </summary>
		OK5x27App = CM_IOCTL_ESCAPE
	}
}
