/*
 * Fetches a user record from the backend by e-mail. After a connectivity check, it hashes the
 * address into a user id and sends a GET to "users/{id}" with a custom Accept header. A 200
 * response yields the deserialized UserDTO, a 404 yields null, and any other status throws.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using QuaroFen.ArtemisManager.Portable.Exceptions;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Portable.Models.AWS;
using Newtonsoft.Json;

namespace QuaroFen.ArtemisManager.Portable.Services
{
	public partial class TemplateApiService : BaseMicroService, ITemplateApiService
	{
		public async Task<UserDTO> GetUserByID(string p_email)
		{
			UserDTO userDTO = new();

			//throw network error if there is no internet connection
			await m_connectivityService.CheckBackendConnectivity();

			var httpclient = QuaroFen.ArtemisManager.Portable.Helpers.HttpClientManager.OdmHttpClient;
			HttpResponseMessage response = null;

			try
			{
				// Only the hash of the e-mail appears in the request path, never the address
				// itself.
				string userid = UserInfo.ComputeUserIdHash(new Email(p_email));
				response = await GetJsonMessage(httpclient, "users/" + userid);
			}
			catch (OperationCanceledException)
			{
				// Cancellation surfaces to callers as a MicroServiceException with SSL_ERROR
				// status.
				throw new MicroServiceException(MicroServiceStatus.SSL_ERROR);
			}
			catch (Exception ex)
			{
				await m_log.WriteLog("TemplateApiService", "GetUserByID() => Exception " + ex.GetType().Name + " " + ex.Message);
				// A bare rethrow keeps the original stack trace after logging.
				throw;
			}

			if (response.StatusCode == HttpStatusCode.OK)
			{
				userDTO = JsonConvert.DeserializeObject<UserDTO>(await response.Content.ReadAsStringAsync());
			}
			else if (response.StatusCode == HttpStatusCode.NotFound)
			{
				//user not found
				userDTO = null;
			}
			else
			{
				var text = response.StatusCode.ToString();
				throw new Exception(text == null ? "" : text);
			}
			return userDTO;
		}

		private static async Task<HttpResponseMessage> GetJsonMessage(HttpClient p_httpClient, string p_serviceUrl)
		{
			var requestMessage = new HttpRequestMessage(HttpMethod.Get, p_serviceUrl);
			// Any existing Accept value is cleared first, so the request carries only the custom
			// media type.
			if (requestMessage.Headers.Contains("Accept"))
			{
				requestMessage.Headers.Remove("Accept");
			}
			requestMessage.Headers.Add("Accept", "application/vnd.quarofen.reader-management-1.0+json");
			return await p_httpClient.SendAsync(requestMessage);
		}
	}
}
