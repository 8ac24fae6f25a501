/*
 * Sends two user-scoped requests through the shared OdmHttpClient: a PUT that creates or updates
 * the current user from the name and email held in the class's userInfo field, and a DELETE that
 * removes one of that user's categories. Each method first awaits the backend connectivity check
 * and then sends the request. A cancelled send becomes a MicroServiceException with SSL_ERROR, and
 * any other send failure is logged and rethrown as MicroServiceNotReachableException. A status
 * that is not accepted throws a plain Exception carrying the status name. Both methods return true
 * or throw, never false.
 */
using Acr.UserDialogs;
using QuaroFen.ArtemisManager.Portable.Exceptions;
using QuaroFen.ArtemisManager.Portable.Extensions;
using QuaroFen.ArtemisManager.Portable.Helpers;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.Models.AWS;
using QuaroFen.ArtemisManager.Portable.Models.ConfigObject;
using QuaroFen.ArtemisManager.Portable.Models.Messages;
using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace QuaroFen.ArtemisManager.Portable.Services
{
    public partial class TemplateApiService : BaseMicroService, ITemplateApiService
    {
        public async Task<bool> CreateUserwithUserInfo()
        {
            bool success = false;
            await m_connectivityService.CheckBackendConnectivity();
            var client = HttpClientManager.OdmHttpClient;

            // Only the name and email go in the body; the user id is carried in the URL path
            // instead.
            HttpContent httpContent = new StringContent(JsonConvert.SerializeObject(new UserDTO
            {
                userInfo = new UserDTO.UserInfo
                {
                    name = userInfo.UserInfo.Name,
                    email = userInfo.UserInfo.Email,
                }
            }), System.Text.Encoding.UTF8, "application/vnd.quarofen.reader-management-1.0+json");
            // An empty charset removes the charset parameter from Content-Type, so the header
            // holds only the vendor media type.
            httpContent.Headers.ContentType.CharSet = "";

            HttpResponseMessage response = null;
            try
            {
                response = await client.PutAsync($"users/{userInfo.UserInfo.Id}", httpContent);
            }
            catch (OperationCanceledException _)
            {
                throw new MicroServiceException(MicroServiceStatus.SSL_ERROR);
            }
            catch (Exception ex)
            {
                await m_log.WriteLog(nameof(TemplateApiService), $"CreateUserwithUserInfo() => Exception {ex.GetType().Name} {ex.Message}");
                throw new MicroServiceNotReachableException();
            }
            // Created, OK and NoContent count as success. Any other code throws; for example, 404
            // produces an Exception whose message is "NotFound".
            if (response.StatusCode == HttpStatusCode.Created || response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.NoContent)
            {
                success = true;
            }
            else
                throw new Exception(response.StatusCode.ToString() ?? "");
            return success;
        }
        public async Task<bool> DeleteCategoryByID(string CategoryID)
        {
            bool success = false;
            await m_connectivityService.CheckBackendConnectivity();
            var client = HttpClientManager.OdmHttpClient;

            // An empty body is attached so the DELETE still carries the vendor Content-Type
            // header.
            HttpContent httpContent = new StringContent(string.Empty, System.Text.Encoding.UTF8, "application/vnd.quarofen.reader-management-1.0+json");
            httpContent.Headers.ContentType.CharSet = "";

            // CategoryID is inserted as is into the path, after the current user's id.
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Delete,$"users/{userInfo.UserInfo.Id}/categories/{CategoryID}");
            request.Content = httpContent;
            HttpResponseMessage response = null;
            try
            {
                response = await client.SendAsync(request);
            }
            catch (OperationCanceledException _)
            {
                throw new MicroServiceException(MicroServiceStatus.SSL_ERROR);
            }
            catch (Exception ex)
            {
                await m_log.WriteLog(nameof(TemplateApiService), $"DeleteCategoryByID() => Exception {ex.GetType().Name} {ex.Message}");
                throw new MicroServiceNotReachableException();
            }
            // Unlike the PUT, Created is not accepted here; only OK and NoContent mean the
            // deletion succeeded.
            if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.NoContent)
            {
                success = true;
            }
            else
                throw new Exception(response.StatusCode.ToString() ?? "");
            return success;
        }
    }
}
