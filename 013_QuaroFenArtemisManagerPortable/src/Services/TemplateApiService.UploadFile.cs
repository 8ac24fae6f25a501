/*
 * Uploads a stream as a multipart form body to the communication-logs upload endpoint and returns
 * the URL from the response's Location header. Connectivity is checked first. A cancelled request
 * becomes an SSL_ERROR status, other transport failures are logged and rethrown, and any status
 * other than 201 throws an exception named after that status.
 */
using QuaroFen.ArtemisManager.Portable.Helpers;
using QuaroFen.ArtemisManager.Portable.Exceptions;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace QuaroFen.ArtemisManager.Portable.Services
{
    public partial class TemplateApiService : BaseMicroService, ITemplateApiService
    {
        public async Task<string> UploadFile(System.IO.Stream file)
        {
            await m_connectivityService.CheckBackendConnectivity();

            var httpClient = HttpClientManager.OdmHttpClient;

            var multiContent = new MultipartFormDataContent();
            var streamContent = new StreamContent(file);
            // The stream part is added without a form field name or file name.
            multiContent.Add(streamContent);

            HttpResponseMessage response = null;

            try
            {
                response = await httpClient.PostAsync("/communication-logs/upload", multiContent);
            }
            catch (OperationCanceledException)
            {
                // HttpClient timeouts also surface as cancellation, so they end up here too.
                throw new MicroServiceException(MicroServiceStatus.SSL_ERROR);
            }
            catch (Exception e)
            {
                m_log.Exception("TemplateApiService", e);
                m_log.Error("TemplateApiService", e.StackTrace);
                await m_log.WriteLog("TemplateApiService", "UploadFile() => Exception " + e.GetType().Name + " " + e.Message);
                // A bare throw keeps the original stack trace for callers.
                throw;
            }

            // Only 201 counts as success; a 200 OK reply reaches the else branch and throws "OK".
            if (response.StatusCode == HttpStatusCode.Created)
            {
                string returnUrl = response.Headers.Location.ToString();
                return returnUrl;
            }
            else
            {
                HttpStatusCode status = response.StatusCode;
                throw new Exception(status.ToString());
            }
        }
    }
}
