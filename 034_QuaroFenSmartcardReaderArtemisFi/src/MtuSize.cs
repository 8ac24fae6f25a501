/*
 * Limits a size to two choices; each underlying uint equals the number in its name.
 */
namespace QuaroFen.Smartcard.Reader.Artemis.Firmware
{
    public enum MtuSize : uint
    {
        _756 = 756,
        _1492 = 1492
    }
}
