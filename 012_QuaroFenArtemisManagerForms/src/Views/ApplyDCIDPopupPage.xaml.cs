/*
 * Runs a popup where the user enters a DCID and applies it. The constructor gets the shared
 * services from the IoC container and builds a reader connector and a configuration service from
 * them. It passes all of these, plus the entry control itself, to the view model that becomes the
 * binding context. Pressing return in the entry runs the view model's apply command when that
 * command allows it. The entry takes focus each time the popup appears.
 */
using Acr.UserDialogs;
using QuaroFen.ArtemisManager.Interfaces;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.ViewModel;
using QuaroFen.ArtemisManager.Services;
using Plugin.Logging.Abstractions;
using Plugin.SeosAdmin.Abstractions;
using Xamarin.Forms;
using QuaroFen.ArtemisManager.Portable.Models;

namespace QuaroFen.ArtemisManager.Forms.Views
{
	public partial class ApplyDCIDPopupPage : BasePopupPage
	{
		public ApplyDCIDPopupPage ()
		{
			InitializeComponent ();
            var globalInfo = IoC.Get<DeviceContext>();
            var userDialogs = IoC.Get<IUserDialogs>();
            var navigationService = IoC.Get<INavigator>();
            var snmpEngine = IoC.Get<ISNMPEngineService>();
            var logService = IoC.Get<ILogService>();
            var distributedDeviceManagementService = IoC.Get<IDistributedDeviceManagementService>();
            var seosAdminEndpoint = IoC.Get<ISeosSecureElement>();
            var mixPanelApi = IoC.Get<IMixPanelApi>();
            // The reader connector is built here, not resolved, so each popup has its own, and
            // that same instance goes to both the configuration service and the view model.
            var readerConnectorSvc = new ReaderConnectorService(logService, globalInfo);
            var configService = new ConfigurationService(logService, readerConnectorSvc, seosAdminEndpoint, snmpEngine);
            var vm = new ApplyDCIDPopupViewModel(navigationService,
                                            userDialogs,
                                            distributedDeviceManagementService,
                                            configService,
                                            snmpEngine,
                                            globalInfo,
                                            readerConnectorSvc,
                                            mixPanelApi,
                                            dcidEntry);

            // Completed fires when the user finishes the entry. Checking CanExecute first makes
            // the keyboard path obey the same gate as the command.
            dcidEntry.Completed += (sender, e) => { 
                if(vm.ApplyDCIDCommand.CanExecute)
                    vm.ApplyDCIDCommand.TryExecute();
            };
            BindingContext = vm;
		}

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Focusing here, each time the popup is shown, puts the cursor in the entry without a
            // tap.
            dcidEntry.Focus();
        }
	}
}
