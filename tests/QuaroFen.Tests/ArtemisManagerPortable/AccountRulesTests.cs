/*
 * Checks the account rules: passwords of 8 to 20 characters with upper and lower case, a digit and
 * a special character from an allowed set; a Password object that validates only when asked to;
 * and e-mail syntax with case-insensitive address equality.
 */
using System;
using QuaroFen.ArtemisManager.Portable.Helpers;
using QuaroFen.ArtemisManager.Portable.Models;
using Xunit;

namespace QuaroFen.Tests.ArtemisManagerPortable
{
    public class AccountRulesTests
    {
        [Theory]
        [InlineData("Abcdef1!", true)]
        [InlineData("Abcdefghijklmnopq1@#", true)]   // 20 characters
        [InlineData("Abcdef1-", true)]               // '-' counts as a special character
        [InlineData("Abcde1!", false)]               // 7 characters
        [InlineData("Abcdefghijklmnopqr1@#", false)] // 21 characters
        [InlineData("Abcdefg!", false)]              // no digit
        [InlineData("Abcdefg1", false)]              // no special character
        [InlineData("ABCDEF1!", false)]              // no lower case
        [InlineData("abcdef1!", false)]              // no upper case
        [InlineData("Abcdef1!^", false)]             // '^' is not allowed
        [InlineData("", false)]
        [InlineData(null, false)]
        public void PasswordRules(string password, bool valid)
        {
            // Null and empty input give false rather than an exception.
            Assert.Equal(valid, PasswordValidator.IsValidPassword(password));
        }

        [Fact]
        public void ANewPasswordThatBreaksTheRulesIsRefused()
        {
            // The second argument asks for validation, so a rule-breaking value throws.
            Assert.Throws<ArgumentException>(() => new Password("abc", true));
        }

        [Fact]
        public void AnExistingPasswordIsTakenAsItIs()
        {
            // Without validation the value is stored as given.
            Assert.Equal("abc", new Password("abc", false).Value);
        }

        /// <summary>
        /// A domain needs a dot with text after it; spaces, a missing local part and a doubled '@'
        /// are refused.
        /// </summary>
        [Theory]
        [InlineData("tech@example.com", true)]
        [InlineData("first.last@mail.example.co.uk", true)]
        [InlineData("tech@localhost", false)]
        [InlineData("tech example@example.com", false)]
        [InlineData("@example.com", false)]
        [InlineData("tech@@example.com", false)]
        [InlineData("tech@example.", false)]
        [InlineData("", false)]
        [InlineData(null, false)]
        public void EmailRules(string email, bool valid)
        {
            Assert.Equal(valid, Email.IsValid(email));
        }

        [Fact]
        public void EmailsDifferingOnlyInCaseAreTheSameAddress()
        {
            // Email defines == by value, ignoring letter case.
            Assert.True(new Email("Tech@Example.com") == new Email("tech@example.com"));
        }
    }
}
