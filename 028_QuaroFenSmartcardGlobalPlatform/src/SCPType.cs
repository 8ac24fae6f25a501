/*
 * Secure channel protocol numbers; SecureChannel.ComputeSessionKeys derives session keys only for
 * Type2.
 */
namespace QuaroFen.Smartcard.GlobalPlatform
{
	public enum SCPType : byte {
		Type1 = 0x01,
		Type2 = 0x02,
		Type10 = 0x10
	}
}
