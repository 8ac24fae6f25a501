/*
 * Fetches the signed-in user's configuration categories and connections from the backend over
 * HTTP. Both methods follow the same steps: check backend connectivity, GET a path under
 * users/{id}, turn a canceled request into an SSL_ERROR MicroServiceException, and log then
 * rethrow any other failure. On success, each method reads the body as a JSON object that maps
 * each key to an object of string fields, then builds its result list from that object.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QuaroFen.ArtemisManager.Portable.Helpers;
using QuaroFen.ArtemisManager.Portable.Exceptions;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.Pages;
using QuaroFen.ArtemisManager.Portable.Models;

namespace QuaroFen.ArtemisManager.Portable.Services
{
    public partial class TemplateApiService : BaseMicroService, ITemplateApiService
    {
        public async Task<List<Models.ConfigurationCategory>> GetAllCategoriesAsync()
        {
            await base.connectivityService.CheckBackendConnectivity();
            var httpClient = HttpClientManager.OdmHttpClient;
            List<ConfigurationCategory> categories = new List<ConfigurationCategory>();
            HttpResponseMessage response = null;
            try
            {
                response = await GetAsync(httpClient, "users/" + userInfo.UserInfo.Id + "/categories");
            }
            catch (OperationCanceledException)
            {
                // A canceled request, including an HttpClient timeout, which surfaces as
                // OperationCanceledException, is reported as SSL_ERROR rather than as a
                // cancellation.
                throw new MicroServiceException(MicroServiceStatus.SSL_ERROR);
            }
            catch (Exception ex)
            {
                await m_log.WriteLog("TemplateApiService", "GetAllCategoriesAsync() => Exception " + ex.GetType().Name + " " + ex.Message);
                // The bare throw rethrows the same exception with its stack trace after logging
                // it.
                throw;
            }
            if (response.StatusCode == HttpStatusCode.OK)
            {
                // For example, {"c1":{"name":"Alpha"}} yields one category with Id "c1" and Name
                // "Alpha". An entry without a "name" field throws KeyNotFoundException from the
                // indexer below.
                var dictionary = JObject.Parse(await response.Content.ReadAsStringAsync()).ToObject<Dictionary<string, Dictionary<string, string>>>();
                foreach (var item in dictionary)
                {
                    var obj = item.Value;
                    categories.Add(new ConfigurationCategory()
                    {
                        Id = item.Key,
                        Name = obj["name"]
                    });
                }
                return categories;
            }
            // A 404 means the user has no categories, so the empty list is returned instead of an
            // error.
            if (response.StatusCode == HttpStatusCode.NotFound)
                return categories;
            // Any other status throws a plain Exception whose message is the status name, such as
            // "Unauthorized".
            throw new Exception(response.StatusCode.ToString());
        }
        public async Task<List<UserInfo>> GetAllConnection()
        {
            await base.connectivityService.CheckBackendConnectivity();
            var httpClient = HttpClientManager.OdmHttpClient;
            List<UserInfo> users = new List<UserInfo>();
            HttpResponseMessage response = null;
            try
            {
                response = await GetAsync(httpClient, "users/" + userInfo.UserInfo.Id + "/connections");
            }
            catch (OperationCanceledException)
            {
                throw new MicroServiceException(MicroServiceStatus.SSL_ERROR);
            }
            catch (Exception ex)
            {
                await m_log.WriteLog("TemplateApiService", "GetAllConnection() => Exception " + ex.GetType().Name + " " + ex.Message);
                throw;
            }
            if (response.StatusCode == HttpStatusCode.OK)
            {
                var dictionary = JObject.Parse(await response.Content.ReadAsStringAsync()).ToObject<Dictionary<string, Dictionary<string, string>>>();
                foreach (var item in dictionary)
                {
                    // Each inner map is serialized back to JSON so its string fields bind to
                    // UserInfo properties by name. The outer key is discarded.
                    var user = JsonConvert.DeserializeObject<UserInfo>(JsonConvert.SerializeObject(item.Value));
                    if (user != null)
                        users.Add(user);
                }
                return users;
            }
            // Unlike GetAllCategoriesAsync, a 404 here is not treated as an empty result and
            // throws like any other non-OK status.
            throw new Exception(response.StatusCode.ToString());
        }
    }
}
