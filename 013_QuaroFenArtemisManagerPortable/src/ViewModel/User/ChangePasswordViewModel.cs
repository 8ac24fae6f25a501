/*
 * Drives the change-password form: four bound fields, a command gated on their contents, and a
 * close command. Each field setter re-evaluates the command's enabled state whenever its value
 * changes. Running the command first validates locally and shows an activity popup. It then calls
 * the user management service through a connectivity policy and re-caches the new credentials if
 * requested. Each kind of failure maps to its own alert, and the modal closes only on success.
 */
using Acr.UserDialogs;
using GalaSoft.MvvmLight.Command;
using QuaroFen.ArtemisManager.Helpers;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Exceptions;
using QuaroFen.ArtemisManager.Portable.Helpers;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.Models;
using System;
using System.Threading.Tasks;

namespace QuaroFen.ArtemisManager.Portable.ViewModel.User
{
    public class ChangePasswordViewModel : BaseViewModel
    {
        /// <summary>
        /// Prefilled in the constructor from the logged-in user; the view may still edit it.
        /// </summary>
        private string _email;
        private string _curerntPassword;
        private string _newPassword;
        private string _newPasswordAgain;

        private AsyncRelayCommand _changePasswordCommand;
        private AsyncRelayCommand _closeCommand;

        private readonly IUserManagementService _microService;
        private readonly IUserDialogs _dialogService;
        private readonly INavigator _navigationService;
        private readonly IAppSettingsService _appSettings;
        private readonly ICredentialCache _cacheService;

        public string Email
        {
            get
            {
                return _email;
            }
            set
            {
                // Set returns true only when the value actually changed, so the command's enabled
                // state is re-evaluated only then; the same pattern guards all four fields.
                if (Set(() => Email, ref _email, value))
                {
                    ChangePasswordCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string CurrentPassword
        {
            get
            {
                return _curerntPassword;
            }
            set
            {
                if (Set(() => CurrentPassword, ref _curerntPassword, value))
                {
                    ChangePasswordCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string NewPassword
        {
            get
            {
                return _newPassword;
            }
            set
            {
                if (Set(() => NewPassword, ref _newPassword, value))
                {
                    ChangePasswordCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string NewPasswordAgain
        {
            get { return _newPasswordAgain; }
            set
            {
                if (Set(() => NewPasswordAgain, ref _newPasswordAgain, value))
                {
                    ChangePasswordCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Complexity is checked before the confirmation match, so a weak password that also
        /// mismatches reports only the complexity message.
        /// </summary>
        private async Task DoChangePassword()
        {
            // Validate Password Complexity
            if (!Password.IsValid(NewPassword))
            {
                await _dialogService.AlertAsync("New Password is not compliant to requirements !");
                return;
            }

            // Validate Password Confirmation
            if (NewPassword != NewPasswordAgain)
            {
                await _dialogService.AlertAsync("New Password & Confirm New Password are not same !");
                return;
            }

            // These two locals carry failures out of the inner try, so their alerts are shown
            // after finally has closed the popup; the network and reachability catches alert
            // before the popup closes.
            bool resultedInUnknownException = false;

            MicroServiceException microSvcException = null;

            // Only the service call runs under the policy; the model construction, popup push and
            // credential save run outside it.
            var policy = PolicyUtilities.MicroServiceConnectivityPolicy;

            try
            {
                try
                {
                    // Exceptions from building these models go through the same catches as those
                    // from the service call, and an unnamed type ends as the unknown-error alert.
                    var email = new Email(Email);
                    var currentPassword = new Password(CurrentPassword, false);
                    var newPassword = new Password(NewPassword, true);

                    await _navigationService.PushPopupAsync("ActivityIndicatorPopupPageKey", null, true);

                    await policy.ExecuteAsync(async () =>
                    {
                        return await _microService.ChangePasswordAsync(email, currentPassword, newPassword);
                    });

                    // Cached credentials are updated only when Remember Me is on, and only after
                    // the service call returned without throwing.
                    if (_appSettings.RememberCredentials)
                    {
                        await _cacheService.SaveLoginCredentials(email, newPassword);
                    }
                }
                catch (NetworkNotAvailableException)
                {
                    await _dialogService.AlertAsync("There does not seem to be an internet connection !", "Error", "OK");
                    return;
                }
                catch (MicroServiceNotReachableException)
                {
                    await _dialogService.AlertAsync("Problem connecting to Fabrikam Servers", "Error", "OK");

                    return;
                }
                catch (MicroServiceException ex)
                {
                    // Kept for inspection after the popup closes; its Status selects the message
                    // below.
                    microSvcException = ex;
                }
                catch
                {
                    resultedInUnknownException = true;
                }
            }
            finally
            {
                await _navigationService.PopPopupAsync(true);
            }

            // Success means neither local was set; the success alert is awaited before the modal
            // is popped, so it is dismissed while this page is still shown.
            if (microSvcException == null && (!resultedInUnknownException))
            {
                await _dialogService.AlertAsync("Your password has been successfully changed !");

                await _navigationService.PopModalAsync(true);
            }
            else
            {
                // Microservice exception
                if(microSvcException != null)
                {
                    // Only AUTHENTICATION_FAILED and ENDPOINT_INTERNAL_ERROR get specific
                    // messages; any other status falls through to the unknown-error alert.
                    if (microSvcException.Status == MicroServiceStatus.AUTHENTICATION_FAILED)
                    {
                        await _dialogService.AlertAsync("Invalid old Password !", "Error", "OK");

                        return;
                    }
                    else if (microSvcException.Status == MicroServiceStatus.ENDPOINT_INTERNAL_ERROR)
                    {
                        await _dialogService.AlertAsync("Issues at Fabrikam Servers, please try again !", "Error", "OK");

                        return;
                    }
                    else
                        resultedInUnknownException = true;
                }

                if (resultedInUnknownException)
                {
                    await _dialogService.AlertAsync("An unknown error has occurred !!", "Error", "OK");
                }
            }
        }

        /// <summary>
        /// Enables the command only when Email is valid and the three password fields are
        /// non-empty; complexity and matching are checked only on execution, where failures produce
        /// alerts.
        /// </summary>
        private bool CanExecute()
        {
            return Models.Email.IsValid(Email) && !string.IsNullOrEmpty(NewPassword) && !string.IsNullOrEmpty(NewPasswordAgain) && !string.IsNullOrEmpty(CurrentPassword);
        }

        public AsyncRelayCommand ChangePasswordCommand
        {
            get
            {
                return _changePasswordCommand ?? (_changePasswordCommand = new AsyncRelayCommand(() =>
                {
                    return DoChangePassword();

                }, () => CanExecute()));
            }
        }

        public AsyncRelayCommand CloseCommand {
            get {
                return _closeCommand ?? (_closeCommand = new AsyncRelayCommand(() =>
                {
                    return _navigationService.PopModalAsync(true);
                }));
            }
        }

        public ChangePasswordViewModel(
            UserAuthenticationInfo userInfo,
            IAppSettingsService appSettings,
            ICredentialCache cacheService,
            IUserManagementService microService,
            INavigator navigationService,
            IUserDialogs dialogService)
        {
            _appSettings = appSettings;
            _cacheService = cacheService;
            _microService = microService;
            _dialogService = dialogService;
            _navigationService = navigationService;

            // Assigning through the property runs its setter, which creates ChangePasswordCommand
            // lazily here; userInfo is not kept beyond this read.
            Email = userInfo.UserInfo.Email.Value;
        }
    }
}
