/*
 * Declares a disposable BLE communication channel that connects to a discovered device, subscribes
 * to its services, sends extension fragments and disconnects, all asynchronously.
 */
using Plugin.CommunicationChannel.Abstractions;
using System;
using System.Threading.Tasks;

namespace Plugin.BLE.Abstractions
{
    public interface IBluetoothLEChannel : ICommunicationChannel, IDisposable
    {
        Task<bool> SendExtensionAsync(byte[] extensionFragment);

        Task<bool> ConnectAsync(IDeviceInfo deviceInfo);
        Task<bool> DisconnectAsync();
        Task<bool> SubscribeToServicesAsync();
        void isSubscribe(bool value);
    }
}
