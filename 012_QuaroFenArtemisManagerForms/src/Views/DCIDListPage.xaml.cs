/*
 * Shows a searchable list of DCIDs for the user to pick from. The constructor resolves the
 * navigator, messenger, device context and device-management service, then builds the list view
 * model as the binding context. Tapping a row clears the list's selection and passes that row's
 * DeviceConfigurationIdentifier to the view model's select command.
 */
using Acr.UserDialogs;
using GalaSoft.MvvmLight.Messaging;
using QuaroFen.ArtemisManager.Messages;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Portable.ViewModel;
using Xamarin.Forms;

namespace QuaroFen.ArtemisManager.Forms.Views
{
	public partial class DCIDListPage : BasePage
    {
        INavigator navService;
        private readonly IMessenger _messenger;

        DeviceContext globalInfo;
        IDistributedDeviceManagementService ddmService;

		public DCIDListPage ()
		{
			InitializeComponent ();
            Title = "Select DCID";
            IconImageSource = "fa-file-text-o";

            // An empty back-button title keeps pages pushed on top of this one from showing this
            // page's title beside their back arrow.
            NavigationPage.SetBackButtonTitle(this, string.Empty);

            navService = IoC.Get<INavigator>();
            _messenger = IoC.Get<IMessenger>();
            globalInfo = IoC.Get<DeviceContext>();
            ddmService = IoC.Get<IDistributedDeviceManagementService>();


			var messenger = IoC.Get<IMessenger> ();

			var userDialogs = IoC.Get<IUserDialogs> ();
			var connectivity = IoC.Get<IConnectivityService> ();

            var vm = new DCIDListViewModel(navService, userDialogs, globalInfo, ddmService, messenger, connectivity);


            BindingContext = vm;

            dcidSearchBar.TextChanged += (sender, e) =>
            {
                // Emptying the search text, whether typed away or cleared, also drops focus from
                // the search bar.
                if (string.IsNullOrEmpty(e.NewTextValue)) {
					dcidSearchBar.Unfocus ();
				}
            };
		}

        void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Each list item is assumed to be a DeviceConfigurationHistoryDTO; an item of any
            // other type makes this cast throw.
            var deviceTapped = (DeviceConfigurationHistoryDTO)e.Item;
            var vm = BindingContext as DCIDListViewModel;
            // Resetting the selection removes the row highlight, so the same DCID can be tapped
            // again.
            dcidListView.SelectedItem = null;
            vm.SelectDCIDCommand.Execute(deviceTapped.DeviceConfigurationIdentifier);
        }
	}
}
