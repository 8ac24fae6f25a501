/*
 * Byte codes for LEADING (0x00) or TRAILING (0x01) direction.
 */
namespace QuaroFen.Smartcard.Reader.OK5x27
{
    public enum Direction : byte
    {
            LEADING = 0x00,
            TRAILING = 0x01
    }
}
