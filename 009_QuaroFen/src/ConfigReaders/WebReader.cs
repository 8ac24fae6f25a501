using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;

using QuaroFen.Configuration;

namespace QuaroFen.ConfigReaders
{
    /// <summary>
    ///     WebReader is a content reader that reads the content availble at a given URL.
    /// </summary>
    /// <inheritdoc cref="IContentReader" />
    public class WebReader : IContentReader
    {
        private readonly string baseUrl;
        private readonly int retryAttempts;
        private readonly int retryIntervalMs;

        /// <inheritdoc />
        public WebReader(string baseUrl)
        {
            // Retry settings are read once here, so configuration changes made after construction
            // do not affect this instance.
            var config = new FrameworkConfigurationFactory().Create();
            this.baseUrl = baseUrl;
            retryIntervalMs = config.PacsConfigService.WebConfigRetryIntervalMs;
            retryAttempts = config.PacsConfigService.WebConfigRetryAttempts;
        }

        /// <inheritdoc cref="IContentReader" />
        public ConfigReaderType ConfigReaderType => ConfigReaderType.Web;

        /// <summary>
        ///     This method returns a string which containt the content of the reader.
        /// </summary>
        /// <param name="resourcePath"></param>
        /// <returns>A string containing response string.</returns>
        public virtual async Task<string> GetContentAsync(string resourcePath)
        {
            var retry = new Retry();

            // The interval and attempt count come from PacsConfigService. With the defaults this
            // means up to 3 attempts, 1000 ms apart.
            // Each attempt sends a new request: a failed request object keeps its failure.
            using (var response = await retry.RetryAsync(() =>
            {
                var request = WebRequest.CreateHttp(new Uri(baseUrl + resourcePath));
                request.Method = "GET";
                return request.GetResponseAsync();
            }, this.retryIntervalMs, this.retryAttempts))
            using (var stream = response.GetResponseStream())
            using (var reader = new StreamReader(stream))
            {
                // The whole body is buffered into one string before the response is disposed.
                return await reader.ReadToEndAsync();
            }
        }
    }
}
