/*
 * Base for the micro-service client classes. Subclasses keep the base URL, API key and user info
 * given at construction and call GetConfiguredHttpClient for each request. That call returns a new
 * client that already carries the API key, the no-cache headers and, by default, the user's JWT.
 */
using QuaroFen.ArtemisManager.Portable.Models;
using System;
using System.Net.Http;
using System.Net.Http.Headers;

namespace QuaroFen.ArtemisManager.Portable.Services
{
    public abstract class BaseMicroService
    {
        private readonly string apiKeyValue;
        protected readonly string baseUrl;
        protected readonly string odmUrl;
        protected readonly UserAuthenticationInfo userInfo;

        protected const string RFP_API_KEY_HEADER = "X-RFP-API-KEY";
        protected const string SIS_TOKEN_HEADER = "X-SIS-TOKEN";

        protected BaseMicroService(string baseUrl, string apiKeyValue, UserAuthenticationInfo info)
        {
            this.apiKeyValue = apiKeyValue;
            this.baseUrl = baseUrl;
            userInfo = info;
        }

        /// <summary>
        /// For services that talk to the device management (ODM) server as well.
        /// </summary>
        protected BaseMicroService(string baseUrl, string odmUrl, string apiKeyValue, UserAuthenticationInfo info)
            : this(baseUrl, apiKeyValue, info)
        {
            // Only this constructor sets odmUrl; services built with the other constructor leave
            // it null.
            this.odmUrl = odmUrl;
        }

        /// <summary>
        /// Each call builds a new HttpClient that the caller owns and must dispose. The token is
        /// read from userInfo at build time, so a token changed later is only seen by a newly built
        /// client.
        /// </summary>
        protected HttpClient GetConfiguredHttpClient(bool authenticated = true)
        {
            var result = new HttpClient();
            result.BaseAddress = new System.Uri(baseUrl);
            result.DefaultRequestHeaders.Add(RFP_API_KEY_HEADER, apiKeyValue);
            result.DefaultRequestHeaders.CacheControl = new CacheControlHeaderValue()
            {
                NoCache = true,
                NoStore = true,
            };
            result.DefaultRequestHeaders.Pragma.Add(new NameValueHeaderValue("no-cache"));
            if (authenticated)
            {
                result.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("JWT", userInfo.AuthenticationToken);
            }
            return result;
        }
    }
}
