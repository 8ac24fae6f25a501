/*
 * Stores, reads and deletes string values by key in a remote key-value cache behind the
 * api/cachekv endpoint. Each public method wraps its Internal counterpart in one retry policy.
 * Each Internal call checks connectivity first, then makes one authenticated request on a fresh
 * client. Any exception, including the connectivity exceptions and MicroServiceException, triggers
 * a retry.
 */
using QuaroFen.ArtemisManager.Portable.Exceptions;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using Newtonsoft.Json;
using Polly;
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using QuaroFen.ArtemisManager.Interfaces;
using QuaroFen.ArtemisManager.Portable.Models;
using System.Net;

namespace QuaroFen.ArtemisManager.Portable.Services
{
    public class RemoteCriticalInfoCacheService : BaseMicroService, ICriticalInfoCache
    {
        private const string API_ENDPOINT_CACHEKEY = "api/cachekv";
        private readonly IConnectivityService networkConnectivity;
        private readonly Policy retryPolicy;

        public RemoteCriticalInfoCacheService(string baseUrl, string apiKeyValue, IConnectivityService networkConnectivity, UserAuthenticationInfo info) : base(baseUrl, apiKeyValue, info)
        {
            this.networkConnectivity = networkConnectivity;
            // Allows up to three retries after waits of 1, 2 and 3 seconds, so a call makes at
            // most four attempts and waits about six seconds in total before the last exception
            // reaches the caller.
            retryPolicy = Policy
                         .Handle<Exception>()
                         .WaitAndRetryAsync(
                              new[]
                             {
                                  TimeSpan.FromSeconds(1),
                                  TimeSpan.FromSeconds(2),
                                  TimeSpan.FromSeconds(3),
                             });
        }

        public async Task<string> GetValueInternalAsync(string key)
        {
            await networkConnectivity.CheckMicroServiceConnectivity();

            using (HttpClient client = GetConfiguredHttpClient())
            {
                var responseMessage = await client.GetAsync(API_ENDPOINT_CACHEKEY + "/" + key);
                // A 404 is a normal miss and yields null without a retry. Any other non-200 status
                // throws FAILED_TO_GET_CACHE, which GetValueAsync retries.
                if (responseMessage.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    return await responseMessage.Content.ReadAsStringAsync();
                } else if (responseMessage.StatusCode == HttpStatusCode.NotFound)
                {
                    return null;
                }

                throw new MicroServiceException(MicroServiceStatus.FAILED_TO_GET_CACHE);

            }
        }

        public Task<string> GetValueAsync(string key)
        {
            return retryPolicy.ExecuteAsync(() => GetValueInternalAsync(key));
        }

        public async Task PutValueInternalAsync(string key, string value)
        {
            await networkConnectivity.CheckMicroServiceConnectivity();
            using (HttpClient client = GetConfiguredHttpClient())
            {
                // The body is a JSON object with key and value fields. Only a 200 counts as
                // success, so any other status, including other 2xx codes, throws and is retried.
                var httpContent = new StringContent(JsonConvert.SerializeObject(new {key = key, value = value}), Encoding.UTF8, "application/json");
                var responseMessage = await client.PostAsync(API_ENDPOINT_CACHEKEY, httpContent);
                if (responseMessage.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    throw new MicroServiceException(MicroServiceStatus.FAILED_TO_SET_CACHE);
                }
            }
        }

        public Task PutValueAsync(string key, string value)
        {
            return retryPolicy.ExecuteAsync(() => PutValueInternalAsync(key, value));
        }

        public async Task RemoveValueInternalAsync(string key)
        {
            await networkConnectivity.CheckMicroServiceConnectivity();
            using (HttpClient client = GetConfiguredHttpClient())
            {
                // The response status is not examined, so the call completes for any status; only
                // connectivity or transport exceptions lead to a retry.
                var responseMessage = await client.DeleteAsync(API_ENDPOINT_CACHEKEY + "/" + key);
            }
        }

        public Task RemoveValueAsync(string key)
        {
            return retryPolicy.ExecuteAsync(() => RemoveValueInternalAsync(key));
        }
    }
}
