using Xunit;

namespace ReaderManager.Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstStartShowsThePrivacyPolicyAndAgreeingLeadsToLoginAlsoOnTheNextStart()
        {
            using (var phone = new AppStart())
            {
                string first = phone.Run("tap Agree");
                int policy = first.IndexOf("=== Privacy Policy ===");
                int login = first.IndexOf("=== Sign In ===");
                Assert.True(policy >= 0, first);
                // Sign-in must appear only after the typed agreement.
                Assert.True(login > first.IndexOf("> tap Agree"), first);

                string second = phone.Run();
                Assert.DoesNotContain("=== Privacy Policy ===", second);
                Assert.Contains("=== Sign In ===", second);
                Assert.Contains("[emailEntry: (E-mail)]", second);
            }
        }

        [Fact]
        public void DisagreeingClosesTheAppAndTheNextStartAsksAgain()
        {
            using (var phone = new AppStart())
            {
                // Since no sign-in shows, the later Agree never takes effect.
                string first = phone.Run("tap Disagree", "tap Agree");
                Assert.DoesNotContain("=== Sign In ===", first);

                string second = phone.Run();
                Assert.Contains("=== Privacy Policy ===", second);
            }
        }
    }
}
