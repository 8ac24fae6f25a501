/*
 * Lets the user pick reader configuration items for a template and hands them to a save page.
 * LoadViewModels fills the category collections from a dictionary of configuration view models
 * through ConfigurationListHelper. SaveConfigurationTemplate then collects every item marked dirty
 * and pushes the save-template modal, passing a per-instance messenger token along with the
 * selection. When that page sends a string on the token, OnNotifiedTemplateCreation pops this
 * modal. LoadViewModels has to run before saving, or the collections stay empty and saving only
 * shows an alert.
 */
using Acr.UserDialogs;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Configuration;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Portable.ViewModel.Configuration;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuaroFen.ArtemisManager.Portable.ViewModel.Templates
{
    public class BuildTemplateViewModel : BaseViewModel
    {
        private readonly INavigator _navService;
        private readonly IUserDialogs _dialogService;
        private readonly IAppSettingsService _appSettingsService;
        private readonly DeviceContext _deviceContext;
        /// <summary>
        /// A random per-instance token. Only messages sent with this exact token reach
        /// OnNotifiedTemplateCreation, so another builder or an unrelated string message on the
        /// shared messenger cannot close this page.
        /// </summary>
        private readonly string _templateAddedMessengerToken;

        private AsyncRelayCommand _saveConfigurationTemplateCommand;
        private RelayCommand _closeCommand;
        private SoftChargingProfile softChargingProfile;

        public BuildTemplateViewModel(INavigator navService, IUserDialogs dialogService, IAppSettingsService appSettingsService, IMessenger messenger, DeviceContext deviceContext)
        {
            _navService = navService;
            _dialogService = dialogService;
            _appSettingsService = appSettingsService;
            _deviceContext = deviceContext;
            // The token is generated before Register uses it, so the subscription and the value
            // later handed to the save page are the same string.
            _templateAddedMessengerToken = Guid.NewGuid().ToString();
            messenger.Register<string>(this, _templateAddedMessengerToken, OnNotifiedTemplateCreation);
           
        }

        /// <summary>
        /// Declared async void to fit the messenger's Action&lt;string&gt; callback. The payload is
        /// ignored; only the arrival of a message matters, and it closes this modal.
        /// </summary>
        private async void OnNotifiedTemplateCreation(string notification)
        {
            await _navService.PopModalAsync();
        }
      
        /// <summary>
        /// Each helper call puts the matching entries from viewModels into one of the collections
        /// below, which the view binds to for display and selection.
        /// </summary>
        public void LoadViewModels(Dictionary<string, IConfigurationViewModel> viewModels)
        {
            // Credential configurations
            ConfigurationListHelper.LoadCredentialViewModels(CredentialItems, viewModels);

            // BLE configurations
            ConfigurationListHelper.LoadBLEViewModels(BLEItems, viewModels);

            // Other configurations
            ConfigurationListHelper.LoadOtherViewModels(OtherItems, viewModels);

            // Controller communications
            ConfigurationListHelper.LoadControllerCommunicationViewModels(ControllerCommunicationItems, viewModels);

            ConfigurationListHelper.LoadReaderSettings(ReaderSettingsItems, viewModels, softChargingProfile);

            // Customer options configurations
            ConfigurationListHelper.LoadControllerCustomerOptionsViewModels(CustomerOptionsItems, viewModels, true);
        }

        public ObservableRangeCollection<ConfigurationInformationItem> CredentialItems { get; } = new ObservableRangeCollection<ConfigurationInformationItem>();
        public ObservableRangeCollection<ConfigurationInformationItem> AudioVisualItems { get; } = new ObservableRangeCollection<ConfigurationInformationItem>();
        public ObservableRangeCollection<ConfigurationInformationItem> BLEItems { get; } = new ObservableRangeCollection<ConfigurationInformationItem>();
        public ObservableRangeCollection<ConfigurationInformationItem> OtherItems { get; } = new ObservableRangeCollection<ConfigurationInformationItem>();
        public ObservableRangeCollection<ConfigurationInformationItem> ControllerCommunicationItems { get; } = new ObservableRangeCollection<ConfigurationInformationItem>();
        public ObservableRangeCollection<ConfigurationInformationItem> CustomerOptionsItems { get; } = new ObservableRangeCollection<ConfigurationInformationItem>();
        public ObservableRangeCollection<ConfigurationInformationItem> ReaderSettingsItems { get; } = new ObservableRangeCollection<ConfigurationInformationItem>();

        /// <summary>
        /// Read from app settings on every access rather than cached, so it reflects the setting at
        /// the time the binding reads it.
        /// </summary>
        public bool IsControllerCommunicationEnabled
        {
            get
            {
                return _appSettingsService.EnableOSDPConfiguration;
            }
        }

        /// <summary>
        /// An item counts as selected when IsDirty is set. For example, three items with only the
        /// second dirty yield a one-element list holding that item's
        /// PageParameter.ReaderConfiguration. An empty collection yields an empty list.
        /// </summary>
        private List<IReaderConfiguration> GetSelectedConfigurations(ObservableRangeCollection<ConfigurationInformationItem> items)
        {
            var selectedItems = new List<IReaderConfiguration>();

            foreach (var item in items)
            {
                if (item.IsDirty)
                {
                    selectedItems.Add(item.PageParameter.ReaderConfiguration);
                }
            }

            return selectedItems;
        }

        /// <summary>
        /// Merges the selections of the listed collections in the order written, and that becomes
        /// the order of configurations the save page receives.
        /// </summary>
        private async Task SaveConfigurationTemplate()
        {
            var selectedConfigurations = new List<IReaderConfiguration>();

            selectedConfigurations.AddRange(GetSelectedConfigurations(CredentialItems));
            selectedConfigurations.AddRange(GetSelectedConfigurations(AudioVisualItems));
            selectedConfigurations.AddRange(GetSelectedConfigurations(BLEItems));
            selectedConfigurations.AddRange(GetSelectedConfigurations(OtherItems));
            selectedConfigurations.AddRange(GetSelectedConfigurations(CustomerOptionsItems));
            selectedConfigurations.AddRange(GetSelectedConfigurations(ReaderSettingsItems));

            // With nothing selected the user gets an alert and no page is opened.
            if (selectedConfigurations.Count == 0)
            {
                await _dialogService.AlertAsync("No Configuration item has been selected !", "Save Configuration");
                return;
            }

            // The tuple pairs the token with the list, matching the token and configuration
            // parameters that SaveTemplateViewModel takes, so the save page can signal completion
            // back on the token.
            await _navService.PushModalAsync("SaveTemplatePageKey", Tuple.Create(_templateAddedMessengerToken, selectedConfigurations));
        }

        public AsyncRelayCommand SaveConfigurationTemplateCommand
        {
            get
            {
                // Created lazily on first access and reused afterwards. The can-execute delegate
                // always returns true, so the empty-selection case is handled inside
                // SaveConfigurationTemplate instead.
                return _saveConfigurationTemplateCommand ??
                    (_saveConfigurationTemplateCommand = new AsyncRelayCommand(() => SaveConfigurationTemplate(), () => true));
            }
        }

        public RelayCommand CloseCommand
        {
            get
            {
                // Closes this modal without saving anything.
                return _closeCommand ??
                    (_closeCommand = new RelayCommand(async () =>
                     {
                         await _navService.PopModalAsync();
                     }, () => true));
            }
        }
    }
}
