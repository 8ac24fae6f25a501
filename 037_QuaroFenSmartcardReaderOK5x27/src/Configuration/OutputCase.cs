/*
 * Byte flag choosing lower (0x00) or upper (0x01) letter case.
 */
namespace QuaroFen.Smartcard.Reader.OK5x27.Configuration
{
    public enum OutputCase : byte
    {
        LOWER = 0x00,
        UPPER = 0x01
    }
}
