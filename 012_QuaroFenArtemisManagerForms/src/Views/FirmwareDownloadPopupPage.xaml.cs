/*
 * Loads the popup's XAML layout, resolves services from the IoC container, builds a reader
 * connector and an inspection service by hand, and sets a FirmwareDownloadViewModel as the binding
 * context so the page's bindings resolve against it.
 */
using QuaroFen.ArtemisManager.Interfaces;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Portable.ViewModel;
using QuaroFen.ArtemisManager.Services;
using Plugin.AppInsights.Abstractions;
using Plugin.Logging.Abstractions;
using Plugin.SeosAdmin.Abstractions;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;
using Plugin.Geolocator.Abstractions;
using Plugin.Logging;
using GalaSoft.MvvmLight.Messaging;



namespace QuaroFen.ArtemisManager.Forms.Views
{
    public partial class FirmwareDownloadPopupPage : BasePopupPage
    {
        public FirmwareDownloadPopupPage()
        {
            // This runs first so the XAML-defined elements exist before any binding context is set
            // on the page.
            InitializeComponent();


            // Each IoC.Get call resolves a registered service by its type.
            var deviceContext = IoC.Get<DeviceContext>();
            var appState = IoC.Get<AppState>();
            var userAuthentificationInfo = IoC.Get<UserAuthenticationInfo>();
            var logService = IoC.Get<ILogService>();
            var navigator = IoC.Get<INavigator>();
            var appInsights = IoC.Get<IAppInsights>();
            var messenger = IoC.Get<IMessenger>();
            var seosSecureElement = IoC.Get<ISeosSecureElement>();
            var appSettingsService = IoC.Get<IAppSettingsService>();
            var cacheManagementService = IoC.Get<ICacheManagementService>();
            var seosAdminService = IoC.Get<ISeosAdminService>();
            var authorizationAnalysisService = IoC.Get<IAuthorizationAnalysisService>();
            var mixpanel = IoC.Get<IMixPanelApi>();
            var connectivityService = IoC.Get<IConnectivityService>();
            var firmwareInfoCache = IoC.Get<IFirmwareInfoLocalCache>();
            
            var batteryService = IoC.Get<IBattery>();
            var cacheService = IoC.Get<ICache>();
            var distributedDeviceManagementService = IoC.Get<IDistributedDeviceManagementService>();
            var assetDownloadService = IoC.Get<IAssetDownloadService>();
            // ReaderConnectorService is created here rather than taken from the container, and it
            // must be built before InspectionService, which takes it as a constructor argument.
            var readerConnectorService = new ReaderConnectorService(logService, deviceContext);
            var inspectionService = new InspectionService(logService, readerConnectorService, seosSecureElement, cacheManagementService, appInsights, firmwareInfoCache);

            // The view model gets the navigator, device context, messenger and asset download
            // service resolved above.
            this.BindingContext = new FirmwareDownloadViewModel(navigator, deviceContext, messenger, assetDownloadService);
        }
    }
}
