/*
 * Drives the nearby-readers screen: the constructor resolves services from IoC, builds a
 * ManageBLEReadersViewModel as the binding context and resizes the list whenever the
 * scanned-device collection changes. Tapping a row records its signal strength, runs the view
 * model's tap command and offers an action sheet. The chosen label decides between a locate popup,
 * an inspection modal and removing the device's tag. On Android the sheet comes from a local
 * helper that turns the callback-style dialog into an awaitable task. When the page disappears and
 * the view model reports itself disposed, the binding is dropped.
 */
using Acr.UserDialogs;
using QuaroFen.ArtemisManager.Forms.Controls;
using QuaroFen.ArtemisManager.Interfaces;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Portable.ViewModel;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.Logging.Abstractions;
using Plugin.SeosAdmin.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaroFen.ArtemisManager.Forms.Views
{
    public partial class ManageBLEReadersPage : BasePage
    {
        /// <summary>
        /// Shared DeviceContext from IoC; SelectDevice writes the tapped device's RSSI into it.
        /// </summary>
        private DeviceContext globalInfo;

        public ManageBLEReadersPage()
        {
            {
                InitializeComponent();
                Title = "Nearby Readers";
                var navigationService = IoC.Get<INavigator>();
                var bluetoothLEAdapter = IoC.Get<IBluetoothLEScanner>();
                globalInfo = IoC.Get<DeviceContext>();
                var deviceInfo = IoC.Get<IHostDeviceInfoService>();
                var bluetoothLEChannel = IoC.Get<IBluetoothLEChannel>();
                var appState = IoC.Get<AppState>();
                var logService = IoC.Get<ILogService>();
                var navigator = IoC.Get<INavigator>();
                var iCache = IoC.Get<ICache>();
                var guidUtilityService = IoC.Get<IGuidUtilityService>();
                var iMixPanelApi = IoC.Get<IMixPanelApi>();
                if (ListViewNearByDevicesiOS != null)
                {
                    ListViewNearByDevicesiOS.ItemTapped += (sender, e) =>
                    {
                        ListViewNearByDevicesiOS.SelectedItem = null;
                    };
                }
                var viewModel = new ManageBLEReadersViewModel(appState, logService, navigator, iCache, bluetoothLEAdapter, globalInfo, navigationService, deviceInfo, bluetoothLEChannel);
                viewModel.ScannedDevices.CollectionChanged += (sender, e) =>
                {
                    // Emptying the collection leaves the last height in place, since only a
                    // non-empty list is resized.
                    if (viewModel.ScannedDevices != null && viewModel.ScannedDevices.Count > 0)
                    {
                        // Sizes the list to fit its rows. With RowHeight 60 and 3 devices, Android
                        // gives extraheight -2 and a height of 182; other platforms subtract 1,
                        // giving 179.
                        int extraheight = Device.RuntimePlatform == Device.Android ? ((-viewModel.ScannedDevices.Count) + 1) : 1;
                        ListViewNearByDevicesiOS.HeightRequest = (viewModel.ScannedDevices.Count) * ListViewNearByDevicesiOS.RowHeight - extraheight;
                    }
                };
                BindingContext = viewModel;
            }
        }

        /// <summary>
        /// Wraps the callback-based ActionSheet in a task that completes with the label of
        /// whichever button is pressed, including the cancel and destructive buttons.
        /// </summary>
        private async Task<string> ActionSheetAsync(string title, string cancel, string destructive, CancellationToken? cancelToken = null, params string[] buttons)
        {
            var tcs = new TaskCompletionSource<string>();

            var userDialogs = IoC.Get<IUserDialogs>();

            var config = new ActionSheetConfig
            {
                UseBottomSheet = true,
            };

            if (title != null)
                config.Title = title;

            // TrySetResult lets only the first pressed button complete the task; later callbacks
            // are ignored.
            config.SetCancel(cancel, () => tcs.TrySetResult(cancel));

            if (destructive != null)
                config.SetDestructive(destructive, () => tcs.TrySetResult(destructive));

            foreach (var btn in buttons)
            {
                var innerBtn = btn;
                config.Add(btn, () => tcs.TrySetResult(innerBtn));
            }

            var disp = userDialogs.ActionSheet(config);

            // If a token is given, cancelling it disposes the sheet; the registration is released
            // in finally once the awaited choice returns.
            var reg = cancelToken?.Register(disp.Dispose);
            try
            {
                return await tcs.Task;
            }
            finally
            {
                reg?.Dispose();
            }
        }

        public async Task SelectDevice(BLEDeviceInfo selectedDevice)
        {
            var vm = this.BindingContext as ManageBLEReadersViewModel;
            globalInfo.RSSI = selectedDevice.RSSI;
            vm.BLEDeviceTappedCommand.Execute(selectedDevice);
            var userDialogs = IoC.Get<IUserDialogs>();
            var navigationService = IoC.Get<INavigator>();
            var selectOperations = new List<string>();
            selectOperations.Add("1. Inspect");
            selectOperations.Add("2. Locate");
            // The remove-tag option is offered only when the device already has a tagged name.
            if (!string.IsNullOrEmpty(selectedDevice.TaggedName))
                selectOperations.Add("3. Remove Tag");
            string selectedOperation = string.Empty;
            if (Device.RuntimePlatform == Device.Android)
            {
                selectedOperation = await ActionSheetAsync("Select Operation", "Cancel", null, null, selectOperations.ToArray());
            }
            else
            {
                selectedOperation = await userDialogs.ActionSheetAsync("Select Operation", "Cancel", null, null, selectOperations.ToArray());
            }
            // The choice is matched on the exact button text, so these labels must stay identical
            // to the ones added above; Cancel matches no case and does nothing.
            switch (selectedOperation)
            {
                case "2. Locate":
                    await navigationService.PushPopupAsync("LocateDevicePageKey", null, true);
                    break;
                case "1. Inspect":
                    await navigationService.PushModalAsync("BasicInspectionReportPageKey", null, true, true);
                    break;
                case "3. Remove Tag":
                    vm.RemoveTagCommand.TryExecute(selectedDevice);
                    break;
            }
        }

        public async void OnItemTapped_iOS(object sender, ItemTappedEventArgs args)
        {
            if (ListViewNearByDevicesiOS != null)
            {
                // Reads SelectedItem, which the constructor's ItemTapped handler sets to null, so
                // this must run before that handler clears it.
                var selectedDevice = (BLEDeviceInfo)ListViewNearByDevicesiOS.SelectedItem;
                await SelectDevice(selectedDevice);
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            var model = BindingContext as ManageBLEReadersViewModel;
            // Only a view model that reports itself disposed is detached, followed by a forced
            // collection; otherwise the binding survives for the next appearance.
            if (model != null && model.IsDispose)
            {
                BindingContext = null;
                GC.Collect();
            }
        }
    }
}
