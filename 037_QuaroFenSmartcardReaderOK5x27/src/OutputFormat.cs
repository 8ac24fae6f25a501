/*
 * Byte codes 0x00 to 0x04 choosing ASCII, BCD, binary, hex or decimal output.
 */
namespace QuaroFen.Smartcard.Reader.OK5x27
{
    public enum OutputFormat : byte
    {
        ASCII = 0x00,
        BCD = 0x01,
        BINARY = 0x02,
        HEX = 0x03,
        DECIMAL = 0x04
    }
}
