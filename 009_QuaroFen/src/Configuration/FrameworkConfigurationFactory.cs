using System.Configuration;

namespace QuaroFen.Configuration
{
    /// <inheritdoc />
    public class FrameworkConfigurationFactory : IFrameworkConfigurationFactory
    {
        /// <summary>Name of the section in the application's configuration file.</summary>
        public const string SectionName = "FrameworkConfiguration";

        /// <summary>
        /// Reads the section from the application's configuration file; without one, every element
        /// carries its declared defaults.
        /// </summary>
        public IFrameworkConfiguration Create()
            => ConfigurationManager.GetSection(SectionName) as FrameworkConfiguration ?? new FrameworkConfiguration();
    }
}
