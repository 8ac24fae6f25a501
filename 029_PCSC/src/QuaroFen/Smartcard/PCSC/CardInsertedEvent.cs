namespace QuaroFen.Smartcard.PCSC
{
	/// <summary>
	/// Called when a card is inserted into a reader.
	/// </summary>
	public delegate void CardInsertedEvent(string reader, string ATR);
}
