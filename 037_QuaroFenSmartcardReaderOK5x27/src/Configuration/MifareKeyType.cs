/*
 * Byte codes selecting MIFARE key A (0x60) or key B (0x61).
 */
namespace QuaroFen.Smartcard.Reader.OK5x27.Configuration
{
    public enum MifareKeyType : byte
    {
        KeyA = 0x60,
        KeyB = 0x61
    }
}
