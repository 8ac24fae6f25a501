namespace QuaroFen.Smartcard.GlobalPlatform
{
	/// <summary>
	/// Defines the value of P2 in the GET STATUS command: the form of the response data.
	/// </summary>
	public enum GetStatusOccurrence : byte {
		/// <summary>
		/// One TLV group (tag E3) per entry.
		/// </summary>
		ResponseDataPerGroupInTLVFormat = 0x02
	}
}
