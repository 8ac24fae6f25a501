/*
 * Each test scripts the app with lines given to AccountPhone.Run and checks the screen text that
 * follows a chosen line. The tests sign in, start again, log out and follow a learn link. Along
 * the way they check the screens, the downloaded files, the cache, and the credentials kept
 * between runs.
 */
using System.IO;
using QuaroFen.ArtemisManager.Helpers;
using Xunit;

namespace ReaderManager.Tests.Account
{
    public class SignInTests
    {
        [Fact]
        public void SigningInDownloadsAndOptimisesTheReleaseAssetsThenShowsHome()
        {
            using (var phone = new AccountPhone())
            {
                // Only the text after the Sign In tap is checked, so screens shown before it
                // cannot satisfy the assertions.
                string after = AccountPhone.After(phone.Run(AccountPhone.SignIn()), "tap Sign In");

                Assert.Contains("=== Home ===", after);
                Assert.Contains("- Scan For iCLASS SE Readers", after);
                // The files the release nodes list are in the app's folder, and the optimisation
                // has put what it took from them into the app's cache.
                Assert.NotEmpty(phone.Files("AggregatedAssemblies_PAC.xml"));
                Assert.NotEmpty(phone.Files("Raptor_nordic-dfu_firmware.xml"));
                // blobs.db can exist more than once; at least one copy must hold each optimised
                // entry.
                Assert.Contains(phone.Files("blobs.db"), f => File.ReadAllText(f).Contains("Assembly-PAC-Infos"));
                Assert.Contains(phone.Files("blobs.db"), f => File.ReadAllText(f).Contains("Nordic-RF52-Firmware-Info-90010"));
                // This static is filled during sign-in, so it must not be null afterwards.
                Assert.NotNull(Firmwares.AssetsOtherAssemblies_RevF);
            }
        }

        [Fact]
        public void TheNextStartSignsInWithTheCachedCredentials()
        {
            using (var phone = new AccountPhone())
            {
                phone.Run(AccountPhone.SignIn());

                // A second Run on the same phone acts as the next start: Home appears without
                // signing in, and the settings page shows the account's email.
                string next = phone.Run("tap Settings");

                Assert.Contains("=== Home ===", next);
                Assert.Contains(AccountPhone.Email, AccountPhone.After(next, "tap Settings"));
            }
        }

        [Fact]
        public void AWrongPasswordIsRefused()
        {
            using (var phone = new AccountPhone())
            {
                // The until line waits for the error text before the run ends.
                string shown = phone.Run("tap Agree", "type emailEntry " + AccountPhone.Email,
                    "type passwordEntry Wrong#999", "tap Sign In", "until Invalid Email or Password !");

                string after = AccountPhone.After(shown, "tap Sign In");
                Assert.Contains("Invalid Email or Password !", after);
                Assert.DoesNotContain("=== Home ===", after);
            }
        }

        [Fact]
        public void LoggingOutShowsTheSignInAndForgetsTheCredentials()
        {
            using (var phone = new AccountPhone())
            {
                string shown = phone.Run(AccountPhone.SignIn("tap Settings", "tap Logout"));
                Assert.Contains("=== Sign In ===", AccountPhone.After(shown, "tap Logout"));

                // A Run with no lines is a fresh start; after logout it must land on Sign In, not
                // Home.
                string next = phone.Run();
                Assert.Contains("=== Sign In ===", next);
                Assert.DoesNotContain("=== Home ===", next);
            }
        }

        [Fact]
        public void ALearnLinkOpensTheLearnPage()
        {
            using (var phone = new AccountPhone())
            {
                string shown = phone.Run(AccountPhone.SignIn("tap Full User Guide", "back"));

                // Between keeps only the screens from the Full User Guide tap up to the next line,
                // so the Learn page and its web view must come from that tap.
                Assert.Contains("=== < Learn ===", AccountPhone.Between(shown, "tap Full User Guide"));
                Assert.Contains("web: http://docs.google.com/gview?embedded=true&url=https://docs.vendor.example/common/rm/userguide/android/complete_guide.pdf", AccountPhone.Between(shown, "tap Full User Guide"));
                Assert.Contains("=== Home ===", AccountPhone.After(shown, "back"));
            }
        }
    }
}
