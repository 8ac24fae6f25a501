/*
 * Builds the inspection popup. The constructor resolves shared services from the IoC container and
 * composes a page-local reader connector and inspection service from some of them. It hands these
 * to an InspectionViewModel, which becomes the page's BindingContext. The caller's message token
 * goes to the view model alongside the messenger.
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
    using Plugin.AppInsights.Abstractions;
    using Plugin.BLE.Abstractions.Contracts;
    using Plugin.Logging.Abstractions;
    using Plugin.SeosAdmin.Abstractions;
    using Xamarin.Forms.Xaml;
    using GalaSoft.MvvmLight.Messaging;
    using Acr.UserDialogs;

    public partial class InspectionPopupPage : BasePopupPage
    {
        public InspectionPopupPage(string messageToken)
        {
            InitializeComponent();
            var deviceContext = IoC.Get<DeviceContext>();
            var appState = IoC.Get<AppState>();
            var authUserContext = IoC.Get<UserAuthenticationInfo>();
            var logService = IoC.Get<ILogService>();
            var navigator = IoC.Get<INavigator>();
            var appInsights = IoC.Get<IAppInsights>();
            var messenger = IoC.Get<IMessenger>();
            var seosSecureElementPlugin = IoC.Get<ISeosSecureElement>();
            var appSettingsService = IoC.Get<IAppSettingsService>();
            var cacheService = IoC.Get<ICacheManagementService>();
            var seosAdminService = IoC.Get<ISeosAdminService>();
            var authorizationAnalysisService = IoC.Get<IAuthorizationAnalysisService>();
            var mixPanelService = IoC.Get<IMixPanelApi>();
            var connectivityService = IoC.Get<IConnectivityService>();
            var firmwareInfoCache = IoC.Get<IFirmwareInfoLocalCache>();
            var batteryInfoService = IoC.Get<IBattery>();
            var applicationCache = IoC.Get<ICache>();
            var distributedDeviceManagementService = IoC.Get<IDistributedDeviceManagementService>();
            var assetDownloadService = IoC.Get<IAssetDownloadService>();

            // A new ReaderConnectorService is created for each page instance. The view model
            // receives no connector directly, so it can reach this one only through the inspection
            // service.
            var readerConnectorService = new ReaderConnectorService(logService, deviceContext);
            // The inspection service and the view model are given the same cache management
            // service and log service instances, so both act on one cache.
            var inspectionService = new InspectionService(logService, readerConnectorService, seosSecureElementPlugin, cacheService, appInsights, firmwareInfoCache);

            // Setting BindingContext after InitializeComponent lets the XAML bindings resolve
            // against this view model.
            BindingContext = new InspectionViewModel(appSettingsService, seosAdminService, appState, authUserContext, logService, inspectionService, cacheService, authorizationAnalysisService, navigator, messenger, messageToken);
        }
    }
}
