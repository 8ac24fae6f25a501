/*
 * Builds the About screen. It resolves services from IoC, creates an AboutViewModel from five of
 * them and binds it as the page's context. The four info lists clear their selection on tap, and
 * taps on the application info list also toggle the developer options setting. Three view model
 * collections resize their lists when they change. A privacy item tap opens that item's value as a
 * link, and a disposed view model is detached when the page disappears.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.ViewModel.Settings;
using Xamarin.Essentials;
using Acr.UserDialogs;

namespace QuaroFen.ArtemisManager.Forms.Views.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutPage : BasePage
    {
        /// <summary>
        /// Counts taps on the application info list for the life of the page instance. It goes back
        /// to zero only on reaching eight, not when the page disappears.
        /// </summary>
        int numbeOfTaps;
        public AboutPage ()
		{
            InitializeComponent();
            Title = "About";
            IconImageSource = "fa-info-circle";
            ListViewApplicationInfo.ItemTapped += (sender, e) =>
            {
                numbeOfTaps = ++numbeOfTaps;
                // Clearing the selection at once keeps the tapped row from staying highlighted;
                // the other three lists do the same.
                ListViewApplicationInfo.SelectedItem = null;
                // Every eighth tap flips the stored developer options flag and resets the count,
                // so the next eight taps flip it back. The toast reads the flag after the flip, so
                // it names the new state.
                if (numbeOfTaps >= 8) {
                    numbeOfTaps = 0;
                    var appSettingsService = IoC.Get<IAppSettingsService>();
                    appSettingsService.EnableDeveloperOptions = !appSettingsService.EnableDeveloperOptions;
                    var userMessage = IoC.Get<IUserDialogs>();
                    if (appSettingsService.EnableDeveloperOptions)
                        userMessage.Toast(new ToastConfig("Developer Options will be visible after app restart !"));
                    else
                        userMessage.Toast(new ToastConfig("Developer Options will be hidden after app restart !"));
                }
            };
            ListViewEndpointInfo.ItemTapped += (sender, e) =>
            {
                ListViewEndpointInfo.SelectedItem = null;
            };
            ListViewDeviceInfo.ItemTapped += (sender, e) =>
            {
                ListViewDeviceInfo.SelectedItem = null;
            };
            ListViewPrivacyInfo.ItemTapped += (sender, e) =>
            {
                ListViewPrivacyInfo.SelectedItem = null;
            };
            var applicationInfo = IoC.Get<IApplicationInfo>();
            var metaInfo = IoC.Get<QuaroFen.ArtemisManager.Interfaces.IHostDeviceInfoService>();
            var navigator = IoC.Get<INavigator>();
            var seosAdminService = IoC.Get<ISeosAdminService>();
            var appState = IoC.Get<Portable.Models.AppState>();
            var userDialog = IoC.Get<IUserDialogs>();
            var log = IoC.Get<Plugin.Logging.Abstractions.ILogService>();
            var aboutViewModel = new AboutViewModel(appState, applicationInfo, navigator, seosAdminService, metaInfo);
            aboutViewModel.EndpointInfo.CollectionChanged += (sender, e) =>
            {
                // Sizes the list to its rows each time the collection changes. On Android,
                // extraHeight is one minus the count: 3 rows of RowHeight 40 give 120 - (-2) =
                // 122, while other platforms give 120 - 1 = 119. An empty Android list gives 0 - 1
                // = -1.
                var extraHeight = Device.RuntimePlatform == Device.Android ? -aboutViewModel.EndpointInfo.Count + 1 : 1;
                ListViewEndpointInfo.HeightRequest = aboutViewModel.EndpointInfo.Count * ListViewEndpointInfo.RowHeight - extraHeight;
            };
            aboutViewModel.DeviceInfo.CollectionChanged += (sender, e) =>
            {
                var extraHeight = Device.RuntimePlatform == Device.Android ? -aboutViewModel.DeviceInfo.Count + 1 : 1;
                ListViewDeviceInfo.HeightRequest = aboutViewModel.DeviceInfo.Count * ListViewDeviceInfo.RowHeight - extraHeight;
            };
            aboutViewModel.PrivacyLicenseInfo.CollectionChanged += (sender, e) =>
            {
                var extraHeight = Device.RuntimePlatform == Device.Android ? -aboutViewModel.PrivacyLicenseInfo.Count + 1 : 1;
                ListViewPrivacyInfo.HeightRequest = aboutViewModel.PrivacyLicenseInfo.Count * ListViewPrivacyInfo.RowHeight - extraHeight;
            };
            BindingContext = aboutViewModel;
        }
        void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The tapped item must be a StringItem whose Value is an absolute URI, or the cast or
            // the Uri constructor throws. The launch is started without being awaited.
            var url = ((Portable.Models.StringItem)e.Item).Value;
            ListViewPrivacyInfo.SelectedItem = e.Item;
            Launcher.OpenAsync(new Uri(url));
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Only a disposed AboutViewModel is detached. The context is cleared before
            // GC.Collect, so the page no longer references the view model when collection runs.
            if (BindingContext is AboutViewModel && ((AboutViewModel)BindingContext).IsDispose)
            {
                BindingContext = null;
                GC.Collect();
            }
        }
    }
}
