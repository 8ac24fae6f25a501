/*
 * Byte values for the install command's variants, each member setting one distinct bit.
 */
namespace QuaroFen.Smartcard.GlobalPlatform
{
	public enum InstallType : byte {
		ForPersonalization = 0x20,
		ForExtradition = 0x10,
		ForMakeSelectable = 0x08,
		ForInstall = 0x04,
		ForLoad = 0x02
	}
}
