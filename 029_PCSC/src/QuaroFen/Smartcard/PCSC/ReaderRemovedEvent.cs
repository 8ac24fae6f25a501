namespace QuaroFen.Smartcard.PCSC
{
	/// <summary>
	/// Called when a reader is removed from the system.
	/// </summary>
	public delegate void ReaderRemovedEvent(string reader);
}
