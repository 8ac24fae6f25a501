/*
 * Sends login credentials and incident reports to the backend over a shared HTTP client, then
 * turns each response into stored tokens or a thrown exception. Both methods first await a backend
 * connectivity check, then send one request and branch on its status code. A successful login
 * stores two tokens on userInfo. Failed logins become MicroServiceException statuses chosen from
 * the status code and the response body. Sending an incident succeeds only on 201 Created.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using QuaroFen.ArtemisManager.Portable.Exceptions;
using QuaroFen.ArtemisManager.Portable.Helpers;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace QuaroFen.ArtemisManager.Portable.Services
{
    public partial class TemplateApiService : BaseMicroService, ITemplateApiService
    {
        /// <summary>
        /// Logs in with the given email and password. On success it stores both returned tokens on
        /// userInfo. On any failure it throws a MicroServiceException whose status tells the caller
        /// what went wrong.
        /// </summary>
        public async Task GetAuthTokenAsync(Email p_email, Password p_password)
        {
            await m_connectivityService.CheckBackendConnectivity();

            var client = HttpClientManager.OdmHttpClient;
            var postdata = new
            {
                username = p_email.Value,
                password = p_password.Value,
                grant_type = "READER_TECHNICIAN"
            };

            var content = new StringContent(JsonConvert.SerializeObject(postdata), Encoding.UTF8, "application/json");

            HttpResponseMessage response = null;
            try
            {
                response = await client.PostAsync("ddm/login", content);
            }
            catch (OperationCanceledException)
            {
                // A cancelled or timed-out request is reported as SSL_ERROR, not as a separate
                // timeout status.
                throw new MicroServiceException(MicroServiceStatus.SSL_ERROR);
            }
            catch (Exception ex)
            {
                string exceptionMessage = ex.Message;
                m_log.Exception("TemplateApiService", ex);
                m_log.Error("TemplateApiService", ex.StackTrace);
                // Certificate path failures are recognised only by the exception text. Other
                // transport exceptions are logged and reported as UNKNOWN_ERROR.
                if (exceptionMessage.Contains("CertPathValidatorException"))
                {
                    throw new MicroServiceException(MicroServiceStatus.SSL_ERROR);
                }
                throw new MicroServiceException(MicroServiceStatus.UNKNOWN_ERROR);
            }

            // Only 200 OK counts as success, and every other status ends in a thrown exception.
            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var responseContent = await response.Content.ReadAsStringAsync();
                // The access token comes from the "token" field and the second token from
                // "sisToken" in the same body, which is parsed once for each field.
                userInfo.AuthenticationToken = JObject.Parse(responseContent)["token"].ToString();
                userInfo.SISAuthenticationToken = JObject.Parse(responseContent)["sisToken"].ToString();
            }
            else if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                var responseContent = await response.Content.ReadAsStringAsync();

                // An empty 401 body skips the message check and falls through to UNKNOWN_ERROR.
                if (responseContent != null && responseContent.Length > 0)
                {
                    // The 401 body is read as JSON and its "message" field is matched exactly, so
                    // any text not listed below, such as "Expired", gives UNKNOWN_ERROR.
                    var message = JObject.Parse(responseContent)["message"].ToString();

                    switch (message)
                    {
                        case "Account is not activated":
                            {
                                throw new MicroServiceException(MicroServiceStatus.ACCOUNT_IS_NOT_ACTIVATED);
                            }
                        case "Unauthorized":
                        case "invalid_grant":
                        case "invalid user":
                            {
                                throw new MicroServiceException(MicroServiceStatus.AUTHENTICATION_FAILED);
                            }
                    }
                }

                throw new MicroServiceException(MicroServiceStatus.UNKNOWN_ERROR);
            }
            else if (response.StatusCode == System.Net.HttpStatusCode.Forbidden)
            {
                var responseContent = await response.Content.ReadAsStringAsync();

                if (responseContent != null && responseContent.Length > 0)
                {
                    // Here the 403 body is compared as raw text rather than parsed as JSON, so
                    // only a body that is exactly one of these strings maps to a specific status.
                    switch (responseContent)
                    {
                        case "Account is not activated":
                            {
                                throw new MicroServiceException(MicroServiceStatus.ACCOUNT_IS_NOT_ACTIVATED);
                            }
                        case "Invalid username or password":
                            {
                                throw new MicroServiceException(MicroServiceStatus.AUTHENTICATION_FAILED);
                            }
                    }
                }

                throw new MicroServiceException(MicroServiceStatus.UNKNOWN_ERROR);
            }
            else if (response.StatusCode == System.Net.HttpStatusCode.InternalServerError)
            {
                // A 500 response is reported without reading its body.
                throw new MicroServiceException(MicroServiceStatus.ENDPOINT_INTERNAL_ERROR);
            }
            else
            {
                throw new MicroServiceException(MicroServiceStatus.UNKNOWN_ERROR);
            }
        }

        /// <summary>
        /// Uploads one incident with PUT to incidents/{IncidentId}, so IncidentId 42 gives
        /// "incidents/42". It returns true on success and reports every failure by throwing, so it
        /// never returns false.
        /// </summary>
        public async Task<bool> SendInspectionIncidentEvent(InspectionIncidentInfo p_incident)
        {
            await m_connectivityService.CheckBackendConnectivity();

            var client = HttpClientManager.OdmHttpClient;

            // The incident is serialized with VersionObjectConverter and sent under the vendor
            // media type rather than plain application/json.
            var content = new StringContent(JsonConvert.SerializeObject(p_incident, new VersionObjectConverter()), Encoding.UTF8, "application/vnd.quarofen.reader-management-1.0+json");
            // Clears the charset that the StringContent constructor set for UTF-8, leaving only
            // the vendor media type in Content-Type.
            content.Headers.ContentType.CharSet = "";

            HttpResponseMessage response = null;
            try
            {
                response = await client.PutAsync("incidents/" + p_incident.IncidentId, content);
            }
            catch (OperationCanceledException)
            {
                throw new MicroServiceException(MicroServiceStatus.SSL_ERROR);
            }
            catch (Exception ex)
            {
                m_log.Exception("TemplateApiService", ex);
                m_log.Error("TemplateApiService", ex.StackTrace);
                // Besides the two log calls, this awaits a one-line summary with the exception
                // type and message, and then throw rethrows the original exception unchanged.
                await m_log.WriteLog("TemplateApiService", "SendInspectionIncidentEvent() => Exception " + ex.GetType().Name + " " + ex.Message);
                throw;
            }

            // Any status other than 201, including 200 OK, throws a plain Exception whose message
            // is the status name, for example "Conflict", not a MicroServiceException.
            if (response.StatusCode != System.Net.HttpStatusCode.Created)
            {
                throw new Exception(response.StatusCode.ToString());
            }

            return true;
        }
    }
}
