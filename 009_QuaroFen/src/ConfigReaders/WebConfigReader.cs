/*
 * Web reader aimed at the config service's server configuration URL, which is computed once per
 * construction.
 */
using QuaroFen.Configuration;

namespace QuaroFen.ConfigReaders
{
    public class WebConfigReader : WebReader
    {
        public WebConfigReader() : base(GetConfigurationUrl())
        {
        }

        private static string GetConfigurationUrl()
        {
            var frameworkConfiguration = new FrameworkConfigurationFactory().Create();
            // Joined by plain concatenation, so any slash between address and path must already be
            // in the values.
            return frameworkConfiguration.PacsConfigService.ServerAddress + frameworkConfiguration.PacsConfigService.ServerConfigurationPath;
        }
    }
}
