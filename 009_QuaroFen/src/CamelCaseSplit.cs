using System.Text.RegularExpressions;

namespace QuaroFen
{
    /// <summary>
    /// Turns identifiers into words for display.
    /// </summary>
    public static class CamelCaseSplit
    {
        private static readonly Regex WordBoundary = new Regex("(?<=[a-z0-9])(?=[A-Z])|(?<=[A-Z])(?=[A-Z][a-z])");

        /// <summary>
        /// Puts a space before each word of a camel or Pascal case name: "WrongLength" gives
        /// "Wrong Length" and "SAMModule" gives "SAM Module". Removing the spaces gives the name
        /// back.
        /// </summary>
        public static string SplitToName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return name;
            }
            return WordBoundary.Replace(name, " ");
        }
    }
}
