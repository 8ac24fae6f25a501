/*
 * Walks the app's sign-up flow against the AccountPhone's backend. An unknown email is taken
 * through the licence and the registration form, and its first sign-in then asks for the profile.
 * An email that is already registered is stopped at a dialog instead. The assertions read the
 * screen between typed lines and the user record in the backend store.
 */
using Xunit;

namespace ReaderManager.Tests.Account
{
    public class SignUpTests
    {
        [Fact]
        public void AnUnknownEmailIsRegisteredAfterTheLicenceAndItsFirstSignInAsksForTheProfile()
        {
            using (var phone = new AccountPhone())
            {
                // One start covers the whole flow: licence, registration form, confirmation,
                // sign-in and profile update. The email typed at Sign Up is typed again on the
                // form.
                string shown = phone.Run(
                    "tap Agree", "tap Sign Up",
                    "type emailEntry nina@example.com", "tap Resend email validation",
                    "tap Agree",
                    "type emailEntry nina@example.com", "type passwordEntry Passw0rd#1", "type passwordEntryAgain Passw0rd#1",
                    "type firstNameEntry Nina", "type lastNameEntry New", "type mobileNoEntry 5551234",
                    "type jobTitleEntry Technician", "type companyNameEntry Acme", "type countryNameEntry Canada",
                    "type addressLine1Entry 1 Main St", "type cityEntry Ottawa", "type stateEntry ON", "type zipEntry 12345",
                    "tap Register", "tap OK",
                    "type emailEntry nina@example.com", "type passwordEntry Passw0rd#1", "tap Sign In", "tap OK",
                    "tap Agree",
                    "type mobileNoEntry 5551234", "type jobTitleEntry Technician", "type companyNameEntry Acme",
                    "type countryNameEntry Canada", "type addressLine1Entry 1 Main St", "type cityEntry Ottawa",
                    "type stateEntry QC", "type zipEntry 12345", "tap LBL_UPDATE_USER_INFO", "until User information updated successfully");

                Assert.Contains("=== < License Agreement ===", AccountPhone.Between(shown, "tap Resend email validation"));
                // Register is still disabled right after stateEntry ON, because zipEntry has not
                // been typed yet at that point.
                Assert.Contains("(Register, disabled)", AccountPhone.Between(shown, "type stateEntry ON"));
                Assert.Contains("You will receive an email at nina@example.com", AccountPhone.Between(shown, "tap Register"));
                // Signing in to the new account must ask for the profile. The profile form that
                // follows changes the state to QC.
                Assert.Contains("please update your profile", AccountPhone.Between(shown, "tap Sign In"));
                Assert.Contains("User information updated successfully", AccountPhone.After(shown, "tap LBL_UPDATE_USER_INFO"));

                var user = phone.Backend.Store.FindUser("nina@example.com");
                // The record must keep the password and first name from the registration form and
                // end with its profile marked complete.
                Assert.Equal("Passw0rd#1", user.Password);
                Assert.Equal("Nina", user.FirstName);
                Assert.True(user.ProfileCompleted);
            }
        }

        [Fact]
        public void ARegisteredEmailIsNotOfferedTheRegistration()
        {
            using (var phone = new AccountPhone())
            {
                string shown = phone.Run("tap Agree", "tap Sign Up",
                    "type emailEntry " + AccountPhone.Email, "tap Resend email validation", "until --- dialog");

                // For an email that is already registered, the Resend line must lead to a dialog
                // rather than the licence.
                string after = AccountPhone.After(shown, "tap Resend email validation");
                Assert.DoesNotContain("License Agreement", after);
                Assert.Contains("--- dialog", after);
            }
        }
    }
}
