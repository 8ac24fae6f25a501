using System;

namespace QuaroFen.Smartcard.PCSC
{
	/// <summary>
	/// Action to take on the card when the connection is closed.
	/// </summary>
	public enum CardDispositionMode : uint
	{
		/// <summary>
		/// Do not do anything special.
		/// </summary>
		SCARD_LEAVE_CARD = 0,
		/// <summary>
		/// Reset the card.
		/// </summary>
		SCARD_RESET_CARD = 1,
		/// <summary>
		/// Power down the card.
		/// </summary>
		SCARD_UNPOWER_CARD = 2,
		/// <summary>
		/// Other names of SCARD_RESET_CARD and SCARD_UNPOWER_CARD.
		/// </summary>
		Reset = SCARD_RESET_CARD,
		UnpowerCard = SCARD_UNPOWER_CARD,
		/// <summary>
		/// Eject the card.
		/// </summary>
		SCARD_EJECT_CARD = 3
	}
}
