using System;

namespace QuaroFen.ArtemisManager.Extensions
{
    /// <summary>
    /// Extension methods to byte arrays.
    /// Bytes beyond the first two are ignored. 
    /// </summary>
    public static class ByteArrayExtensions
    {
        /// <summary>
        /// Converts a byte array composed of two bytes representing the major and minor version to a <c>Version</c> object.
        /// </summary>
        /// <param name="version">A valid byte array.</param>
        /// <returns>The version corresponding to the two-byte array.</returns>
        public static Version Version(this byte[] version)
        {
            // The array needs at least two bytes; a shorter array throws IndexOutOfRangeException.
            // For example, {0x01, 0x02} gives 1.2.
            return new Version(version[0], version[1]);
        }
    }
}
