/*
 * Builds the app's object graph once at startup. It gathers platform plugins and DependencyService
 * implementations, picks the backend URLs and API key from the stored BackEndType, builds caches
 * and backend services from them, and registers everything in IoC. Order matters: each service is
 * created before the services that take it as a constructor argument, and IUserManagementService
 * must be registered before it is fetched back to build SeosAdminService. Most registrations pass
 * lambdas that capture local variables, so the value handed out depends on what the variable holds
 * when the lambda runs.
 */
using System.Diagnostics;
using QuaroFen.ArtemisManager.Forms.Interfaces;
using Xamarin.Forms;
using QuaroFen.ArtemisManager.Interfaces;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable;
using Plugin.BLE;
using Plugin.Connectivity;
using Plugin.Geolocator;
using Plugin.Logging;
using Plugin.Permissions;
using Plugin.SeosAdmin;
using PCLStorage;
using Plugin.AppInsights;
using Plugin.AppInsights.Abstractions;
using Plugin.CommunicationChannel.Abstractions;
using GalaSoft.MvvmLight.Messaging;
using Acr.UserDialogs;
using Plugin.Logging.Abstractions;
using QuaroFen.ArtemisManager.Services;
using Plugin.SeosAdmin.Abstractions;
using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.ArtemisManager.Portable.Services;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.Models;
using Plugin.BLE.Abstractions;
using Microsoft.Extensions.DependencyInjection;

namespace QuaroFen.ArtemisManager.Forms
{
    public static class Container
    {
        /// <summary>
        /// Register all dependencies needed
        /// </summary>
        public static void Build()
        {
            // Services instances
            var logService = CrossLogging.Current;
            // The level is set on this instance before it is passed to
            // ReportingServiceViaFirebase, DistributedDeviceManagementService and
            // SeosAdminService, so those services log at Debug level.
            logService.LogLevel = Plugin.Logging.Abstractions.LogLevel.Debug;

            var bleChannel = CrossBLE.Current;
            var bleScanner = CrossBLE.CurrentScanner;

            var mobileDeviceInfoService = DependencyService.Get<IHostDeviceInfoService>();
            var applicationInfoService = DependencyService.Get<IApplicationInfo>();
            var guidUtilityService = DependencyService.Get<IGuidUtilityService>();
            // These stay null on any OS other than Android and iOS, yet they are still registered
            // below, so a null may be handed out for the mobile keys API and the Mixpanel API.
            IMobileKeysApi mobileKeysApiService = null;
            IMixPanelApi mixPanelApiService = null;
            if (mobileDeviceInfoService.OSType == DeviceOSType.Android ||
                mobileDeviceInfoService.OSType == DeviceOSType.iOS)
            {
                mobileKeysApiService = CrossSeosAdmin.CurrentMobileKeyApi;
                mixPanelApiService = CrossMixpanel.CurrentMixpanelApi;
            }

            // Plugins instances
            IoC.RegisterIfNotPresent<IMessenger>(() => Messenger.Default);
            IoC.RegisterIfNotPresent(() => CrossPermissions.Current);
            IoC.RegisterIfNotPresent(() => UserDialogs.Instance);

            // Application settings
            IAppSettingsService appSettingsService = new SettingsService();
            var firmwareDownloadState = new FirmwareUpDownState();
            IoC.RegisterIfNotPresent(() => firmwareDownloadState);
            IoC.RegisterIfNotPresent(() => appSettingsService);
            // BackEndType comes from stored settings, and the returned configuration carries the
            // URL from the READERMANAGER_BACKEND_URL variable in place of the fixed environment
            // URLs when that variable is set.
            var backEndConfiguration = BackEndConfiguration.GetBackEndConfiguration(appSettingsService.BackEndType);
            // The device-management clients (HttpClientManager) are built on first use from the
            // backend configuration, the device description and the platform's TLS client.
            IoC.RegisterIfNotPresent(() => (Portable.Interfaces.IBackEndConfiguration)backEndConfiguration);
            IoC.RegisterIfNotPresent(() => DependencyService.Get<IDeviceInfoWrapper>());
            // A provider with a single entry, the platform's HttpClientHandler service, is handed
            // to ServiceHelper before InitializeHttpClients runs.
            var platformServices = new ServiceCollection();
            platformServices.AddSingleton(DependencyService.Get<IHttpClientHandlerService>());
            Portable.Helpers.ServiceHelper.Initialize(platformServices.BuildServiceProvider());
            Portable.Helpers.HttpClientManager.InitializeHttpClients();

            // Local and remote services caches management
            var combinedCache = new AppCacheService("ArtemisAppCache");
            var firmwareInfoCache = new FirmwareInfoLocalCache("ArtemisAppCache");

            ICache cacheService = combinedCache;
            ICredentialCache credentialsCacheService = combinedCache;
            IFirmwareInfoLocalCache localCacheService = firmwareInfoCache;

            // Services
            var geoLocator = CrossGeolocator.Current;

            var folder = FileSystem.Current.LocalStorage;
            IAssetManagementService assetManagementService = new AssetManagementService(folder);
            IAssetDownloadService assetDownloadService = new AssetDownloaderFromFirebaseService(
                backEndConfiguration.FB_DB_URL, folder, cacheService);

            // These shared state objects are passed into several services and also registered, so
            // the services and IoC consumers get the same instances.
            var globalInfo = new DeviceContext();
            var userInfo = new UserAuthenticationInfo();
            var appState = new AppState();
            IConnectivityService connectivityService = new ConnectivityService(CrossConnectivity.Current,
                backEndConfiguration.RFP_MICROSERVICE_URL,
                backEndConfiguration.FB_DB_URL);
            IStorageBackendService storageBackendService = new FirebaseStorageBackendService(
                backEndConfiguration.FB_DB_URL, userInfo, connectivityService);


            // This first SNMPEngineService gets its own UserManagementWithSISViaMicroService,
            // built without the connectivity service or the credential cache.
            // AuthorizationAnalysisService and CacheManagementService keep this instance even
            // after the variable is reassigned further down.
            ISNMPEngineService microService = new SNMPEngineService(backEndConfiguration.RFP_MICROSERVICE_URL,
                backEndConfiguration.RFP_API_KEY, connectivityService, userInfo, credentialsCacheService,
                new UserManagementWithSISViaMicroService(backEndConfiguration.RFP_MICROSERVICE_URL,
                    backEndConfiguration.RFP_API_KEY, userInfo));

            IReportingService reportingService = new ReportingServiceViaFirebase(storageBackendService, geoLocator,
                logService);
            ITechnicianManagementService technicianManagementService =
                new TechnicianManagementService(storageBackendService);
            ITemplateManagementService templateManagementService = new TemplateManagementService(storageBackendService);

            IAuthorizationAnalysisService authAnalysisService = new AuthorizationAnalysisService(cacheService,
                    microService
                );

            IoC.RegisterIfNotPresent(() => authAnalysisService);
            IoC.RegisterIfNotPresent(() => connectivityService);
            IoC.RegisterIfNotPresent(() => storageBackendService);
            IoC.RegisterIfNotPresent(() => technicianManagementService);
            IoC.RegisterIfNotPresent(() => templateManagementService);
            IoC.RegisterIfNotPresent(() => reportingService);
            IoC.RegisterIfNotPresent(() => geoLocator);
            IoC.RegisterIfNotPresent(() => folder);
            IoC.RegisterIfNotPresent(() => applicationInfoService);
            IoC.RegisterIfNotPresent(() => cacheService);
            IoC.RegisterIfNotPresent(() => credentialsCacheService);
            IoC.RegisterIfNotPresent(() => localCacheService);
            IoC.RegisterIfNotPresent(() => assetManagementService);
            IoC.RegisterIfNotPresent(() => assetDownloadService);
            IoC.RegisterIfNotPresent(() => mobileDeviceInfoService);
            IoC.RegisterIfNotPresent(() => logService);
            IoC.RegisterIfNotPresent(() => guidUtilityService);

            IoC.RegisterIfNotPresent(() => bleChannel);
            IoC.RegisterIfNotPresent(() => bleScanner);
            IoC.RegisterIfNotPresent(() => mobileKeysApiService);
            IoC.RegisterIfNotPresent(() => globalInfo);
            IoC.RegisterIfNotPresent(() => appState);
            IoC.RegisterIfNotPresent(() => userInfo);
            // The lambda captures the variable microService, not its current value, so if it is
            // invoked after the reassignment below, it returns the second SNMPEngineService.
            IoC.RegisterIfNotPresent(() => microService);

            ICriticalInfoCache criticalCacheService = new RemoteCriticalInfoCacheService(
                backEndConfiguration.RFP_MICROSERVICE_URL,
                backEndConfiguration.RFP_API_KEY,
                connectivityService, userInfo);
            IoC.RegisterIfNotPresent(() => criticalCacheService);

            ICacheManagementService cacheManagementService = new CacheManagementService(cacheService,
                criticalCacheService, microService, globalInfo);
            IoC.RegisterIfNotPresent(() => cacheManagementService);

            // The settings flag is read when the lambda runs, not when Build runs, and the Null
            // implementation is registered in its place when the flag is off.
            IoC.RegisterIfNotPresent<IAppInsights>(() => appSettingsService.EnableAppInsights
                ? CrossAppInsights.Current
                : CrossAppInsights.Null);

            // This registration must come before the IoC.Get call below, which fetches the user
            // service back to build SeosAdminService and the second SNMPEngineService.
            IoC.RegisterIfNotPresent<IUserManagementService>(() =>
                new UserManagementWithSISViaMicroService(backEndConfiguration.RFP_MICROSERVICE_URL,
                    backEndConfiguration.RFP_API_KEY, connectivityService,
                    credentialsCacheService,
                    userInfo, appSettingsService));

            // This service gets both the RFP and the ODM microservice URLs, with the RFP API key
            // for both.
            IoC.RegisterIfNotPresent<IDistributedDeviceManagementService>(() =>
                new DistributedDeviceManagementService(backEndConfiguration.RFP_MICROSERVICE_URL,
                    backEndConfiguration.ODM_MICROSERVICE_URL,
                    backEndConfiguration.RFP_API_KEY, connectivityService,
                    credentialsCacheService,
                    userInfo, appSettingsService, globalInfo, logService));

            // The user service is taken from IoC rather than built here, so it is whatever the
            // registration above resolves to.
            var userManagementService = IoC.Get<IUserManagementService>();
            ISeosAdminService seosAdminService = new SeosAdminService(appState, logService,
                userManagementService, mobileKeysApiService);

            // This second SNMPEngineService is ok - because it uses the same user service (previous instance)
            microService = new SNMPEngineService(backEndConfiguration.RFP_MICROSERVICE_URL,
                backEndConfiguration.RFP_API_KEY, connectivityService, userInfo,
                credentialsCacheService, userManagementService);

            IoC.RegisterIfNotPresent<ISeosAdminService>(() => seosAdminService);

            // This needs the SeosAdminService created above, so it has to come after it.
            var assetOptimizationService = new AssetOptimizationService(appState, cacheService, seosAdminService, assetManagementService);
            IoC.RegisterIfNotPresent<IAssetOptimizationService>(() => assetOptimizationService);

            IoC.RegisterIfNotPresent(() => CrossSeosAdmin.CurrentSecureElement);
            IoC.RegisterIfNotPresent(() => mixPanelApiService);
            // A new BatteryImplementation and BusyStackService are created only when these lambdas
            // run.
            IoC.RegisterIfNotPresent<IBattery>(() => new BatteryImplementation());
            IoC.RegisterIfNotPresent<IBusyStackService>(() => new BusyStackService());
        }
    }
}
