/*
 * Lists Bluetooth adapter states, from unknown through powered on or off.
 */
namespace Plugin.BLE.Abstractions
{
    public enum BLEState
    {
        Unknown = 0,
        Unauthorized = 1,
        Supported = 2,
        PoweredOn = 3,
        PoweredOff = 4
    }
}
