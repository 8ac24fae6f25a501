using QuaroFen.Asn1.Messaging.Artemis;
using System;

namespace QuaroFen.ArtemisManager.Extensions
{
    /// <summary>
    /// Extension methods to <c>CoreVersionInfo</c> objects.
    /// </summary>
    public static class CoreVersionInfoExtensions
    {
        /// <summary>
        /// Converts a <c>CoreVersionInfo</c> object to a <c>Version</c>.
        /// </summary>
        /// <param name="coreVersion">A core version object, previously retrieved from the device.</param>
        /// <returns>A properly formatted version object.</returns>
        public static Version Version(this CoreVersionInfo coreVersion)
        {
            // This reads the byte array held by the core version info and uses its first two bytes
            // as major and minor.
            return coreVersion.Version.Version();
        }
    }
}
