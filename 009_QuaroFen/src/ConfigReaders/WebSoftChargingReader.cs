/*
 * Reads soft-charging content through WebReader, using a base URL built from the PACS config
 * service settings.
 */
using System.IO;

using QuaroFen.Configuration;

namespace QuaroFen.ConfigReaders
{
    /// <inheritdoc />
    public class WebSoftChargingReader : WebReader
    {
        /// <inheritdoc />
        public WebSoftChargingReader() : base(GetSoftchargingEndpoint())
        { }

        private static string GetSoftchargingEndpoint()
        {
            var config = new FrameworkConfigurationFactory().Create();

            // No separator is inserted here, so the path must begin with a slash, as its default
            // does.
            return config.PacsConfigService.ServerAddress + config.PacsConfigService.ServerSoftChargingPath;
        }
    }
}
