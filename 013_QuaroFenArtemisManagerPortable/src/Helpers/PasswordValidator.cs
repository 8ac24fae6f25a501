using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace QuaroFen.ArtemisManager.Portable.Helpers
{
    /// <summary>
    /// Helper class to all aspects of input validation
    /// </summary>
    public class PasswordValidator
    {
        /// <summary>
        /// Keeps track of the list of special chars allowed
        /// </summary>
        private const string ALLOWED_SPECIAL_CHARS = "! @ # $ % & * - _ + , . ?";

        // Precalculate a version with special chars properly escaped for regex
        private static string ESCAPED_SPECIAL_CHARS;

        /// <summary>
        /// Runs once per type; builds the escaped set used inside regex character classes.
        /// </summary>
        static PasswordValidator()
        {
            // Pre-parse escaped special chars to make them work in a regular expression
            var escapedChars = new List<char>();
            foreach (var c in ALLOWED_SPECIAL_CHARS)
            {
                // Only characters special inside a character class are escaped; the spaces in the
                // constant pass through unchanged.
                switch (c)
                {
                    case '[':
                    case ']':
                    case '\\':
                    // An unescaped '-' between '_' and '+' would form a range inside the class.
                    case '-':
                        escapedChars.Add('\\');
                        break;
                }
                escapedChars.Add(c);
            }

            ESCAPED_SPECIAL_CHARS = new string(escapedChars.ToArray());
        }

        public static bool IsValidPassword(string input)
        {
            // Null then false
            if (string.IsNullOrEmpty(input))
            {
                return false;
            }

            // Between 8 and 20 chars
            if (input.Length < 8 || input.Length > 20)
            {
                return false;
            }

            // Must have a number
            if (!Regex.IsMatch(input, @"\d"))
            {
                return false;
            }

            // Must have a special char
            if (!Regex.IsMatch(input, "[" + ESCAPED_SPECIAL_CHARS + "]"))
            {
                return false;
            }

            // Must have lower case
            if (!Regex.IsMatch(input, @"[a-z]"))
            {
                return false;
            }

            // Must have upper case
            if (!Regex.IsMatch(input, @"[A-Z]"))
            {
                return false;
            }

            // Must not have any other char
            if (Regex.IsMatch(input, @"[^a-zA-Z\d" + ESCAPED_SPECIAL_CHARS + "]"))
            {
                return false;
            }

            // All passed
            return true;
        }
    }
}
