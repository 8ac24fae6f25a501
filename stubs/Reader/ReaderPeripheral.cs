// The simulated reader as a Bluetooth LE peripheral of the phone stand-in: it advertises the
// reader's service, offers its GATT table (one write/notify characteristic with its client
// configuration descriptor) and carries the link's events to the reader: a connection, the
// descriptor write that enables notifications, each written fragment and the end of the link.
// The reader's fragments are notified after the phone has heard that its write went through.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Bluetooth;
using Android.OS;
using Android.StandIn;
using Java.Util;

namespace Reader
{
    public class ReaderPeripheral : ISimulatedPeripheral
    {
        /// <summary>The environment variable naming the settings files of the readers near the phone.</summary>
        public const string SettingsVariable = "READER_SETTINGS";

        /// <summary>
        /// The BLE module's end-of-transaction message (an extension fragment, E1 then the status
        /// EOT_SUCCESS), sent when the reader ends the link.
        /// </summary>
        private static readonly byte[] EndOfTransaction = { 0xE1, 0x01 };

        /// <summary>How long the reader takes, after its last answer, to end a link it ends.</summary>
        private const int LinkEndMillis = 250;

        private static readonly UUID Service = UUID.FromString(SimulatedReader.ServiceUuid);
        private static readonly UUID Characteristic = UUID.FromString(SimulatedReader.CharacteristicUuid);
        private static readonly UUID ClientConfiguration = UUID.FromString(SimulatedReader.ClientConfigurationDescriptorUuid);

        private readonly object m_gate = new object();
        private IPeripheralLink m_link;

        public ReaderPeripheral(SimulatedReader reader)
        {
            Reader = reader;
        }

        public SimulatedReader Reader { get; }

        public string Address => Reader.Address;

        public string Name => Reader.Name;

        public int Rssi => Reader.Rssi;

        public bool Advertising => Reader.Advertising;

        public IList<UUID> AdvertisedServiceUuids => new[] { Service };

        public IList<BluetoothGattService> Services
        {
            get
            {
                var characteristic = new BluetoothGattCharacteristic(Characteristic, GattProperty.Write | GattProperty.Notify, GattPermission.Write);
                characteristic.AddDescriptor(new BluetoothGattDescriptor(ClientConfiguration, GattDescriptorPermission.Read | GattDescriptorPermission.Write));
                var service = new BluetoothGattService(Service, GattServiceType.Primary);
                service.AddCharacteristic(characteristic);
                return new[] { service };
            }
        }

        /// <summary>
        /// Registers a reader for each settings file the setting names (paths separated by the
        /// platform's path separator); returns the readers registered.
        /// </summary>
        public static IList<ReaderPeripheral> AddNearby(string settingsFiles)
        {
            var added = new List<ReaderPeripheral>();
            if (string.IsNullOrWhiteSpace(settingsFiles))
                return added;
            foreach (var path in settingsFiles.Split(new[] { Path.PathSeparator }, StringSplitOptions.RemoveEmptyEntries))
            {
                var peripheral = new ReaderPeripheral(new SimulatedReader(path.Trim()));
                SimulatedPeripherals.Add(peripheral);
                added.Add(peripheral);
            }
            return added;
        }

        /// <summary>Registers the readers named by the READER_SETTINGS environment variable.</summary>
        public static IList<ReaderPeripheral> AddNearbyFromEnvironment() => AddNearby(Environment.GetEnvironmentVariable(SettingsVariable));

        public void OnConnected(IPeripheralLink link)
        {
            lock (m_gate)
                m_link = link;
            Reader.Connect();
        }

        /// <summary>The link breaks: the reader is out of the phone's reach for a moment.</summary>
        public void DropLink()
        {
            IPeripheralLink link;
            lock (m_gate)
                link = m_link;
            link?.Disconnect();
        }

        public void OnDisconnected()
        {
            lock (m_gate)
                m_link = null;
            Reader.Disconnect();
        }

        public GattStatus OnWrite(UUID service, UUID characteristic, byte[] value)
        {
            if (!service.Equals(Service) || !characteristic.Equals(Characteristic))
                return GattStatus.RequestNotSupported;
            // Notifications sent while the phone's write is handled reach it after the write's
            // confirmation.
            Send(Reader.Receive(value), false);
            return GattStatus.Success;
        }

        public GattStatus OnDescriptorWrite(UUID service, UUID characteristic, UUID descriptor, byte[] value)
        {
            if (!service.Equals(Service) || !characteristic.Equals(Characteristic) || !descriptor.Equals(ClientConfiguration))
                return GattStatus.RequestNotSupported;
            var output = Reader.EnableNotifications(value != null && value.Length > 0 && value[0] == 1);
            // The reader's first command goes out once the descriptor write is confirmed.
            Send(output, true);
            return GattStatus.Success;
        }

        /// <summary>Notifies the fragments; when the reader ends the link, the end of the transaction, then drops it.</summary>
        private void Send(ReaderOutput output, bool afterThisWrite)
        {
            IPeripheralLink link;
            lock (m_gate)
                link = m_link;
            if (link == null || (output.Fragments.Count == 0 && !output.EndsLink))
                return;

            Action notify = () =>
            {
                foreach (var fragment in output.Fragments)
                    link.Notify(Service, Characteristic, fragment);
                if (output.EndsLink)
                    link.Notify(Service, Characteristic, EndOfTransaction);
            };
            Action end = () =>
            {
                lock (m_gate)
                {
                    if (m_link != link)
                        return;
                    m_link = null;
                }
                link.Disconnect();
                Reader.Disconnect();
            };

            var radio = Looper.MyLooper();
            if (radio == null)
            {
                notify();
                if (output.EndsLink)
                    end();
                return;
            }
            var later = new Handler(radio);
            if (afterThisWrite)
                later.Post(notify);
            else
                notify();
            if (output.EndsLink)
                later.PostDelayed(end, LinkEndMillis);
        }
    }
}
