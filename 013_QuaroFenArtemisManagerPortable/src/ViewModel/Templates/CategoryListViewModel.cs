/*
 * Shows the template categories held by the template management service and returns the one the
 * user picks to whoever opened this popup. The displayed collection is the service's own instance,
 * so the view shows whatever the service loads into it, and every change raises
 * HasOneOrMoreCategories. Activation triggers a load guarded by IsBusy. SelectCommand sends the
 * chosen category on the token supplied at construction and then closes the popup; AddNewCommand
 * opens the category-creation popup.
 */
using QuaroFen.ArtemisManager.Mvvm;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Command;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using System;
using GalaSoft.MvvmLight.Messaging;
using Acr.UserDialogs;
using QuaroFen.ArtemisManager.Portable.Exceptions;

namespace QuaroFen.ArtemisManager.Portable.ViewModel.Templates
{
    public class CategoryListViewModel : BaseViewModel
    {
        private RelayCommand _addNewCommand;
        private RelayCommand _closeCommand;
        private AsyncRelayCommand _refreshCommand;
        private RelayCommand<ConfigurationCategory> _selectCommand;
        private readonly INavigator _navService;
        private readonly ITemplateManagementService _templateManagementService;
        private readonly IUserDialogs _dialogService;
        private readonly IMessenger _messenger;
        /// <summary>
        /// Supplied by the opener; SaveTemplateViewModel registers for ConfigurationCategory
        /// messages on this token, so only that listener receives the selection.
        /// </summary>
        private readonly string _selectMessengerToken;

        /// <summary>
        /// False for a null or empty collection, true otherwise.
        /// </summary>
        public bool HasOneOrMoreCategories
        {
            get
            {
                if (ConfigurationCategories == null || ConfigurationCategories.Count == 0)
                {
                    return false;
                }

                return ConfigurationCategories.Count > 0;
            }
        }

        // Configuration categories
        public ObservableRangeCollection<ConfigurationCategory> ConfigurationCategories { get; } = new ObservableRangeCollection<ConfigurationCategory>();

        public CategoryListViewModel(INavigator navService, ITemplateManagementService templateManagementService, IUserDialogs userDialogs, IMessenger messenger, string selectMessengerToken)
        {
            _navService = navService;
            _messenger = messenger;
            _templateManagementService = templateManagementService;
            _dialogService = userDialogs;
            // Replaces the collection from the property initializer with the service's collection,
            // which a get-only auto-property allows inside the constructor; the view and the
            // service therefore share one list.
            ConfigurationCategories = _templateManagementService.ConfigurationCategories;
            _selectMessengerToken = selectMessengerToken;

            // Subscribed after the assignment above so the handler watches the service's
            // collection, which is the one actually displayed.
            ConfigurationCategories.CollectionChanged += (sender, e) =>
            {
                RaisePropertyChanged("HasOneOrMoreCategories");
            };
        }

        /// <summary>
        /// An async void override, so whoever activates the view model does not wait for the load
        /// to finish.
        /// </summary>
        public async override void OnActivate()
        {
            base.OnActivate();
            await LoadConfigurationTemplates();
        }

        /// <summary>
        /// IsBusy prevents overlapping loads. A second call made while one is running returns at
        /// once and does nothing, even when it asks for a refresh.
        /// </summary>
        public async Task LoadConfigurationTemplates(bool refresh = false)
        {
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;

            try
            {
                await _templateManagementService.LoadAsync(refresh);
            }
            catch (NetworkNotAvailableException e)
            {
                // Network and backend failures become an alert instead of propagating; the finally
                // block clears IsBusy on success and on both error paths.
                await _dialogService.AlertAsync(e.GetDescription(), "Error", "OK");
                return;
            }
            catch (BackendNotReachableException e)
            {
                await _dialogService.AlertAsync(e.GetDescription(), "Error", "OK");
                return;
            }
            finally
            {
                IsBusy = false;
            }
        }

        public RelayCommand AddNewCommand
        {
            get
            {
                return _addNewCommand ??
                    (_addNewCommand = new RelayCommand(
                    async () =>
                    {
                        await _navService.PushPopupAsync("SaveCategoryPageKey");
                    }));
            }
        }

        public RelayCommand CloseCommand
        {
            get
            {
                return _closeCommand ??
                    (_closeCommand = new RelayCommand(
                    async () =>
                    {
                        await _navService.PopPopupAsync();
                    }));
            }
        }

        public RelayCommand<ConfigurationCategory> SelectCommand
        {
            get
            {
                return _selectCommand ??
                    (_selectCommand = new RelayCommand<ConfigurationCategory>(
                    async (category) =>
                    {
                        // The category is sent before the popup closes, so the opener already
                        // holds the selection when it becomes visible again.
                        _messenger.Send(category, _selectMessengerToken);
                        await _navService.PopPopupAsync();
                    }));
            }
        }
    }
}
