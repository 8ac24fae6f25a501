/*
 * Drives the app's Settings screens on an AccountPhone and checks what persists from one start to
 * the next. That covers the Remember Me switch, the developer options unlocked by eight taps on
 * the version, the chosen environment and registration by invitation code. Each test signs in with
 * AccountPhone.SignIn and then calls Run again without sign-in lines to see the following start.
 * Invitation codes and key references are seeded straight into the backend store.
 */
using System;
using System.Linq;
using Plugin.SeosAdmin;
using Xunit;

namespace ReaderManager.Tests.Account
{
    public class SettingsTests
    {
        /// <summary>
        /// These are eight copies of one line. After finds the last occurrence, so passing the
        /// first element as the label selects the text after the eighth tap.
        /// </summary>
        static readonly string[] EightTapsOnTheVersion = Enumerable.Repeat("tap Northwind Reader Manager version", 8).ToArray();

        [Fact]
        public void WithRememberMeOffTheNextStartAsksForTheCredentials()
        {
            using (var phone = new AccountPhone())
            {
                string shown = phone.Run(AccountPhone.SignIn("tap Settings", "tap Remember Me"));
                Assert.Contains("Remember Me [off]", AccountPhone.After(shown, "tap Remember Me"));

                // Run with no lines is a plain restart. With Remember Me off it must open on Sign
                // In and never reach Home.
                string next = phone.Run();
                Assert.Contains("=== Sign In ===", next);
                Assert.DoesNotContain("=== Home ===", next);
            }
        }

        [Fact]
        public void AboutShowsTheVersionAndEndpointAndEightTapsShowTheDeveloperOptionsAfterARestart()
        {
            using (var phone = new AccountPhone())
            {
                string shown = phone.Run(AccountPhone.SignIn(new[] { "tap Settings", "tap About" }.Concat(EightTapsOnTheVersion).ToArray()));
                string about = AccountPhone.Between(shown, "tap About");
                Assert.Contains("Northwind Reader Manager version", about);
                Assert.Contains("Endpoint Status", about);
                // Settings was shown before the taps, so Developer Options must be absent there.
                // Only the restart below makes them appear.
                Assert.DoesNotContain("Developer Options", AccountPhone.Between(shown, "tap Settings"));
                Assert.Contains("Developer Options will be visible after app restart", AccountPhone.After(shown, EightTapsOnTheVersion[0]));

                string next = phone.Run("tap Settings");
                Assert.Contains("Developer Options", AccountPhone.After(next, "tap Settings"));
            }
        }

        [Fact]
        public void TheEnvironmentChosenIsKeptAcrossStarts()
        {
            using (var phone = new AccountPhone())
            {
                // The developer options are unlocked in this start, and the next start shows them.
                phone.Run(AccountPhone.SignIn(new[] { "tap Settings", "tap About" }.Concat(EightTapsOnTheVersion).ToArray()));

                // Tapping PROD brings up Select Environment, where Dev is then chosen.
                string shown = phone.Run("tap Settings", "tap PROD", "tap Dev");
                Assert.Contains("Select Environment", AccountPhone.Between(shown, "tap PROD"));
                Assert.Contains("- DEV", AccountPhone.After(shown, "tap Dev"));

                // A third start must still list DEV, so the choice has to be stored and not only
                // held in memory.
                string next = phone.Run("tap Settings");
                Assert.Contains("- DEV", AccountPhone.After(next, "tap Settings"));
            }
        }

        [Fact]
        public void TheAuthorizedKeysListsTheUnexpiredReferencesOfThisEndpoint()
        {
            using (var phone = new AccountPhone())
            {
                var store = phone.Backend.Store;
                // Grant returns the invitation code for a reference valid for 30 days. The second
                // grant, for OLD00001, expired a day ago and must not be listed.
                string code = store.Grant(AccountPhone.Email, "ACME0001", "Acme", DateTime.UtcNow.AddDays(30));
                store.Grant(AccountPhone.Email, "OLD00001", "Acme", DateTime.UtcNow.AddDays(-1));
                phone.Run(AccountPhone.SignIn("tap Settings", "tap Enter Invitation Code",
                    "type inviteCodeEntry " + code, "tap Register", "until This phone is registered with the invitation code."));
                // ELSE0001 is added after registration with the endpoint value 0000000000000000
                // instead of this phone's, so it must not be listed for this phone.
                store.GrantReference(AccountPhone.Email, "ELSE0001", "Acme", "0000000000000000", DateTime.UtcNow.AddDays(30));

                // Refresh is tapped so that the list reflects the store as changed above.
                string shown = phone.Run("tap Settings", "tap Show Authorized Keys", "tap Refresh", "until ACME0001");

                string keys = AccountPhone.After(shown, "tap Refresh");
                Assert.Contains("ACME0001", keys);
                Assert.DoesNotContain("OLD00001", keys);
                Assert.DoesNotContain("ELSE0001", keys);
            }
        }

        [Fact]
        public void AValidInvitationCodeRegistersThePhoneAsAnEndpoint()
        {
            using (var phone = new AccountPhone())
            {
                string code = phone.Backend.Store.Grant(AccountPhone.Email, "ACME0001", "Acme", DateTime.UtcNow.AddDays(30));
                // The four-letter code ABCD is typed first to show that Register stays disabled.
                // Typing the granted code afterwards enables it.
                string shown = phone.Run(AccountPhone.SignIn("tap Settings", "tap Enter Invitation Code",
                    "type inviteCodeEntry ABCD", "type inviteCodeEntry " + code, "tap Register",
                    "until This phone is registered with the invitation code."));

                Assert.Contains("(Register, disabled)", AccountPhone.Between(shown, "type inviteCodeEntry ABCD"));
                Assert.Contains("This phone is registered with the invitation code.", AccountPhone.After(shown, "tap Register"));
                // Registration must also leave the mobile key API of the SeosAdmin plugin
                // personalized, checked through its static CrossSeosAdmin accessor.
                Assert.True(CrossSeosAdmin.CurrentMobileKeyApi.IsPersonalized());
            }
        }
    }
}
