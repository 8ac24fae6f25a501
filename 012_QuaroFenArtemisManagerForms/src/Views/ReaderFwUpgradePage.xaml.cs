/*
 * Builds the reader firmware upgrade popup and sets its view model as the binding context. The
 * constructor resolves logging, messaging, secure element, cache, state and navigation services
 * from the IoC container. It creates one reader connector and passes it into each upgrade service:
 * dispatcher, SAM, smart module, Nordic, slow BLE devices, assemblies and configuration. The
 * caller's messenger token goes to the view model, and the overrides fix how the popup answers
 * back button presses and background taps.
 */
using GalaSoft.MvvmLight.Messaging;
using QuaroFen.ArtemisManager.Interfaces;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Portable.ViewModel;
using QuaroFen.ArtemisManager.Services;
using Plugin.AppInsights.Abstractions;
using Plugin.SeosAdmin.Abstractions;
using Xamarin.Forms.Xaml;

namespace QuaroFen.ArtemisManager.Forms.Views
{
    public partial class ReaderFwUpgradePage : BasePopupPage
    {
        public ReaderFwUpgradePage(string messengerToken)
        {
            this.InitializeComponent();

            Plugin.Logging.Abstractions.ILogService logSvc = IoC.Get<Plugin.Logging.Abstractions.ILogService>();
            DeviceContext ctx = IoC.Get<DeviceContext>();
            ISNMPEngineService _snmpEngineSvc = IoC.Get<ISNMPEngineService>();
            ISeosSecureElement secureElementSvc = IoC.Get<ISeosSecureElement>();
            IHostDeviceInfoService _hostDevInfoSvc = IoC.Get<IHostDeviceInfoService>();
            IMessenger messenger = IoC.Get<IMessenger>();
            IFirmwareInfoLocalCache localCache = IoC.Get<IFirmwareInfoLocalCache>();
            IHostDeviceInfoService hostDevInfo = IoC.Get<IHostDeviceInfoService>();
            ICacheManagementService cacheManagementSvc = IoC.Get<ICacheManagementService>();
            // This one resolved state object is handed to the SAM, Nordic and assemblies services,
            // so all three work on the same instance.
            FirmwareUpDownState fwUpDownState = IoC.Get<FirmwareUpDownState>();
            AppState appState = IoC.Get<AppState>();
            // One connector over the shared device context is built here and injected into every
            // upgrade service below, so they all share it.
            ReaderConnectorService connSvc = new ReaderConnectorService(logSvc, ctx);
            DispatcherUpgradeService dspSvc = new DispatcherUpgradeService(logSvc, connSvc, secureElementSvc, cacheManagementSvc, hostDevInfo);
            SamUpgradeService samSvc = new SamUpgradeService(logSvc, connSvc, secureElementSvc, cacheManagementSvc, fwUpDownState, localCache);
            SmartModuleUpgradeService smSvc = new SmartModuleUpgradeService(logSvc, connSvc, secureElementSvc);
            NordicUpgradeService nordSvc = new NordicUpgradeService(logSvc, connSvc, secureElementSvc, fwUpDownState );
            SlowBleDevicesFwUpgradeService slowBleDevicesFwUpgradeService = new SlowBleDevicesFwUpgradeService(logSvc, connSvc, secureElementSvc);
            // The assemblies and configuration services also take the SNMP engine resolved above.
            AssembliesUpgradeService asmSvc = new AssembliesUpgradeService(logSvc, connSvc, secureElementSvc, _snmpEngineSvc, cacheManagementSvc, fwUpDownState);
            ConfigurationUpgradeService configSvc = new ConfigurationUpgradeService(logSvc, connSvc, secureElementSvc, _snmpEngineSvc);
            INavigator nav = IoC.Get<INavigator>();
            IAppInsights ai = IoC.Get<IAppInsights>();
            IAppSettingsService appSettings = IoC.Get<IAppSettingsService>();
            IMixPanelApi mixpanelApi = IoC.Get<IMixPanelApi>();
            IConnectivityService connectivityService = IoC.Get<IConnectivityService>();
            var cache = IoC.Get<ICache>();
            var cacheSvc = IoC.Get<ICacheManagementService>();
            var localFwinfoCache = IoC.Get<IFirmwareInfoLocalCache>();
            var fwinfoCache = IoC.Get<IFirmwareInfoLocalCache>();
            IDistributedDeviceManagementService deviceManagementSvc = IoC.Get<IDistributedDeviceManagementService>();
            InspectionService inspectionSvc = new InspectionService(logSvc, connSvc, secureElementSvc, cacheManagementSvc, ai, fwinfoCache);

            // Only the logging, insights, settings, navigation, messaging and host device services
            // reach the view model, along with six of the upgrade services; messengerToken is
            // passed through unchanged as the last argument.
            BindingContext = new ReaderFwUpgradeViewModel
                (
                    logSvc,
                    ai,
                    appSettings,
                    nav,
                    messenger,
                    _hostDevInfoSvc,
                    dspSvc,
                    samSvc,
                    smSvc,
                    nordSvc,
                    asmSvc,
                    slowBleDevicesFwUpgradeService,
                    messengerToken
                );
        }

        /// <summary>
        /// Returning true marks the hardware back press as handled, so Xamarin.Forms does not
        /// navigate back from this popup.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        /// <summary>
        /// Returns false for every background tap, whatever the upgrade state.
        /// </summary>
        protected override bool OnBackgroundClicked()
        {
            return false;
        }
    }
}
