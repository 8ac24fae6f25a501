/*
 * Second privilege byte: eight members, one distinct bit each from 0x80 down to 0x01, so
 * OR-combining never overlaps.
 */
namespace QuaroFen.Smartcard.GlobalPlatform
{
	public enum Privelege2 : byte {
		TrustedPath = 0x80,
		AuthorizedManagement = 0x40,
		TokenManagement = 0x20,
		GlobalDelete = 0x10,
		GlobalLock = 0x08,
		GlobalRegistry = 0x04,
		FinalApplication = 0x02,
		GlobalService = 0x01
	}
}
