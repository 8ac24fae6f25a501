/*
 * Builds the inspection report screen: it fetches services through IoC.Get, hands a subset of them
 * to a new BasicInspectionViewModel, and then drives which report sections are visible from the
 * view model's state transitions. The transition callback is registered before the view model
 * becomes the BindingContext, and it reads view model flags such as
 * IsGeneralFirmwareUpdateAvailable and CanChangeBLEDeviceName when a state is reached. The page
 * also changes the shared DeviceContext: it sets MixPanelSessionID and IsResumeFW when
 * upgrade-related states arrive. The hardware list grows with its item count, and when the page
 * disappears with a disposed view model it releases the binding.
 */
using System;
using Acr.UserDialogs;
using GalaSoft.MvvmLight.Messaging;
using QuaroFen.ArtemisManager.Forms.ResX;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Interfaces;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Portable.ViewModel;
using QuaroFen.ArtemisManager.Services;
using Plugin.AppInsights.Abstractions;
using Plugin.Logging.Abstractions;
using Plugin.SeosAdmin.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static QuaroFen.ArtemisManager.Portable.ViewModel.BasicInspectionViewModel;

namespace QuaroFen.ArtemisManager.Forms.Views
{
    public partial class BasicInspectionReportPage : BasePage
    {
        public BasicInspectionReportPage()
        {
            InitializeComponent();

            // An empty back-button title means pages pushed on top of this one show a back arrow
            // with no text.
            NavigationPage.SetBackButtonTitle(this, String.Empty);

            var deviceContext = IoC.Get<DeviceContext>();
            var logger = IoC.Get<ILogService>();
            var nav = IoC.Get<INavigator>();
            var appSetting = IoC.Get<IAppSettingsService>();
            var busyStackService = IoC.Get<IBusyStackService>();
            var messenger = IoC.Get<IMessenger>();
            var reportingService = IoC.Get<IReportingService>();
            var appInsights = IoC.Get<IAppInsights>();
            var dialogService = IoC.Get<IUserDialogs>();
            var appState = IoC.Get<AppState>();
            var userAuthenticationInfo = IoC.Get<UserAuthenticationInfo>();
            var firmwareUpDownstate = IoC.Get<FirmwareUpDownState>();
            // The connector service is built here from the logger and device context rather than
            // fetched from the container, so each page gets its own instance.
            var artemisConnectorServices = new ReaderConnectorService(logger, deviceContext);
            var storageBackSerivices = IoC.Get<IStorageBackendService>();
            var distributedDeviceManagementService = IoC.Get<IDistributedDeviceManagementService>();
            var mixPanelApi = IoC.Get<IMixPanelApi>();
            var connectivtyService = IoC.Get<IConnectivityService>();
            var seosSecurityService = IoC.Get<ISeosSecureElement>();
            var cacheManagementService = IoC.Get<ICacheManagementService>();
            var firmwareInfoLocalCache = IoC.Get<IFirmwareInfoLocalCache>();


            // Each list clears its selection on tap, so rows stay unhighlighted and tapping the
            // same row again still raises ItemTapped.
            ListViewHWConfiguration.ItemTapped += (sender, e) =>
            {
                ListViewHWConfiguration.SelectedItem = null;
            };

            ListViewSWConfiguration.ItemTapped += (sender, e) =>
            {
                ListViewSWConfiguration.SelectedItem = null;
            };

            ListViewAdminConfiguration.ItemTapped += (sender, e) =>
            {
                ListViewAdminConfiguration.SelectedItem = null;
            };

            ListViewFirmwareInformation.ItemTapped += (sender, e) =>
            {
                ListViewFirmwareInformation.SelectedItem = null;
            };

            // The downgrade view is hidden before any transition, and every state case below that
            // touches it also sets it to false.
            this.firmwareDowngradeAvailableView.IsVisible = false;

            var viewModel = new BasicInspectionViewModel(deviceContext, appState, userAuthenticationInfo, dialogService, appInsights, reportingService,
                                                          appSetting, nav, messenger, firmwareUpDownstate, artemisConnectorServices);

            // Only the hardware list is resized; the height is recomputed from the current Count
            // on every add, remove or reset.
            viewModel.HWConfiguration.CollectionChanged += (sender, e) =>
            {
                AdjustListViewHeight(viewModel.HWConfiguration.Count, ListViewHWConfiguration);
            };
            // Apart from the default branch, the cases mostly only turn views on. A view shown by
            // an earlier state stays visible until a later transition hides it, which is usually
            // the default branch.
            viewModel.OnStateTransitioned((obj) =>
            {
                // Only MandatoryUpgrade and Upgraded assign a fresh GUID string here and store it
                // in the device context. Other states leave the earlier MixPanelSessionID in
                // place.
                string sessionId = "";

                switch (obj.Destination)
                {
                    case State.InspectionFailed:

                        inspectionFailedView.IsVisible = true;
                        this.shareWithSupportButton.IsVisible = true;
                        break;

                    case State.UnsupportedReader:
                    case State.UnsupportedModule:
                    case State.CustomSNMPReader:
                        this.firmwareInfoView.IsVisible = true;
                        this.notSupportedView.IsVisible = true;
                        this.shareWithSupportButton.IsVisible = true;

                        // Two of the three states explain themselves through the shared label
                        // text, while UnsupportedReader shows an alert instead. AlertAsync is not
                        // awaited, so the handler goes on without waiting for the user.
                        if (obj.Destination == State.UnsupportedModule)
                            unsupportedModuleReaderLabel.Text = AppResources.Err_UpgradeFailed_Unsupported_Module;
                        else if (obj.Destination == State.CustomSNMPReader)
                            unsupportedModuleReaderLabel.Text = AppResources.Err_UpgradeFailed_CustomAdminKeys;
                        else if (obj.Destination == State.UnsupportedReader)
                            dialogService.AlertAsync(AppResources.Err_UpgradeFailed_UnsupportedReader,
                                                     AppResources.Warning, AppResources.Button_Ok);
                        break;

                    // The admin configuration section is reused to show authorization details by
                    // swapping its title.
                    case State.NotAuthorized:
                        notAuthorizedView.IsVisible = true;
                        this.adminConfigView.IsVisible = true;
                        this.adminConfigTitle.Text = AppResources.Authorization_Detail;
                        this.shareWithSupportButton.IsVisible = true;
                        break;

                    // A mandatory upgrade begins a new session and marks the flow as a fresh
                    // upgrade rather than a resume.
                    case State.MandatoryUpgrade:
                        this.firmwareInfoView.IsVisible = true;
                        this.firmwareUpgradeAvailableView.IsVisible = true;
                        this.shareWithSupportButton.IsVisible = true;
                        FirmwareUpgradeButton.Text = AppResources.Button_Upgrade_Firmware;
                        sessionId = System.Guid.NewGuid().ToString();
                        deviceContext.MixPanelSessionID = sessionId;
                        deviceContext.IsResumeFW = false;
                        break;

                    // A resumed upgrade keeps the existing session id and only relabels the button
                    // and sets IsResumeFW.
                    case State.ResumeUpgrade:
                        this.firmwareUpgradeAvailableView.IsVisible = true;
                        this.shareWithSupportButton.IsVisible = true;
                        FirmwareUpgradeButton.Text = AppResources.Button_Resume_Upgrade;
                        deviceContext.IsResumeFW = true;
                        break;

                    case State.ShowReport:
                        this.adminConfigView.IsVisible = true;
                        this.firmwareInfoView.IsVisible = true;
                        // Reader information is shown only when the reader reported a non-empty
                        // UUID.
                        this.readerInformation.IsVisible = !string.IsNullOrEmpty(deviceContext.ReaderInfo.ReaderUUID);
                        this.hwInfoView.IsVisible = true;
                        this.swInfoView.IsVisible = true;
                        this.applyTemplateView.IsVisible = true;
                        this.shareWithSupportButton.IsVisible = true;
                        this.FirmwareUpgradeButton.Text = AppResources.Button_Upgrade_Firmware;
                        // In the plain report the upgrade button is disabled, while its section
                        // still follows IsGeneralFirmwareUpdateAvailable.
                        this.FirmwareUpgradeButton.IsEnabled = false;

                        this.firmwareUpgradeAvailableView.IsVisible = viewModel.IsGeneralFirmwareUpdateAvailable;
                        this.firmwareDowngradeAvailableView.IsVisible = false;

                        this.ChangeReaderNameButtonAndroid.IsVisible = viewModel.CanChangeBLEDeviceName;
                        this.ChangeReaderNameButtoniOS.IsVisible = viewModel.CanChangeBLEDeviceName;
                        deviceContext.IsResumeFW = false;
                        break;

                    case State.Upgraded:
                        this.adminConfigView.IsVisible = true;
                        this.firmwareInfoView.IsVisible = true;

                        this.readerInformation.IsVisible = !string.IsNullOrEmpty(deviceContext.ReaderInfo.ReaderUUID);

                        this.hwInfoView.IsVisible = true;
                        // The software sections appear after an upgrade only when SWConfiguration
                        // has at least one entry.
                        this.swInfoView.IsVisible = viewModel.SWConfiguration.Count > 0;
                        this.applyTemplateView.IsVisible = viewModel.SWConfiguration.Count > 0;
                        this.shareWithSupportButton.IsVisible = true;

                        this.FirmwareUpgradeButton.Text = AppResources.Button_Upgrade_Firmware;
                        this.FirmwareUpgradeButton.IsEnabled = true;

                        this.firmwareUpgradeAvailableView.IsVisible = viewModel.IsGeneralFirmwareUpdateAvailable;
                        // Exactly one of the two upgrade panels is visible, because the second one
                        // takes the negation of the same flag.
                        this.sameFirmwareUpgradeAvailableView.IsVisible = !viewModel.IsGeneralFirmwareUpdateAvailable;
                        this.firmwareDowngradeAvailableView.IsVisible = false;

                        this.ChangeReaderNameButtonAndroid.IsVisible = viewModel.CanChangeBLEDeviceName;
                        this.ChangeReaderNameButtoniOS.IsVisible = viewModel.CanChangeBLEDeviceName;
                        // If CoreBoardInfo is null, the null-conditional makes the comparison
                        // false, so the DCID views stay hidden. They show only for the SignoAB
                        // board revision.
                        this.applyDCIDViewAndroid.IsVisible = deviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo?.BoardRev.Value == Asn1.Messaging.Artemis.CoreBoardRev.EnumType.SignoAB;
                        this.applyDCIDViewiOS.IsVisible = deviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo?.BoardRev.Value == Asn1.Messaging.Artemis.CoreBoardRev.EnumType.SignoAB;
                        sessionId = System.Guid.NewGuid().ToString();
                        deviceContext.MixPanelSessionID = sessionId;
                        deviceContext.IsResumeFW = false;
                        break;

                    default:
                        // Any state without its own case hides the report sections. The
                        // reader-name buttons, DCID views and unsupported-module label are not
                        // reset here.
                        this.adminConfigView.IsVisible = false;
                        this.inspectionFailedView.IsVisible = false;
                        this.hwInfoView.IsVisible = false;
                        this.swInfoView.IsVisible = false;
                        this.applyTemplateView.IsVisible = false;
                        this.firmwareInfoView.IsVisible = false;
                        this.readerInformation.IsVisible = false;
                        this.shareWithSupportButton.IsVisible = false;

                        this.firmwareUpgradeAvailableView.IsVisible = false;
                        this.firmwareDowngradeAvailableView.IsVisible = false;
                        this.notSupportedView.IsVisible = false;
                        this.notAuthorizedView.IsVisible = false;
                        this.sameFirmwareUpgradeAvailableView.IsVisible = false;
                        break;
                }
            });
            // Setting the BindingContext last means the bindings attach to a view model whose
            // handlers are already wired.
            this.BindingContext = viewModel;
        }


        void AdjustListViewHeight(int count, ListView listView)
        {
            // With 3 rows of RowHeight 44, Android gives lineNo -2 and a height of 132 + 2 = 134,
            // while other platforms give 132 - 1 = 131. With 0 rows both give -1, which
            // Xamarin.Forms treats as no height request.
            int lineNo = (Device.RuntimePlatform == "Android") ? -count + 1 : 1;
            listView.HeightRequest = count * listView.RowHeight - lineNo;
        }

        /// <summary>
        /// This handler clears only the hardware list's selection.
        /// </summary>
        void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            this.ListViewHWConfiguration.SelectedItem = null;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // The as-cast yields null if the context was already cleared or is another type, and
            // the null check then skips the release.
            var viewModel = this.BindingContext as BasicInspectionViewModel;
            if (viewModel != null && viewModel.IsDispose)
            {
                // The binding is dropped and a collection forced only once the view model reports
                // IsDispose. Otherwise the page keeps its view model for when it reappears.
                BindingContext = null;
                GC.Collect();
            }
        }
    }
}
