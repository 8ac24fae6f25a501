/*
 * Bit values for the first privilege byte; members overlap, e.g. DapVerification 0xC0 contains
 * SecurityDomain's 0x80.
 */
namespace QuaroFen.Smartcard.GlobalPlatform
{
	public enum Privelege1 : byte {
		SecurityDomain = 0x80,
		DapVerification = 0xC0,
		DelegatedManagement = 0xA0,
		CardLock = 0x10,
		CardTerminate = 0x08,
		CardReset = 0x04,
		CVMManagement = 0x02,
		MandatedDapVerification = 0xC1
	}
}
