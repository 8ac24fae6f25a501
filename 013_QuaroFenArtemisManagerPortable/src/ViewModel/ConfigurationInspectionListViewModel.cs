/*
 * Drives a page that shows a reader's configuration in six sections and lets the user either save
 * the changed entries as a template or apply them at once. On first activation, and on refresh, it
 * opens an inspection popup and hands it a per-instance messenger token. The string that comes
 * back on that token sets the status flags and, on success, fills the sections from the shared
 * AppState view models. Save and apply both gather the dirty rows of every section, including the
 * inherited audio-visual and optional-settings lists, and pass them on through navigation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using GalaSoft.MvvmLight.Messaging;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Models;
using Newtonsoft.Json;
using Polly;
using QuaroFen.ArtemisManager.Portable.Exceptions;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.ViewModel.Configuration;
using QuaroFen.ArtemisManager.Configuration;
using QuaroFen.ArtemisManager.Models;

namespace QuaroFen.ArtemisManager.Portable.ViewModel
{
    public class ConfigurationInspectionListViewModel : BaseViewModel
    {
        String _shareReportIcon;
        String _refreshInspectionIcon;
        Boolean _haveDetailInspectionReport;
        Boolean _canApplyChanges;
        /// <summary>
        /// Set on the first OnActivate so that later activations do not start another inspection;
        /// Refresh is the only other path that starts one.
        /// </summary>
        Boolean _haveInspectedOnceOnActivation;

        readonly AppState _appState;
        readonly INavigator _navService;
        readonly IUserDialogs _dialogService;
        readonly IMessenger _messenger;
        readonly UserAuthenticationInfo _userInfo;
        readonly IAppSettingsService _appSettingsService;
        readonly DeviceContext _deviceContext;

        readonly String _templateAddedMessengerToken;
		String _inspectionMessengerToken;

        public ObservableRangeCollection<ConfigurationInformationItem> CredentialItems { get; } = new ObservableRangeCollection<ConfigurationInformationItem>();
        public ObservableRangeCollection<ConfigurationInformationItem> CredentialDetailsItems { get; } = new ObservableRangeCollection<ConfigurationInformationItem>();
        public ObservableRangeCollection<ConfigurationInformationItem> BLEItems { get; } = new ObservableRangeCollection<ConfigurationInformationItem>();
        public ObservableRangeCollection<ConfigurationInformationItem> ControllerCommunicationItems { get; } = new ObservableRangeCollection<ConfigurationInformationItem>();
        public ObservableRangeCollection<ConfigurationInformationItem> CustomerOptionsItems { get; } = new ObservableRangeCollection<ConfigurationInformationItem>();
        public ObservableRangeCollection<ConfigurationInformationItem> ReaderSettingsItems { get; } = new ObservableRangeCollection<ConfigurationInformationItem>();

		SoftChargingProfile softChargingProfile;

        public ConfigurationInspectionListViewModel(AppState appState, UserAuthenticationInfo userInfo, INavigator navService, IUserDialogs dialogService, IAppSettingsService appSettingsService, IMessenger messenger, DeviceContext deviceContext)
        {
            _appState = appState;
            _navService = navService;
            _dialogService = dialogService;
            _messenger = messenger;
            _userInfo = userInfo;
            _appSettingsService = appSettingsService;
            _deviceContext = deviceContext;

            // generate a new guid for inspection message
            _inspectionMessengerToken = Guid.NewGuid().ToString();
            _templateAddedMessengerToken = Guid.NewGuid().ToString();

            _shareReportIcon = "ic_share_disabled.png";
            _refreshInspectionIcon = "ic_refresh_disabled.png";

            // Both tokens are fresh GUIDs for each instance, and the messenger delivers a message
            // only to recipients registered with the same token, so another instance of this page
            // never reacts to this one's inspection or save notices.
            _messenger.Register<string>(this, _inspectionMessengerToken, OnInspectionDone);
            _messenger.Register<string>(this, _templateAddedMessengerToken, OnNotifiedTemplateSave);
        }
		 
        void OnNotifiedTemplateSave(string notification)
        {
            _dialogService.Toast(new ToastConfig("Your template has been saved"));
        }

        /// <summary>
        /// Rebuilds all six sections from the view models keyed in the dictionary; clearing first
        /// keeps a second inspection from appending to the rows of the first.
        /// </summary>
        void LoadViewModels(Dictionary<string, IConfigurationViewModel> viewModels)
        {
            CredentialItems.Clear();
            CredentialDetailsItems.Clear();
            BLEItems.Clear();
            ControllerCommunicationItems.Clear();
            CustomerOptionsItems.Clear();
            ReaderSettingsItems.Clear();

            ConfigurationListHelper.LoadCredentialViewModels(CredentialItems, viewModels);
            ConfigurationListHelper.LoadCredentialDetailsViewModels(CredentialDetailsItems, viewModels);
            ConfigurationListHelper.LoadBLEViewModels(BLEItems, viewModels);
            ConfigurationListHelper.LoadControllerCommunicationViewModels(ControllerCommunicationItems, viewModels);

            // The soft-charging profile is read from the connected reader's firmware info on each
            // successful inspection and passed to the reader-settings loader.
            softChargingProfile = _deviceContext.ReaderInfo.FirmwareInfo.SCProfile;
            
            ConfigurationListHelper.LoadReaderSettings(ReaderSettingsItems, viewModels, softChargingProfile);

            // Customer options are loaded only for these two core board revisions, with IsRevF
            // true only for Rev5_Artemis_W; for any other revision CustomerOptionsItems stays
            // empty after the clear above.
            if (_deviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == Asn1.Messaging.Artemis.CoreBoardRev.EnumType.Rev5_Artemis_X)
            {
                ConfigurationListHelper.LoadControllerCustomerOptionsViewModels(CustomerOptionsItems, viewModels, IsRevF: false);
            }
            else if (_deviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == Asn1.Messaging.Artemis.CoreBoardRev.EnumType.Rev5_Artemis_W)
            {
                ConfigurationListHelper.LoadControllerCustomerOptionsViewModels(CustomerOptionsItems, viewModels, IsRevF: true);
            }
        }

        /// <summary>
        /// Runs on every activation but starts the inspection only once; the flag is set before the
        /// await, so an activation arriving while the popup is open already finds it true.
        /// </summary>
        public override async void OnActivate()
        {
            base.OnActivate();
            if (!_haveInspectedOnceOnActivation)
            {
                _haveInspectedOnceOnActivation = true;
                await StartInspectionAsync();
            }
        }

        /// <summary>
        /// Receives the result string the inspection popup sends on _inspectionMessengerToken.
        /// Cancelled and failed results set their flag and stop, while a done result marks the
        /// report available, updates the controller-communication state and loads the sections.
        /// </summary>
        void OnInspectionDone(string message)
        {
            IsBusy = false;

            if (message == "DetailInspectionCancelled")
            {
                IsCancelled = true;
                return;
            }
            else if (message == "DetailInspectionFailed")
            {
                IsErrored = true;
                return;
            }
            else if (message == "DetailInspectionDone")
            {
                IsDone = true;
                HaveDetailInspectionReport = true;

                RaisePropertyChanged(nameof(IsControllerCommunicationEnabled));

                LoadViewModels(_appState.ViewModels);
            }

			// Reached by the done result and by any string not matched above; this property writes
			// IsDone, so IsDone is set too, and the notification for this name is raised here
			// because the setter raises none itself.
			IsCustomerOptionsEnabled = true;
            RaisePropertyChanged(nameof(IsCustomerOptionsEnabled));
        }

        /// <summary>
        /// Collects the configuration of every dirty row in the given section, in row order; rows
        /// that are not dirty add nothing, so an unchanged section yields an empty list.
        /// </summary>
        List<IReaderConfiguration> GetSelectedConfigurations(ObservableRangeCollection<ConfigurationInformationItem> items)
        {
            List<IReaderConfiguration> selectedConfigs = new List<IReaderConfiguration>();
            foreach (ConfigurationInformationItem item in items)
            {
                if (item.IsDirty)
                {
                    // A list page (Audio & Visual, Optional Settings) holds no configuration of its
                    // own, so its changed rows are taken instead.
                    if (item.PageParameter.ReaderConfiguration == null && item.PageParameter is BaseViewModel list)
                        selectedConfigs.AddRange(GetSelectedConfigurations(list.AudioVisualItems).Concat(GetSelectedConfigurations(list.OptionalSettingsItems)));
                    else
                        selectedConfigs.Add(item.PageParameter.ReaderConfiguration);
                }
            }
            return selectedConfigs;
        }

        async Task SaveConfigurationTemplate()
        {
            List<IReaderConfiguration> selectedConfigs = new List<IReaderConfiguration>();

            selectedConfigs.AddRange(GetSelectedConfigurations(CredentialItems));
            selectedConfigs.AddRange(GetSelectedConfigurations(CredentialDetailsItems));
            selectedConfigs.AddRange(GetSelectedConfigurations(BLEItems));
            selectedConfigs.AddRange(GetSelectedConfigurations(AudioVisualItems));
            selectedConfigs.AddRange(GetSelectedConfigurations(OptionalSettingsItems));
            selectedConfigs.AddRange(GetSelectedConfigurations(ControllerCommunicationItems));
            selectedConfigs.AddRange(GetSelectedConfigurations(CustomerOptionsItems));
            // Except drops reader-settings configurations already collected from an earlier
            // section and also collapses repeats, because it yields distinct items; with A taken
            // from credentials and dirty reader rows giving A, B, B, only B is added. ToList
            // materialises the result before anything is added to the list Except compares
            // against.
            selectedConfigs.AddRange(GetSelectedConfigurations(ReaderSettingsItems).Except(selectedConfigs).ToList());

            if (selectedConfigs.Count == 0)
            {
                await _dialogService.AlertAsync("No Configuration item has been selected !", "Save Configuration");
            }
            else
            {
                // The tuple carries the token registered for OnNotifiedTemplateSave, together with
                // the collected configurations, to the save-template modal.
                var pageParam = Tuple.Create(_templateAddedMessengerToken, selectedConfigs);
                await _navService.PushModalAsync("SaveTemplatePageKey", pageParam, true, true);
            }
        }

        /// <summary>
        /// Gathers the same dirty configurations as SaveConfigurationTemplate but, instead of
        /// saving them, wraps them in an unsaved template titled Instant with a single category,
        /// which the apply popup receives.
        /// </summary>
        async Task ApplySelectedConfiguration()
        {
            List<IReaderConfiguration> selectedConfigs = new List<IReaderConfiguration>();

            selectedConfigs.AddRange(GetSelectedConfigurations(CredentialItems));
            selectedConfigs.AddRange(GetSelectedConfigurations(CredentialDetailsItems));
            selectedConfigs.AddRange(GetSelectedConfigurations(BLEItems));
            selectedConfigs.AddRange(GetSelectedConfigurations(AudioVisualItems));
            selectedConfigs.AddRange(GetSelectedConfigurations(OptionalSettingsItems));
            selectedConfigs.AddRange(GetSelectedConfigurations(ControllerCommunicationItems));
            selectedConfigs.AddRange(GetSelectedConfigurations(CustomerOptionsItems));
            selectedConfigs.AddRange(GetSelectedConfigurations(ReaderSettingsItems).Except(selectedConfigs).ToList());

            if (selectedConfigs.Count == 0)
            {
                await _dialogService.AlertAsync("No Configuration item has been selected !", "Apply Configuration");
            }
            else
            {
                ConfigurationCategory category = new ConfigurationCategory
                {
                    Name = "Instant"
                };
                var configTemplate = new ConfigurationTemplateInfo()
                {
                    Title = "Instant",
                    Categories = new List<ConfigurationCategory>() { category },
                    DateCreated = DateTime.UtcNow.Date,
                    CreatedBy = _userInfo.UserInfo
                };

                // Null entries are skipped before each configuration is converted to a template
                // item. GetSelectedConfigurations adds a null for a dirty row whose page has no
                // configuration and is not a BaseViewModel.
                configTemplate.ConfigItems = selectedConfigs
                    .Where(c => c != null)
                    .Select(c => c.ToConfigurationTemplateItemInfo())
                    .ToList();

                await _navService.PushPopupAsync("ApplyConfigurationTemplatePageKey", configTemplate, true);
            }
        }

        AsyncRelayCommand _applyConfigurationCommand;
        /// <summary>
        /// Created on first access and then cached; apply and save can always run, and an empty
        /// selection is handled inside them with an alert.
        /// </summary>
        public AsyncRelayCommand ApplySelectedConfigurationCommand => 
            _applyConfigurationCommand ?? (_applyConfigurationCommand = new AsyncRelayCommand(() =>ApplySelectedConfiguration(), () =>true ));

        AsyncRelayCommand _saveConfigurationTemplateCommand;
        public AsyncRelayCommand SaveConfigurationTemplateCommand =>
            _saveConfigurationTemplateCommand ?? (_saveConfigurationTemplateCommand = new AsyncRelayCommand(() => SaveConfigurationTemplate(), () => true));

        /// <summary>
        /// Clears the report and status state before restarting, so the refresh command and both
        /// dependent sections stay disabled while the new inspection runs.
        /// </summary>
        async Task Refresh()
        {
            CanApplyChangesToReader = false;
            HaveDetailInspectionReport = false;

            IsDone = false;

            RaisePropertyChanged(nameof(IsControllerCommunicationEnabled));
			RaisePropertyChanged(nameof(IsCustomerOptionsEnabled));

            await StartInspectionAsync();
        }

        AsyncRelayCommand _refreshCommand;
        /// <summary>
        /// Enabled only once a detail report exists; the HaveDetailInspectionReport setter raises
        /// CanExecuteChanged whenever that flag changes.
        /// </summary>
        public AsyncRelayCommand RefreshCommand => _refreshCommand ?? (_refreshCommand = new AsyncRelayCommand(() => Refresh(), () => _haveDetailInspectionReport));

        public Boolean IsControllerCommunicationEnabled
        {
            // True only when an inspection has completed and the OSDP configuration setting is on;
            // because the value is computed, this class raises its change by hand in
            // OnInspectionDone and Refresh.
            get { return IsDone && _appSettingsService.EnableOSDPConfiguration; }
        }

		/// <summary>
		/// Reads and writes IsDone directly, so enabling customer options and marking the
		/// inspection done are the same state.
		/// </summary>
		public Boolean IsCustomerOptionsEnabled
		{
			get { return IsDone; }
            set { IsDone = value; }
		}

        public String ShareReportIcon
        {
            get => _shareReportIcon;
            set => Set(() => ShareReportIcon, ref _shareReportIcon, value);
        }

		public String RefreshInspectionIcon
		{
			get => _refreshInspectionIcon;
			set => Set(() => RefreshInspectionIcon, ref _refreshInspectionIcon, value);
		}

        public Boolean CanApplyChangesToReader
        {
            get => _canApplyChanges;
            set => Set(() => CanApplyChangesToReader, ref _canApplyChanges, value);
        }

        public Boolean HaveDetailInspectionReport
        {
            get => _haveDetailInspectionReport;
            set
            {
                // Set reports whether the value changed, so the command and icons are updated only
                // on a real change, with the icons switched to the enabled or disabled variants to
                // match the flag.
                if (Set(() => HaveDetailInspectionReport, ref _haveDetailInspectionReport, value))
                {
                    RefreshCommand.RaiseCanExecuteChanged();

                    ShareReportIcon = value ? "ic_share_enabled.png" : "ic_share_disabled.png";
                    RefreshInspectionIcon = value ? "ic_refresh_enabled.png" : "ic_refresh_disabled.png";
                }
            }
        }

        /// <summary>
        /// Resets the four status flags and marks the page busy, then opens the inspection popup
        /// with the token; IsBusy is cleared later in OnInspectionDone when a result arrives on
        /// that token.
        /// </summary>
        public async Task StartInspectionAsync()
        {
            IsBusy = true;
            IsErrored = false;
            IsDone = false;
            IsCancelled = false;

            await _navService.PushPopupAsync("DetailInspectionPopupPageKey", _inspectionMessengerToken, true);
        }
    }
}
