using System;

namespace QuaroFen.Smartcard.Cryptography.SecureMessaging
{
	/// <summary>
	/// Protection applied to a secure messaging APDU. Encrypt alone sends the data objects that
	/// the checksum leaves out; with Sign they are covered by the checksum.
	/// </summary>
	[Flags]
	public enum SecureMessagingMode
	{
		Sign = 0x01,
		Encrypt = 0x02
	}
}
