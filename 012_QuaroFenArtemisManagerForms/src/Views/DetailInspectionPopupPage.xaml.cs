/*
 * Builds a popup for detailed inspection. The constructor takes shared services from the IoC
 * container and creates a reader connector and configuration service for this page alone. It then
 * binds a DetailInspectionViewModel that also receives the caller's message token. The page
 * overrides both background taps and the back button so the user cannot dismiss it directly.
 */
namespace QuaroFen.ArtemisManager.Forms.Views
{
    using QuaroFen.ArtemisManager.Interfaces;
    using QuaroFen.ArtemisManager.Models;
    using QuaroFen.ArtemisManager.Mvvm;
    using QuaroFen.ArtemisManager.Portable.Interfaces;
    using QuaroFen.ArtemisManager.Portable.Models;
    using QuaroFen.ArtemisManager.Portable.ViewModel;
    using QuaroFen.ArtemisManager.Services;
    using Acr.UserDialogs;
    using Plugin.AppInsights.Abstractions;
    using Plugin.Logging.Abstractions;
    using Plugin.SeosAdmin.Abstractions;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using GalaSoft.MvvmLight.Messaging;

    public partial class DetailInspectionPopupPage : BasePopupPage
    {
        public DetailInspectionPopupPage(string messageToken)
        {
            InitializeComponent();
            var appState = IoC.Get<AppState>();
            var deviceContext = IoC.Get<DeviceContext>();
            var logService = IoC.Get<ILogService>();
            var navigator = IoC.Get<INavigator>();
            var snmpEngineService = IoC.Get<ISNMPEngineService>();
            var messenger = IoC.Get<IMessenger>();
            var userDialogs = IoC.Get<IUserDialogs>();

            var appSettingsService = IoC.Get<IAppSettingsService>();
            // The reader connector is created here rather than taken from the container. The same
            // instance goes to the configuration service and to the view model, so both work
            // through one connector.
            var readerConnectorService = new ReaderConnectorService(logService, deviceContext);
            var configurationService = new ConfigurationService(logService, readerConnectorService, null, snmpEngineService);

            // The caller's messageToken is forwarded unchanged to the view model together with the
            // messenger.
            BindingContext = new DetailInspectionViewModel(appState, logService, appSettingsService, navigator, userDialogs, configurationService, messenger, messageToken, readerConnectorService);
        }

        /// <summary>
        /// Returning false for a tap on the background around the popup keeps the popup open
        /// instead of closing it.
        /// </summary>
        protected override bool OnBackgroundClicked()
        {
            return false;
        }

        /// <summary>
        /// Returning true marks the back press as handled, so the default navigation back from this
        /// page does not run.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }
    }
}
