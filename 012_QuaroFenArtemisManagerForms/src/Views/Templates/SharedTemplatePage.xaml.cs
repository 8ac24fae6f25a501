/*
 * Sets up the shared-template page. It resolves services from the IoC container and builds a
 * configuration service on top of a new reader connector. It then creates the view model from the
 * passed template information and binds it to the page. Each section's list view is resized to fit
 * its rows whenever the matching view-model collection changes, so the page scrolls as a whole
 * rather than inside each list.
 */
using System;
using QuaroFen.ArtemisManager.Forms.Controls;
using QuaroFen.ArtemisManager.Interfaces;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Portable.ViewModel.Templates;
using QuaroFen.ArtemisManager.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaroFen.ArtemisManager.Forms.Views.Templates
{
    public partial class SharedTemplatePage : BasePage
    {
        public SharedTemplatePage(SharedTemplateInfo templateInformation)
        {
            InitializeComponent();

            // An empty back-button title means pages pushed from here show only the back arrow,
            // not this page's title.
            NavigationPage.SetBackButtonTitle(this, string.Empty);

            var dialogService = IoC.Get<Acr.UserDialogs.IUserDialogs>();
            var navigator = IoC.Get<INavigator>();
            var messenger = IoC.Get<GalaSoft.MvvmLight.Messaging.IMessenger>();
            var context = IoC.Get<DeviceContext>();
            var templateManagementService = IoC.Get<ITemplateManagementService>();
            var logger = IoC.Get<Plugin.Logging.Abstractions.ILogService>();
            var snmpEngine = IoC.Get<ISNMPEngineService>();
            var state = IoC.Get<AppState>();
            var appSettings = IoC.Get<IAppSettingsService>();
            // The reader connector and configuration service are created fresh for each page
            // instance rather than taken from the container.
            var configurationReaderConnectionService = new ReaderConnectorService(logger, context);
            var configService = new ConfigurationService(logger, configurationReaderConnectionService, null, snmpEngine);

            // Clearing the selection right after a tap leaves no row highlighted.
            ListViewCategories.ItemTapped += (sender, e) => {
                ListViewCategories.SelectedItem = null;
            };

            var viewModel = new SharedTemplateViewModel(state, logger, appSettings, navigator, dialogService, templateManagementService, configService, templateInformation, messenger);
            
            BindingContext = viewModel;

            // Heights are recalculated only on CollectionChanged, so items already in a collection
            // when these handlers attach do not resize the list until its next change.
            viewModel.AudioVisualItems.CollectionChanged += (sender, e) =>
            {
                AdjustListViewHeight(viewModel.AudioVisualItems.Count, ListViewAudioVisual);
            };
            viewModel.CredentialItems.CollectionChanged += (sender, e) =>
            {
                AdjustListViewHeight(viewModel.CredentialItems.Count, ListViewCredentials);
            };
            viewModel.BLEItems.CollectionChanged += (sender, e) =>
            {
                AdjustListViewHeight(viewModel.BLEItems.Count, ListViewBLE);
            };
            viewModel.ControllerCommunicationItems.CollectionChanged += (sender, e) =>
            {
                AdjustListViewHeight(viewModel.ControllerCommunicationItems.Count, ListViewControllerCommunication);
            };
            viewModel.CSNItems.CollectionChanged += (sender, e) =>
            {
                AdjustList(ListViewCSN, viewModel.CSNItems.Count);
            };
            viewModel.MetalTuningItems.CollectionChanged += (sender, e) =>
            {
                AdjustList(ListViewMetalTuning, viewModel.MetalTuningItems.Count);
            };
            viewModel.IntelPowerManItems.CollectionChanged += (sender, e) =>
            {
                AdjustList(ListViewIPM, viewModel.IntelPowerManItems.Count);
            };
            viewModel.VelocityCheckItems.CollectionChanged += (sender, e) =>
            {
                AdjustList(ListViewVC, viewModel.VelocityCheckItems.Count);
            };
            viewModel.KeypadSettingsItems.CollectionChanged += (sender, e) =>
            {
                AdjustList(ListViewKeyPad, viewModel.KeypadSettingsItems.Count);
            };
            viewModel.CHUIDItems.CollectionChanged += (sender, e) =>
            {
                AdjustList(ListViewCHUID, viewModel.CHUIDItems.Count);
            };

        }

        /// <summary>
        /// Sets the height to the row count times the row height, less a platform-specific
        /// adjustment. On Android the adjustment is 1 - count, which adds one unit per row and then
        /// subtracts one: 3 rows of 44 gives 132 + 2 = 134. On other platforms it is a flat 1,
        /// giving 131. With zero rows both platforms yield -1, the property's default value.
        /// </summary>
        private void AdjustListViewHeight(int count, ListView view)
        {
            double adjustment = Device.RuntimePlatform == "Android" ? 0 : 1;
            int temp = -count + 1;
            adjustment = Device.RuntimePlatform == "Android" ? temp : adjustment;

            view.HeightRequest = (count*view.RowHeight) - adjustment;
        }

        /// <summary>
        /// Uses the same height formula as AdjustListViewHeight, applied to the custom
        /// non-scrollable list control.
        /// </summary>
        private void AdjustList(RMNonScrollableListView listView, int count)
        {
            double adjustment = Device.RuntimePlatform == "Android" ? 0 : 1;
            int temp = -count + 1;
            adjustment = Device.RuntimePlatform == "Android" ? temp : adjustment;

            listView.HeightRequest = (count * listView.RowHeight) - adjustment;
        }

        /// <summary>
        /// Expects each tapped item to be a ConfigurationInformationItem, since the cast throws for
        /// any other type. The selection is cleared first, so the row unhighlights even when
        /// nothing else happens.
        /// </summary>
        private void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            var configurationInformationItem = (ConfigurationInformationItem)e.Item;
            (sender as ListView).SelectedItem = null;
            // Non-applicable items are ignored, and the selection command runs only for applicable
            // ones.
            if (configurationInformationItem.IsApplicable)
            {
                var viewModel = BindingContext as TemplateViewModel;
                viewModel.SelectConfigurationItemCommand.TryExecute(configurationInformationItem);
            }
        }
             
    }
}
