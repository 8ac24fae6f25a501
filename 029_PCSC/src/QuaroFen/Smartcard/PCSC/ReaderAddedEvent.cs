namespace QuaroFen.Smartcard.PCSC
{
	/// <summary>
	/// Called when a reader is added to the system.
	/// </summary>
	public delegate void ReaderAddedEvent(string reader);
}
