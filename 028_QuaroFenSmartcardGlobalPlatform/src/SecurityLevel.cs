namespace QuaroFen.Smartcard.GlobalPlatform
{
	/// <summary>
	/// MacEncrypt includes the Mac bit.
	/// </summary>
	public enum SecurityLevel : byte {
		Clear = 0x00,
		Mac = 0x01,
		MacEncrypt = 0x03,
		/// <summary>
		/// Names used by the manager and the updaters for Clear.
		/// </summary>
		None = Clear,
		NoSecurity = Clear,
		/// <summary>
		/// The GlobalPlatform bit names, which the config-card programmer combines
		/// (ENCRYPTION | INTEGRITY is MacEncrypt).
		/// </summary>
		NONE = Clear,
		INTEGRITY = Mac,
		ENCRYPTION = 0x02
	}
}
