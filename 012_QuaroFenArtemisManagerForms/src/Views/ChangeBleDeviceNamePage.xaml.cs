/*
 * Popup for renaming the connected BLE reader. The constructor resolves shared services from IoC
 * and builds a new reader connector and configuration service on top of them. It then binds a
 * ChangeBleDeviceNameViewModel created for the current device's address. Appearing puts focus on
 * the name entry, and disappearing clears the binding context.
 */
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.ViewModel;
using QuaroFen.ArtemisManager.Forms.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using QuaroFen.ArtemisManager.Services;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Mvvm;
using Plugin.Logging.Abstractions;
using Plugin.SeosAdmin.Abstractions;
using QuaroFen.ArtemisManager.Interfaces;
using Acr.UserDialogs;
using Plugin.Connectivity.Abstractions;

namespace QuaroFen.ArtemisManager.Forms.Views
{
    public partial class ChangeBleDeviceNamePage : BasePopupPage
    {
        public ChangeBleDeviceNamePage()
        {
            InitializeComponent();

			var deviceContext = IoC.Get<DeviceContext>();
			var logService = IoC.Get<ILogService>();
			var seSecureElement = IoC.Get<ISeosSecureElement>();
			var snmpEngineService = IoC.Get<ISNMPEngineService>();
			var userDialogs = IoC.Get<IUserDialogs>();

			var navigator = IoC.Get<INavigator>();

			var connectivity = IoC.Get<QuaroFen.ArtemisManager.Portable.Interfaces.IConnectivityService>();

			// These two services are created per page rather than resolved from IoC, so each popup
			// gets its own instances.
			var readerConnection = new ReaderConnectorService(logService, deviceContext);
			var configurationService = new ConfigurationService(logService, readerConnection, seSecureElement, snmpEngineService);

			BindingContext = new ChangeBleDeviceNameViewModel(deviceContext.DeviceInfo.Address, logService, snmpEngineService, navigator, userDialogs, connectivity, configurationService);

			// Behaviors do not inherit the page's binding context, so each one on the name entry
			// is pointed at the view model explicitly.
			foreach (var behavior in readerNameEntry.Behaviors)
			{
				behavior.BindingContext = BindingContext;
			}
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            readerNameEntry.Focus();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // The base call runs first so the view model is deactivated while it is still bound,
            // and only then is the context dropped.
            BindingContext = null;
        }
    }
}
