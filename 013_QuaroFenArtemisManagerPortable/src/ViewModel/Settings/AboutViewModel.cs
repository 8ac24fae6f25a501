/*
 * Fills the About screen's lists of label and value pairs for app version, policy links, endpoint
 * status and Bluetooth status. The constructor adds the version row once. Every activation and the
 * refresh command run Reload, which adds the policy links the first time, rebuilds the endpoint
 * rows after refreshing data from the admin service, and rebuilds the Bluetooth row. IsBusy stops
 * reloads from overlapping, and both commands report that they cannot execute while it is set.
 * Network and microservice failures are logged and shown as alerts, and other exceptions are not
 * caught here.
 */
using System;
using System.Threading.Tasks;
using System.Text;
using GalaSoft.MvvmLight.Command;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.Exceptions;
using QuaroFen.ArtemisManager.Interfaces;
using Plugin.BLE.Abstractions;
using Acr.UserDialogs;

namespace QuaroFen.ArtemisManager.Portable.ViewModel.Settings
{
    public class AboutViewModel : BaseViewModel
    {
        #region Variables

       /// <summary>
       /// Gives the Bluetooth state and the BLE support flag that ReloadDeviceInfo turns into a
       /// message.
       /// </summary>
       private readonly IHostDeviceInfoService mobDeviceInfoService;
        private readonly INavigator navService;
        /// <summary>
        /// Its RefreshAsync is awaited before appState.SeosAdminInfo is read, so the endpoint rows
        /// depend on that refresh updating the shared AppState.
        /// </summary>
        private readonly ISeosAdminService seosAdminService;
        private readonly AppState appState;

        private RelayCommand _refreshCommand;
        private RelayCommand _closeCommand;

        private readonly IUserDialogs _dialogService;
        private const string LOG_SENDER = nameof(AboutViewModel);
        #endregion


        #region Properties

        /// <summary>
        /// ApplicationInfo is filled only by the constructor, while Reload fills the other three
        /// collections.
        /// </summary>
        public ObservableRangeCollection<StringItem> ApplicationInfo { get; } = new ObservableRangeCollection<StringItem>();
        public ObservableRangeCollection<StringItem> EndpointInfo { get; } = new ObservableRangeCollection<StringItem>();
        public ObservableRangeCollection<StringItem> DeviceInfo { get; } = new ObservableRangeCollection<StringItem>();
        public ObservableRangeCollection<StringItem> PrivacyLicenseInfo { get; } = new ObservableRangeCollection<StringItem>();
		protected readonly Plugin.Logging.Abstractions.ILogService logService;

        #endregion
        public AboutViewModel(AppState appState, IApplicationInfo appInfo, INavigator navService, ISeosAdminService seosAdminService, IHostDeviceInfoService mobDeviceInfoService)
        {
            this.appState = appState;
            this.navService = navService;
            this.seosAdminService = seosAdminService;
            this.mobDeviceInfoService = mobDeviceInfoService;
            // The dialog and log services come from the IoC container, not from constructor
            // arguments.
            _dialogService = IoC.Get<IUserDialogs>();
            logService = IoC.Get<Plugin.Logging.Abstractions.ILogService>();
            // The value joins both versions with the second in parentheses and no space, so
            // DisplayedVersion "2.1" and AppVersion "45" give "2.1(45)".
            StringBuilder sb = new StringBuilder();
            sb.Append(appInfo.DisplayedVersion);
            sb.Append("(");
            sb.Append(appInfo.AppVersion);
            sb.Append(")");
            StringItem applicationVersion = new StringItem("Northwind Reader Manager version", sb.ToString());
            ApplicationInfo.AddRange(new[] { applicationVersion });
        }


        #region Commands
        /// <summary>
        /// Created on first use and then reused, and it cannot execute while a reload is running.
        /// </summary>
        public RelayCommand CloseCommand => _closeCommand ?? (_closeCommand = new RelayCommand(async () =>
        {
            await navService.PopModalAsync(true);
        }, () => !IsBusy));
        #endregion

        #region Navigation

        /// <summary>
        /// Async void, so the caller does not wait, and the view reloads each time it is activated.
        /// </summary>
        public override async void OnActivate()
        {
            base.OnActivate();
            await Reload();
        }

        #endregion

        #region Data Logic


        private async Task Reload()
        {
            // A second activation or refresh during a reload returns at once and is not queued.
            if (IsBusy) { return; }
            IsBusy = true;

            try
            {
                // If the awaited endpoint step throws, the device rows and the property
                // notifications below are skipped, and the device list keeps the rows from the
                // previous load.
                ReloadPrivacyInfo();
                await ReloadEndPointInfo();
                ReloadDeviceInfo();

                // These notifications go out in addition to the collections' own change events and
                // are only sent when every step succeeds.
                RaisePropertyChanged(nameof(PrivacyLicenseInfo));
                RaisePropertyChanged(nameof(EndpointInfo));
                RaisePropertyChanged(nameof(DeviceInfo));
            }
            #region Exceptions Handling
            catch (NetworkNotAvailableException)
            {
                logService.Error(LOG_SENDER, $"{nameof(NetworkNotAvailableException)} = There does not seem to be an internet connection !" );
                await _dialogService.AlertAsync("There does not seem to be an internet connection !", "Error");
            }
            catch (MicroServiceNotReachableException)
            {
                logService.Error(LOG_SENDER, $"{nameof(MicroServiceNotReachableException)} = Problem connecting to Northwind Servers");
                await _dialogService.AlertAsync("Problem connecting to Northwind Servers", "Error");
            }
            #endregion
            finally
            {
                // Runs on every exit path, including exceptions that are not caught, so the
                // commands become usable again.
                IsBusy = false;
            }
        }

        private void ReloadPrivacyInfo()
        {
            StringItem privacy = null;
            StringItem EULA = null;
            StringItem libraryCopyrights = null;

            privacy = new StringItem("Privacy Policy", "https://docs.northwind.example/RM_PrivacyPolicy.html");
            EULA = new StringItem("License and User Agreement", "https://docs.northwind.example/RM_EULA.html");
            libraryCopyrights = new StringItem("Library Copyright and Licenses", "https://docs.northwind.example/RM_License.html");


            // Adding only to an empty list keeps repeated reloads from adding the three link rows
            // again.
            if (PrivacyLicenseInfo != null && PrivacyLicenseInfo.Count == 0)
            {
                PrivacyLicenseInfo.AddRange(new[] { privacy, EULA, libraryCopyrights });
            }
        }

        private async Task ReloadEndPointInfo()
        {
            // Cleared before the network call, so the list stays empty while it runs and stays
            // empty if RefreshAsync throws.
            EndpointInfo.Clear();
            await seosAdminService.RefreshAsync(true);

            if (this.appState.SeosAdminInfo != null)
            {
                // A personalized endpoint gets three rows, and the credentials row shows how many
                // keys were issued, so three issued keys give "3".
                if (this.appState.SeosAdminInfo.EndpointInfo.IsPersonalized)
                {

                    StringItem personnalizedStatus = null;
                    StringItem EndpointId = null;
                    StringItem churnStatus = null;

                    personnalizedStatus = new StringItem("Endpoint Status", "Personalized");
                    EndpointId = new StringItem("Endpoint ID", appState.SeosAdminInfo.EndpointInfo.EndpointId);
                    churnStatus = new StringItem("SeosAdmin Credentials", appState.SeosAdminInfo.IssuedKeys.Count.ToString());
                    EndpointInfo.AddRange(new[] { personnalizedStatus, EndpointId, churnStatus });
                }
                else
                {
                    // A non-personalized endpoint and missing admin info both show the same single
                    // row.
                    EndpointInfo.AddRange(new[] { new StringItem("Endpoint Status", "Not Personalized") });
                }
            }
            else
            {
                EndpointInfo.AddRange(new[] { new StringItem("Endpoint Status", "Not Personalized") });
            }
        }
        #region Device Info Logic

        private void ReloadDeviceInfo()
        {
			// Cleared and rebuilt on each reload, so the list always has exactly one Bluetooth
			// row.
			DeviceInfo.Clear();	
			// Only PoweredOn counts as on, and any other state counts as off.
			bool isBluetoothON = this.mobDeviceInfoService.BLEState == BLEState.PoweredOn;
            bool isBLESupported = this.mobDeviceInfoService.HasBLESupport;
            string message = string.Empty;

            // The three branches cover every case, so the empty default is always replaced, and an
            // unsupported device shows the unsupported message whatever the state.
            if (isBLESupported && isBluetoothON)
            {
                message = "BLE supported and is ON";
            }
            else if (isBLESupported && !isBluetoothON)
            {
                message = "BLE supported but is OFF";
            }
            else if (!isBLESupported)
            {
                message = "BLE is not supported";
            }

            StringItem bluetoothStatus = new StringItem("Bluetooth", message);
            DeviceInfo.AddRange(new[] { bluetoothStatus });
        }

        #endregion
        #endregion

        #region Commands
        /// <summary>
        /// Created on first use, and it uses the same IsBusy guard as Reload.
        /// </summary>
        public RelayCommand RefreshCommand
        {
            get
            {

                return _refreshCommand ?? (_refreshCommand = new RelayCommand(async () =>
                {
                    await Reload();
                }, () => !IsBusy));
            }
        }
        #endregion
    }
}
