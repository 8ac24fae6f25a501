namespace QuaroFen.Smartcard.Cryptography.SecureMessaging
{
	/// <summary>
	/// Secure messaging data object tags of ISO/IEC 7816-4. An odd tag is covered by the
	/// cryptographic checksum, an even one is not.
	/// </summary>
	public enum SecureMessagingDataTag : byte
	{
		/// <summary>
		/// Plain value, not BER-TLV coded ('81').
		/// </summary>
		PlainValue = 0x81,
		/// <summary>
		/// Plain value, BER-TLV coded, for odd instructions ('B3').
		/// </summary>
		PlainValuePaddingIndicator = 0xB3,
		/// <summary>
		/// Cryptogram without padding-content indicator, not covered by the checksum ('84').
		/// </summary>
		CryptogramPaddingIndicator = 0x84,
		/// <summary>
		/// Cryptogram without padding-content indicator ('85').
		/// </summary>
		CryptogramNoPaddingIndicator = 0x85,
		/// <summary>
		/// Padding-content indicator byte followed by the cryptogram, not covered by the checksum ('86').
		/// </summary>
		CryptogramPadding = 0x86,
		/// <summary>
		/// Padding-content indicator byte followed by the cryptogram ('87').
		/// </summary>
		CryptogramNoPadding = 0x87,
		/// <summary>
		/// Cryptographic checksum ('8E').
		/// </summary>
		CryptographicChecksum = 0x8E,
		/// <summary>
		/// Le, not covered by the checksum ('96').
		/// </summary>
		Le = 0x96,
		/// <summary>
		/// Le ('97').
		/// </summary>
		LeSigned = 0x97,
		/// <summary>
		/// Processing status ('99').
		/// </summary>
		ProcessingStatus = 0x99
	}
}
