/*
 * View model for a screen that scans for Bluetooth LE readers, lists the devices it hears and lets
 * the user pick one or clear a stored tag. OnActivate starts a 10-second Rx timer that prunes
 * stale entries and, when the host supports BLE, begins a scan whose reports flow into
 * UpdateNearbyDevices. Both paths change scannedDevices while holding _syncObj.
 * StartStopScanCommand toggles scanning, tapping a device stops the scan and loads the shared
 * DeviceContext, and CloseCommand stops the scan before closing the modal.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using QuaroFen.ArtemisManager.Extensions;
using QuaroFen.ArtemisManager.Interfaces;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Models;
using CommonServiceLocator;
using Plugin.BLE.Abstractions;
using Plugin.Connectivity.Abstractions;
using Plugin.Logging.Abstractions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace QuaroFen.ArtemisManager.Portable.ViewModel
{
    public class ManageBLEReadersViewModel : BaseViewModel
    {
        public ManageBLEReadersViewModel(AppState appState,  
                                         ILogService logService,
                                         INavigator navService,
                                         ICache appCache,
                                         IBluetoothLEScanner bleScanner,
                                         DeviceContext deviceContext,
                                         INavigator navigationService,
                                         IHostDeviceInfoService deviceInfoService,
                                         IBluetoothLEChannel bleChannel)
        {
            this.navigationService = navigationService;
            this.bleScanner = bleScanner;
            this.deviceContext = deviceContext;
            this.deviceInfoService = deviceInfoService;
            this.bleChannel = bleChannel;
            this.appState = appState;
            this.logService = logService;
            this.navService = navService;
            this.appCache = appCache;

            this.IsBLEEnabled = true;
            this.ScanButtonTitle = "Start Scan";

            this.scannedDevices = new ObservableCollection<BLEDeviceInfo>();
        }

        public bool HasDiscoveredReaders => this.scannedDevices.Count > 0;

        /// <summary>
        /// Shared by every instance; Sort uses it to order devices, and the order it defines is the
        /// order the list shows.
        /// </summary>
        private static readonly IComparer<BLEDeviceInfo> rssiComparer = new BLEDeviceInfoSortedByRssi();

        /// <summary>
        /// Bubble sort done in place on the observable collection, so bound views see each move.
        /// Each outer pass settles the last unsorted slot, so i shrinks by one. A swap is done as
        /// Remove then Insert: for [A,B] with Compare(A,B) &gt; 0, removing A gives [B], and
        /// inserting A at index 1 gives [B,A].
        /// </summary>
        public  void Sort()
        {
            for (int i = scannedDevices.Count - 1; i >= 0; i--)
            {
                for (int j = 1; j <= i; j++)
                {
                    var left = scannedDevices[j - 1];
                    var right = scannedDevices[j];

                    if (rssiComparer.Compare(left, right) > 0)
                    {
                        scannedDevices.Remove(left);
                        scannedDevices.Insert(j, left);
                    }
                }
            }
        }

        /// <summary>
        /// Guards scannedDevices against the scan callback and the stale-device timer running at
        /// the same time.
        /// </summary>
        private object _syncObj = new object();

        /// <summary>
        /// Merges one scan report into the list, matching devices by Address. A device already
        /// listed is updated in place, so its position only changes through Sort. A new device
        /// takes its TaggedName from appState.BLEDeviceTags before it is added. The list is
        /// re-sorted after every report, because RSSI changes on each one.
        /// </summary>
        private void UpdateNearbyDevices(BLEDeviceInfo dInfo)
        {
            lock (_syncObj)
            {
                this.logService.Info(nameof(ManageBLEReadersViewModel), $"{dInfo.Name} - {dInfo.Address} [*]");

                var de = scannedDevices.FirstOrDefault(d => d.Address == dInfo.Address);

                if (de != null)
                {
                    de.RSSI = dInfo.RSSI;
                    de.Name = dInfo.Name;
                    de.DateLastSeen = dInfo.DateLastSeen;
                }
                else
                {
                    this.logService.Info(nameof(ManageBLEReadersViewModel), "Adding .. " + scannedDevices.Count);

                    if (appState.BLEDeviceTags.ContainsKey(dInfo.Address))
                    {
                        dInfo.TaggedName = appState.BLEDeviceTags[dInfo.Address];
                    }

                    this.scannedDevices.Add(dInfo);
                }

                Sort();
                this.RaisePropertyChanged(() => HasDiscoveredReaders);
            }
        }

        /// <summary>
        /// Runs on each 10-second timer tick and does nothing unless a scan is active.
        /// </summary>
        private void RemoveStaleDevices()
        {
            if (!IsScanning)
            {
                return;
            }

            lock (_syncObj)
            {
                // A device last seen more than 8 seconds ago is dropped; one seen 9 seconds ago
                // goes. Because the check runs only every 10 seconds, an entry can stay listed for
                // up to about 18 seconds. ToList takes a snapshot so the collection is not changed
                // while it is being enumerated.
                var staleDevices = scannedDevices.Where(d => (DateTime.Now - d.DateLastSeen).TotalSeconds > 8).ToList();

                staleDevices.ForEach(item => this.logService.Info(nameof(ManageBLEReadersViewModel),
                                                                  $"Removing {item.Address}"));

                staleDevices.ForEach(item => this.scannedDevices.Remove(item));
                this.RaisePropertyChanged(() => HasDiscoveredReaders);
            }
        }
        #region View Model Properties

        private bool isScanning;
        private bool isBLEEnabled;
        private string scanButtonTitle;

        public string ScanButtonTitle
        {
            get { return this.scanButtonTitle; }
            set { Set(() => ScanButtonTitle, ref this.scanButtonTitle, value); }
        }

        public bool IsScanning
        {
            get => this.isScanning;

            set
            {
                // Set returns true only when the value actually changes, so the title and the
                // command state are refreshed only on a real transition.
                if (Set(() => IsScanning, ref this.isScanning, value))
                {
                    ScanButtonTitle = IsScanning ? "Stop Scan" : "Start Scan";
                    this.StartStopScanCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public bool IsBLEEnabled
        {
            get => this.isBLEEnabled;
            set => Set(() => this.IsBLEEnabled, ref this.isBLEEnabled, value);
        }

        /// <summary>
        /// Read from the host service on each access; OnActivate checks it before starting a scan.
        /// </summary>
        public bool HasBLESupport => this.deviceInfoService.HasBLESupport;

        public ObservableCollection<BLEDeviceInfo> ScannedDevices => scannedDevices;

        private AsyncRelayCommand scanDeviceCommand;
        private RelayCommand<BLEDeviceInfo> bleDeviceTappedCommand;
        private AsyncRelayCommand closeCommand;
        private AsyncRelayCommand<BLEDeviceInfo> removeTagCommand; 
        #endregion

        #region ViewModel Commands

        /// <summary>
        /// Created once, on first access. It ends any scan before closing the modal page, so no
        /// scan callbacks keep arriving after the page is gone.
        /// </summary>
        public AsyncRelayCommand CloseCommand =>
            closeCommand ?? (closeCommand = (new AsyncRelayCommand(() =>
            {
                StopScan();
                return this.navigationService.PopModalAsync(true);
            })));

        /// <summary>
        /// async void, so the awaited scan start finishes after this method has returned to the
        /// caller. The timer subscription is stored so OnDeactivate can dispose it.
        /// </summary>
        public override async void OnActivate()
        {
            base.OnActivate();

            staleDeviceSubscription = Observable.Interval(TimeSpan.FromSeconds(10)).Subscribe(_ => {
                RemoveStaleDevices();
            });

            if (HasBLESupport)
            {
                await DoScanDevices();
            }
        }

        public override void OnDeactivate()
        {
            base.OnDeactivate();
            staleDeviceSubscription?.Dispose();
        }

        /// <summary>
        /// Disposing the subscription ends the scan's callbacks. The null check covers the case
        /// where no scan was ever started.
        /// </summary>
        private void StopScan()
        {
            this.scanSubscription?.Dispose();
            this.IsScanning = false;
        }

        private async Task DoScanDevices()
        {
            if (IsScanning)
            {
                return;
            }

            IsBLEEnabled = true;

            BLEState bleState;

            // Polls every 500 ms until the adapter reports a known state, so the method can wait
            // indefinitely while the state stays Unknown.
            while ((bleState = this.deviceInfoService.BLEState) == BLEState.Unknown)
                await Task.Delay(500);

            // When powered off, the flag is cleared so the view can show BLE as disabled. Any
            // other state besides PoweredOn leaves the flag true and starts no scan.
            if (bleState == BLEState.PoweredOff)
            {
                IsBLEEnabled = false;
                return;
            }

            if (bleState == BLEState.PoweredOn)
            {
                IsBLEEnabled = true;

                this.logService.Info(nameof(ManageBLEReadersViewModel), "Scanning started at " + DateTime.UtcNow);

                this.scanSubscription = bleScanner.Scan().Subscribe(d =>
                {
                    UpdateNearbyDevices(d);
                });

                // Set only after subscribing, so an early return above leaves IsScanning false.
                IsScanning = true;
            }
        }

        /// <summary>
        /// Toggles between stopping and starting. Starting clears the old list first, so devices
        /// from an earlier scan do not linger. Both branches return true.
        /// </summary>
        private async Task<bool> DoStartStopScan()
        {
            if (IsScanning)
            {
                StopScan();
                return true;
            }

            scannedDevices.Clear();
            this.RaisePropertyChanged(() => HasDiscoveredReaders);
            await DoScanDevices();

            return true;
        }

        public AsyncRelayCommand StartStopScanCommand =>
            scanDeviceCommand ?? (scanDeviceCommand = new AsyncRelayCommand(() =>
            {
                return DoStartStopScan();
            }));

        /// <summary>
        /// Stops scanning, then gives the shared DeviceContext a fresh ReaderInfo, the chosen
        /// device and the BLE channel, replacing whatever those properties held before.
        /// </summary>
        private void DoSelectBLEDevice(BLEDeviceInfo deviceInfo)
        {
            StopScan();

            deviceContext.ReaderInfo = new ReaderInfo();
            deviceContext.DeviceInfo = deviceInfo;
            deviceContext.CommunicationChannel = bleChannel;
        }

        /// <summary>
        /// Removes the device's tag in three places: the dictionary stored in the cache under
        /// "Tagged-Ble-Devices", appState.BLEDeviceTags, and the TaggedName of any listed device
        /// with that address. The activity popup is shown first, and the finally block closes it
        /// even if a cache call throws.
        /// </summary>
        private async Task RemoveTagAsync(BLEDeviceInfo deviceInfo)
        {
            await navService.PushPopupAsync("ActivityIndicatorPopupPageKey", null, true);
            try
            {
                var key = deviceInfo.Address;
                var dict = await appCache.GetObject<Dictionary<string, string>>("Tagged-Ble-Devices");
                // The dictionary is changed and then written back whole, so it replaces the cached
                // copy.
                dict.Remove(key);

                await appCache.InsertObject<Dictionary<string, string>>("Tagged-Ble-Devices", dict);

                this.appState.BLEDeviceTags.Remove(key);

                foreach (var d in scannedDevices)
                {
                    if (d.Address == key)
                    {
                        d.TaggedName = String.Empty;
                    }
                }
            }
            finally
            {
                await navService.PopPopupAsync(true);
            }
        }

        public RelayCommand<BLEDeviceInfo> BLEDeviceTappedCommand =>
            bleDeviceTappedCommand ?? (bleDeviceTappedCommand = new RelayCommand<BLEDeviceInfo>(
                                          deviceInfo =>
                                          { 
                                              DoSelectBLEDevice(deviceInfo);
                                          }));

        public AsyncRelayCommand<BLEDeviceInfo> RemoveTagCommand =>
            removeTagCommand ?? (removeTagCommand = new AsyncRelayCommand<BLEDeviceInfo>(
                                          deviceInfo =>
                                          {
                                              return RemoveTagAsync(deviceInfo);
                                          }));
        #endregion

        /// <summary>
        /// Holds the devices from the current scan. UpdateNearbyDevices and RemoveStaleDevices
        /// change it only while holding _syncObj, and DoStartStopScan clears it when a new scan
        /// starts.
        /// </summary>
        private readonly ObservableCollection<BLEDeviceInfo> scannedDevices;
        private readonly AppState appState;
        private readonly INavigator navigationService;
        private readonly IBluetoothLEScanner bleScanner;
        private readonly DeviceContext deviceContext;
        private readonly IHostDeviceInfoService deviceInfoService;
        private readonly IBluetoothLEChannel bleChannel;
        private readonly ILogService logService;
        private readonly INavigator navService;
        private readonly ICache appCache;
        /// <summary>
        /// Set by DoScanDevices and disposed in StopScan.
        /// </summary>
        private IDisposable scanSubscription;
        /// <summary>
        /// Created in OnActivate and disposed in OnDeactivate.
        /// </summary>
        private IDisposable staleDeviceSubscription;
    }
}
