namespace QuaroFen.Smartcard.GlobalPlatform
{
	/// <summary>
	/// Defines the value of P1 in the GET STATUS command.
	/// </summary>
	public enum GetStatusSubset : byte {
		/// <summary>
		/// Single bit flags for the GET STATUS P1 byte.
		/// </summary>
		IssuerSecurityDomain = 0x80,
		ApplicationsAndSecurityDomains = 0x40,
		ExecutableLoadFiles = 0x20,
		ExecutableLoadFilesAndModules = 0x10
	}
}
