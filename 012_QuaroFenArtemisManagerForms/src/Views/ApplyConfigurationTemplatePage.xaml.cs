using Acr.UserDialogs;
using Plugin.Logging.Abstractions;
using Plugin.SeosAdmin.Abstractions;
using QuaroFen.ArtemisManager.Interfaces;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Portable.ViewModel;
using QuaroFen.ArtemisManager.Services;

namespace QuaroFen.ArtemisManager.Forms.Views
{
    /// <summary>
    /// Popup that applies a configuration template to the connected reader; the apply starts when
    /// the popup appears.
    /// </summary>
    public partial class ApplyConfigurationTemplatePage : BasePopupPage
    {
        public ApplyConfigurationTemplatePage(ConfigurationTemplateInfo templateInfo)
        {
            InitializeComponent();

            var deviceContext = IoC.Get<DeviceContext>();
            var logService = IoC.Get<ILogService>();
            var secureElement = IoC.Get<ISeosSecureElement>();
            var snmpEngine = IoC.Get<ISNMPEngineService>();
            var cacheManagement = IoC.Get<ICacheManagementService>();
            var fwUpDownState = IoC.Get<FirmwareUpDownState>();

            // The reader services are built per popup, sharing one connector and the DeviceContext.
            var readerConnector = new ReaderConnectorService(logService, deviceContext);
            var configurationService = new ConfigurationService(logService, readerConnector, secureElement, snmpEngine);
            var assemblyUpgradeService = new AssembliesUpgradeService(logService, readerConnector, secureElement, snmpEngine, cacheManagement, fwUpDownState);

            var vm = new ApplyConfigurationTemplateViewModel(
                IoC.Get<AppState>(),
                IoC.Get<UserAuthenticationInfo>(),
                IoC.Get<ICache>(),
                snmpEngine,
                IoC.Get<IReportingService>(),
                configurationService,
                assemblyUpgradeService,
                logService,
                IoC.Get<INavigator>(),
                IoC.Get<IUserDialogs>(),
                IoC.Get<IConnectivityService>());
            vm.Initialize(templateInfo);

            BindingContext = vm;
        }
    }
}
