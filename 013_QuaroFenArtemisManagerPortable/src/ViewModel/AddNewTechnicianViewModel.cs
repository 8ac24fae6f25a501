/*
 * View model for a popup that adds a technician connection by email address. Each change to Email
 * makes SaveCommand re-check whether it can run, and that check only validates the email format.
 * SaveAsync first rejects the user's own address and any address already in the service's
 * Technicians list, showing an alert for each. Only then does it call AddAsync and update the
 * IsBusy, IsErrored, IsDone and TechnicianDoesNotExists flags.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Acr.UserDialogs;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Exceptions;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.Models;
namespace QuaroFen.ArtemisManager.Portable.ViewModel
{
    public class AddNewTechnicianViewModel : BaseViewModel
    {
        private string _email;
        private bool _technicianDoesNotExists;
        private AsyncRelayCommand _saveCommand;
        private AsyncRelayCommand _closeCommand;

        private readonly UserAuthenticationInfo _userInfo;
        private readonly INavigator _navService;
        private readonly IUserDialogs _dialogService;
        private readonly ITechnicianManagementService _technicianManagementService;

        public AddNewTechnicianViewModel(UserAuthenticationInfo userInfo, INavigator navService, IUserDialogs dialogService, ITechnicianManagementService technicianManagementService)
        {
            _userInfo = userInfo;
            _navService = navService;
            _dialogService = dialogService;
            _technicianManagementService = technicianManagementService;
        }

        public string Email {
            get { return _email; }
            // The CanExecute re-query runs only when Set reports a change, so the Save button
            // tracks whether the typed text is a valid email.
            set { if (Set(() => Email, ref _email, value)) SaveCommand.RaiseCanExecuteChanged(); }
        }

        public bool TechnicianDoesNotExists
        {
            get { return _technicianDoesNotExists; }
            set { if (Set(() => TechnicianDoesNotExists, ref _technicianDoesNotExists, value)) SaveCommand.RaiseCanExecuteChanged(); }
        }


        private async Task SaveAsync()
        {
            var email = new Email(_email);

            if (email == _userInfo.UserInfo.Email)
            {
                await _dialogService.AlertAsync("You can not add yourself as the connection !");
                return;
            }

            // Duplicates are caught locally, before any service call, by comparing against each
            // technician already held by the service.
            foreach (var technician in _technicianManagementService.Technicians)
            {
                if (technician.Email == email)
                {
                    await _dialogService.AlertAsync("You have already added this connection !");
                    return;
                }
            }

            try
            {
                // The status flags are reset before each attempt, so a not-found or error result
                // from an earlier try does not linger on screen.
                IsBusy = true;
                IsErrored = false;
                IsDone = false;
                TechnicianDoesNotExists = false;
                await _technicianManagementService.AddAsync(email);
                IsDone = true;
                // The popup closes only after AddAsync returned without throwing, and IsDone is
                // already true by then.
                await _navService.PopPopupAsync(true);
            }
            catch (TechnicianDoesNotExistException)
            {
                // A missing technician sets its own flag rather than IsErrored, so the view can
                // show it apart from other failures.
                TechnicianDoesNotExists = true;
            }
            catch (Exception)
            {
                IsErrored = true;
            }
            finally
            {
                // IsBusy is cleared on success, not-found and error paths alike; the early alert
                // returns above never set it.
                IsBusy = false;
            }
        }
        public AsyncRelayCommand SaveCommand
        {
            // The command is created lazily on first access, and the setters above rely on that
            // when they call RaiseCanExecuteChanged.
            get { return _saveCommand ?? (_saveCommand = new AsyncRelayCommand(() => SaveAsync(), () => Models.Email.IsValid(_email))); }
        }

        public AsyncRelayCommand CloseCommand
        {
            get { return _closeCommand ?? (_closeCommand = new AsyncRelayCommand(() => _navService.PopPopupAsync(true))); }
        }

    }
}
