// Stand-in for Android.Bluetooth of the phone: the adapter is on; a device is reached when a
// simulated peripheral with its address is registered in Android.StandIn.SimulatedPeripherals.
// GATT callbacks arrive one at a time on the connection's own callback thread, as Android
// delivers them; writes travel to the peripheral on a second thread.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.StandIn;
using Java.Util;

namespace Android.Bluetooth
{
    public enum GattStatus
    {
        Success = 0, ReadNotPermitted = 2, WriteNotPermitted = 3, InsufficientAuthentication = 5,
        RequestNotSupported = 6, InvalidOffset = 7, InvalidAttributeLength = 13, InsufficientEncryption = 15,
        ConnectionCongested = 143, Failure = 257,
    }

    public enum ProfileState { Disconnected = 0, Connecting = 1, Connected = 2, Disconnecting = 3 }

    public enum ProfileType { Headset = 1, A2dp = 2, Health = 3, Gatt = 7, GattServer = 8 }

    public enum GattServiceType { Primary = 0, Secondary = 1 }

    [Flags]
    public enum GattProperty { Broadcast = 1, Read = 2, WriteNoResponse = 4, Write = 8, Notify = 16, Indicate = 32, SignedWrite = 64, ExtendedProps = 128 }

    [Flags]
    public enum GattPermission { Read = 1, ReadEncrypted = 2, Write = 16, WriteEncrypted = 32 }

    [Flags]
    public enum GattDescriptorPermission { Read = 1, ReadEncrypted = 2, Write = 16, WriteEncrypted = 32 }

    public class BluetoothManager : Java.Lang.Object
    {
        internal BluetoothManager() { }

        public BluetoothAdapter Adapter { get; } = new BluetoothAdapter();

        public ProfileState GetConnectionState(BluetoothDevice device, ProfileType profile)
        {
            if (profile != ProfileType.Gatt && profile != ProfileType.GattServer)
                throw new Java.Lang.IllegalArgumentException("Profile not supported: " + profile);
            // Only Connected or Disconnected is ever reported, so a link still being set up reads
            // as Disconnected, unlike Android, which can also report Connecting or Disconnecting.
            return BluetoothGatt.IsConnected(device.Address) ? ProfileState.Connected : ProfileState.Disconnected;
        }
    }

    public class BluetoothAdapter : Java.Lang.Object
    {
        internal BluetoothAdapter() { }

        /// <summary>
        /// This is fixed at true, unlike Android, where it reflects whether the radio is turned on.
        /// </summary>
        public bool IsEnabled => true;

        public Android.Bluetooth.LE.BluetoothLeScanner BluetoothLeScanner { get; } = new Android.Bluetooth.LE.BluetoothLeScanner();

        public static bool CheckBluetoothAddress(string address)
        {
            if (address == null || address.Length != 17)
                return false;
            for (int i = 0; i < 17; i++)
            {
                char c = address[i];
                bool ok = i % 3 == 2 ? c == ':' : (c >= '0' && c <= '9') || (c >= 'A' && c <= 'F');
                if (!ok)
                    return false;
            }
            return true;
        }

        /// <summary>A device for any valid address ("00:11:22:AA:BB:CC", upper case), reachable or not.</summary>
        public BluetoothDevice GetRemoteDevice(string address)
        {
            if (!CheckBluetoothAddress(address))
                throw new Java.Lang.IllegalArgumentException(address + " is not a valid Bluetooth address");
            return new BluetoothDevice(address);
        }
    }

    public class BluetoothDevice : Java.Lang.Object
    {
        internal BluetoothDevice(string address)
        {
            Address = address;
        }

        public string Address { get; }

        /// <summary>The name the device advertises; null for one never seen.</summary>
        public string Name => SimulatedPeripherals.Find(Address)?.Name;

        /// <summary>
        /// The context and autoConnect arguments are ignored. An unknown address therefore always
        /// ends with status 133 after ConnectTimeoutMillis, unlike Android, where autoConnect true
        /// keeps waiting for the device to appear.
        /// </summary>
        public BluetoothGatt ConnectGatt(Context context, bool autoConnect, BluetoothGattCallback callback)
        {
            if (callback == null)
                throw new Java.Lang.IllegalArgumentException("callback is null");
            var gatt = new BluetoothGatt(this, callback);
            gatt.StartConnect();
            return gatt;
        }

        public override bool Equals(object obj) => obj is BluetoothDevice d && d.Address == Address;

        public override int GetHashCode() => Address.GetHashCode();

        public override string ToString() => Address;
    }

    public class BluetoothGattService : Java.Lang.Object
    {
        readonly List<BluetoothGattCharacteristic> characteristics = new List<BluetoothGattCharacteristic>();

        public BluetoothGattService(UUID uuid, GattServiceType serviceType)
        {
            Uuid = uuid;
            Type = serviceType;
        }

        public UUID Uuid { get; }

        public GattServiceType Type { get; }

        public IList<BluetoothGattCharacteristic> Characteristics => characteristics.AsReadOnly();

        public bool AddCharacteristic(BluetoothGattCharacteristic characteristic)
        {
            characteristic.Service = this;
            characteristics.Add(characteristic);
            return true;
        }

        public BluetoothGattCharacteristic GetCharacteristic(UUID uuid) => characteristics.FirstOrDefault(c => c.Uuid.Equals(uuid));

        internal BluetoothGattService Copy()
        {
            var s = new BluetoothGattService(Uuid, Type);
            foreach (var c in characteristics)
            {
                var cc = new BluetoothGattCharacteristic(c.Uuid, c.Properties, c.Permissions);
                foreach (var d in c.Descriptors)
                    cc.AddDescriptor(new BluetoothGattDescriptor(d.Uuid, d.Permissions));
                s.AddCharacteristic(cc);
            }
            return s;
        }
    }

    public class BluetoothGattCharacteristic : Java.Lang.Object
    {
        readonly List<BluetoothGattDescriptor> descriptors = new List<BluetoothGattDescriptor>();
        byte[] value;

        public BluetoothGattCharacteristic(UUID uuid, GattProperty properties, GattPermission permissions)
        {
            Uuid = uuid;
            Properties = properties;
            Permissions = permissions;
        }

        public UUID Uuid { get; }
        public GattProperty Properties { get; }
        public GattPermission Permissions { get; }
        public BluetoothGattService Service { get; internal set; }
        public IList<BluetoothGattDescriptor> Descriptors => descriptors.AsReadOnly();

        public bool AddDescriptor(BluetoothGattDescriptor descriptor)
        {
            descriptor.Characteristic = this;
            descriptors.Add(descriptor);
            return true;
        }

        public BluetoothGattDescriptor GetDescriptor(UUID uuid) => descriptors.FirstOrDefault(d => d.Uuid.Equals(uuid));

        public byte[] GetValue() => value;

        public bool SetValue(byte[] value)
        {
            this.value = value;
            return true;
        }
    }

    public class BluetoothGattDescriptor : Java.Lang.Object
    {
        byte[] value;

        public BluetoothGattDescriptor(UUID uuid, GattDescriptorPermission permissions)
        {
            Uuid = uuid;
            Permissions = permissions;
        }

        public static IList<byte> EnableNotificationValue => new byte[] { 0x01, 0x00 };
        public static IList<byte> EnableIndicationValue => new byte[] { 0x02, 0x00 };
        public static IList<byte> DisableNotificationValue => new byte[] { 0x00, 0x00 };

        public UUID Uuid { get; }
        public GattDescriptorPermission Permissions { get; }
        public BluetoothGattCharacteristic Characteristic { get; internal set; }

        public byte[] GetValue() => value;

        public bool SetValue(byte[] value)
        {
            this.value = value;
            return true;
        }
    }

    public abstract class BluetoothGattCallback : Java.Lang.Object
    {
        public virtual void OnConnectionStateChange(BluetoothGatt gatt, GattStatus status, ProfileState newState) { }
        public virtual void OnServicesDiscovered(BluetoothGatt gatt, GattStatus status) { }
        public virtual void OnCharacteristicRead(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, GattStatus status) { }
        public virtual void OnCharacteristicWrite(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, GattStatus status) { }
        public virtual void OnCharacteristicChanged(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic) { }
        public virtual void OnDescriptorRead(BluetoothGatt gatt, BluetoothGattDescriptor descriptor, GattStatus status) { }
        public virtual void OnDescriptorWrite(BluetoothGatt gatt, BluetoothGattDescriptor descriptor, GattStatus status) { }
        public virtual void OnMtuChanged(BluetoothGatt gatt, int mtu, GattStatus status) { }
    }

    public class BluetoothGatt : Java.Lang.Object
    {
        /// <summary>GATT_ERROR: the status of a connection attempt to a device out of reach.</summary>
        const GattStatus GattError = (GattStatus)133;
        /// <summary>The peer ended the link.</summary>
        const GattStatus PeerTerminated = (GattStatus)19;
        const int ConnectTimeoutMillis = 2000;

        static readonly List<BluetoothGatt> open = new List<BluetoothGatt>();

        readonly BluetoothGattCallback callback;
        readonly HandlerThread callbackThread, airThread;
        readonly Handler callbacks, air;
        readonly object gate = new object();
        readonly HashSet<BluetoothGattCharacteristic> notifying = new HashSet<BluetoothGattCharacteristic>();
        List<BluetoothGattService> services = new List<BluetoothGattService>();
        ISimulatedPeripheral peripheral;
        Link link;
        bool connected, closed;
        List<Action> deferred;

        internal BluetoothGatt(BluetoothDevice device, BluetoothGattCallback callback)
        {
            Device = device;
            this.callback = callback;
            callbackThread = new HandlerThread("binder:gatt " + device.Address);
            callbackThread.Start();
            callbacks = new Handler(callbackThread.Looper);
            airThread = new HandlerThread("air:gatt " + device.Address);
            airThread.Start();
            air = new Handler(airThread.Looper);
            lock (open) open.Add(this);
        }

        public BluetoothDevice Device { get; }

        public IList<BluetoothGattService> Services { get { lock (gate) return services.ToList(); } }

        public BluetoothGattService GetService(UUID uuid) => Services.FirstOrDefault(s => s.Uuid.Equals(uuid));

        internal static bool IsConnected(string address)
        {
            lock (open) return open.Any(g => g.connected && !g.closed && g.Device.Address == address);
        }

        void Callback(Action<BluetoothGattCallback> call)
        {
            callbacks.Post(() =>
            {
                if (!closed)
                    call(callback);
            });
        }

        internal void StartConnect()
        {
            air.Post(() =>
            {
                var p = SimulatedPeripherals.Find(Device.Address);
                if (p == null)
                {
                    callbacks.PostDelayed(() => { if (!closed) callback.OnConnectionStateChange(this, GattError, ProfileState.Disconnected); }, ConnectTimeoutMillis);
                    return;
                }
                lock (gate)
                {
                    if (closed)
                        return;
                    peripheral = p;
                    link = new Link(this);
                    connected = true;
                }
                p.OnConnected(link);
                Callback(c => c.OnConnectionStateChange(this, GattStatus.Success, ProfileState.Connected));
            });
        }

        public bool Connect()
        {
            if (closed || connected)
                return false;
            StartConnect();
            return true;
        }

        /// <summary>Ends the link; the callback hears Disconnected.</summary>
        public void Disconnect()
        {
            if (Drop())
                Callback(c => c.OnConnectionStateChange(this, GattStatus.Success, ProfileState.Disconnected));
        }

        /// <summary>Ends the link if up, and stops every further callback.</summary>
        public void Close()
        {
            Drop();
            closed = true;
            lock (open) open.Remove(this);
            callbackThread.QuitSafely();
            airThread.QuitSafely();
        }

        bool Drop()
        {
            ISimulatedPeripheral p;
            lock (gate)
            {
                if (!connected)
                    return false;
                connected = false;
                p = peripheral;
                link.Closed = true;
            }
            air.Post(p.OnDisconnected);
            return true;
        }

        internal void DroppedByPeer(Link from)
        {
            lock (gate)
            {
                if (!connected || link != from)
                    return;
                connected = false;
                link.Closed = true;
            }
            Callback(c => c.OnConnectionStateChange(this, PeerTerminated, ProfileState.Disconnected));
        }

        /// <summary>The hidden refresh call: forgets the discovered services.</summary>
        bool refresh()
        {
            lock (gate) services = new List<BluetoothGattService>();
            return true;
        }

        public bool DiscoverServices()
        {
            if (!connected)
                return false;
            air.Post(() =>
            {
                var table = peripheral.Services.Select(s => s.Copy()).ToList();
                lock (gate) services = table;
                Callback(c => c.OnServicesDiscovered(this, GattStatus.Success));
            });
            return true;
        }

        public bool SetCharacteristicNotification(BluetoothGattCharacteristic characteristic, bool enable)
        {
            if (!connected || characteristic == null)
                return false;
            lock (gate)
            {
                if (enable)
                    notifying.Add(characteristic);
                else
                    notifying.Remove(characteristic);
            }
            return true;
        }

        /// <summary>
        /// Unlike Android, this does not check that the characteristic has a Write or
        /// WriteNoResponse property. It also does not return false while another GATT operation is
        /// pending; calls queue on the air thread in order, and each one is later acknowledged
        /// through OnCharacteristicWrite.
        /// </summary>
        public bool WriteCharacteristic(BluetoothGattCharacteristic characteristic)
        {
            if (!connected || characteristic?.Service == null)
                return false;
            byte[] value = characteristic.GetValue()?.ToArray();
            if (value == null)
                return false;
            var p = peripheral;
            air.Post(() =>
            {
                if (!connected)
                    return;
                // The write is acknowledged before any notification the peripheral sends in answer.
                deferred = new List<Action>();
                var status = p.OnWrite(characteristic.Service.Uuid, characteristic.Uuid, value);
                Callback(c => c.OnCharacteristicWrite(this, characteristic, status));
                var answers = deferred;
                deferred = null;
                answers.ForEach(a => a());
            });
            return true;
        }

        /// <summary>
        /// As with WriteCharacteristic, a pending operation does not make this return false as it
        /// would on Android; writes queue on the air thread.
        /// </summary>
        public bool WriteDescriptor(BluetoothGattDescriptor descriptor)
        {
            var characteristic = descriptor?.Characteristic;
            if (!connected || characteristic?.Service == null)
                return false;
            byte[] value = descriptor.GetValue()?.ToArray();
            if (value == null)
                return false;
            var p = peripheral;
            air.Post(() =>
            {
                if (!connected)
                    return;
                var status = p.OnDescriptorWrite(characteristic.Service.Uuid, characteristic.Uuid, descriptor.Uuid, value);
                Callback(c => c.OnDescriptorWrite(this, descriptor, status));
            });
            return true;
        }

        void Notified(Link from, UUID service, UUID characteristic, byte[] value)
        {
            BluetoothGattCharacteristic target;
            lock (gate)
            {
                if (!connected || link != from)
                    return;
                target = notifying.FirstOrDefault(c => c.Uuid.Equals(characteristic) && c.Service.Uuid.Equals(service));
            }
            if (target == null)
                return;
            if (deferred != null && airThread.Looper.IsCurrentThread)
            {
                deferred.Add(() => Notified(from, service, characteristic, value));
                return;
            }
            Callback(c =>
            {
                target.SetValue(value);
                c.OnCharacteristicChanged(this, target);
            });
        }

        internal sealed class Link : IPeripheralLink
        {
            readonly BluetoothGatt gatt;

            public Link(BluetoothGatt gatt) { this.gatt = gatt; }

            public bool Closed { get; set; }

            /// <summary>
            /// Every link reports this same fixed central address to the peripheral, whichever
            /// phone or connection it comes from.
            /// </summary>
            public string CentralAddress => "02:00:00:00:00:01";

            public void Notify(UUID service, UUID characteristic, byte[] value) => gatt.Notified(this, service, characteristic, (byte[])value.Clone());

            public void Disconnect() => gatt.DroppedByPeer(this);
        }
    }
}

namespace Android.Bluetooth.LE
{
    public enum ScanCallbackType { AllMatches = 1, FirstMatch = 2, MatchLost = 4 }

    public enum ScanFailure
    {
        AlreadyStarted = 1, ApplicationRegistrationFailed = 2, InternalError = 3, FeatureUnsupported = 4,
        OutOfHardwareResources = 5, ScanningTooFrequently = 6,
    }

    public abstract class ScanCallback : Java.Lang.Object
    {
        public virtual void OnScanResult(ScanCallbackType callbackType, ScanResult result) { }
        public virtual void OnBatchScanResults(IList<ScanResult> results) { }
        public virtual void OnScanFailed(ScanFailure errorCode) { }
    }

    public class ScanRecord : Java.Lang.Object
    {
        internal ScanRecord(string deviceName, IList<ParcelUuid> serviceUuids)
        {
            DeviceName = deviceName;
            ServiceUuids = serviceUuids;
        }

        public string DeviceName { get; }

        /// <summary>The advertised service UUIDs; null when none are advertised.</summary>
        public IList<ParcelUuid> ServiceUuids { get; }
    }

    public class ScanResult : Java.Lang.Object
    {
        internal ScanResult(BluetoothDevice device, int rssi, ScanRecord record)
        {
            Device = device;
            Rssi = rssi;
            ScanRecord = record;
        }

        public BluetoothDevice Device { get; }
        public int Rssi { get; }
        public ScanRecord ScanRecord { get; }
    }

    /// <summary>Reports each advertising simulated peripheral on the main thread while a scan runs.</summary>
    public class BluetoothLeScanner : Java.Lang.Object
    {
        const int AdvertisingIntervalMillis = 250;
        readonly Dictionary<ScanCallback, System.Threading.Timer> scans = new Dictionary<ScanCallback, System.Threading.Timer>();

        internal BluetoothLeScanner() { }

        public void StartScan(ScanCallback callback)
        {
            var main = new Handler(Looper.MainLooper);
            lock (scans)
            {
                if (scans.ContainsKey(callback))
                {
                    main.Post(() => callback.OnScanFailed(ScanFailure.AlreadyStarted));
                    return;
                }
                scans[callback] = new System.Threading.Timer(_ =>
                {
                    foreach (var p in SimulatedPeripherals.All.Where(x => x.Advertising))
                    {
                        var uuids = p.AdvertisedServiceUuids;
                        var record = new ScanRecord(p.Name, uuids == null || uuids.Count == 0 ? null : uuids.Select(u => new ParcelUuid(u)).ToList());
                        var result = new ScanResult(new BluetoothDevice(p.Address), p.Rssi, record);
                        main.Post(() =>
                        {
                            lock (scans)
                                if (!scans.ContainsKey(callback))
                                    return;
                            callback.OnScanResult(ScanCallbackType.AllMatches, result);
                        });
                    }
                }, null, 50, AdvertisingIntervalMillis);
            }
        }

        public void StopScan(ScanCallback callback)
        {
            lock (scans)
            {
                if (scans.TryGetValue(callback, out var timer))
                {
                    timer.Dispose();
                    scans.Remove(callback);
                }
            }
        }
    }
}
