/*
 * Creates a new template category from a name the user enters. Every change to Name re-evaluates
 * SaveCommand, which stays enabled only while the trimmed name is non-empty. Save rejects a name
 * that matches an existing category without regard to case, then asks the service to store it.
 * Network and backend failures are reported as alerts.
 */
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using System.Threading.Tasks;
using Acr.UserDialogs;
using QuaroFen.ArtemisManager.Portable.Exceptions;

namespace QuaroFen.ArtemisManager.Portable.ViewModel.Templates
{
    public class SaveCategoryViewModel : BaseViewModel
    {
        private readonly INavigator _navService;
        private readonly IUserDialogs _dialogService;
        private readonly ITemplateManagementService _templateManagementService;
        private AsyncRelayCommand _saveCommand;
        private AsyncRelayCommand _closeCommand;
        private string _name;

        public SaveCategoryViewModel(INavigator navService,
            IUserDialogs dialogService,
            ITemplateManagementService templateManagementService)
        {
            _navService = navService;
            _dialogService = dialogService;
            _templateManagementService = templateManagementService;
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // Set returns true only when the value actually changed, so the command is
                // re-evaluated only then.
                if (Set(() => Name, ref _name, value))
                {
                    SaveCommand.RaiseCanExecuteChanged();
                }
            }
        }

        private async Task Save()
        {
            // Trimmed before both the duplicate check and the save, so " Doors " is stored as
            // "Doors" and collides with an existing "doors".
            string categoryName = _name.Trim();

            foreach (var category in _templateManagementService.ConfigurationCategories)
            {
                // Compares lower-cased forms, so "DOORS" and "Doors" count as the same category; a
                // match stops the save with an alert.
                if (category.Name.ToLower() == categoryName.ToLower())
                {
                    await _dialogService.AlertAsync("This category already exists !", "Error", "OK");
                    return;
                }
            }


            try
            {
                IsBusy = true;
                // IsDone is cleared before the call and set only after SaveCategoryAsync
                // completes, so it stays false if either exception is caught.
                IsDone = false;
                await _templateManagementService.SaveCategoryAsync(categoryName);
                IsDone = true;
            }
            catch (NetworkNotAvailableException e)
            {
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
                // Runs on success and on both error paths, so the busy state never stays set.
                IsBusy = false;
            }
        }

        public AsyncRelayCommand SaveCommand
        {
            get
            {
                // Enabled only when the trimmed name has text. Null (through the ?. operator), ""
                // and "   " all disable it, while " A " enables it.
                return _saveCommand ??
                    (_saveCommand = new AsyncRelayCommand(
                    () => Save(),
                    () => !string.IsNullOrEmpty(_name?.Trim())));
            }
        }

        public AsyncRelayCommand CloseCommand
        {
            get
            {
                return _closeCommand ??
                    (_closeCommand = new AsyncRelayCommand(
                    () => _navService.PopPopupAsync()));
            }
        }
    }
}
