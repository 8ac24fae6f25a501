/*
 * Registers this device's endpoint with the Mobile Keys API using an invitation code entered by
 * the user. Typing a code re-evaluates whether RegisterCommand may run, using
 * RegexUtilities.IsValidInvitationCode. Running it initializes the API, secures the endpoint with
 * the code and updates the endpoint, in that order. On success, the input is hidden and the Seos
 * admin service is flagged to force a refresh. On failure, an error alert is shown and the input
 * stays available.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Exceptions;
using QuaroFen.ArtemisManager.Portable.Helpers;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using Plugin.SeosAdmin.Abstractions;

namespace QuaroFen.ArtemisManager.Portable.ViewModel.Settings
{
    public class InvitationCodeViewModel : BaseViewModel
    {
        string _inviteCode;
        public string InviteCode
        {
            get
            {
                return _inviteCode;
            }
            set
            {
                // Both notifications fire only when the value actually changes, so the register
                // button's enabled state follows each edit.
                if (Set(() => InviteCode, ref _inviteCode, value))
                {
                    RaisePropertyChanged(nameof(ShowInput));
                    RegisterCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public bool ShowInput
        {
            get
            {
                // The input is shown only while no registration is running and none has succeeded
                // yet.
                return !(IsBusy || IsDone);
            }
        }

        /// <summary>
        /// Keeps ShowInput and the register button in step with busy-state changes made in
        /// DoRegister.
        /// </summary>
        public override void IsBusyChanged()
        {
            base.IsBusyChanged();

            RaisePropertyChanged(nameof(ShowInput));
            RegisterCommand.RaiseCanExecuteChanged();
        }

        async Task DoRegister()
        {
            // The alert is raised after the finally block so that IsBusy is already false while
            // the dialog is awaited.
            bool resultedInException = false;
            try
            {
                IsBusy = true;
                IsDone = false;
                IsErrored = false;

                // The three calls run in sequence. An exception in any of them skips the remaining
                // calls and leaves IsDone false.
                await _mobKeysApi.InitializeAsync();
                await _mobKeysApi.SecureEndpointAsync(_inviteCode);
                await _mobKeysApi.UpdateEndpointAsync();

                IsDone = true;
                _seosAdminService.ForceRefresh = true;
            }
            catch (Exception)
            {
                resultedInException = true;
                IsErrored = true;
            }
            finally
            {
                IsBusy = false;
            }

            if (resultedInException)
            {
                // Raised explicitly so the view rereads ShowInput after IsDone or IsErrored has
                // changed.
                RaisePropertyChanged(nameof(ShowInput));
                await _dialogService.AlertAsync("Invalid Invitation Code, Please Try again !!", "Error");
            }
            else
            {
                // Clearing goes through the setter, so the property-change notification and the
                // register button's can-execute check run again.
                InviteCode = string.Empty;
                RaisePropertyChanged(nameof(ShowInput));
            }
        }

        AsyncRelayCommand _registerCommand;
        public AsyncRelayCommand RegisterCommand
        {
            get
            {
                return _registerCommand ?? (_registerCommand = new AsyncRelayCommand(
                           () => DoRegister(),
                           () => RegexUtilities.IsValidInvitationCode(_inviteCode)));
            }
        }

        AsyncRelayCommand _closeCommand;
        public AsyncRelayCommand CloseCommand
        {
            get
            {
                return _closeCommand ?? (_closeCommand = new AsyncRelayCommand(
                           () => _navService.PopPopupAsync(true)));
            }
        }

        private readonly IUserDialogs _dialogService;
        private readonly IMobileKeysApi _mobKeysApi;
        private readonly INavigator _navService;
        private readonly ISeosAdminService _seosAdminService;

        public InvitationCodeViewModel(
            IMobileKeysApi mobKeysApi,
            ISeosAdminService seosAdminService,
            IUserDialogs dialogService,
            INavigator navService)
        {
            _dialogService = dialogService;
            _seosAdminService = seosAdminService;
            _mobKeysApi = mobKeysApi;
            _navService = navService;
        }
    }
}
