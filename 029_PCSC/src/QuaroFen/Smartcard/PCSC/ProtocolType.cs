namespace QuaroFen.Smartcard.PCSC
{
	/// <summary>
	/// Card transmission protocols. Several names stand for one value.
	/// </summary>
	public enum ProtocolType : uint
	{
		/// <summary>
		/// No protocol; used with a direct connection to the reader.
		/// </summary>
		SCARD_PROTOCOL_UNDEFINED = 0,
		Undefined = SCARD_PROTOCOL_UNDEFINED,
		/// <summary>
		/// T=0.
		/// </summary>
		SCARD_PROTOCOL_T0 = 1,
		T0 = SCARD_PROTOCOL_T0,
		SPT = SCARD_PROTOCOL_T0,
		/// <summary>
		/// T=1.
		/// </summary>
		SCARD_PROTOCOL_T1 = 2,
		T1 = SCARD_PROTOCOL_T1,
		TPT = SCARD_PROTOCOL_T1,
		/// <summary>
		/// Either T=0 or T=1, whichever the card offers.
		/// </summary>
		SCARD_PROTOCOL_Tx = SCARD_PROTOCOL_T0 | SCARD_PROTOCOL_T1,
		Tout = SCARD_PROTOCOL_Tx
	}
}
