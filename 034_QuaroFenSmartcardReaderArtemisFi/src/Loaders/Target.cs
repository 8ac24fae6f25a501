/*
 * Defines two selectable targets: BtSmart has the underlying value 0 and SideCar has 1.
 */
namespace QuaroFen.Smartcard.Reader.Artemis.Firmware.Loaders
{
    public enum Target
    {
        BtSmart,
        SideCar
    }
}
