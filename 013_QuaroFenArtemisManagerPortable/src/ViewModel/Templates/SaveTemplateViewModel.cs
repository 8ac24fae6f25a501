/*
 * Collects a title and a category for a set of reader configurations and saves them as a template.
 * Category selection happens in a separate popup: SelectCategoryCommand opens it with a token this
 * instance registered, and OnCategorySelected records the category the popup sends back. Save
 * builds a ConfigurationTemplateInfo from the title, the chosen category, the current user and the
 * non-null configurations. It stores that through the template management service behind an
 * activity popup, then notifies the opener on its token and closes the modal. Dispose unregisters
 * from the messenger.
 */
using System;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Models;
using GalaSoft.MvvmLight.Messaging;
using System.Collections.Generic;
using System.Threading.Tasks;
using QuaroFen.ArtemisManager.Configuration;
using QuaroFen.ArtemisManager.Models;
using Acr.UserDialogs;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.Exceptions;

namespace QuaroFen.ArtemisManager.Portable.ViewModel.Templates
{
    public class SaveTemplateViewModel : BaseViewModel
    {
        private AsyncRelayCommand _saveCommand;
        private AsyncRelayCommand _selectCategoryCommand;
        private AsyncRelayCommand _closeCommand;

        private readonly UserAuthenticationInfo _userInfo;
        private readonly INavigator _navService;
        private readonly IUserDialogs _dialogService;
        private readonly IMessenger _messenger;
        private readonly ITemplateManagementService _templateManagementService;
        private readonly string _selectMessengerToken;
        private readonly string _templateAddedMessengerToken;
        /// <summary>
        /// Placeholder shown as the selected category until the user picks one; SaveCommand treats
        /// it the same as having no selection.
        /// </summary>
        private const string SELECT_CATEGORY = "Select a category ..";
        private string _name;
        private string _selectedCategory;
        private ConfigurationCategory _selectedConfigurationCategory;
        /// <summary>
        /// The configurations chosen by the page that opened this one. They are converted into
        /// template items only when Save runs.
        /// </summary>
        private List<IReaderConfiguration> _readerConfiguration;

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (Set(() => Name, ref _name, value))
                {
                    SaveCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string SelectedCategory
        {
            get
            {
                return _selectedCategory;
            }

            set
            {
                if (Set(() => SelectedCategory, ref _selectedCategory, value))
                {
                    SaveCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public SaveTemplateViewModel(UserAuthenticationInfo userInfo,
            INavigator navService,
            IUserDialogs dialogService,
            IMessenger messenger,
            ITemplateManagementService templateManagementService,
            string templateAddedMessengerToken,
            List<IReaderConfiguration> readerConfiguration)
        {
            _dialogService = dialogService;
            _userInfo = userInfo;
            _navService = navService;
            _readerConfiguration = readerConfiguration;
            _messenger = messenger;
            _templateAddedMessengerToken = templateAddedMessengerToken;
            _templateManagementService = templateManagementService;
            // Starts at the placeholder so the view shows a prompt and SaveCommand starts
            // disabled.
            _selectedCategory = SELECT_CATEGORY;

            // A fresh token per instance, so a category picked in a popup opened by one instance
            // is delivered only to that instance.
            _selectMessengerToken = Guid.NewGuid().ToString();
            messenger.Register<ConfigurationCategory>(this, _selectMessengerToken, OnCategorySelected);
        }

        /// <summary>
        /// Keeps both forms: the name drives the display and SaveCommand's enabled state, and the
        /// object goes into the saved template.
        /// </summary>
        private void OnCategorySelected(ConfigurationCategory selectedCategory)
        {
            SelectedCategory = selectedCategory.Name;
            _selectedConfigurationCategory = selectedCategory;
        }

        private async Task Save()
        {
            // DateCreated is the UTC date with the time part dropped, and Categories always holds
            // exactly the one selected category.
            var configTemplateInfo = new ConfigurationTemplateInfo()
            {
                Title = Name.Trim(),
                Categories = new List<ConfigurationCategory>() { _selectedConfigurationCategory },
                DateCreated = DateTime.UtcNow.Date,
                CreatedBy = _userInfo.UserInfo,
                ConfigItems = new List<ConfigurationItemInfo>(),
            };

            foreach (var item in _readerConfiguration)
            {
                // Null entries in the list are skipped, so only real configurations become
                // template items.
                if (item != null)
                {
                    configTemplateInfo.ConfigItems.Add(item.ToConfigurationTemplateItemInfo());
                }
            }

            // The activity popup is pushed before the save and popped in the finally block, so it
            // is removed whether the save succeeds or throws one of the caught exceptions.
            await _navService.PushPopupAsync("ActivityIndicatorPopupPageKey");
            try
            {
                await _templateManagementService.SaveTemplateAsync(configTemplateInfo);
            }
            catch (NetworkNotAvailableException e)
            {
                await _dialogService.AlertAsync(e.GetDescription(), "Error", "OK");
            }
            catch (BackendNotReachableException e)
            {
                await _dialogService.AlertAsync(e.GetDescription(), "Error", "OK");
            }
            finally
            {
                await _navService.PopPopupAsync();
            }

            // An empty string is enough as the payload, because BuildTemplateViewModel reacts only
            // to the message arriving on its token by popping its own modal; this page then pops
            // itself.
            _messenger.Send<string>(string.Empty, _templateAddedMessengerToken);
            await _navService.PopModalAsync();
        }

        public AsyncRelayCommand SaveCommand
        {
            get
            {
                // Requires both a non-blank title and a real category. For example, Name "Main"
                // with the placeholder still selected stays disabled until a category arrives.
                return _saveCommand ??
                    (_saveCommand = new AsyncRelayCommand(
                    () => Save(),
                    () => !string.IsNullOrEmpty(_name?.Trim()) && !string.IsNullOrEmpty(_selectedCategory) && _selectedCategory != SELECT_CATEGORY));
            }
        }

        public AsyncRelayCommand SelectCategoryCommand
        {
            get
            {
                return _selectCategoryCommand ??
                    (_selectCategoryCommand = new AsyncRelayCommand(
                    () => _navService.PushPopupAsync("CategoryListPageKey", _selectMessengerToken),
                    () => true));
            }
        }

        public AsyncRelayCommand CloseCommand
        {
            get
            {
                return _closeCommand ??
                    (_closeCommand = new AsyncRelayCommand(
                    () => _navService.PopModalAsync()));
            }
        }

        /// <summary>
        /// Unregister(this) removes every registration of this recipient, so no category messages
        /// are delivered after disposal.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            _messenger.Unregister(this);
        }
    }
}
