/*
 * Drives the app's forgot-password and change-password screens on an AccountPhone using typed
 * lines. Each test checks both the screen text and what the backend's store recorded. Every test
 * builds its own AccountPhone in a using block, so the backend and the URL environment setting are
 * torn down after it.
 */
using Xunit;

namespace ReaderManager.Tests.Account
{
    public class PasswordTests
    {
        [Fact]
        public void ForgotPasswordAsksTheBackendToSendTheResetInstructions()
        {
            using (var phone = new AccountPhone())
            {
                // This is a first start and SignIn is not used, so the run begins by agreeing to
                // the privacy policy.
                string shown = phone.Run("tap Agree", "tap Forgot password?",
                    "type emailEntry " + AccountPhone.Email, "tap Reset Password", "until Password reset instructions have been sent");

                Assert.Contains("Password reset instructions have been sent", AccountPhone.After(shown, "tap Reset Password"));
                // The store must hold exactly one reset request, and it must be for the
                // technician's email.
                Assert.Equal(new[] { AccountPhone.Email }, phone.Backend.Store.PasswordResetRequests);
            }
        }

        [Fact]
        public void ForgotPasswordWithAnUnknownEmailSaysTheEmailIsInvalid()
        {
            using (var phone = new AccountPhone())
            {
                string shown = phone.Run("tap Agree", "tap Forgot password?",
                    "type emailEntry nobody@example.com", "tap Reset Password", "until Invalid Email !");

                Assert.Contains("Invalid Email !", AccountPhone.After(shown, "tap Reset Password"));
                // An unknown email must leave the store's reset requests empty, not just show the
                // message.
                Assert.Empty(phone.Backend.Store.PasswordResetRequests);
            }
        }

        [Fact]
        public void ChangingThePasswordChangesItAtTheBackend()
        {
            using (var phone = new AccountPhone())
            {
                string shown = phone.Run(AccountPhone.SignIn("tap Settings", "tap Change Password",
                    "type passwordEntry " + AccountPhone.Password, "type newPasswordEntry NewSecret#456",
                    "type newPasswordEntryAgain NewSecret#456", "tap Change Password", "until Your password has been successfully changed !"));

                Assert.Contains("Your password has been successfully changed !", AccountPhone.After(shown, "tap Change Password"));
                // The new password is checked in the backend store's user record, not only on
                // screen.
                Assert.Equal("NewSecret#456", phone.Backend.Store.FindUser(AccountPhone.Email).Password);
            }
        }
    }
}
