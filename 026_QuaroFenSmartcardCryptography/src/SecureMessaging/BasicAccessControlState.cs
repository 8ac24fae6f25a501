namespace QuaroFen.Smartcard.Cryptography.SecureMessaging
{
	/// <summary>
	/// States of the <see cref="BasicAccessControl"/> state machine, in the order they are
	/// passed.
	/// </summary>
	public enum BasicAccessControlState
	{
		Uninitialized = 0,
		StaticKeysInitialized = 1,
		MutualAuthenticationPhase1 = 2,
		MutualAuthenticationDone = 3,
		PrepareSecureAPDU = 4,
		DecipherCardAnswer = 5
	}
}
