using QuaroFen.Asn1.Messaging.Artemis;
using System;

namespace QuaroFen.ArtemisManager.Extensions
{
    /// <summary>
    /// Extension methods to <c>SamVersionInfo</c> objects.
    /// </summary>
    public static class SamVersionInfoExtensions
    {
        /// <summary>
        /// Converts a <c>SamVersionInfo</c> object to a <c>Version</c>.
        /// </summary>
        /// <param name="samVersion">A SAM version object, previously retrieved from the device.</param>
        /// <returns>A properly formatted version object.</returns>
        public static Version Version(this SamVersionInfo samVersion)
        {
            // This reads the byte array held by the SAM version info and uses its first two bytes
            // as major and minor.
            return samVersion.Version.Version();
        }
    }
}
