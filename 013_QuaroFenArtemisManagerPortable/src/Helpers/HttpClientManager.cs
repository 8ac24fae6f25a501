/*
 * Builds and caches two shared HttpClient instances for the backend. Both carry the same base
 * address, identifying headers and no-cache headers, and one also sends an api-version header.
 * InitializeHttpClients must run before either property is read. Each client is built only on
 * first access, so the IoC container and ServiceHelper must be ready by then.
 */
using System;
using System.Net.Http;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Interfaces;

namespace QuaroFen.ArtemisManager.Portable.Helpers
{
    public static class HttpClientManager
    {
        private static Lazy<HttpClient> _odmHttpClient;
        private static Lazy<HttpClient> _odmBaseHttpClient;

        public static HttpClient OdmHttpClient => _odmHttpClient.Value;
        public static HttpClient OdmBaseHttpClient => _odmBaseHttpClient.Value;

        /// <summary>
        /// Calling this again replaces the Lazy wrappers, so later reads build fresh clients.
        /// </summary>
        public static void InitializeHttpClients()
        {
            _odmHttpClient = new Lazy<HttpClient>(() => CreateOdmHttpClient());
            _odmBaseHttpClient = new Lazy<HttpClient>(() => CreateOdmBaseHttpClient());
        }

        private static HttpClient CreateOdmHttpClient()
        {
            var httpClient = CreateBaseHttpClient();
            httpClient.DefaultRequestHeaders.Add("api-version", "quarofen.rfp-2.0");
            return httpClient;
        }

        private static HttpClient CreateOdmBaseHttpClient()
        {
            return CreateBaseHttpClient();
        }

        private static HttpClient CreateBaseHttpClient()
        {
            var appInfo = IoC.Get<IApplicationInfo>();
            // The TLS handler service supplies the HttpClient itself; the headers below are then
            // added to its defaults.
            var httpClient = ServiceHelper.GetService<IHttpClientHandlerService>().GetTLSHandler();
            var backendConfiguration = IoC.Get<IBackEndConfiguration>();
            var deviceInfo = IoC.Get<IDeviceInfoWrapper>();
            httpClient.BaseAddress = new Uri(backendConfiguration.BACKEND_URL);
            httpClient.DefaultRequestHeaders.Add("api-key", backendConfiguration.API_KEY);
            httpClient.DefaultRequestHeaders.Add("application-id", backendConfiguration.APPLICATION_ID);
            httpClient.DefaultRequestHeaders.Add("client-device-info", $"make={deviceInfo.Manufacturer};model={deviceInfo.Model};os-version={deviceInfo.VersionString};");
            httpClient.DefaultRequestHeaders.Add("application-version", appInfo.DisplayedVersion);
            httpClient.DefaultRequestHeaders.CacheControl = new System.Net.Http.Headers.CacheControlHeaderValue { NoCache = true, NoStore = true };
            httpClient.DefaultRequestHeaders.Pragma.Add(new System.Net.Http.Headers.NameValueHeaderValue("no-cache"));
            return httpClient;
        }
    }
}
