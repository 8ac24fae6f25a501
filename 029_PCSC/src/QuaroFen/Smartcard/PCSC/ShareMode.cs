namespace QuaroFen.Smartcard.PCSC
{
	/// <summary>
	/// How a connection shares the card with other applications. Several names stand for one
	/// value.
	/// </summary>
	public enum ShareMode : uint
	{
		/// <summary>
		/// No other application may connect to the card.
		/// </summary>
		SCARD_SHARE_EXCLUSIVE = 1,
		Exclusive = SCARD_SHARE_EXCLUSIVE,
		/// <summary>
		/// Other applications may connect to the card.
		/// </summary>
		SCARD_SHARE_SHARED = 2,
		Shared = SCARD_SHARE_SHARED,
		SHARED = SCARD_SHARE_SHARED,
		/// <summary>
		/// Connection to the reader itself, with or without a card.
		/// </summary>
		SCARD_SHARE_DIRECT = 3,
		Direct = SCARD_SHARE_DIRECT
	}
}
