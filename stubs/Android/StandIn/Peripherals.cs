// The phone's radio neighbourhood: simulated Bluetooth LE peripherals that the phone's scanner
// sees and its GATT client connects to, and the NFC field of a reader held to the phone.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Bluetooth;
using Java.Util;

namespace Android.StandIn
{
    /// <summary>A Bluetooth LE device within reach of the phone, acting as a GATT server.</summary>
    public interface ISimulatedPeripheral
    {
        /// <summary>The device address, e.g. "00:17:7A:01:02:03" (upper case).</summary>
        string Address { get; }
        string Name { get; }
        int Rssi { get; }
        /// <summary>Whether scans see it now.</summary>
        bool Advertising { get; }
        IList<UUID> AdvertisedServiceUuids { get; }
        /// <summary>The GATT table; the phone gives each connection its own copy.</summary>
        IList<BluetoothGattService> Services { get; }
        /// <summary>A central connected; the link is how the peripheral notifies it or drops it.</summary>
        void OnConnected(IPeripheralLink link);
        void OnDisconnected();
        /// <summary>A write to a characteristic, on the connection's radio thread.</summary>
        GattStatus OnWrite(UUID service, UUID characteristic, byte[] value);
        GattStatus OnDescriptorWrite(UUID service, UUID characteristic, UUID descriptor, byte[] value);
    }

    public interface IPeripheralLink
    {
        /// <summary>Sends a notification; the phone passes it on if the app enabled notifications for it.</summary>
        void Notify(UUID service, UUID characteristic, byte[] value);
        /// <summary>The peripheral ends the link.</summary>
        void Disconnect();
    }

    public static class SimulatedPeripherals
    {
        static readonly List<ISimulatedPeripheral> peripherals = new List<ISimulatedPeripheral>();

        public static void Add(ISimulatedPeripheral peripheral)
        {
            lock (peripherals)
            {
                peripherals.RemoveAll(p => p.Address == peripheral.Address);
                peripherals.Add(peripheral);
            }
        }

        public static void Remove(ISimulatedPeripheral peripheral)
        {
            lock (peripherals) peripherals.Remove(peripheral);
        }

        public static IList<ISimulatedPeripheral> All
        {
            get { lock (peripherals) return peripherals.ToList(); }
        }

        public static ISimulatedPeripheral Find(string address)
        {
            lock (peripherals) return peripherals.FirstOrDefault(p => string.Equals(p.Address, address, StringComparison.OrdinalIgnoreCase));
        }
    }

    /// <summary>
    /// The NFC field of a reader held to the phone: it sends command APDUs to the app's host card
    /// emulation service and hears its responses.
    /// </summary>
    public static class NfcField
    {
        static Android.Nfc.CardEmulators.HostApduService service;

        /// <summary>Raised with each response APDU the card sends (null when it leaves one unhandled).</summary>
        public static event Action<byte[]> ResponseApdu;

        public static bool CardPresent => service != null;

        internal static void Attach(Android.Nfc.CardEmulators.HostApduService s) => service = s;

        internal static void Detach(Android.Nfc.CardEmulators.HostApduService s)
        {
            if (service == s)
                service = null;
        }

        internal static void Respond(byte[] apdu) => ResponseApdu?.Invoke(apdu);

        /// <summary>Sends a command APDU to the card on the main thread; an answer given at once is raised as a response.</summary>
        public static void SendCommand(byte[] apdu)
        {
            var s = service ?? throw new InvalidOperationException("No card emulation service is bound");
            new Android.OS.Handler(Android.OS.Looper.MainLooper).Post(() =>
            {
                var r = s.ProcessCommandApdu(apdu, null);
                if (r != null)
                    Respond(r);
            });
        }

        /// <summary>The reader is taken away from the phone.</summary>
        public static void Remove()
        {
            var s = service;
            if (s != null)
                new Android.OS.Handler(Android.OS.Looper.MainLooper).Post(() => s.OnDeactivated(Android.Nfc.CardEmulators.DeactivationReason.LinkLoss));
        }
    }
}
