/*
 * Fetches the current user's own templates and the templates shared with them from the backend,
 * and turns the reply into typed lists. Both methods take the same path: await the backend
 * connectivity check, send a request for a user-specific path through GetResponse, then map the
 * reply. A cancelled request becomes a MicroServiceException with SSL_ERROR. Any other request
 * failure is logged and gives an empty list, and so does a 404. Other non-OK statuses throw.
 */
using QuaroFen.ArtemisManager.Portable.Exceptions;
using QuaroFen.ArtemisManager.Portable.Helpers;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace QuaroFen.ArtemisManager.Portable.Services
{
    public partial class TemplateApiService : BaseMicroService, ITemplateApiService
    {

        public async Task<List<ConfigurationTemplateInfo>> GetAllTemplates()
        {

            HttpClient client;
            var configurationTemplateList = new List<ConfigurationTemplateInfo>();
            var configurationTemplate = new ConfigurationTemplateInfo();
            string content = null;
            HttpResponseMessage responce;

            // The connectivity check is awaited before the shared client is taken and any request
            // is sent.
            await backendConnectivityService.CheckBackendConnectivity();
            client = HttpClientManager.OdmHttpClient;

            configurationTemplateList = new List<ConfigurationTemplateInfo>();
            configurationTemplate = new ConfigurationTemplateInfo();
            responce = null;

            try
            {
                // The path is built from the current user's Id, so the list returned is specific
                // to that user.
                responce = await GetResponse(client, $"users/{this.userInfo.UserInfo.Id}/templates");
            }
            catch (OperationCanceledException)
            {
                // A cancelled request is reported to callers as an SSL error, not as a
                // cancellation.
                throw new MicroServiceException(MicroServiceStatus.SSL_ERROR);
            }
            catch (Exception e)
            {
                // The exception is not rethrown, so responce stays null and the check below
                // returns the empty list.
                await m_log.WriteLog("TemplateApiService", "GetAllTemplates() => Exception " + e.GetType().Name + " " + e.Message);
            }

            if (responce == null)
            {
                return configurationTemplateList;
            }

            if (responce.StatusCode == HttpStatusCode.OK)
            {
                content = await responce.Content.ReadAsStringAsync();
            }
            else
            {

                if (responce.StatusCode == HttpStatusCode.NotFound)
                {
                    return configurationTemplateList;
                }
                var code = responce.StatusCode;
                // The message holds only the status name, for example "InternalServerError" for a
                // 500.
                throw new Exception(code.ToString() ?? "");
            }

            // The body is read as an object keyed by template id, with one JSON object per key;
            // {"t1":{...},"t2":{...}} gives two entries.
            var operationlist = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, object>>>(content);

            foreach (var operations in operationlist)
            {
                // Each inner dictionary is serialized back to JSON and read again as the typed
                // model, so Json.NET maps the fields by name.
                var configurationTemplateJson = JsonConvert.SerializeObject(operations.Value);
                var configurationTemplateItem = JsonConvert.DeserializeObject<ConfigurationTemplateInfo>(configurationTemplateJson);


                if (configurationTemplateItem != null)
                {
                    // The key is set after deserializing, so it replaces any Id value read from
                    // the object body.
                    configurationTemplateItem.Id = operations.Key;

                    configurationTemplateList.Add(configurationTemplateItem);
                }
            }
            return configurationTemplateList;
        }

        /// <summary>
        /// Follows the same flow and error handling as GetAllTemplates, but requests the
        /// sharedTemplates path and builds SharedTemplateInfo items.
        /// </summary>
        public async Task<List<SharedTemplateInfo>> GetAllSharedTemplates()
        {
            HttpClient client;
            var sharedtemplateList = new List<SharedTemplateInfo>();
            var configurationTemplate = new ConfigurationTemplateInfo();
            string content = null;
            HttpResponseMessage responce;

            await backendConnectivityService.CheckBackendConnectivity();
            client = HttpClientManager.OdmHttpClient;

            sharedtemplateList = new List<SharedTemplateInfo>();
            configurationTemplate = new ConfigurationTemplateInfo();
            responce = null;

            try
            {
                responce = await GetResponse(client, $"users/{this.userInfo.UserInfo.Id}/sharedTemplates");
            }
            catch (OperationCanceledException)
            {
                throw new MicroServiceException(MicroServiceStatus.SSL_ERROR);
            }
            catch (Exception e)
            {
                // As in GetAllTemplates, the failure is swallowed and the empty list is returned
                // below.
                await m_log.WriteLog("TemplateApiService", "GetAllSharedTemplates() => Exception " + e.GetType().Name + " " + e.Message);
            }

            if (responce == null)
            {
                return sharedtemplateList;
            }

            if (responce.StatusCode == HttpStatusCode.OK)
            {
                content = await responce.Content.ReadAsStringAsync();
            }
            else
            {

                if (responce.StatusCode == HttpStatusCode.NotFound)
                {
                    return sharedtemplateList;
                }
                var code = responce.StatusCode;
                throw new Exception(code.ToString() ?? "");
            }

            var operationlist = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, object>>>(content);


            foreach (var operations in operationlist)
            {
                var sharedTem = JsonConvert.SerializeObject(operations.Value);
                var sharedTemplateItem = JsonConvert.DeserializeObject<SharedTemplateInfo>(sharedTem);

                if (sharedTemplateItem != null)
                {
                    // The dictionary key becomes the shared template's Id, so "s1" in {"s1":{...}}
                    // yields an item with Id "s1".
                    sharedTemplateItem.Id = operations.Key;
                    sharedtemplateList.Add(sharedTemplateItem);
                }
            }

            return sharedtemplateList;
        }
    }
}
