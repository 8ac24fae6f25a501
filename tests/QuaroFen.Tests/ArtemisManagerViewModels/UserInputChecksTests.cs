/*
 * Checks the input rules of the registration, change password and sign-in view models. Each view
 * model gets the recording navigator and dialogs and a user management backend built without
 * credentials of any real user. Each test starts from a valid form, changes one field and asserts
 * either whether the command can run or which single dialog message the attempt produced with no
 * navigation.
 */
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Portable.Services;
using QuaroFen.ArtemisManager.Portable.ViewModel.User;
using Xunit;

namespace QuaroFen.Tests.ArtemisManagerViewModels
{
    public class UserInputChecksTests
    {
        readonly RecordingNavigator navigator = new RecordingNavigator();
        readonly RecordingDialogs dialogs = new RecordingDialogs();

        public UserInputChecksTests()
        {
            TestServices.Register();
        }

        UserManagementWithSISViaMicroService Backend()
        {
            return new UserManagementWithSISViaMicroService("http://localhost/", "key", new UserAuthenticationInfo());
        }

        RegistrationViewModel FilledRegistration()
        {
            // Every required field holds a valid value, so a test that changes one field sees only
            // that field's effect.
            return new RegistrationViewModel(navigator, dialogs, Backend())
            {
                CompanyName = "Contoso",
                CountryId = 3,
                AddressLine1 = "1 Main Street",
                City = "Springfield",
                State = "State",
                Zip = "12345",
                FirstName = "Ann",
                LastName = "Smith",
                WorkEmail = "ann@example.com",
                PhoneNumber = "5550100",
                Password = "Abcdef1!",
                PasswordAgain = "Abcdef1!",
                JobTitle = "Technician",
            };
        }

        /// <summary>
        /// Blank or whitespace-only text, a zip with a letter, an email with no dot in its domain,
        /// a phone number with a dash and an empty password confirmation each disable registration.
        /// </summary>
        [Theory]
        [InlineData(null, null, true)]
        [InlineData(nameof(RegistrationViewModel.CompanyName), "  ", false)]
        [InlineData(nameof(RegistrationViewModel.City), "", false)]
        [InlineData(nameof(RegistrationViewModel.Zip), "12A45", false)]
        [InlineData(nameof(RegistrationViewModel.WorkEmail), "ann@example", false)]
        [InlineData(nameof(RegistrationViewModel.PhoneNumber), "555-0100", false)]
        [InlineData(nameof(RegistrationViewModel.PasswordAgain), "", false)]
        [InlineData(nameof(RegistrationViewModel.JobTitle), " ", false)]
        public void RegistrationNeedsEveryRequiredFieldInItsForm(string field, string value, bool canRegister)
        {
            var vm = FilledRegistration();
            // A null field leaves the form complete: the baseline case where registering is
            // allowed.
            if (field != null)
                typeof(RegistrationViewModel).GetProperty(field).SetValue(vm, value);

            Assert.Equal(canRegister, vm.RegisterCommand.CanExecute);
        }

        [Fact]
        public void RegistrationNeedsACountry()
        {
            var vm = FilledRegistration();
            // A CountryId of -1 counts as no country chosen, even with every other field filled.
            vm.CountryId = -1;

            Assert.False(vm.RegisterCommand.CanExecute);
        }

        /// <summary>
        /// "abcdefgh" is refused as non-compliant while "Abcdef1!" is accepted; the second pair
        /// differs only in its last character, so it fails on matching.
        /// </summary>
        [Theory]
        [InlineData("abcdefgh", "abcdefgh", "Password is not compliant to requirements !")]
        [InlineData("Abcdef1!", "Abcdef1?", "Password & Confirm Password are not same !")]
        public void RegistrationRefusesABadPasswordBeforeCallingTheBackend(string password, string again, string message)
        {
            var vm = FilledRegistration();
            vm.Password = password;
            vm.PasswordAgain = again;

            // The command runs because the form is complete; the password rules are checked while
            // it executes.
            Assert.True(vm.RegisterCommand.TryExecute());

            // A single dialog message, IsErrored set and no navigation show the attempt ended at
            // the password check.
            Assert.Equal(new[] { message }, dialogs.Messages);
            Assert.True(vm.IsErrored);
            Assert.Empty(navigator.Calls);
        }

        ChangePasswordViewModel FilledChangePassword()
        {
            // Email is not set in the baseline, so the valid case depends on the view model taking
            // it from the user's info.
            var user = new UserAuthenticationInfo { UserInfo = new UserInfo("Ann", new Email("ann@example.com")) };
            var vm = new ChangePasswordViewModel(user, null, null, Backend(), navigator, dialogs);
            vm.CurrentPassword = "Old-pass1";
            vm.NewPassword = "Abcdef1!";
            vm.NewPasswordAgain = "Abcdef1!";
            return vm;
        }

        [Theory]
        [InlineData(null, null, true)]
        [InlineData(nameof(ChangePasswordViewModel.Email), "ann.example.com", false)]
        [InlineData(nameof(ChangePasswordViewModel.CurrentPassword), "", false)]
        [InlineData(nameof(ChangePasswordViewModel.NewPassword), "", false)]
        [InlineData(nameof(ChangePasswordViewModel.NewPasswordAgain), "", false)]
        public void ChangingThePasswordNeedsAValidEmailAndAllThreePasswords(string field, string value, bool canChange)
        {
            var vm = FilledChangePassword();
            if (field != null)
                typeof(ChangePasswordViewModel).GetProperty(field).SetValue(vm, value);

            Assert.Equal(canChange, vm.ChangePasswordCommand.CanExecute);
        }

        [Theory]
        [InlineData("abcdefgh", "abcdefgh", "New Password is not compliant to requirements !")]
        [InlineData("Abcdef1!", "Abcdef1?", "New Password & Confirm New Password are not same !")]
        public void ChangingThePasswordRefusesABadNewPassword(string password, string again, string message)
        {
            var vm = FilledChangePassword();
            vm.NewPassword = password;
            vm.NewPasswordAgain = again;

            Assert.True(vm.ChangePasswordCommand.TryExecute());

            Assert.Equal(new[] { message }, dialogs.Messages);
            Assert.Empty(navigator.Calls);
        }

        [Theory]
        [InlineData("ann@example.com", "secret", false, true)]
        [InlineData("ann@example", "secret", false, false)]
        [InlineData("ann@example.com", "", false, false)]
        [InlineData("ann@example.com", "secret", true, false)]
        public void SigningInNeedsAValidEmailAPasswordAndNoSignInRunning(string email, string password, bool busy, bool canSignIn)
        {
            // Only the app state, backend, dialogs and navigator are given; the command's
            // CanExecute is evaluated without the services passed as null.
            var vm = new LoginViewModel(new AppState(), null, null, null, null, null, null, Backend(), dialogs, navigator, null, null);
            vm.Email = email;
            vm.Password = password;
            // A sign-in already running disables the command even when email and password are
            // valid.
            vm.IsBusy = busy;

            Assert.Equal(canSignIn, vm.LoginCommand.CanExecute);
        }
    }
}
