namespace QuaroFen.Smartcard.GlobalPlatform
{
	/// <summary>
	/// Defines the value of P2 in the GET STATUS command.
	/// </summary>
	public enum GetStatusCountAndFormat : byte {
		FirstOrAllOccurrences = 0x00,
		NextOccurence = 0x01,
		/// <summary>
		/// Shares 0x00 with FirstOrAllOccurrences, so the two are indistinguishable.
		/// </summary>
		DepreacatedOutputFormat = 0x00,
		OutputFormat0 = 0x02
	}
}
