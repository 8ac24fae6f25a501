/*
 * Deletes one of the current user's templates or shared templates with an HTTP DELETE and turns
 * the reply into a bool. Both methods follow the same steps: check backend connectivity, build a
 * request under the current user's id with an empty body of the vendor media type, send it through
 * the shared OdmHttpClient, then read the status. A cancelled send becomes a MicroServiceException
 * with SSL_ERROR, and any other send failure is logged and gives false. A 204 or 200 reply gives
 * true, and every other status is thrown as an Exception named after it.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using QuaroFen.ArtemisManager.Portable.Helpers;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.Models;
using Newtonsoft.Json;
using Plugin.CommunicationChannel.Abstractions;

namespace QuaroFen.ArtemisManager.Portable.Services
{
    public partial class TemplateApiService : BaseMicroService, ITemplateApiService
    {
        /// <summary>
        /// Returns true on 200 or 204 and false when the send failed for a reason other than
        /// cancellation. Any other status is thrown rather than returned.
        /// </summary>
        public async Task<bool> DeleteTemplateByID(string templateID)
        {
            bool actionOK = false;

            await m_connectivityService.CheckBackendConnectivity();

            var httpClient = HttpClientManager.OdmHttpClient;
            var content = new StringContent(string.Empty, Encoding.UTF8, "application/vnd.quarofen.reader-management-1.0+json");
            // StringContent adds a "; charset=utf-8" parameter; clearing CharSet leaves only the
            // vendor media type in the Content-Type header.
            content.Headers.ContentType.CharSet = "";
            var request = new HttpRequestMessage(HttpMethod.Delete, "users/" + userInfo.UserInfo.Id + "/templates/" + templateID) { Content = content };

            HttpResponseMessage response = null;
            try
            {
                response = await httpClient.SendAsync(request);
            }
            catch (OperationCanceledException)
            {
                // HttpClient also raises a subclass of OperationCanceledException on timeout, so a
                // timeout is reported here as SSL_ERROR instead of being logged.
                throw new Exceptions.MicroServiceException(Exceptions.MicroServiceStatus.SSL_ERROR);
            }
            catch (Exception e)
            {
                await m_log.WriteLog(nameof(TemplateApiService), "DeleteTemplateByID() => Exception " + e.GetType().Name + " " + e.Message);
            }

            // The response is null only when the general catch handled a send failure, so the
            // caller gets false instead of an exception.
            if (response == null)
            {
                return actionOK;
            }

            if (response.StatusCode == System.Net.HttpStatusCode.NoContent)
            {
                actionOK = true;
            }
            else if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                actionOK = true;
            }
            else
            {
                // For example, a 404 reply throws an Exception whose message is "NotFound".
                throw new Exception(response.StatusCode.ToString());
            }

            return actionOK;
        }

        /// <summary>
        /// Same flow as DeleteTemplateByID, but the request path uses "sharedTemplates" instead of
        /// "templates".
        /// </summary>
        public async Task<bool> DeleteSharedTemplateByID(string templateID)
        {
            bool actionOK = false;

            await m_connectivityService.CheckBackendConnectivity();

            var httpClient = HttpClientManager.OdmHttpClient;
            var content = new StringContent(string.Empty, Encoding.UTF8, "application/vnd.quarofen.reader-management-1.0+json");
            content.Headers.ContentType.CharSet = "";
            var request = new HttpRequestMessage(HttpMethod.Delete, "users/" + userInfo.UserInfo.Id + "/sharedTemplates/" + templateID) { Content = content };

            HttpResponseMessage response = null;
            try
            {
                response = await httpClient.SendAsync(request);
            }
            catch (OperationCanceledException)
            {
                throw new Exceptions.MicroServiceException(Exceptions.MicroServiceStatus.SSL_ERROR);
            }
            catch (Exception e)
            {
                await m_log.WriteLog(nameof(TemplateApiService), "DeleteSharedTemplateByID() => Exception " + e.GetType().Name + " " + e.Message);
            }

            if (response == null)
            {
                return actionOK;
            }

            if (response.StatusCode == System.Net.HttpStatusCode.NoContent)
            {
                actionOK = true;
            }
            else if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                actionOK = true;
            }
            else
            {
                throw new Exception(response.StatusCode.ToString());
            }

            return actionOK;
        }
    }
}
