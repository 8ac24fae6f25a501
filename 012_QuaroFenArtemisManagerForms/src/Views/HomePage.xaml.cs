/*
 * Home tab page that binds a HomeViewModel built from IoC services and wires three lists. Tapping
 * a manage option only clears its selection. Tapping a learn option maps the item's title to a
 * platform-specific user guide URL, stores that URL in app settings and pushes the learn content
 * page with it. The shared template handler pushes the shared template page with the tapped item.
 * The shared template list's height is recomputed whenever the view model's collection changes.
 */
using System;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Portable.ViewModel;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;
using Constants = QuaroFen.ArtemisManager.Constants;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using QuaroFen.ArtemisManager.Services;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Mvvm;
using Plugin.SeosAdmin.Abstractions;
using Plugin.Logging.Abstractions;
using Plugin.Permissions.Abstractions;
using Acr.UserDialogs;
using QuaroFen.ArtemisManager.Forms.Controls;


namespace QuaroFen.ArtemisManager.Forms.Views
{
    public partial class HomePage : BasePage
    {
        public HomePage()
        {
			InitializeComponent();
			Title = "Home";
			IconImageSource = ("fa-home");

			var deviceContext = IoC.Get<DeviceContext>();

			var navigator = IoC.Get<INavigator>();
			var userDialogs = IoC.Get<IUserDialogs>();
			var hostDeviceInfo = IoC.Get<QuaroFen.ArtemisManager.Interfaces.IHostDeviceInfoService>();
			var templateManagementService = IoC.Get<ITemplateManagementService>();
			var permissions = IoC.Get<IPermissions>();
			var userAuthenticationInfo = IoC.Get<UserAuthenticationInfo>();
			var AppSettingsService = IoC.Get<IAppSettingsService>();
			var logService = IoC.Get<ILogService>();
			var hostDeviceInfoService = IoC.Get<QuaroFen.ArtemisManager.Interfaces.IHostDeviceInfoService>();
			var seosAdminService = IoC.Get<QuaroFen.ArtemisManager.Portable.Interfaces.ISeosAdminService>();

			// Clearing SelectedItem leaves no row highlighted and lets the same row be tapped
			// again.
			ListViewManageOptions.ItemTapped += (sender, e) => {
				//deselect iteam after being seleceted
				ListViewManageOptions.SelectedItem = null;
			};
			ListViewLearnOptions.ItemTapped += (sender, e) => {
				OnLearnItemsTapped(sender, e);
			};
            var homeViewModel = new HomeViewModel(navigator, userAuthenticationInfo, templateManagementService, hostDeviceInfo, permissions, userDialogs);

			homeViewModel.SharedTemplates.CollectionChanged += async (sender, e) =>
			{
                // Android subtracts one pixel less per extra row than other platforms. For
                // example, with 3 templates and RowHeight 44, Android gets offset 1 - 3 = -2 and
                // height 132 + 2 = 134, while other platforms get 132 - 1 = 131.
                int offset = (Device.RuntimePlatform == Device.Android ? 1 - homeViewModel.SharedTemplates.Count : 1);
                // Height is one row per template adjusted by the offset, so with zero templates
                // both branches give -1.
                ListViewSharedTemplates.HeightRequest = (homeViewModel.SharedTemplates.Count * ListViewSharedTemplates.RowHeight) - offset;
			};

			this.BindingContext = homeViewModel;
        }

		protected void OnLearnItemsTapped(object sender, ItemTappedEventArgs e)
		{
			var userAppTheme = IoC.Get<QuaroFen.ArtemisManager.Portable.Interfaces.IAppSettingsService>();

			// Stays empty when the title matches none of the constants, and that empty value is
			// still stored and pushed below.
			var webURL = string.Empty;

			var learnSelectedItem = (QuaroFen.ArtemisManager.Portable.Models.MenuItem)ListViewLearnOptions.SelectedItem;
			var LearnViewModel = this.BindingContext;

			var lvm = new LearnContentViewModel(learnSelectedItem.Title);

			// Each known title maps to a guide. On iOS the PDF is linked directly, and on other
			// platforms the same PDF is wrapped in the Google Docs embedded viewer URL.
			if (learnSelectedItem.Title == Constants.LearnURLText.Overview)
			{
				if (Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.iOS)
				{
					webURL = "https://docs.vendor.example/common/rm/userguide/ios/overview.pdf";
				}
				else
				{
					webURL = "http://docs.google.com/gview?embedded=true&url=https://docs.vendor.example/common/rm/userguide/android/overview.pdf";
				}
			}
			else if (learnSelectedItem.Title == Constants.LearnURLText.Bluetooth_and_OSDP_Upgrade_Kit_Installation_Guide)
			{
				if (Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.iOS)
				{
					webURL = "https://docs.vendor.example/common/rm/userguide/ios/reader_upgrade.pdf";
				}
				else
				{
					webURL = "http://docs.google.com/gview?embedded=true&url=https://docs.vendor.example/common/rm/userguide/android/reader_upgrade.pdf";
				}
			}
			else if (learnSelectedItem.Title == Constants.LearnURLText.Reader_Configuration_and_Inspection)
			{
				if (Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.iOS)
				{
					webURL = "https://docs.vendor.example/common/rm/userguide/ios/templates.pdf";
				}
				else
				{
					webURL = "http://docs.google.com/gview?embedded=true&url=https://docs.vendor.example/common/rm/userguide/android/templates.pdf";
				}
			}
			else if (learnSelectedItem.Title == Constants.LearnURLText.Upgrading_Readers_Firmware)
			{
				if (Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.iOS)
				{
					webURL = "https://docs.vendor.example/common/rm/userguide/ios/reader_configuration.pdf";
				}
				else
				{
					webURL = "http://docs.google.com/gview?embedded=true&url=https://docs.vendor.example/common/rm/userguide/android/reader_configuration.pdf";
				}
			}
			else if (learnSelectedItem.Title == Constants.LearnURLText.Full_User_Guide)
			{
				if (Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.iOS)
				{
					webURL = "https://docs.vendor.example/common/rm/userguide/ios/complete_guide.pdf";
				}
				else
				{
					webURL = "http://docs.google.com/gview?embedded=true&url=https://docs.vendor.example/common/rm/userguide/android/complete_guide.pdf";
				}
			}


			// The URL goes into app settings as well as being passed as the navigation parameter.
			userAppTheme.SelectedLearnWebViewURL = webURL;
			var navigator = IoC.Get<INavigator>();
            // The push is not awaited, so the tapped list's selection is cleared right away.
            navigator.PushAsync("LearnContentPageKey", webURL);

            ((ListView)sender).SelectedItem = null;
		}


		/// <summary>
		/// The selected item is read before the selection is cleared, because clearing first would
		/// leave nothing to pass to the pushed page.
		/// </summary>
		private async void OnSharedTemplateTapped(object sender, ItemTappedEventArgs e)
		{
			var templateInfo = (SharedTemplateInfo)ListViewSharedTemplates.SelectedItem;
            ListViewSharedTemplates.SelectedItem = null;
			var navigator = IoC.Get<INavigator>();
            await navigator.PushAsync("SharedTemplatePageKey", templateInfo);
		}
    }
}
