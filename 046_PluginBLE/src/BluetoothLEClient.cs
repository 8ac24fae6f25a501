/*
 * Android Bluetooth LE GATT client that connects to a remote device by address, locates one
 * command/response characteristic, enables notifications on it and exchanges byte payloads through
 * it. Each async operation creates a TaskCompletionSource that the nested GattCallback completes
 * from the platform's GATT events, so callers await those events; a Disconnected event faults or
 * completes whichever sources are still pending. Outgoing payloads are split into protocol
 * fragments and written one at a time, each write blocking on an AutoResetEvent that
 * OnCharacteristicWrite sets. Incoming notifications are reassembled by a payload builder and
 * handed to the read armed by ReceiveDataAsync. The expected order is EstablishConnectionAsync
 * (connect, discover, subscribe), then sends and receives, then ReleaseConnectionAsync or Dispose.
 */
using Plugin.BLE.Abstractions;
using Plugin.CommunicationChannel.Abstractions;
using Plugin.Logging.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using Nito.AsyncEx;

using Async = System.Threading.Tasks;
using AsyncExtension = Nito.AsyncEx;

using BtManager = Android.Bluetooth.BluetoothManager;
using BtAdapter = Android.Bluetooth.BluetoothAdapter;
using BtDevice = Android.Bluetooth.BluetoothDevice;
using BtGatt = Android.Bluetooth.BluetoothGatt;
using BtGattService = Android.Bluetooth.BluetoothGattService;
using BtGattCallback = Android.Bluetooth.BluetoothGattCallback;
using BtGattDescriptor = Android.Bluetooth.BluetoothGattDescriptor;
using BtGattCharacteristic = Android.Bluetooth.BluetoothGattCharacteristic;
using BtGattStatus = Android.Bluetooth.GattStatus;
using BtProfileType = Android.Bluetooth.ProfileType;
using BtProfileState = Android.Bluetooth.ProfileState;

namespace Plugin.BLE
{
    /// <summary>
    /// Bluetooth LE client used to access a reader per Bluetooth low energy connection
    /// </summary>
    public class BluetoothLEClient : IBluetoothLEChannel
    {
        private const string LOG_SENDER = "BluetoothLEClient";
        /// <summary>
        /// These are static, so one manager and one adapter serve every instance in the process;
        /// the static constructor sets them once.
        /// </summary>
        private static BtManager bluetoothManager = null;
        private static BtAdapter bluetoothAdapter = null;

        /// <summary>
        /// Used by every method and by GattCallback, and Dispose logs before anything else, so the
        /// logger passed to the constructor must not be null.
        /// </summary>
        private ILogService log;
        /// <summary>
        /// ConnectAsync creates a new callback and passes it to ConnectGatt; the callback holds a
        /// reference back to this client so it can reach the private fields below.
        /// </summary>
        private GattCallback gattCallback = null;
        /// <summary>
        /// Handle returned by ConnectGatt. Close sets it to null, and discovery, subscription and
        /// writes need a new ConnectAsync after that.
        /// </summary>
        private BtGatt bluetoothGatt = null;
        /// <summary>
        /// Found by SetNotifyCharacteristic during service discovery. Outgoing fragments are
        /// written to it, and incoming notifications are subscribed on it.
        /// </summary>
        private BtGattCharacteristic notifyCharacteristic = null;
        /// <summary>
        /// OnConnectionStateChange completes it: true on Connected, or faulted with
        /// DEVICE_NOT_REACHABLE on Disconnected. Close cancels it if it is still pending.
        /// </summary>
        Async.TaskCompletionSource<bool> connectTaskSource = null;
        /// <summary>
        /// Completed with true by the Disconnected callback, or at once by DisconnectAsync when
        /// there is nothing to disconnect.
        /// </summary>
        Async.TaskCompletionSource<bool> disconnectTaskSource = null;
        /// <summary>
        /// OnServicesDiscovered completes it with true only when the status is Success and a
        /// matching service was found.
        /// </summary>
        Async.TaskCompletionSource<bool> discoverServicesTaskSource = null;
        /// <summary>
        /// Completed by OnDescriptorWrite with the write status, or with false at once when no
        /// characteristic was found.
        /// </summary>
        Async.TaskCompletionSource<bool> suscribeToServicesTaskSource = null;

        /// <summary>
        /// Task for one send. SendPayloadAsync normally completes it after its write loop; a
        /// disconnect during the writes faults it with COMMAND_TRANSMIT_ERROR first.
        /// </summary>
        Async.TaskCompletionSource<bool> sendResponseTaskSource = null;
        /// <summary>
        /// ReceiveDataAsync arms it, and HandleCharacteristicChange completes it with one
        /// reassembled payload or a LinkLossException.
        /// </summary>
        Async.TaskCompletionSource<byte[]> characterisiticReadTaskSource = null;
        /// <summary>
        /// Handshake between ReceiveDataAsync, which sets it after arming the read source, and
        /// HandleCharacteristicChange, which spins until it is set and then clears it. It is
        /// volatile so the spinning callback sees the write made by the reader.
        /// </summary>
        volatile bool characteristicReadTaskSourceCreated = false;
        /// <summary>
        /// Guards Dispose so that Close runs at most once through it.
        /// </summary>
        private bool m_disposed = false;

        // assemble and disassemble fragmented APDUs
        private ProtocolV1FragmentList m_fragmentList = null;
        /// <summary>
        /// Reassembles incoming fragments. ConnectAsync replaces it, so a half-built payload from
        /// an earlier link is dropped.
        /// </summary>
        private ProtocolV1PayloadBuilder m_payloadBuilder = null;
        /// <summary>
        /// OnCharacteristicWrite signals it after each successful write, and the sender waits on it
        /// for at most 500 ms per write.
        /// </summary>
        private AutoResetEvent m_characteristicWriteSync = null;
        /// <summary>
        /// Set by the Connected callback and cleared by the Disconnected callback. DisconnectAsync
        /// also clears it before the platform confirms. It is volatile because callbacks write it
        /// and callers read it.
        /// </summary>
        private volatile bool m_isConnected = false;
        /// <summary>
        /// While true, the next send writes its payload raw in a single write instead of as
        /// fragments, and that send clears it. ReleaseConnectionAsync also clears it.
        /// </summary>
        public bool IsReadBLEModuleVersion { get; private set; }

        private static  bool isSubscribed = false;

        /// <summary>
        /// Single byte that SubscribeToServicesAsync writes raw when IsReadBLEModuleVersion is set.
        /// </summary>
        public static readonly byte[] SWITCH_BLE_CONFIG_ASN1_PROTOCOL = { 0xE5};

        /// <summary>
        /// Initializes a new instance of the <see cref="T:Plugin.BLE.BluetoothLEClient"/> class.
        /// </summary>
        static BluetoothLEClient()
        {
            // Runs once, before the type is first used, and needs a current activity. An exception
            // thrown here reaches callers wrapped in TypeInitializationException, and the type
            // then stays unusable for the process.
            if (null == bluetoothManager)
            {
                // get the adapter only once
                bluetoothManager = (BtManager)Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.GetSystemService(Android.Content.Context.BluetoothService);
                if (null == bluetoothManager)
                    throw new InvalidOperationException("Problem initializing the bluetoothManager");
            }

            // A null adapter stops initialization, so every instance can assume bluetoothAdapter
            // is set.
            bluetoothAdapter = bluetoothManager.Adapter;
            if (null == bluetoothAdapter)
                throw new InvalidOperationException("Problem obtaining the bluetoothAdapter");
        }

        /// <summary>
        /// Only stores the logger; no Bluetooth work happens until ConnectAsync.
        /// </summary>
        public BluetoothLEClient(ILogService logService)
        {
            log = logService;
        }

        /// <summary>
        /// Used to retrieve the negociated MTU in number of octet for the ReaderToDevice direction.
        /// </summary>
        /// <returns></returns>
        public int GetMaxReaderToDevicePduLength()
        {
            // The value is fixed rather than negotiated: 32 blocks × 19 octets = 608 octets.
            return (32 * 19); // Maximum number of 19-octets data blocks in a command
        }

        /// <summary>
        /// Used to retrieve the negociated MTU in number of octet for the DeviceToReader direction.
        /// </summary>
        /// <returns></returns>
        public int GetMaxDeviceToReaderPduLength()
        {
            // Returns the same 608-octet bound as the other direction.
            return (32 * 19); // Maximum number of 19-octets data blocks in a command
        }

        /// <summary>
        /// Ensure that the communication channel disconnect physically.
        /// </summary>
        /// <returns></returns>
        public async Task<bool> ReleaseConnectionAsync(bool immediate = false)
        {
            // When immediate is false, there is a 150 ms pause before the first attempt and a 1 s
            // pause after a confirmed disconnect. EstablishConnectionAsync passes true to skip
            // both between its retries.
            if (false == immediate)
                await Task.Delay(150);

            // let up to 5 opportuninity to disconnect
            for (int i = 0; i < 5; i++)
            {
                // Up to five attempts. An exception is logged and the next attempt follows at
                // once. A false result also moves on, and because DisconnectAsync has already
                // cleared m_isConnected, a first attempt that returns false because bluetoothGatt
                // is null is followed by a second that returns true immediately.
                try
                {
                    if (true == await this.DisconnectAsync())
                    {
                        if (false == immediate)
                        { 
                            log.Debug(LOG_SENDER, "delay 1 second");

                            await Task.Delay(1000);
                        }

                        // Close runs only after the disconnect is confirmed. It cancels pending
                        // task sources and releases the GATT handle.
                        this.Close();
                                                
                        // Cleared so that a later connection starts in fragment mode unless the
                        // two-argument overload sets it again.
                        IsReadBLEModuleVersion = false;

                        return true;
                    }
                }
                catch(Exception ex)
                {
                    this.log.Exception(LOG_SENDER, ex);
                }
            }

            // Reached after five attempts without a true result. The exception propagates to the
            // caller, including out of EstablishConnectionAsync's retry loop.
            throw new Exception("Failed to disconnect...");
        }

        public async Task<bool> WaitForSelfDisconnect(IDeviceInfo deviceInfo)
        {
            // Polls IsConnected every 5 ms on a thread-pool thread and logs each poll. There is no
            // timeout, so the task completes only once the link is down, and the result is then
            // true.
            await Task.Run(() =>
            {
                log.Info(LOG_SENDER,"Waiting for self disconnect ..");

                int tickStart = Environment.TickCount;
                while (true == IsConnected(deviceInfo))
                {
                    Thread.Sleep(5);

                    int diff = Environment.TickCount - tickStart;
                    log.Debug(LOG_SENDER, "Wait until self-disconnect occurs : " + diff + " ms");
                }

                log.Info(LOG_SENDER, "Waited for {0} ms for self disconnect", Environment.TickCount - tickStart);
            });

            return true;
        }

        public async Task<bool> EstablishConnectionAsync(IDeviceInfo deviceInfo, bool isReadBLEModuleVersion)
        {
            // Stored before connecting so that SubscribeToServicesAsync, called inside the
            // overload below, sees it.
            this.IsReadBLEModuleVersion = isReadBLEModuleVersion;
            return await EstablishConnectionAsync(deviceInfo);
        }

        public async Task<bool> EstablishConnectionAsync(IDeviceInfo deviceInfo)
        {
            // When already connected, this returns early and skips discovery and subscription, so
            // the existing characteristic and notification setup are reused.
            if (true == IsConnected(deviceInfo))
                return true;

            bool connectionStatus;
            // Each round connects, then discovers. A failed connect ends the loop with false. A
            // failed discovery releases the link without delays and starts over, with no limit on
            // rounds while connects keep succeeding.
            while (true)
            {
                try
                {
                    // A disconnect during connection faults the connect task with
                    // LinkLossException, and the catch turns that into false.
                    connectionStatus = await this.ConnectAsync(deviceInfo);
                }
                catch
                {
                    connectionStatus = false; // wrap drivers exception into status response
                }
                log.Debug(LOG_SENDER, "ConnectAsync() status : {0}", connectionStatus);
                if (false == connectionStatus)
                    break; // unsuccesful

                try
                {
                    // The link can drop right after the Connected callback; in that case discovery
                    // is not attempted and the round counts as failed.
                    if (m_isConnected)
                        connectionStatus = await this.DiscoverServicesAsync();
                    else
                    {
                        log.Warning(LOG_SENDER, "got disconnected betweeen ConnectAsync & DiscoverServicesAsync");
                        connectionStatus = false;
                    }
                }
                catch
                {
                    connectionStatus = false; // wrap drivers exception into status response
                }
                log.Debug(LOG_SENDER, "DiscoverServicesAsync() status : {0}", connectionStatus);
                if (true == connectionStatus)
                    break; // okay, all done

                // disconnect and try again
                log.Debug(LOG_SENDER, "disconnect & try again");
                await this.ReleaseConnectionAsync(true);
            }

            // enable notification
            if (true == connectionStatus)
            {
                try
                {
                    // Subscription runs once, after the loop, and only when discovery succeeded.
                    // If it fails, the method returns false without reconnecting.
                    connectionStatus = await this.SubscribeToServicesAsync();
                }
                catch
                {
                    connectionStatus = false; // wrap drivers exception into status response
                }
                log.Debug(LOG_SENDER, "SubscribeToServicesAsync() status : {0}", connectionStatus);
            }

            log.Debug(LOG_SENDER, "connection established with status : {0}", connectionStatus);

            return connectionStatus;
        }

        public Task<bool> ConnectAsync(IDeviceInfo deviceInfo)
        {
            // A new sync event, payload builder, fragment list and callback are created for each
            // connection, so no state from a previous link carries over. They are created before
            // Close, which does not touch them.
            m_characteristicWriteSync = new AutoResetEvent(false);
            m_payloadBuilder = new ProtocolV1PayloadBuilder();
            m_fragmentList = new ProtocolV1FragmentList();
            gattCallback = new GattCallback(this);

            // cast to the actual type
            BLEDeviceInfo bleDeviceInfo = (deviceInfo as BLEDeviceInfo);

            // Tears down any previous GATT handle and cancels pending sources, including an older
            // connectTaskSource, before the new source is created.
            this.Close();

            connectTaskSource = new Async.TaskCompletionSource<bool>();

            // The device object comes from the static adapter; a null result ends the call with
            // InvalidOperationException before any GATT work.
            var device = bluetoothAdapter.GetRemoteDevice(bleDeviceInfo.Address);
            if (null == device)
            {
                log.Error(LOG_SENDER, "Device not found. Unable to connect.");
                throw new InvalidOperationException("Device not found, unable to connect");
            }

            // autoConnect is false, so the platform attempts a direct connection. The returned
            // task completes only when OnConnectionStateChange reports Connected or Disconnected.
            bluetoothGatt = device.ConnectGatt(Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity,
                                               false, gattCallback);
            // The reflective refresh helper runs on the new handle before any connection callback.
            // Any exception from it propagates out of ConnectAsync.
            RefreshDeviceCache(bluetoothGatt);

            return connectTaskSource.Task;
        }
        
        // used to retrieve directly by the upper layer
        public bool IsConnected(IDeviceInfo deviceInfo)
        {
            // Both the local flag and the manager's GATT connection state for the device must
            // agree. For example, a flag still set after the platform lost the link reads as
            // disconnected.
            if (true == m_isConnected)
            {
                var device = bluetoothAdapter.GetRemoteDevice((deviceInfo as BLEDeviceInfo).Address);

                return ((bluetoothManager.GetConnectionState(device,BtProfileType.Gatt) == BtProfileState.Connected));
            }

            return false;
        }

        public Async.Task<bool> DisconnectAsync()
        {
            log.Debug(LOG_SENDER, "DisconnectAsync() invoked");

            // A new source replaces any earlier one. When connected, it completes only through the
            // Disconnected callback, and no timeout is applied.
            disconnectTaskSource = new Async.TaskCompletionSource<bool>();

            if (true == m_isConnected)
            {
                // Cleared before the platform confirms, so sends and reads started from this point
                // fail at once with LinkLossException.
                m_isConnected = false;
                if ((null != bluetoothAdapter) && (null != bluetoothGatt))
                {
                    bluetoothGatt.Disconnect();
                }
                else
                    disconnectTaskSource.SetResult(false);
            }
            else
            {
                // Having nothing to disconnect counts as success.
                disconnectTaskSource.SetResult(true);
            }
            return disconnectTaskSource.Task;
        }

        public Async.Task<bool> DiscoverServicesAsync()
        {
            // Needs bluetoothGatt from ConnectAsync. OnServicesDiscovered resolves the task.
            discoverServicesTaskSource = new Async.TaskCompletionSource<bool>();

            bluetoothGatt.DiscoverServices();

            return discoverServicesTaskSource.Task;
        }

        public void isSubscribe(bool value)
        {
            isSubscribed= value;
        }

        public Async.Task<bool> SubscribeToServicesAsync()
        {
            suscribeToServicesTaskSource = new Async.TaskCompletionSource<bool>();

            // Stays null when discovery found no matching service or no matching characteristic in
            // it.
            if (notifyCharacteristic != null)
            {
                
                // Enabling notification locally only routes changes to OnCharacteristicChanged.
                // Writing the notification descriptor below makes the peer send them, and
                // OnDescriptorWrite completes the task.
                bluetoothGatt.SetCharacteristicNotification(notifyCharacteristic, true);

                BtGattDescriptor descriptor = notifyCharacteristic.GetDescriptor(Java.Util.UUID.FromString(BLEConstants.CHARACTERISTIC_UPDATE_NOTIFICATION_DESCRIPTOR_UUID));

                // The descriptor value is set to disable, then SWITCH_BLE_CONFIG_ASN1_PROTOCOL is
                // sent raw through SendDataAsync, which blocks for up to 500 ms and clears
                // IsReadBLEModuleVersion. The enable value is then set and written. SetValue
                // changes only the local copy, so the single WriteDescriptor call sends the enable
                // value.
                if (IsReadBLEModuleVersion)
                {

                    var isDescriptorWriten = descriptor.SetValue(Android.Bluetooth.BluetoothGattDescriptor.DisableNotificationValue.ToArray());
                    var switchBLEProtocolRes = this.SendDataAsync(SWITCH_BLE_CONFIG_ASN1_PROTOCOL);
                    var isDescriptorWrite= descriptor.SetValue(Android.Bluetooth.BluetoothGattDescriptor.EnableNotificationValue.ToArray());

                    bluetoothGatt.WriteDescriptor(descriptor);  
                }
                else
                {
                    bluetoothGatt.SetCharacteristicNotification(notifyCharacteristic, true);
                    var isDescriptorWrite = descriptor.SetValue(Android.Bluetooth.BluetoothGattDescriptor.EnableNotificationValue.ToArray());
                    bluetoothGatt.WriteDescriptor(descriptor);

                }

            }
            else
            {
                log.Warning(LOG_SENDER, "notifyCharacteristic is null !");
                // Completing with false right away keeps EstablishConnectionAsync from waiting on
                // a descriptor write that never happens.
                suscribeToServicesTaskSource.SetResult(false);
            }

            return suscribeToServicesTaskSource.Task;
        }

        private void RefreshDeviceCache(BtGatt gatt)
        {
            // Looks up a method named refresh on the runtime class of the gatt object through Java
            // reflection, and invokes it with no arguments when found.
            Java.Lang.Reflect.Method localMethod = gatt.Class.GetMethod("refresh");
            if (localMethod != null)
            {
                localMethod.Invoke(gatt);
            }
        }

        /// <summary>
        /// Each source that is still awaiting is cancelled, so its awaiter sees a
        /// TaskCanceledException; completed sources are just dropped. A second call finds
        /// everything null and only logs.
        /// </summary>
        public void Close()
        {
            log.Debug(LOG_SENDER, "Close() invoked");

            // cancel any active outstanding task
            if (null != discoverServicesTaskSource)
            {
                if (GattCallback.IsAwaitingState(discoverServicesTaskSource.Task))
                    discoverServicesTaskSource.TrySetCanceled();
                discoverServicesTaskSource = null;
            }

            if (null != suscribeToServicesTaskSource)
            {
                if (GattCallback.IsAwaitingState(suscribeToServicesTaskSource.Task))
                    suscribeToServicesTaskSource.TrySetCanceled();
                suscribeToServicesTaskSource = null;
            }

            if (null != characterisiticReadTaskSource)
            {
                if (GattCallback.IsAwaitingState(characterisiticReadTaskSource.Task))
                    characterisiticReadTaskSource.TrySetCanceled();
                characterisiticReadTaskSource = null;
            }
            // Cleared so that the next payload is delivered only after ReceiveDataAsync arms a new
            // read.
            characteristicReadTaskSourceCreated = false;

            if (null != connectTaskSource)
            {
                if (GattCallback.IsAwaitingState(connectTaskSource.Task))
                    connectTaskSource.TrySetCanceled();
                connectTaskSource = null;
            }

            if (null != disconnectTaskSource)
            {
                if (GattCallback.IsAwaitingState(disconnectTaskSource.Task))
                    disconnectTaskSource.TrySetCanceled();
                disconnectTaskSource = null;
            }

            if (null != sendResponseTaskSource)
            {
                if (GattCallback.IsAwaitingState(sendResponseTaskSource.Task))
                    sendResponseTaskSource.TrySetCanceled();
                sendResponseTaskSource = null;
            }

            // cancel the gatt itself
            if (null != bluetoothGatt)
            {
                // A refresh failure is logged, and the finally block still releases the device
                // wrapper, disconnects and closes the handle.
                try
                {
                    this.RefreshDeviceCache(bluetoothGatt);
                }
                catch (Exception ex)
                {
                    log.Exception(LOG_SENDER, ex);
                }
                finally
                {
                    if (null != bluetoothGatt.Device)
                        bluetoothGatt.Device.Dispose();
                    bluetoothGatt.Disconnect();
                    bluetoothGatt.Close();
                    // Nulling the handle means later operations must go through ConnectAsync
                    // again.
                    bluetoothGatt = null;
                }
            }
        }

        /// <summary>
        /// The token cancels only the wait. WaitAsync ends early with cancellation, but the armed
        /// read source stays in place and can still receive a payload.
        /// </summary>
        public Task<byte[]> GetNextCommandAsync(CancellationToken token = default(CancellationToken))
        {
            // make sure that we always check for the cancellation
            return this.ReceiveDataAsync().WaitAsync(token);
        }

        public Task<byte[]> ReceiveDataAsync()
        {
            // for reception in step0, we are not yet connected. But we shall be
            // connected by now reaching the proximityOpaque layer.
            // There is a possibility that we just got disconnected, in this case
            // just consider it an error and return
            if (false == m_isConnected)
            {
                // The error is returned as a faulted task rather than thrown, so it surfaces where
                // the caller awaits.
                return Task.FromException<byte[]>(new LinkLossException(LinkLossStatus.LINK_LOST, "Device not connected when started to read the characterisitic"));
            }

            log.Debug(LOG_SENDER, "ReceiveDataAsync() with characteristicReadTaskSourceCreated = true");

            // must be in here as it could be reset when a past HCE communication encounter a combined ending even
            // with the next f.i. SelectAid + GetData request 
            characterisiticReadTaskSource = new Async.TaskCompletionSource<byte[]>();
            // The flag is set after the source is assigned, so a callback that sees the flag also
            // sees the new source. Each call replaces any earlier source without completing it.
            characteristicReadTaskSourceCreated = true;

            return characterisiticReadTaskSource.Task;
        }

        // SendPayloadAsync() - A utility function that is also the main worker function to support the
        //                      fact that data can be sent either in a single fragment if it is smaller
        //                      than the negotiated MTU or as a multiple fragment if it is larger than the
        //                      MTU
        private Task<bool> SendPayloadAsync(byte[] payload, bool isExtension)
        {
            log.Debug(LOG_SENDER, "Thread Id : {0}", Thread.CurrentThread.ManagedThreadId);

            // Runs synchronously on the caller's thread and blocks for up to 500 ms per confirmed
            // write. The returned task is therefore normally already complete: true on success, or
            // faulted with COMMAND_TRANSMIT_ERROR.
            if (!m_isConnected)
            {
                return Task.FromException<bool>(new LinkLossException(LinkLossStatus.LINK_LOST_BEFORE_TRANSMIT, 
                    "Device not connected when started to write the characterisitic"));
            }

            // Created before any write, because OnCharacteristicWrite signals the sync event only
            // while this source is awaiting.
            sendResponseTaskSource = new Async.TaskCompletionSource<bool>();
            bool writeSuccessfull = true;

            // "bless" the payload
            log.DebugCom(LOG_SENDER, "BLE OUT COMPLETE APDU < {0}", payload);

            // The fragment list is computed even in module-version mode, where only the raw
            // payload is written.
            m_fragmentList.ComputeProtocolV1FragmentList(payload, isExtension);

            if (IsReadBLEModuleVersion)
            {
                // The whole payload goes out in one write with no fragment framing, and the flag
                // is then cleared so this happens once per arming.
                notifyCharacteristic.SetValue(payload);
                var writeStatus = bluetoothGatt.WriteCharacteristic(notifyCharacteristic);

                // Let time for the device to process the request (e.g. retrieve Histo. or ATS)
                if (false == m_characteristicWriteSync.WaitOne(500))
                    writeSuccessfull = false;

                IsReadBLEModuleVersion = false;
            }
            // the for(....) loop below properly transceive all kind of protocol messages
            // .. please leave it untouched.
            else
            {
                // interleave this [send fragment + wait sync response] logic
                for (int idx = 0; idx < m_fragmentList.Fragments.Count; idx++)
                {
                    // Get the next fragment
                    ProtocolV1Fragment fragment = m_fragmentList.Fragments[idx];

                    // The same characteristic carries outgoing fragments and incoming
                    // notifications.
                    notifyCharacteristic.SetValue(fragment.Encoded);

                    // Reset discards a signal left from an earlier write, so the wait below
                    // matches this fragment's confirmation.
                    m_characteristicWriteSync.Reset();
                    // send fragment
                    var writeStatus = bluetoothGatt.WriteCharacteristic(notifyCharacteristic);
                    // no write confirmation is awaited for the C08C00 fragment
                    if (QuaroFen.Util.ByteArrayToHexString(fragment.Encoded) != "C08C00")
                    {
                        // Let time for the device to process the request (e.g. retrieve Histo. or ATS)
                        if (false == m_characteristicWriteSync.WaitOne(500))
                        {
                            // A missed 500 ms confirmation stops the loop, and the remaining
                            // fragments are not sent. For example, with three fragments and no
                            // confirmation for the second, the third is skipped and the task
                            // faults.
                            writeSuccessfull = false;
                            break;
                        }
                    }
                }
            }

            // A Disconnected callback may already have faulted the source, so each completion
            // first checks IsAwaitingState; the TrySet calls also avoid throwing if the state
            // changes in between.
            if (false == writeSuccessfull)
            {
                log.DebugCom(LOG_SENDER, "BLE OUT COMPLETE APDU < {0} has errored during transmit !!", payload);

                if (GattCallback.IsAwaitingState(sendResponseTaskSource.Task))
                    sendResponseTaskSource.TrySetException(new LinkLossException(LinkLossStatus.COMMAND_TRANSMIT_ERROR, "Transmit error in SendDataAsync()"));
            }
            else if (GattCallback.IsAwaitingState(sendResponseTaskSource.Task))
            {
                sendResponseTaskSource.TrySetResult(true);
            }

            return sendResponseTaskSource.Task;
        }

        /// <summary>
        /// Both entry points share one transmit path; the flag only changes how the fragment list
        /// is built.
        /// </summary>
        public Task<bool> SendExtensionAsync(byte[] extensionFragment)
        {
            return SendPayloadAsync(extensionFragment, true);
        }

        public Task<bool> SendDataAsync(byte[] response)
        {
            return SendPayloadAsync(response, false);
        }

        #region Callback

        /// <summary>
        /// Receives the platform's GATT events and completes the owning client's task sources,
        /// reading and writing the client's private fields directly.
        /// </summary>
        private class GattCallback : BtGattCallback
        {
            protected BluetoothLEClient channel = null;

            public GattCallback(BluetoothLEClient channel)
            {
                this.channel = channel;
            }

            /// <summary>
            /// Only an END_OF_TRANSACTION fragment with a payload of exactly two bytes can match.
            /// The value is compared as an EndOfTransactionMessage, and the range test depends on
            /// the enum's numeric order with both bounds included. Any other type or length gives
            /// false.
            /// </summary>
            private bool IsUnexpectedBleMessage(ProtocolV1FragmentType receivedFragmentType, byte[] receivedPayload)
            {
                // Check for EOT message and filter off all those we do not expect to be directed to the HCE
                // with reader in unexpected state, including any standard error message (start 0x6xxx) which we
                // do not have any expectation on the BLE
                if (receivedFragmentType == ProtocolV1FragmentType.END_OF_TRANSACTION && receivedPayload.Length == 2)
                {
                    ushort eotData = QuaroFen.Util.GetUInt16(receivedPayload);

                    EndOfTransactionMessage eotMessage = (EndOfTransactionMessage)eotData;

                    if (eotMessage == EndOfTransactionMessage.ERROR_COMMAND_CHAINING_WAITING_NEXT ||
                        (eotMessage >= EndOfTransactionMessage.ALREADY_ACTIVATED_WIRED_POWERED && eotMessage <= EndOfTransactionMessage.BUFFER_OVERFLOW))
                    {
                        return true;
                    }
                }

                return false;
            }

            public void HandleCharacteristicChange(BtGattCharacteristic characteristic)
            {
                // A null value is logged and dropped without touching the builder.
                if (characteristic.GetValue() == null)
                {
                    channel.log.Error(LOG_SENDER, "Null characteristic data !?");
                    return;
                }

                // verify if it was a reader request or an answer to our query
                byte[] fragment = characteristic.GetValue();
               
                // wait that it has been fully formed at driver level and validated
                if (true == channel.m_payloadBuilder.ProcessFragment(fragment))
                {
                    // ProcessFragment returned true, so this was the final fragment. The fragment
                    // type is read before GetPayloadAndReset clears the builder for the next
                    // payload.
                    channel.log.DebugCom(LOG_SENDER, "Last Rx fragment coming from reader: {0}", fragment);

                    ProtocolV1FragmentType fragmentType = channel.m_payloadBuilder.LastProcessedFragmentType;

                    byte[] payload = channel.m_payloadBuilder.GetPayloadAndReset();

                    channel.log.DebugCom(LOG_SENDER, "BLE Rx payload: {0}", payload);

                    bool doDebug = true;
                    // Blocks the callback thread in 5 ms steps until ReceiveDataAsync arms a read.
                    // A payload that arrives before the app asks for it is therefore held here
                    // rather than lost.
                    while (false == channel.characteristicReadTaskSourceCreated)
                    {
                        if(doDebug)
                        {
                            doDebug = false;
                            channel.log.Debug(LOG_SENDER, "characteristicReadTaskSourceCreated => wait for validation");
                        }

                        // we may receive a response even after the readTask has been canceled,
                        // for example when we just stopped a delayed reception task as we received the whole
                        // some data over GATT. Just verify if there is a partner to receive this response, or
                        // simply skip it
                        if (!channel.m_isConnected)
                        {
                            if (null != channel.characterisiticReadTaskSource)
                            {
                                if (IsAwaitingState(channel.characterisiticReadTaskSource.Task))
                                {
                                    channel.characterisiticReadTaskSource.SetException(new LinkLossException(LinkLossStatus.LINK_LOST_HANDLED_BY_APP,
                                               "Unexpected BLE Disconnect while waiting for App to retrieve pending message"));
                                    channel.log.Warning(LOG_SENDER, "Cancelling the characterisiticRead task source due to undue BLE Disconnect while waiting for App to retrieve pending message..");
                                }
                                else
                                    channel.log.Warning(LOG_SENDER, "not connected, and characteristicReadTaskSource is not awaiting !");
                            }
                            else
                                channel.log.Warning(LOG_SENDER, "not connected, and characteristicReadTaskSource is null !");
                        
                            // The finished payload is discarded when the link dropped during the
                            // wait.
                            return;
                        }

                        Thread.Sleep(5);
                    }

                    channel.log.Debug(LOG_SENDER, "characteristicReadTaskSourceCreated => validated");

                    // reset for next reception
                    channel.characteristicReadTaskSourceCreated = false;

                    // mark transaction as completed
                    if (null != channel.characterisiticReadTaskSource)
                    {
                        // The flag was cleared just above, so each ReceiveDataAsync call takes
                        // exactly one payload. A source that has already completed or been
                        // cancelled, for instance by Close, drops the payload.
                        if (IsAwaitingState(channel.characterisiticReadTaskSource.Task))
                        {
                            // An error end-of-transaction message reaches the app as a
                            // LinkLossException carrying the payload in hex, not as data.
                            if (true == this.IsUnexpectedBleMessage(fragmentType, payload))
                            {
                                channel.characterisiticReadTaskSource.SetException(new LinkLossException(LinkLossStatus.LINK_LOST_HANDLED_BY_APP,
                                       "Unexpected BLE Extension Error message : " + QuaroFen.Util.ByteArrayToHexString(payload)));
                                channel.log.Warning(LOG_SENDER, "Cancelling the characterisiticRead task source due to unexpected BLE Extension error message..");
                            }
                            else
                            {
                                channel.characterisiticReadTaskSource.SetResult(payload);
                            }
                        }
                    }
                }
                else
                    channel.log.DebugCom(LOG_SENDER, "Accumulating Rx fragment coming from reader: {0}", fragment);
            }

            /// <summary>
            /// True for every status except RanToCompletion, Faulted and Canceled. A new
            /// TaskCompletionSource task starts in WaitingForActivation, so it counts as awaiting.
            /// </summary>
            internal static bool IsAwaitingState(Async.Task task)
            {
                switch (task.Status)
                {
                    case Async.TaskStatus.RanToCompletion:
                    case Async.TaskStatus.Faulted:
                    case Async.TaskStatus.Canceled:
                        return false;

                    default:
                        break;
                }

                return true;
            }

            private bool SetNotifyCharacteristic()
            {
     
                // Scans the discovered services, and the first whose UUID matches the service
                // constant in its first 30 characters wins.
                IList<BtGattService> services = channel.bluetoothGatt.Services;

                channel.log.Debug(LOG_SENDER, "services count = {0}", services.Count);

                foreach (BtGattService service in services)
                {
                    // Android typically returns "0000XXXX-0000-1000-8000-00177A000002" where "XXXX" is the Alias/header.
                    string uuid = service.Uuid.ToString().Substring(0, 30).ToUpper();
                    string uuidServiceUUID = BLEConstants.SEOS_SERVICE_UUID.Substring(0, 30);
                    if (uuid.Equals(uuidServiceUUID))
                    {
                        // The characteristic UUID takes the constant's first 30 characters plus
                        // the service UUID's remaining characters, which is 6 in the standard
                        // 36-character form. Both UUIDs therefore share the same tail.
                        string uuidCharacteristique = BLEConstants.SEOS_COMMAND_RESP_CHAR_UUID.Substring(0, 30) + service.Uuid.ToString().Substring(30);
                        channel.notifyCharacteristic = service.GetCharacteristic(Java.Util.UUID.FromString(uuidCharacteristique));
                        if (null != channel.notifyCharacteristic)
                            channel.log.Debug(LOG_SENDER, channel.notifyCharacteristic.Uuid.ToString());
                        // Returns true on a service match even when the characteristic lookup gave
                        // null; SubscribeToServicesAsync then reports false.
                        return true;
                    }
                }
                return false;
            }
            
            public override void OnConnectionStateChange(BtGatt gatt, BtGattStatus status, BtProfileState newState)
            {
                // The status is only logged. newState alone picks the branch, and states other
                // than Disconnected and Connected are ignored.
                base.OnConnectionStateChange(gatt, status, newState);

                channel.log.Debug(LOG_SENDER, "GattStatus = " + status.ToString() +  " ProfileState = " + newState.ToString());

                // clearly indicate here if we were ever connected and assess if stil possible to proceed
                switch (newState)
                {
                    // Ends every pending operation. The read, send, discovery and connect sources
                    // fault with LinkLossException under different statuses, while the disconnect
                    // source completes with true.
                    case BtProfileState.Disconnected:

                        channel.m_isConnected = false;

                        // Make sure that task source is cancelled, and that the next connection arms its own read.
                        channel.characteristicReadTaskSourceCreated = false;
                        if (null != channel.characterisiticReadTaskSource)
                        {
                            if (IsAwaitingState(channel.characterisiticReadTaskSource.Task))
                            {
                                channel.characterisiticReadTaskSource.TrySetException(new LinkLossException(LinkLossStatus.LINK_LOST_HANDLED_BY_APP,
                                                                                        "Unexpected BLE Disconnect during reception"));
                                channel.log.Warning(LOG_SENDER, "Cancelling the characterisiticRead task source due to unexpected BLE Disconnect during reception..");
                            }
                        }

                        if (null != channel.sendResponseTaskSource)
                        {
                            if (IsAwaitingState(channel.sendResponseTaskSource.Task))
                            {
                                channel.sendResponseTaskSource.TrySetException(new LinkLossException(LinkLossStatus.COMMAND_TRANSMIT_ERROR,
                                                                                "Unexpected  BLE Disconnect during transmission"));
                                channel.log.Warning(LOG_SENDER, "Cancelling the characterisiticWrite task source to unexpected BLE Disconnect during transmission....");
                            }
                        }

                        if (null != channel.discoverServicesTaskSource)
                        {
                            if (IsAwaitingState(channel.discoverServicesTaskSource.Task))
                            {
                                channel.discoverServicesTaskSource.TrySetException(new LinkLossException(LinkLossStatus.UNDEFINED,
                                                                                   "Unexpected  BLE Disconnect during DiscoverService request"));
                                channel.log.Warning(LOG_SENDER, "Cancelling the discoverServices task source to unexpected BLE Disconnect during DiscoverService request....");
                            }
                        }

                        if (null != channel.connectTaskSource)
                        {
                            if (IsAwaitingState(channel.connectTaskSource.Task))
                            {
                                channel.connectTaskSource.TrySetException(new LinkLossException(LinkLossStatus.DEVICE_NOT_REACHABLE,
                                                                               "Unexpected  BLE Disconnect during Connection request"));
                                channel.log.Warning(LOG_SENDER, "Cancelling the connect task source to unexpected BLE Disconnect during Connect request....");
                            }
                        }

                        if (null != channel.disconnectTaskSource)
                        {
                            if (IsAwaitingState(channel.disconnectTaskSource.Task))
                            {
                                // do not use SetException() but observe the disconnectTask outcome in DisconnectAsynch() to rethrow an exception
                                // is receiving a Disconnect indication with status == 133 while already disconnected so
                                // no need to report the link loss back to upper layer.
                                
                                channel.disconnectTaskSource.TrySetResult(true);
                                channel.log.Warning(LOG_SENDER, "Validate the disconnect task source on expected disconnect state....");
                            }
                        }
                        break;

                    case BtProfileState.Connected:
                        // Set before the connect source completes, so ConnectAsync's awaiter
                        // already sees the link as up.
                        channel.m_isConnected = true;

                        if (null != channel.connectTaskSource)
                        {
                            if (IsAwaitingState(channel.connectTaskSource.Task))
                            {
                                channel.connectTaskSource.TrySetResult(true);
                                channel.log.Debug(LOG_SENDER, "Validate the connect task source on expected connect state....");
                            }
                        }
                        break;

                    default:
                        break;
                }
            }

            public override void OnServicesDiscovered(BtGatt gatt, BtGattStatus status)
            {
                base.OnServicesDiscovered(gatt, status);

                channel.log.Debug(LOG_SENDER, "OnServicesDiscovered");

                // A late or repeated discovery callback is ignored once the source has completed
                // or been cancelled.
                if (null != channel.discoverServicesTaskSource)
                {
                    if (IsAwaitingState(channel.discoverServicesTaskSource.Task))
                    {
                        channel.log.Debug(LOG_SENDER, "discoverServicesTaskSource valid");

                        channel.log.Debug(LOG_SENDER, "OnServicesDiscovered GattStatus = {0}", status);

                        bool isSuccess = false;
                        if (BtGattStatus.Success == status)
                        {
                            // identify the notify characteristic
                            if (this.SetNotifyCharacteristic())
                            {
                                channel.discoverServicesTaskSource.SetResult(true);
                                isSuccess = true;
                            }
                            else
                            {
                                channel.log.Debug(LOG_SENDER, "no matching service identified");
                                
                            }
                        }

                        // Both a failing status and a missing service end the task with false
                        // rather than an exception.
                        if (!isSuccess)
                            channel.discoverServicesTaskSource.SetResult(false);
                    }
                }
            }

            public override void OnDescriptorRead(BtGatt gatt, BtGattDescriptor descriptor, BtGattStatus status)
            {
                base.OnDescriptorRead(gatt, descriptor, status);
            }

            public override void OnDescriptorWrite(BtGatt gatt, BtGattDescriptor descriptor, BtGattStatus status)
            {
                base.OnDescriptorWrite(gatt, descriptor, status);

                // Any descriptor write completion is taken as the subscription result, true only
                // for a Success status.
                if (null != channel.suscribeToServicesTaskSource)
                {
                    if (IsAwaitingState(channel.suscribeToServicesTaskSource.Task))
                    {
                        if (BtGattStatus.Success == status)
                            channel.suscribeToServicesTaskSource.SetResult(true);
                        else
                            channel.suscribeToServicesTaskSource.SetResult(false);
                    }
                }
            }

            public override void OnCharacteristicRead(BtGatt gatt, BtGattCharacteristic characteristic, BtGattStatus status)
            {
                base.OnCharacteristicRead(gatt, characteristic, status);

                // Reads with a failing status are dropped; successful ones go through the same
                // reassembly as notifications.
                if (BtGattStatus.Success == status)
                {
                    this.HandleCharacteristicChange(characteristic);
                }
            }

            public override void OnCharacteristicChanged(BtGatt gatt, BtGattCharacteristic characteristic)
            {
                base.OnCharacteristicChanged(gatt, characteristic);

                // distribute the paylod .. assume status is valid
                this.HandleCharacteristicChange(characteristic);
            }

            public override void OnCharacteristicWrite(BtGatt gatt, BtGattCharacteristic characteristic, BtGattStatus status)
            {
                base.OnCharacteristicWrite(gatt, characteristic, status);

                // Signals the sender only while its source is still awaiting. A failed write is
                // only logged, so SendPayloadAsync times out after 500 ms and faults the send.
                if (null != channel.sendResponseTaskSource)
                {
                    if (IsAwaitingState(channel.sendResponseTaskSource.Task))
                    {
                        if (BtGattStatus.Success == status)
                            channel.m_characteristicWriteSync.Set();
                        else
                            channel.log.Error(LOG_SENDER, "OnCharacteristicWrite failure !");
                    }
                }
            }
        }
        #endregion

    

        #region IDisposable

        public void Dispose()
        {
            // Logs on every call but closes only the first time. The finalizer also calls this, so
            // Close can run on the finalizer thread.
            log.Debug(LOG_SENDER, "Dispose() invoked");

            if (!m_disposed)
            {

                // Ensure that Peripheral and Central gets closed
                m_disposed = true;

                // cleanup
                this.Close();
            }
        }

        ~BluetoothLEClient()
        {
            // Reaches Close only when Dispose was not called earlier.
            this.Dispose();
        }
        #endregion    
    }


}
