/*
 * Holds the state of a sign-up form and submits it as a registration request. Each property setter
 * goes through the base Set helper and, when Set reports a change, tells RegisterCommand to
 * re-check whether it can run, so the command's enabled state follows the form as it is edited.
 * The command's guard combines AreRequiredFieldsNotPopulated with IsBusy. When it runs, DoRegister
 * checks the password rules, copies the backing fields into a UserRegistrationInfo, shows an
 * activity popup and sends the request through a shared Polly policy. It then removes the popup
 * and reports success or a mapped error in an alert.
 */
using System;
using Acr.UserDialogs;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using Polly;
using QuaroFen.ArtemisManager.Portable.Helpers;
using QuaroFen.ArtemisManager.Portable.Exceptions;
using System.Threading.Tasks;
using QuaroFen.ArtemisManager.Portable.Models;

namespace QuaroFen.ArtemisManager.Portable.ViewModel.User
{
    public class RegistrationViewModel : BaseViewModel
    {
        private string _companyName;
        /// <summary>
        /// The value -1 means no country is chosen, and AreRequiredFieldsNotPopulated treats it as
        /// missing.
        /// </summary>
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
        private AsyncRelayCommand _registerCommand;
        private AsyncRelayCommand _closeCommand;

        private IUserManagementService _userRegistrationService;
        private INavigator _navigationService;
        private IUserDialogs _dialogService;

        public RegistrationViewModel(
            INavigator navigationService,
            IUserDialogs dialogService,
            IUserManagementService userRegistrationService)
        {
            _userRegistrationService = userRegistrationService;
            _navigationService = navigationService;
            _dialogService = dialogService;
            // This goes through the property, so it changes 0 to -1 and fires the setter, which
            // also creates RegisterCommand lazily. A fresh form cannot register until a country is
            // picked.
            this.CountryId = -1;
        }

        public string CompanyName
        {
            get { return _companyName; }
            set 
            { 
                // The command guard is re-queried only when Set reports a real change. The same
                // pattern repeats for every field below, including the optional address lines.
                if (Set(() => CompanyName, ref _companyName, value))
                {
                    RegisterCommand.RaiseCanExecuteChanged();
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
                    RegisterCommand.RaiseCanExecuteChanged();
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
                    RegisterCommand.RaiseCanExecuteChanged();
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
                    RegisterCommand.RaiseCanExecuteChanged();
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
                    RegisterCommand.RaiseCanExecuteChanged();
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
                    RegisterCommand.RaiseCanExecuteChanged();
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
                    RegisterCommand.RaiseCanExecuteChanged();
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
                    RegisterCommand.RaiseCanExecuteChanged();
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
                    RegisterCommand.RaiseCanExecuteChanged();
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
                    RegisterCommand.RaiseCanExecuteChanged();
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
                    RegisterCommand.RaiseCanExecuteChanged();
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
                    RegisterCommand.RaiseCanExecuteChanged();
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
                    RegisterCommand.RaiseCanExecuteChanged();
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
                    RegisterCommand.RaiseCanExecuteChanged();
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
                    RegisterCommand.RaiseCanExecuteChanged();
                }
            }
        }

        private bool AreRequiredFieldsNotPopulated()
        {
            if (!string.IsNullOrEmpty(CompanyName?.Trim()) && CountryId != -1)
            {
                if (!string.IsNullOrEmpty(AddressLine1?.Trim()))
                {
                    if (!string.IsNullOrEmpty(City?.Trim()))
                    {
                        if (!string.IsNullOrEmpty(State?.Trim()))
                        {
                            if (RegexUtilities.IsOnlyNumeric(Zip?.Trim(), 20))
                            {
                                if (!string.IsNullOrEmpty(FirstName?.Trim()))
                                {
                                    if (!string.IsNullOrEmpty(LastName?.Trim()) && Email.IsValid(WorkEmail))
                                    {
                                        if (RegexUtilities.IsOnlyNumeric(PhoneNumber?.Trim(), 20))
                                        {
                                            if (!string.IsNullOrEmpty(Password?.Trim()))
                                            {
                                                if (!string.IsNullOrEmpty(PasswordAgain?.Trim()))
                                                {
                                                    // At the innermost level the result is the job-title
                                                    // test itself. A blank job title means something is
                                                    // missing (true), and a filled one means everything
                                                    // is present (false). For example, a form that is
                                                    // complete except for the job title returns true
                                                    // here.
                                                    return string.IsNullOrEmpty(JobTitle?.Trim());
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Reached whenever any of the outer checks fails.
            return true;
        }

        /// <summary>
        /// Runs as RegisterCommand's execute action. The password checks run first and stop with an
        /// alert before anything is built or sent.
        /// </summary>
        private async Task DoRegister()
        {
            // The namespace prefix is needed because inside this class Password names the string
            // property, not the model type.
            if (!Models.Password.IsValid(Password))
            {
                await _dialogService.AlertAsync("Password is not compliant to requirements !");
                IsErrored = true;
                return;
            }

            // Exact, case-sensitive comparison of the two entries.
            if (Password != PasswordAgain)
            {
                await _dialogService.AlertAsync("Password & Confirm Password are not same !");
                IsErrored = true;
                return;
            }

            // Built from the backing fields, which hold the same values as the properties because
            // every setter writes straight to them.
            UserRegistrationInfo registrationInfo = new UserRegistrationInfo();
            registrationInfo.CountryId = this._countryId;
            registrationInfo.CompanyName = this._companyName;
            registrationInfo.AddressLine1 = this._addressLine1;
            registrationInfo.AddressLine2 = this._addressLine2;
            registrationInfo.AddressLine3 = this._addressLine3;
            registrationInfo.City = this._city;
            registrationInfo.State = this._state;
            registrationInfo.Zip = this._zip;
            registrationInfo.Email = new Email(this._workEmail);
            registrationInfo.FirstName = this._firstName;
            registrationInfo.LastName = this._lastName;
            registrationInfo.JobTitle = this._jobTitle;
            registrationInfo.PhoneNumber = this._phoneNumber;
            registrationInfo.Password = new Password(this._password, true);
            // County has no input on this form and is sent as an empty string.
            registrationInfo.County = string.Empty;

            // These two locals carry the outcome out of the try statement so the code after
            // finally can choose a message. If neither is set, the request succeeded.
            bool resultedInUnknownException = false;
            MicroServiceException excep = null;

            // The call runs under this shared Polly policy, so the catch blocks below only see
            // exceptions that the policy lets through.
            Polly.Policy policy = PolicyUtilities.MicroServiceConnectivityPolicy;

            try
            {
                
                //Send Signup Request                                                                                               
                await _navigationService.PushPopupAsync("ActivityIndicatorPopupPageKey");

                // The popup is pushed before the call and popped in finally, so it is removed on
                // success and on every caught error, including the two catches that return early.
                await policy.ExecuteAsync(async () => {
                    await _userRegistrationService.RegisterAsync(registrationInfo); });
            }
            catch (NetworkNotAvailableException)
            {
                // The alert is awaited inside the catch, so it appears while the activity popup is
                // still showing. The finally block then pops the popup before the method returns.
                await _dialogService.AlertAsync("There does not seem to be an internet connection !", "Error", "OK");
                return;
            }
            catch (MicroServiceNotReachableException)
            {
                await _dialogService.AlertAsync("Problem connecting to Nexora Servers", "Error", "OK");
                return;
            }
            catch (MicroServiceException e)
            {
                // Service errors are kept for the status checks after finally, so the popup is
                // already gone when those alerts appear.
                excep = e as MicroServiceException;
            }
            catch (Exception e)
            {
                // Any other exception only raises a flag, and its details are not used.
                resultedInUnknownException = true;
            }
            finally
            {
                // Runs on every path out of the try, including the early returns in the
                // connectivity catches.
                await _navigationService.PopPopupAsync(true);
            }

            //Success
            if (excep == null && !resultedInUnknownException)
            {
                // The message uses the email as typed, and navigation then goes back to the root
                // page.
                await _dialogService.AlertAsync($"You will receive an email at {this._workEmail} to activate your Account ", "Success");
                await _navigationService.PopToRootAsync(animated: true);
            }
            else
            {
                //Handle Error
                if (excep != null)
                {
                    //User Already Exists
                    if (excep.Status == MicroServiceStatus.USER_ALREADY_EXISTS)
                    {
                        // Three statuses get specific messages. A MicroServiceException with any
                        // other status produces no alert, because resultedInUnknownException stays
                        // false in that case.
                        await _dialogService.AlertAsync("This user already exists", "Error", "OK");
                        return;
                    }
                    //Register User Failed
                    else if (excep.Status == MicroServiceStatus.FAILED_TO_REGISTER_USER)
                    {
                        await _dialogService.AlertAsync("Failed to register the user", "Error", "OK");
                        return;
                    }
                    //Internal Error
                    else if (excep.Status == MicroServiceStatus.ENDPOINT_INTERNAL_ERROR)
                    {
                        await _dialogService.AlertAsync("Issues at Nexora Servers, please try again !", "Error", "OK");
                        return;
                    }
                }
                // Only set by the general Exception catch.
                if (resultedInUnknownException)
                {
                    await _dialogService.AlertAsync("An unknown error has occurred !!", "Error", "OK");
                }
            }

        }

        /// <summary>
        /// Created lazily on first access, which the property setters also trigger. Execution goes
        /// to DoRegister, and the command can run only when every required field is filled and
        /// IsBusy is false.
        /// </summary>
        public AsyncRelayCommand RegisterCommand
        {
            get
            {
                return _registerCommand ?? (_registerCommand = new AsyncRelayCommand(
                    () => DoRegister(),
                    () => !AreRequiredFieldsNotPopulated() && !IsBusy));
            }
        }

        public AsyncRelayCommand CloseCommand
        {
            // Closes the modal page without sending anything. It has no guard, so it stays enabled
            // while a request runs.
            get { return _closeCommand ?? (_closeCommand = new AsyncRelayCommand(() => _navigationService.PopModalAsync(true))); }
        }
    }
}
