namespace QuaroFen.Smartcard.PCSC
{
	/// <summary>
	/// Called when a card is removed from a reader.
	/// </summary>
	public delegate void CardRemovedEvent(string reader);
}
