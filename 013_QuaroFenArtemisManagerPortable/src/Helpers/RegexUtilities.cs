/*
 * Checks strings against static regular expressions that are built once when the class is first
 * used. Each public check returns false for null or empty input before any matching. The tag-name
 * check splits its input on spaces and runs the alphanumeric check on each word.
 */
using System;
using System.Text.RegularExpressions;

namespace QuaroFen.ArtemisManager.Portable.Helpers
{
    public class RegexUtilities
    {
        private static Regex ValidInvitationCodeRegex = CreateValidInvitationCodeRegex();
        private static Regex ValidNumericOnlyRegex = CreateValidNumericOnlyRegex();
        private static Regex ValidAlphaNumericRegex = CreateAlphaNumericRegex();
        private static Regex ValidHexaDecimalRegex = new Regex(@"^[0-9a-fA-F]+$");

        private static Regex CreateAlphaNumericRegex()
        {
            // A letter must come first, followed by letters or digits, so "a1" matches but "1a"
            // does not.
            return new Regex(@"^[a-zA-Z][a-zA-Z0-9]*$", RegexOptions.IgnoreCase);
        }

        private static Regex CreateValidInvitationCodeRegex()
        {
            // Four groups of four letters or digits joined by hyphens, 19 characters in all, for
            // example AB12-cd34-EF56-gh78.
            return new Regex(@"^[0-9a-zA-Z]{4}-[0-9a-zA-Z]{4}-[0-9a-zA-Z]{4}-[0-9a-zA-Z]{4}$");
        }

        private static Regex CreateValidNumericOnlyRegex()
        {
            return new Regex(@"^[0-9]+$");
        }

        public static bool IsValidInvitationCode(string invitationCode)
        {
            if (string.IsNullOrEmpty(invitationCode))
            {
                return false;
            }
            return ValidInvitationCodeRegex.IsMatch(invitationCode);
        }

        /// <summary>
        /// A maxLen of -1 means there is no length limit. Any other value rejects longer strings
        /// before the regex runs, so IsOnlyNumeric("12345", 4) returns false.
        /// </summary>
        public static bool IsOnlyNumeric(string numeric, int maxLen = -1)
        {
            if (string.IsNullOrEmpty(numeric))
            {
                return false;
            }
            if (maxLen != -1)
            {
                if (numeric.Length > maxLen)
                {
                    return false;
                }
            }
            return ValidNumericOnlyRegex.IsMatch(numeric);
        }

        public static bool IsValidHexaDecimal(string hexaDecimal)
        {
            if (string.IsNullOrEmpty(hexaDecimal))
            {
                return false;
            }
            return ValidHexaDecimalRegex.IsMatch(hexaDecimal);
        }

        public static bool IsValidAlphaNumeric(string alphaNumric)
        {
            if (string.IsNullOrEmpty(alphaNumric))
            {
                return false;
            }
            return ValidAlphaNumericRegex.IsMatch(alphaNumric);
        }

        public static bool IsValidTagName(string tagName)
        {
            if (string.IsNullOrEmpty(tagName))
            {
                return false;
            }

            // The first char can't be a space
            if (tagName.StartsWith(" ", StringComparison.Ordinal))
            {
                return false;
            }

            // Trimming removes trailing whitespace, so "tag " passes instead of leaving an empty
            // last token that would fail.
            tagName = tagName.Trim();

            // Two spaces in a row produce an empty token, which IsValidAlphaNumeric rejects. So
            // "red car" passes, while "red  car" and "red 2car" both fail.
            var tokens = tagName.Split(' ');
            foreach (var token in tokens)
            {
                if (!IsValidAlphaNumeric(token))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
