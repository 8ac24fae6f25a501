/*
 * Checks an entered email with the user management service and uses the service's response to send
 * the user on to the license page, back to login, or keep them on the form with an alert. Email
 * edits re-query SubmitCommand, which is enabled only for a valid address while nothing is
 * running. DoValidate sets IsBusy, IsDone and IsErrored, and IsBusyChanged re-raises RequestInput
 * and the command state from those flags. The answer mostly arrives as a MicroServiceException
 * status, including USER_NOT_REGISTERED, which is the case that leads forward.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using Polly;
using QuaroFen.ArtemisManager.Portable.Helpers;
using QuaroFen.ArtemisManager.Portable.Exceptions;
using QuaroFen.ArtemisManager.Portable.Models;

namespace QuaroFen.ArtemisManager.Portable.ViewModel.User
{
	public class UserValidationViewModel : BaseViewModel
	{
        private string _email;
        private AsyncRelayCommand _submitCommand;
        private AsyncRelayCommand _closeCommand;

        private readonly IUserManagementService _microService;
        private readonly IUserDialogs _dialogService;
        private readonly INavigator _navigationService;

        public UserValidationViewModel(
            IUserManagementService microService,
            INavigator navigationService,
            IUserDialogs dialogService)
        {
            _microService = microService;
            _dialogService = dialogService;
            _navigationService = navigationService;
        }

        public string Email
        {
            get { return _email; }
            set
            {
                if (Set(() => Email, ref _email, value))
                {
                    SubmitCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// True while idle and either nothing has completed yet or the last attempt errored. For
        /// example, after a completed validation (IsDone true, IsErrored false) it is false. It is
        /// re-announced from IsBusyChanged.
        /// </summary>
        public bool RequestInput => !IsBusy && (!IsDone || IsErrored);

        /// <summary>
        /// Overrides the base hook for IsBusy changes so that the derived flag and the command
        /// guard, which both read IsBusy, update together.
        /// </summary>
        public override void IsBusyChanged()
        {
            base.IsBusyChanged();
            RaisePropertyChanged(() => RequestInput);
            SubmitCommand.RaiseCanExecuteChanged();
        }


        private async Task DoValidate()
		{
			// Resets the flags before each attempt. Setting IsBusy first turns SubmitCommand's
			// guard false through IsBusyChanged while this attempt runs.
			IsBusy = true;
			IsDone = false;
			IsErrored = false;


			try
			{
                bool resultedInUnknownException = false;

                MicroServiceException excep = null;

                Polly.Policy policy = PolicyUtilities.MicroServiceConnectivityPolicy;
                try
                {
                    // Constructed inside the try, so anything the Email constructor throws is
                    // handled by the general catch like any other unknown error.
                    Email eml = new Email(Email);

                    await _navigationService.PushPopupAsync("ActivityIndicatorPopupPageKey");

                    // A call that completes without throwing skips every status branch below and
                    // reaches IsDone = true.
                    await policy.ExecuteAsync(async () => await _microService.UserValidateAsync(eml));

                }
                catch (NetworkNotAvailableException)
                {
                    // The connectivity catches pop the activity popup and return without setting
                    // IsErrored.
                    await _navigationService.PopPopupAsync(true);
                    await _dialogService.AlertAsync("There does not seem to be an internet connection !", "Error", "OK");
                    return;
                }
                catch (MicroServiceNotReachableException)
                {
                    await _navigationService.PopPopupAsync(true);
                    await _dialogService.AlertAsync("Problem connecting to Nexora Servers", "Error", "OK");
                    return;
                }
                catch (MicroServiceException ex)
                {
                    excep = ex as MicroServiceException;
                    IsErrored = true;
                }
                catch (Exception e)
                {
                    resultedInUnknownException = true;
                    IsErrored = true;
                }


                if (excep != null)
                {
                    //Authentication Failed
                    if (excep.Status == MicroServiceStatus.AUTHENTICATION_FAILED)
                    {
                        // On these error paths the activity popup is popped before the alert; the
                        // navigating branches pop it themselves.
                        await _navigationService.PopPopupAsync(true);
                        await _dialogService.AlertAsync("Invalid Email !", "Error", "OK");
                        return;
                    }
                    //Internal Error
                    else if (excep.Status == MicroServiceStatus.ENDPOINT_INTERNAL_ERROR)
                    {
                        await _navigationService.PopPopupAsync(true);
                        await _dialogService.AlertAsync("Issues at Nexora Servers, please try again !", "Error", "OK");
                        return;
                    }
                    //Already Registered as a Field Tech
                    else if (excep.Status == MicroServiceStatus.USER_ALREADY_EXISTS_AS_READER_TECHNICIAN)
                    {
                        // For the already-registered statuses the alert is shown first, then
                        // NavigateToLoginScreen pops the popup and returns to the root. That
                        // method is async void, so it is not awaited and this method returns while
                        // navigation continues.
                        await _dialogService.AlertAsync("You are already registered as a Reader Technician. Please login", "Error", "OK");
                        NavigateToLoginScreen();
                        return;
                    }
                    //Already Registered as identity services portal user
                    else if (excep.Status == MicroServiceStatus.USER_ALREADY_EXISTS_AS_SISPORTAL_USER)
                    {
                        await _dialogService.AlertAsync("Email registered with existing Nexora Secure Identity Services Account. Please Login using this account.", "Error", "OK");
                        NavigateToLoginScreen();
                        return;
                    }
                    //Already Registered as User
                    else if (excep.Status == MicroServiceStatus.USER_ALREADY_EXISTS)
                    {
                        await _dialogService.AlertAsync("Email is currently registered. Please Login.", "Error", "OK");
                        NavigateToLoginScreen();
                        return;
                    }
                    //Valid User
                    else if (excep.Status == MicroServiceStatus.USER_NOT_REGISTERED)
                    {
                        // This status means the email is free, so the flow moves on to the license
                        // page with no alert.
                        NavigateToLicenseScreen();
                        return;
                    }
                    //Unknown exception
                    else
                    {
                        // Any other status is treated like an unexpected exception.
                        resultedInUnknownException = true;
                    }

                }
                // Unknown failures, whether from the general catch or an unmatched status, show an
                // alert and send the user back to login.
                if (resultedInUnknownException == true)
                {
                    await _dialogService.AlertAsync("An unknown error has occurred !!", "Error", "OK");
                    NavigateToLoginScreen();
                    return;
                }

                // Only reached when the service call returned without throwing.
                IsDone = true;

            }
			finally
			{
				// Runs on every return above, so IsBusyChanged re-enables input each time.
				IsBusy = false;
			}
		}

        public AsyncRelayCommand SubmitCommand
        {
            get
            {
                // Lazily created, and enabled only when Models.Email.IsValid accepts the text and
                // no validation is running. The prefix is needed because Email names the string
                // property here.
                return _submitCommand ?? (_submitCommand = new AsyncRelayCommand(() => DoValidate(), () => Models.Email.IsValid(Email) && !IsBusy));
            }
        }

        public AsyncRelayCommand CloseCommand
        {
            get { return _closeCommand ?? (_closeCommand = new AsyncRelayCommand(() => _navigationService.PopModalAsync(true))); }
        }

        /// <summary>
        /// Pops the activity popup before pushing the license page on top of the current page.
        /// </summary>
        private async void NavigateToLicenseScreen()
        {
            await _navigationService.PopPopupAsync(true);
            await _navigationService.PushAsync("LicensePageKey");
        }

        private async void NavigateToLoginScreen()
        {
            await _navigationService.PopPopupAsync(true);
            await _navigationService.PopToRootAsync(true);
        }
    }
}
