using QuaroFen.Asn1.Messaging.Artemis;
using System;

namespace QuaroFen.ArtemisManager.Extensions
{
    /// <summary>
    /// Extension methods to strings.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Converts a hexadecimal string with version information to a <c>Version</c> object.
        /// </summary>
        /// <param name="version">A valid hexadecimal string with version information.</param>
        /// <returns>The corresponding version object.</returns>
        public static Version Version(this string version)
        {
            // The string must be hex of at least two bytes. For example, "0102" gives 1.2.
            return Util.HexStringToByteArray(version).Version();
        }
    }
}
