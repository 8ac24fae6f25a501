/*
 * Backs a profile-editing form: each bound property setter stores its value and, when it changes,
 * asks the update command to re-check whether it may run. The constructor prefills the work email
 * from the signed-in user's info and the first and last names from app settings, then sets the
 * country to -1 so the form starts incomplete. The command is enabled only when every required
 * field passes the checks in AreRequiredFieldsNotPopulated and the view model is not busy. Running
 * it copies the fields into an UpdateUserInfo and sends it under a connectivity policy while a
 * popup is shown. It then maps the outcome to an alert and, on success, navigates back to the root
 * page.
 */
using System.Diagnostics;
using QuaroFen.ArtemisManager.Portable.Exceptions;
using QuaroFen.ArtemisManager.Portable.Helpers;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Mvvm;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Polly;
using Debug = System.Diagnostics.Debug;
using Exception = System.Exception;
using Type = System.Type;

namespace QuaroFen.ArtemisManager.Portable.ViewModel.User
{
    public class UpdateProfileViewModel : BaseViewModel
    {
        #region fields



        /// <summary>
        /// Backing fields for the bound properties; DoUpdateProfile reads these directly rather
        /// than going through the properties.
        /// </summary>
        private string _companyName;
        private int _countryId;
        private string _addressLine1;
        private string _addressLine2;
        private string _addressLine3;
        private string _city;
        private string _state;
        private string _zip;
        private string _firstName;
        private string _lastName;
        private string _workEmail;
        private string _phoneNumber;
        private string _jobTitle;
        private string _password;
        private string _passwordAgain;
        /// <summary>
        /// Created lazily by the UpdateUserInfoCommand getter on first access, which happens during
        /// construction when the first property setter calls RaiseCanExecuteChanged.
        /// </summary>
        AsyncRelayCommand _updateUserInfoCommand;
        AsyncRelayCommand _closeCommand;

        private IUserManagementService _updateUserInfoService;
        INavigator _navigationService;
        IUserDialogs _dialogService;
        private readonly IAppSettingsService _appSettings;
        /// <summary>
        /// Source of the signed-in user's email; PopulateUserInfo reads UserInfo.Email.Value, so
        /// that chain must be non-null when the view model is constructed.
        /// </summary>
        private readonly UserAuthenticationInfo _userInfo;


        #endregion

        #region ctor

        public UpdateProfileViewModel(INavigator navigationService, IUserDialogs dialogService, IUserManagementService updateUserInfoService, UserAuthenticationInfo userInfo, IAppSettingsService appSettings)
        {
            _updateUserInfoService = updateUserInfoService;
            _navigationService = navigationService;
            _dialogService = dialogService;
            _userInfo = userInfo;
            _appSettings = appSettings;

            // Runs only after every service field is stored, because it reads _userInfo and
            // _appSettings; each assignment inside goes through a setter that builds the command
            // on demand.
            PopulateUserInfo();
            // -1 marks "no country chosen" and keeps the command disabled until a real id is set;
            // the field's default is 0, so this assigns a distinct value.
            CountryId = -1;
        }

        private void PopulateUserInfo()
        {
            // Only the email and the two names are prefilled; company, address, city, state, zip,
            // phone and job title start null and must be entered before the command can enable.
            WorkEmail = _userInfo.UserInfo.Email.Value;
            FirstName = _appSettings.FirstName;
            LastName = _appSettings.LastName;

        }

        #endregion

        #region props

        public string CompanyName
        {
            get { return _companyName; }
            set
            {
                // The notification is gated on Set's result, so the command is re-queried only
                // when Set returns true; every setter below repeats this pattern.
                if (Set(() => CompanyName, ref _companyName, value))
                {
                    UpdateUserInfoCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public int CountryId
        {
            get { return _countryId; }
            set
            {
                if (Set(() => CountryId, ref _countryId, value))
                {
                    UpdateUserInfoCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string AddressLine1
        {
            get { return _addressLine1; }
            set
            {
                if (Set(() => AddressLine1, ref _addressLine1, value))
                {
                    UpdateUserInfoCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string AddressLine2
        {
            get { return _addressLine2; }
            set
            {
                if (Set(() => AddressLine2, ref _addressLine2, value))
                {
                    UpdateUserInfoCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string AddressLine3
        {
            get { return _addressLine3; }
            set
            {
                if (Set(() => AddressLine3, ref _addressLine3, value))
                {
                    UpdateUserInfoCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string City
        {
            get { return _city; }
            set
            {
                if (Set(() => City, ref _city, value))
                {
                    UpdateUserInfoCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string State
        {
            get { return _state; }
            set
            {
                if (Set(() => State, ref _state, value))
                {
                    UpdateUserInfoCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string Zip
        {
            get { return _zip; }
            set
            {
                if (Set(() => Zip, ref _zip, value))
                {
                    UpdateUserInfoCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string FirstName
        {
            get { return _firstName; }
            set
            {
                if (Set(() => FirstName, ref _firstName, value))
                {
                    UpdateUserInfoCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string LastName
        {
            get { return _lastName; }
            set
            {
                if (Set(() => LastName, ref _lastName, value))
                {
                    UpdateUserInfoCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string WorkEmail
        {
            get { return _workEmail; }
            set
            {
                if (Set(() => WorkEmail, ref _workEmail, value))
                {
                    UpdateUserInfoCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string Password
        {
            get { return _password; }
            set
            {
                if (Set(() => Password, ref _password, value))
                {
                    UpdateUserInfoCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string PasswordAgain
        {
            get { return _passwordAgain; }
            set
            {
                if (Set(() => PasswordAgain, ref _passwordAgain, value))
                {
                    UpdateUserInfoCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string PhoneNumber
        {
            get { return _phoneNumber; }
            set
            {
                if (Set(() => PhoneNumber, ref _phoneNumber, value))
                {
                    UpdateUserInfoCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string JobTitle
        {
            get { return _jobTitle; }
            set
            {
                if (Set(() => JobTitle, ref _jobTitle, value))
                {
                    UpdateUserInfoCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Returns true when any required field fails its check, so callers negate it. Example:
        /// CompanyName "   " trims to "", IsNullOrEmpty is true, the whole condition is false, and
        /// this returns true, which disables the command.
        /// </summary>
        private bool AreRequiredFieldsNotPopulated()
        {
            // Trimming first makes whitespace-only input count as empty, and ?. passes null
            // through instead of throwing. AddressLine2, AddressLine3 and both password fields are
            // not part of this check.
            if (!string.IsNullOrEmpty(CompanyName?.Trim()) &&
                CountryId != -1 &&
                !string.IsNullOrEmpty(AddressLine1?.Trim()) &&
                !string.IsNullOrEmpty(City?.Trim()) &&
                !string.IsNullOrEmpty(State?.Trim()) &&
                RegexUtilities.IsOnlyNumeric(Zip?.Trim(), 20) &&
                !string.IsNullOrEmpty(FirstName?.Trim()) &&
                !string.IsNullOrEmpty(LastName?.Trim()) &&
                Email.IsValid(WorkEmail) &&
                RegexUtilities.IsOnlyNumeric(PhoneNumber?.Trim(), 20) &&
                !string.IsNullOrEmpty(JobTitle?.Trim())
                )
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends the form's values to the user management service, then picks exactly one outcome:
        /// an early return with an alert for connectivity failures, or, after the popup is closed,
        /// an alert chosen from the captured exception or the success path.
        /// </summary>
        private async Task DoUpdateProfile()
        {

            // These two locals carry the outcome past the finally block, so result alerts appear
            // only after the busy popup is removed.
            bool resultedInUnknownException = false;
            MicroServiceException microSvcException = null;

            // Built from the backing fields as typed; the trimming done during validation is not
            // applied to what is sent.
            var updateUserInfo = new UpdateUserInfo();
            updateUserInfo.CountryId = _countryId;
            updateUserInfo.CompanyName = _companyName;
            updateUserInfo.AddressLine1 = _addressLine1;
            updateUserInfo.AddressLine2 = _addressLine2;
            updateUserInfo.AddressLine3 = _addressLine3;
            updateUserInfo.City = _city;
            updateUserInfo.State = _state;
            updateUserInfo.Zip = _zip;
            updateUserInfo.Email = new Email(_workEmail);
            updateUserInfo.FirstName = _firstName;
            updateUserInfo.LastName = _lastName;
            updateUserInfo.JobTitle = _jobTitle;
            updateUserInfo.PhoneNumber = _phoneNumber;
            // This form has no county input, so County is always sent as an empty string.
            updateUserInfo.County = string.Empty;

            var policy = PolicyUtilities.MicroServiceConnectivityPolicy;

            try
            {
                // The popup is pushed inside the try, so the finally below pops it whether the
                // request succeeds or throws.
                await _navigationService.PushPopupAsync("ActivityIndicatorPopupPageKey");
                // The service call runs inside the policy's ExecuteAsync, so whatever handling
                // that policy defines wraps the call; any exception that still escapes lands in
                // the catches below.
                await policy.ExecuteAsync(async () => await _updateUserInfoService.UpdateProfileAsync(updateUserInfo));
            }
            catch (NetworkNotAvailableException)
            {
                // Returning here still runs the finally block first, so the popup is popped before
                // the method exits.
                await _dialogService.AlertAsync("There does not seem to be an internet connection !", "Error", "OK");
                return;
            }
            catch (MicroServiceNotReachableException)
            {
                await _dialogService.AlertAsync("Problem connecting to Fabrikam Servers", "Error", "OK");
                return;
            }
            catch (MicroServiceException msException)
            {
                // Kept rather than rethrown because the status it carries decides the message
                // below, and one of those statuses means success.
                microSvcException = msException;
            }
            catch (Exception)
            {
                // Any other exception is swallowed and reported only through a generic alert
                // further down.
                resultedInUnknownException = true;
            }
            finally
            {
                await _navigationService.PopPopupAsync();
            }

            // Both flags clear means the service call completed without throwing.
            if (microSvcException == null && !resultedInUnknownException)
            {
                await _dialogService.AlertAsync("User information updated successfully", "Success");
                await _navigationService.PopToRootAsync();
            }
            else
            {
                if (microSvcException != null)
                {
                    // The service can report this status through an exception, so it is handled
                    // like a normal completion: a success alert, then back to the root page.
                    if (microSvcException.Status == MicroServiceStatus.UPDATE_PROFILE_SUCCESS)
                    {
                        await _dialogService.AlertAsync("User information updated successfully", "Success", "OK");
                        await _navigationService.PopToRootAsync();
                    }
                    else if (microSvcException.Status == MicroServiceStatus.USER_ALREADY_EXISTS)
                    {
                        await _dialogService.AlertAsync("This user already exists", "Error", "OK");
                    }
                    else if (microSvcException.Status == MicroServiceStatus.FAILED_TO_REGISTER_USER)
                    {
                        await _dialogService.AlertAsync("Failed to register the user", "Error", "OK");
                    }
                    else if (microSvcException.Status == MicroServiceStatus.ENDPOINT_INTERNAL_ERROR)
                    {
                        await _dialogService.AlertAsync("Issues at Fabrikam Servers, please try again !", "Error", "OK");
                    }
                    else if (microSvcException.Status == MicroServiceStatus.UPDATE_PROFILE_ERROR)
                    {
                        await _dialogService.AlertAsync("Updation of user information failed as no valid user with SIS account found with the given email", "Error", "OK");
                    }
                }
                // Only one catch runs, so this flag and microSvcException are never both set. A
                // status that matched none of the branches above shows no alert here and leaves
                // the page open.
                if (resultedInUnknownException)
                {
                    await _dialogService.AlertAsync("An unknown error has occurred !!", "Error", "OK");
                }
            }
        }

        #endregion




        public AsyncRelayCommand UpdateUserInfoCommand
        {
            get
            {
                // Built once and cached. Its can-execute delegate is re-evaluated whenever a
                // setter calls RaiseCanExecuteChanged, combining field validation with IsBusy from
                // the base class.
                return _updateUserInfoCommand ?? (_updateUserInfoCommand = new AsyncRelayCommand(
                    () => DoUpdateProfile(),
                    () => !AreRequiredFieldsNotPopulated() && !IsBusy));
            }
        }
    }
}
