namespace QuaroFen.ArtemisManager.Forms.Views
{
    using QuaroFen.ArtemisManager.Models;
    using QuaroFen.ArtemisManager.Mvvm;
    using QuaroFen.ArtemisManager.Portable.Interfaces;
    using QuaroFen.ArtemisManager.Portable.Models;
    using QuaroFen.ArtemisManager.Portable.ViewModel;
    using Acr.UserDialogs;
    using GalaSoft.MvvmLight.Messaging;
    using Xamarin.Forms;

    /// <summary>
    /// The reader's configuration read in detail, by section; the reading itself runs in the
    /// detail inspection popup that the view model opens on its first activation.
    /// </summary>
    public partial class ConfigurationInspectionListPage : BasePage
    {
        readonly INavigator navigator;

        public ConfigurationInspectionListPage()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, string.Empty);
            var appState = IoC.Get<AppState>();
            var userInfo = IoC.Get<UserAuthenticationInfo>();
            navigator = IoC.Get<INavigator>();
            var userDialogs = IoC.Get<IUserDialogs>();
            var appSettingsService = IoC.Get<IAppSettingsService>();
            var messenger = IoC.Get<IMessenger>();
            var deviceContext = IoC.Get<DeviceContext>();

            BindingContext = new ConfigurationInspectionListViewModel(appState, userInfo, navigator, userDialogs, appSettingsService, messenger, deviceContext);
        }

        /// <summary>Opens the tapped setting's editor with the view model read for it.</summary>
        void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            var item = (ConfigurationInformationItem)e.Item;
            ((ListView)sender).SelectedItem = null;
            navigator.PushAsync(item.PageKey, item.PageParameter);
        }
    }
}
