using System;

namespace QuaroFen.ArtemisManager.Extensions
{
    /// <summary>
    /// Extension methods to <c>Version</c>.
    /// </summary>
    public static class VersionExtensions
    {
        /// <summary>
        /// Converts a <c>Version</c> to a byte array composed of two bytes representing the major and minor version.
        /// </summary>
        /// <param name="version">A valid version object.</param>
        /// <returns>The version corresponding to the two-byte array.</returns>
        public static byte[] AsByteArray(this Version version)
        {
            // The casts keep only the low byte. For example, Major 1 and Minor 2 give {0x01,
            // 0x02}. Build and revision are dropped, and a missing minor (-1) becomes 0xFF.
            return new byte[] { (byte)version.Major, (byte)version.Minor };
        }

        /// <summary>
        /// Converts a <c>Version</c> to an hexadecimal string, composed of four characters representing the major and minor version.
        /// </summary>
        /// <param name="version">A valid version object.</param>
        /// <returns>A string with the hexadecimal representation of the version.</returns>
        public static string AsHexString(this Version version)
        {
            // This gives four hex characters, for example version 1.2 → "0102", as formatted by
            // Util.ByteArrayToHexString.
            return Util.ByteArrayToHexString(version.AsByteArray());
        }
    }
}
