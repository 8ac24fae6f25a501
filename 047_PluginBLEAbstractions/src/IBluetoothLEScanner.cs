/*
 * Declares a scanner that streams discovered BLE devices as an observable.
 */
using System;

namespace Plugin.BLE.Abstractions
{
    public interface IBluetoothLEScanner
    {
        IObservable<BLEDeviceInfo> Scan();
    }
}
