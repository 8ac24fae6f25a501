/*
 * Posts configuration templates to the backend over the shared HttpClient from HttpClientManager,
 * either once under the current user's templates or once per recipient as a shared template. Both
 * methods first await a backend connectivity check, serialize the payload as JSON with a vendor
 * media type, and treat any status other than 201 Created as failure. A new template's Id comes
 * from the response's Location header, while each share returns a template deserialized from the
 * response body.
 */
using System.Net;
using System.Net.Http;
using System.Text;
using QuaroFen.ArtemisManager.Portable.Exceptions;
using QuaroFen.ArtemisManager.Portable.Helpers;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.Models;
using Newtonsoft.Json;

namespace QuaroFen.ArtemisManager.Portable.Services
{
    public partial class TemplateApiService :
        BaseMicroService, ITemplateApiService
    {
        /// <summary>
        /// Sends the same shared-template payload to each user in turn and returns one template per
        /// user, in the order of users. An empty users list makes no requests and returns an empty
        /// list. A failure for one user throws, so the users after it are skipped and earlier
        /// shares remain.
        /// </summary>
        public async Task<List<ConfigurationTemplateInfo>> CreateSharedTemplate(ConfigurationTemplateInfo template, List<UserInfo> users)
        {
            await m_connectivityService.CheckBackendConnectivity();

            var templateIds = new List<ConfigurationTemplateInfo>();
            HttpClient client = HttpClientManager.OdmHttpClient;
            // SharedBy comes from the userInfo field, so the current user is the sender for every
            // recipient.
            var sharedTemplate = new SharedTemplateInfo()
            {
                Template = template,
                SharedBy = userInfo.UserInfo
            };
            foreach (var user in users)
            {
                var content = new StringContent(JsonConvert.SerializeObject(sharedTemplate), Encoding.UTF8, "application/vnd.quarofen.reader-management-1.0+json");
                content.Headers.ContentType.CharSet = ""; // this removes the ;charset=utf-8

                HttpResponseMessage? response = null;
                try
                {
                    response = await client.PostAsync($"users/{user.Id}/sharedTemplates", content);
                }
                catch (OperationCanceledException)
                {
                    throw new MicroServiceException(MicroServiceStatus.SSL_ERROR);
                }
                catch (Exception ex)
                {
                    // Other exceptions are only logged and response stays null, so the status
                    // check below throws an Exception with an empty message.
                    await m_log.WriteLog("TemplateApiService",$"CreateSharedTemplate() => Exception {ex.GetType().Name} {ex.Message}");
                }

                // The thrown message is the status enum name, for example BadRequest for a 400
                // response.
                if (response?.StatusCode != HttpStatusCode.Created)
                {
                    HttpStatusCode? sc = response?.StatusCode;
                    string s = "";
                    if (sc != null)
                        s = sc.ToString();
                    throw new Exception(s);
                }
                // The body of the Created response is parsed as the template created for this
                // user.
                string locationHeader = await response.Content.ReadAsStringAsync();
                ConfigurationTemplateInfo url = new ConfigurationTemplateInfo();
                url = JsonConvert.DeserializeObject<ConfigurationTemplateInfo>(locationHeader);
                templateIds.Add(url);
            }
            return templateIds;
        }

        /// <summary>
        /// Creates the template under the current user and returns the same object with only Id
        /// updated from the server.
        /// </summary>
        public async Task<ConfigurationTemplateInfo> CreateTemplates(ConfigurationTemplateInfo configTemplate)
        {
            await m_connectivityService.CheckBackendConnectivity();

            HttpClient client = HttpClientManager.OdmHttpClient;
            var content = new StringContent(JsonConvert.SerializeObject(configTemplate), Encoding.UTF8, "application/vnd.quarofen.reader-management-1.0+json");
            content.Headers.ContentType.CharSet = ""; // this removes the ;charset=utf-8

            HttpResponseMessage? response = null;
            try
            {
                response = await client.PostAsync($"users/{userInfo.UserInfo.Id}/templates", content);
            }
            catch (OperationCanceledException)
            {
                throw new MicroServiceException(MicroServiceStatus.SSL_ERROR);
            }
            catch (Exception ex)
            {
                await m_log.WriteLog("TemplateApiService", $"CreateTemplates() => Exception {ex.GetType().Name} {ex.Message}");
            }

            if (response?.StatusCode != HttpStatusCode.Created)
            {
                HttpStatusCode? sc = response?.StatusCode;
                string s = "";
                if (sc != null)
                    s = sc.ToString();
                throw new Exception(s);
            }

            string? locationHeader = response.Headers.Location.ToString();
            if (!string.IsNullOrEmpty(locationHeader))
            {
                // The Id is the last path segment: a Location ending in /templates/42 sets Id to
                // 42.
                string[] urls = locationHeader.Split('/');
                configTemplate.Id = urls[urls.Length - 1];
            }
            return configTemplate;
        }
    }
}
