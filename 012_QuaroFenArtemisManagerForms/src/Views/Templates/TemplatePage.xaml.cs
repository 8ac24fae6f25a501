/*
 * Page showing one configuration template. The constructor resolves services, builds a
 * TemplateViewModel from them and the given template info, and adds a Share toolbar item bound to
 * that view model. It then subscribes to eleven observable item collections, so that each matching
 * non-scrolling list is resized through AdjustList whenever its collection changes. Taps clear the
 * list selection and run the item-selection command, but only for items marked applicable.
 */
using System;
using System.Collections.Specialized;
using QuaroFen.ArtemisManager.Forms;
using QuaroFen.ArtemisManager.Forms.Controls;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Portable.ViewModel.Templates;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaroFen.ArtemisManager.Forms.Views.Templates
{
    public partial class TemplatePage : BasePage
    {
        public TemplatePage(ConfigurationTemplateInfo templateInformation)
        {
            InitializeComponent();
            // Pages pushed from this one get a back button with no title text.
            NavigationPage.SetBackButtonTitle(this, string.Empty);

            Acr.UserDialogs.IUserDialogs dialog = IoC.Get<Acr.UserDialogs.IUserDialogs>();
            QuaroFen.ArtemisManager.Mvvm.INavigator navigator = IoC.Get<QuaroFen.ArtemisManager.Mvvm.INavigator>();
            GalaSoft.MvvmLight.Messaging.IMessenger messenger = IoC.Get<GalaSoft.MvvmLight.Messaging.IMessenger>();
            QuaroFen.ArtemisManager.Portable.Interfaces.ITemplateManagementService templateService = IoC.Get<QuaroFen.ArtemisManager.Portable.Interfaces.ITemplateManagementService>();
            QuaroFen.ArtemisManager.Interfaces.ISNMPEngineService snmp = IoC.Get<QuaroFen.ArtemisManager.Interfaces.ISNMPEngineService>();
            AppState appState = IoC.Get<AppState>();
            QuaroFen.ArtemisManager.Models.DeviceContext deviceContext = IoC.Get<QuaroFen.ArtemisManager.Models.DeviceContext>();
            Plugin.Logging.Abstractions.ILogService logger = IoC.Get<Plugin.Logging.Abstractions.ILogService>();
            QuaroFen.ArtemisManager.Portable.Interfaces.IAppSettingsService applicationSettings = IoC.Get<QuaroFen.ArtemisManager.Portable.Interfaces.IAppSettingsService>();

            // Category taps only clear SelectedItem, so the tapped row does not stay highlighted.
            ListViewCategories.ItemTapped += (object sender, ItemTappedEventArgs e) =>
            {
                (sender as ListView).SelectedItem = null;
            };

            TemplateViewModel viewModel = new TemplateViewModel(appState, logger, applicationSettings, navigator, dialog, templateService, templateInformation, messenger);
            BindingContext = viewModel;

            // The toolbar item is created in code after the view model exists, because its Command
            // is taken from viewModel.TemplateShareCommand; as with any Xamarin.Forms menu item,
            // its enabled state follows that command's CanExecute.
            ToolbarItems.Add(new ToolbarItem
            {
                Text = "Share",
                IconImageSource = "ic_share_enabled.png",
                Command = viewModel.TemplateShareCommand
            });


            #region Observable collections events subscription

            // Each handler below passes the collection's current Count, not the change details, so
            // additions, removals and resets all recompute the height from scratch. The
            // subscriptions are made after the view model is constructed, so items that the
            // constructor itself adds do not cause a resize.
            viewModel.AudioVisualItems.CollectionChanged += (object sender, NotifyCollectionChangedEventArgs e) =>
            {
                AdjustList(ListViewAudioVisual, viewModel.AudioVisualItems.Count);
            };

            viewModel.CredentialItems.CollectionChanged += (object sender, NotifyCollectionChangedEventArgs e) =>
            {
                AdjustList(ListViewCredentials, viewModel.CredentialItems.Count);
            };

            viewModel.BLEItems.CollectionChanged += (object sender, NotifyCollectionChangedEventArgs e) =>
            {
                AdjustList(ListViewBLE, viewModel.BLEItems.Count);
            };

            viewModel.ControllerCommunicationItems.CollectionChanged += (object sender, NotifyCollectionChangedEventArgs e) =>
            {
                AdjustList(ListViewControllerCommunication, viewModel.ControllerCommunicationItems.Count);
            };

            viewModel.CSNItems.CollectionChanged += (object sender, NotifyCollectionChangedEventArgs e) =>
            {
                AdjustList(ListViewCSN, viewModel.CSNItems.Count);
            };

            viewModel.EMProximityItems.CollectionChanged += (object sender, NotifyCollectionChangedEventArgs e) =>
            {
                AdjustList(ListViewEMProximity, viewModel.EMProximityItems.Count);
            };

            viewModel.MetalTuningItems.CollectionChanged += (object sender, NotifyCollectionChangedEventArgs e) =>
            {
                AdjustList(ListViewMetalTuning, viewModel.MetalTuningItems.Count);
            };

            viewModel.IntelPowerManItems.CollectionChanged += (object sender, NotifyCollectionChangedEventArgs e) =>
            {
                AdjustList(ListViewIPM, viewModel.IntelPowerManItems.Count);
            };

            viewModel.VelocityCheckItems.CollectionChanged += (object sender, NotifyCollectionChangedEventArgs e) =>
            {
                AdjustList(ListViewVC, viewModel.VelocityCheckItems.Count);
            };

            viewModel.KeypadSettingsItems.CollectionChanged += (object sender, NotifyCollectionChangedEventArgs e) =>
            {
                AdjustList(ListViewKeyPad, viewModel.KeypadSettingsItems.Count);
            };

            viewModel.CHUIDItems.CollectionChanged += (object sender, NotifyCollectionChangedEventArgs e) =>
            {
                AdjustList(ListViewCHUID, viewModel.CHUIDItems.Count);
            };

            #endregion
        }

        /// <summary>
        /// Sets the height request to count rows plus a platform-specific adjustment. On Android
        /// separatorHeight is 1 - count, so the height grows by one unit for each row after the
        /// first; other platforms subtract one. With RowHeight 40 and count 3, Android gives 120 +
        /// 2 = 122 and other platforms give 120 - 1 = 119. With count 0 both give -1, the value
        /// Xamarin.Forms uses for no explicit height request.
        /// </summary>
        private void AdjustList(RMNonScrollableListView listView, int count)
        {
            int separatorHeight = Device.RuntimePlatform == Device.Android ? -count + 1 : 1;
            listView.HeightRequest = (count * listView.RowHeight) - separatorHeight;
        }


        #region Events

        void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            ConfigurationInformationItem item = (ConfigurationInformationItem)e.Item;
            var list = sender as ListView;
            // The selection is cleared before the applicability check, so even a tap on a
            // non-applicable row leaves no highlight.
            list.SelectedItem = null;

            // Only items with IsApplicable reach SelectConfigurationItemCommand, which receives
            // the tapped item as its parameter. Other taps are ignored, and the hard cast above
            // requires every list using this handler to hold ConfigurationInformationItem objects.
            if (item.IsApplicable)
            {
                (BindingContext as TemplateViewModel).SelectConfigurationItemCommand.TryExecute(item);
            }
        }
        #endregion
    }
}
