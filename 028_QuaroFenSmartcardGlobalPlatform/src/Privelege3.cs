/*
 * Third privilege byte, where only the top bit, 0x80, is defined.
 */
namespace QuaroFen.Smartcard.GlobalPlatform
{
	public enum Privelege3 : byte {
		ReceiptGeneration = 0x80
	}
}
