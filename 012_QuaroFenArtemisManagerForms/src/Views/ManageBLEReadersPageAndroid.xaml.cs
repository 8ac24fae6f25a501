/*
 * Lists nearby BLE readers on Android and offers operations on a tapped reader. The constructor
 * resolves services, builds the readers view model, and resizes the list to fit its rows whenever
 * the scanned-device collection changes. A tapped row goes to SelectDevice. That method stores the
 * reader's RSSI in the shared DeviceContext and tells the view model which reader was chosen. It
 * then shows an action sheet whose choice opens the inspection or locate page or removes the
 * reader's tag.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using QuaroFen.ArtemisManager.Interfaces;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Portable.ViewModel;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using Plugin.BLE.Abstractions.Exceptions;
using Plugin.Logging.Abstractions;
using Plugin.SeosAdmin.Abstractions;
using Xamarin.Forms;

namespace QuaroFen.ArtemisManager.Forms.Views
{
	public partial class ManageBLEReadersPageAndroid : BasePage
	{
		private DeviceContext globalInfo;

		public ManageBLEReadersPageAndroid ()
		{
			InitializeComponent ();
			Title = "Nearby Readers";

			var _nav = IoC.Get<INavigator> ();
			var Adapter = IoC.Get<IBluetoothLEScanner> ();
			globalInfo = IoC.Get<DeviceContext> ();

			var _hostInfo = IoC.Get<IHostDeviceInfoService> ();
			var _bleChannel = IoC.Get<IBluetoothLEChannel> ();

			var _state = IoC.Get<AppState> ();
			var _log = IoC.Get<ILogService> ();
			var _navigator = IoC.Get<INavigator> ();
			var _cache = IoC.Get<ICache> ();
			var _guidService = IoC.Get<IGuidUtilityService> ();
			var _mixPanelApi = IoC.Get<IMixPanelApi> ();


			//added for resetting height
			int lastHeight = 0;


			// Clearing the selection removes the highlight so the same reader can be tapped again.
			ListViewNearByDevicesAndroid.ItemTapped += (sender, e) => {
				ListViewNearByDevicesAndroid.SelectedItem = null;
			};

			var vm = new ManageBLEReadersViewModel (_state, _log, _navigator, _cache, Adapter,
				                                       globalInfo, _nav, _hostInfo, _bleChannel);




			// The height is count times RowHeight. For example, 3 readers with a RowHeight of 60
			// request 180. An empty collection skips the update, so the list keeps its last
			// height.
			vm.ScannedDevices.CollectionChanged += delegate {
				if (vm.ScannedDevices != null && vm.ScannedDevices.Count > 0) {
					var newHeight = vm.ScannedDevices.Count * ListViewNearByDevicesAndroid.RowHeight;
					if (lastHeight != newHeight) {
						ListViewNearByDevicesAndroid.HeightRequest = newHeight;
						lastHeight = newHeight;
					}
				}
			};

			this.BindingContext = vm;

		}

		/// <summary>
		/// Turns the callback-based action sheet into a task. Each button's action completes the
		/// TaskCompletionSource with its own label, so the awaited result is the chosen label's
		/// text. TrySetResult keeps a second callback from throwing.
		/// </summary>
		async Task<string> ActionSheetAsync (string title, string cancel, string destructive, CancellationToken? cancelToken = null, params string[] buttons)
		{
			var userDialogs = IoC.Get<IUserDialogs> ();

			var tcs = new TaskCompletionSource<string> ();

			var cfg = new ActionSheetConfig {
				UseBottomSheet = true
			};

			if (title != null) {
				cfg.Title = title;
			}

			cfg.SetCancel (cancel, () => tcs.TrySetResult (cancel));

			if (destructive != null) {
				cfg.SetDestructive (destructive, () => tcs.TrySetResult (destructive));
			}

			foreach (var btn in buttons) {
				// The foreach variable is fresh on each pass, so each lambda returns its own
				// button's label.
				cfg.Add (btn, () => tcs.TrySetResult (btn));
			}

			var dispose = userDialogs.ActionSheet (cfg);

			// If a token is given, cancelling it disposes the sheet. The registration is released
			// in the finally once the task completes.
			var ctReg = cancelToken?.Register (dispose.Dispose);

			try {
				return await tcs.Task;
			} finally {
				ctReg?.Dispose ();
			}
		}

		public async Task SelectDevice(BLEDeviceInfo selectedDevice)
		{
			// ViewModel w/ Device Selected From ListView
            var vm = (BindingContext as ManageBLEReadersViewModel);
            // The RSSI is written to the shared DeviceContext before the view model's tap command
            // runs.
            globalInfo.RSSI = selectedDevice.RSSI;
            vm.BLEDeviceTappedCommand.Execute (selectedDevice);

			// Show Device Operations
			var userDialogs = IoC.Get<IUserDialogs> ();
            var navigationService = IoC.Get<INavigator>();


            // These labels are both the button text and the switch cases below, so a change to one
            // must be matched in the other.
            var actionSheet = new List<string>();
            actionSheet.Add("1. Inspect");
            actionSheet.Add("2. Locate");
			var actionSheetResult = string.Empty;
			// Remove Tag is offered only for readers that already have a tagged name.
			if (!string.IsNullOrEmpty (selectedDevice.TaggedName)) {
				actionSheet.Add ("3. Remove Tag");
			}
			
			// Android uses the local bottom-sheet helper; other platforms use the dialog library's
			// own ActionSheetAsync with the same title and buttons.
			if (Device.RuntimePlatform == "Android") {
				actionSheetResult = await ActionSheetAsync ("Select Operation", "Cancel", null, null, actionSheet.ToArray ());
			} else {
				actionSheetResult = await userDialogs.ActionSheetAsync ("Select Operation", "Cancel", null, null, actionSheet.ToArray ());
			}
			// Choosing Cancel matches no case and falls to default, doing nothing.
			switch (actionSheetResult)
			{
			case "2. Locate":
				await navigationService.PushPopupAsync ("LocateDevicePageKey", null, true);
				break;
			case "1. Inspect":
				await navigationService.PushModalAsync("BasicInspectionReportPageKey", null, true, true);
				break;
                case "3. Remove Tag":
                vm.RemoveTagCommand.TryExecute (selectedDevice);
                break;
			default:break;
			}
		}

		public async void OnItemTapped_Android(object sender, ItemTappedEventArgs args)
		{
			// The reader is taken from the list's SelectedItem rather than from the event
			// arguments.
			var deviceTapped = (BLEDeviceInfo)ListViewNearByDevicesAndroid.SelectedItem;
			await SelectDevice (deviceTapped);
		}
	}
}
