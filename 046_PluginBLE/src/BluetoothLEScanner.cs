/*
 * Wraps Android's Bluetooth LE scanner to produce an observable stream of named devices whose
 * advertised service UUIDs match a fixed prefix. Scan() connects each subscriber to the shared
 * ScanResultReceived subject and starts a timer that calls RunScan at once and then every five
 * seconds. Each RunScan starts the platform scan, waits BLE_SCAN_START_DURATION, then stops it.
 * LollipopScanCallback filters results and builds BLEDeviceInfo values, which are pushed through
 * the subject on the application's synchronization context. m_isScanning and m_scanCallback are
 * shared by the scan runs and the disposal path.
 */
using Android.Bluetooth;
using Android.Bluetooth.LE;
using Android.OS;
using Plugin.BLE.Abstractions;
using Plugin.CurrentActivity;
using Plugin.Logging.Abstractions;
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using QuaroFen;

namespace Plugin.BLE
{
    /// <summary>
    /// This class is a wrapper around the BluetoothLeScanner in Android
    /// to make it easier and more testable. 
    /// </summary>
    public class BluetoothLEScanner : Java.Lang.Object, IBluetoothLEScanner
    {
        private BluetoothAdapter m_bluetoothAdapter;
        private ILogService m_log;
        /// <summary>
        /// Created once on the first scan and reused, so StopScan receives the same instance that
        /// StartScan registered.
        /// </summary>
        private ScanCallback m_scanCallback;
        private bool m_isScanning = false;
        private const string LOG_SENDER = "BluetoothLEScanner";

        /// <summary>
        /// Every Scan() subscription forwards from this one subject, so each subscriber sees
        /// results from any running scan.
        /// </summary>
        public Subject<BLEDeviceInfo> ScanResultReceived { get; }
            = new Subject<BLEDeviceInfo>();

        public BluetoothLEScanner(ILogService logService)
        {
            m_log = logService;
            // The adapter may be null; RunScan then returns false instead of scanning.
            var bluetoothManager = (BluetoothManager)CrossCurrentActivity.Current.Activity.GetSystemService("bluetooth");
            m_bluetoothAdapter = bluetoothManager.Adapter;
            if (m_bluetoothAdapter == null)
            {
                m_log.Error(LOG_SENDER, "Failed to get the Bluetooth Adapater");
                return;
            }
        }

        private async Task<bool> RunScan()
        {
            // Reports success without starting anything when a timer tick arrives while an earlier
            // scan is still inside its delay, so scans never overlap.
            if (m_isScanning)
                return true;
            var bleScanner = m_bluetoothAdapter?.BluetoothLeScanner;
            if (bleScanner == null)
                return false;
            // Set before the await so a tick arriving during the delay sees the flag and skips.
            m_isScanning = true;
            
            if (m_scanCallback == null)
            {
                m_scanCallback = new LollipopScanCallback(m_log, bInfo =>
                {
                    RunOnMainThread(() =>
                    {
                        ScanResultReceived.OnNext(bInfo);
                    });
                });
            }

            RunOnMainThread(() =>
            {
                bleScanner.StartScan(m_scanCallback);
            });
            // Scanning lasts only this long; StopScan is then posted, so the run ends regardless
            // of results.
            await Task.Delay(BLEConstants.BLE_SCAN_START_DURATION);
            RunOnMainThread(() =>
            {
                bleScanner.StopScan(m_scanCallback);
            });

            m_isScanning = false;
            return true;
        }

        public IObservable<BLEDeviceInfo> Scan()
        {
            return Observable.Create<BLEDeviceInfo>(ob =>
            {
                var scan = ScanResultReceived.AsObservable().Subscribe(ob.OnNext);

                // StartWith(-1) fires the first scan immediately instead of after five seconds;
                // later ticks come every five seconds.
                var timer = Observable
                    .Interval(TimeSpan.FromSeconds(5))
                    .StartWith(-1)
                    .Subscribe(async x => await RunScan());

                // Runs on unsubscribe: it posts a StopScan if a scan is still running and clears
                // the flag so the next Scan() can start fresh.
                return () =>
                {
                    m_log.Debug(LOG_SENDER, "Disposing the scan ..");
                    if (m_isScanning)
                    {
                        RunOnMainThread(() =>
                        {
                            m_bluetoothAdapter.BluetoothLeScanner?.StopScan(m_scanCallback);
                        });
                    }

                    m_isScanning = false;
                    scan.Dispose();
                    timer.Dispose();
                };
            });
        }

        /// <summary>
        /// Posts the action asynchronously to the Android application's synchronization context and
        /// returns without waiting for it to run.
        /// </summary>
        void RunOnMainThread(Action action)
        {
            var handler = Android.App.Application.SynchronizationContext;
            handler.Post(_ => action.Invoke(), null);
        }

        public class LollipopScanCallback : ScanCallback
        {
            private const string DEFAULT_GLOBAL_UUID = "00009800-0000-1000-8000-00177A";

            readonly Action<BLEDeviceInfo> callback;
            readonly ILogService logService;

            public LollipopScanCallback(ILogService logService, Action<BLEDeviceInfo> callback)
            {
                this.callback = callback;
                this.logService = logService;
            }

            /// <summary>
            /// Returns true as soon as any non-null service UUID matches the prefix. A 36-character
            /// UUID string is longer than the 30-character prefix, so its first 30 uppercase
            /// characters are compared; if none match, or the list is null, the result is false.
            /// </summary>
            private static bool IsValidUUID(ScanRecord record)
            {
                // only send valid devices to the callback
                var uuids = record.ServiceUuids;
                if (uuids == null) return false;
                foreach (var u in uuids)
                {
                    if (u != null)
                    {
                        var uuidString = u.ToString().ToUpper();
                        // A string no longer than the prefix is skipped, which keeps Substring
                        // within range.
                        if (uuidString.Length > DEFAULT_GLOBAL_UUID.Length)
                        {
                            var prefix = uuidString.Substring(0, DEFAULT_GLOBAL_UUID.Length);
                            if (prefix == DEFAULT_GLOBAL_UUID)
                                return true;                            
                        }                         
                    }                                    
                }
                return false;
            }

            public override void OnScanResult(ScanCallbackType callbackType, ScanResult result)
            {
                if (!IsValidUUID(result.ScanRecord))
                {
                    logService.Debug(BluetoothLEScanner.LOG_SENDER, "LeScanCallback : Not valid UUID");
                    return;
                }
                // Devices that pass the UUID check but have an empty or whitespace name are logged
                // and dropped.
                if (string.IsNullOrEmpty(result.Device.Name) || string.IsNullOrWhiteSpace(result.Device.Name))
                {
                    logService.Warning(BluetoothLEScanner.LOG_SENDER, "Valid UUID but non name");
                    return;
                }

                var info = new BLEDeviceInfo
                {
                    Address = result.Device.Address,
                    Name = result.Device.Name,
                    RSSI = result.Rssi,
                    DateLastSeen = DateTime.Now
                };
                // DateLastSeen uses local time at the moment the callback runs.
                callback.Invoke(info);
            }
            /// <summary>
            /// Failures are only logged; RunScan still stops the scan after its delay, and the
            /// timer tries again on the next tick.
            /// </summary>
            public override void OnScanFailed(ScanFailure errorCode)
            {
                base.OnScanFailed(errorCode);
                logService.Error(BluetoothLEScanner.LOG_SENDER, $"Scan failed with ${errorCode.GetDescription()}");
            }
        }


    }
}
