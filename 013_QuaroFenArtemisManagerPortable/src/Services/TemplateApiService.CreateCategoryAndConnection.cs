/*
 * Creates configuration categories and connections for the signed-in user on the backend. Both
 * methods first run the backend connectivity check, then POST JSON with the vendor media type to a
 * path built from the current user's Id through the shared HttpClientManager.OdmHttpClient. A
 * status other than 201 Created becomes a plain Exception whose message is the status enum name,
 * such as "BadRequest".
 */
using QuaroFen.ArtemisManager.Portable.Exceptions;
using QuaroFen.ArtemisManager.Portable.Helpers;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Portable.Models.AWS;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

#nullable enable
namespace QuaroFen.ArtemisManager.Portable.Services
{
  public partial class TemplateApiService : BaseMicroService, ITemplateApiService
  {
    /// <summary>
    /// Returns a category whose Id is taken from the response text. Every exception is logged and
    /// then rethrown, so callers still see the failure.
    /// </summary>
    public async Task<ConfigurationCategory> CreateCategory(string data)
    {
      await this.m_connectivityInterface.CheckBackendConnectivity();

      ConfigurationCategory ConfigCat = new ConfigurationCategory();

      HttpClient httpClient = HttpClientManager.OdmHttpClient;
      try
      {
        StringContent content = new StringContent(JsonConvert.SerializeObject(new { name = data }), Encoding.UTF8, "application/vnd.quarofen.reader-management-1.0+json");
        // Clears the charset parameter so the Content-Type header carries only the vendor media
        // type that UTF8 encoding would otherwise extend.
        content.Headers.ContentType!.CharSet = "";

        HttpResponseMessage httpResponse = await httpClient.PostAsync("users/" + this.userInfo.UserInfo.Id + "/categories", content);

        // This exception is thrown inside the try, so the general catch below logs it before it
        // reaches the caller.
        if (httpResponse.StatusCode != HttpStatusCode.Created)
        {
          HttpStatusCode statusCode = httpResponse.StatusCode;
          string reason = statusCode.ToString();

          if (reason == null)
            reason = "";

          throw new Exception(reason);
        }

        string result = await httpResponse.Content.ReadAsStringAsync();
        string messageOnly = JObject.Parse(result)["message"]!.ToString();

        // The Id is cut from the "message" field: for "Created: abc12 done" the text after the
        // first colon is "abc12 done" and the part before its first space is "abc12". A message
        // with no space makes Substring throw, and that exception is logged and rethrown.
        string data2 = messageOnly.Substring(messageOnly.IndexOf(":") + 1).Trim();
        string id = data2.Substring(0, data2.IndexOf(" "));

        ConfigCat.Name = data;
        ConfigCat.Id = id;
      }
      catch (NetworkNotAvailableException e)
      {
        await this.m_log.WriteLog("TemplateApiService", "SaveTemplateAsync() => Exception " + e.GetType().Name + " " + e.Message);
        throw e;
      }
      catch (MicroServiceNotReachableException e)
      {
        await this.m_log.WriteLog("TemplateApiService", "SaveTemplateAsync() => Exception " + e.GetType().Name + " " + e.Message);
        throw e;
      }
      catch (Exception e)
      {
        await this.m_log.WriteLog("TemplateApiService", "CreateCategory() => Exception " + e.GetType().Name + " " + e.Message);
        throw;
      }
      return ConfigCat;
    }

    public async Task<UserInfo> CreateConnection(Email email)
    {
      await this.m_connectivityInterface.CheckBackendConnectivity();

      // The user is looked up by the email value, and that user's userInfo is the body of the
      // POST.
      UserDTO? user = await this.GetUserByID(email.Value);
      if (user == null)
        throw new TechnicianDoesNotExistException();

      HttpClient httpClient = HttpClientManager.OdmHttpClient;
      StringContent stringContent = new StringContent(JsonConvert.SerializeObject(user.userInfo), Encoding.UTF8, "application/vnd.quarofen.reader-management-1.0+json");
      stringContent.Headers.ContentType!.CharSet = "";

      HttpResponseMessage? message = null;
      try
      {
        message = await httpClient.PostAsync("users/" + this.userInfo.UserInfo.Id + "/connections", stringContent);
      }
      catch (OperationCanceledException)
      {
        // A cancelled request is reported to callers as an SSL_ERROR MicroServiceException and is
        // not logged.
        throw new MicroServiceException(MicroServiceStatus.SSL_ERROR);
      }
      catch (Exception e)
      {
        await this.m_log.WriteLog("TemplateApiService", "CreateConnection() => Exception " + e.GetType().Name + " " + e.Message);
        throw;
      }

      // This check is outside the try, so a non-201 status is thrown here without a log entry.
      if (message!.StatusCode != HttpStatusCode.Created)
      {
        HttpStatusCode statusCode = message.StatusCode;
        string reason = statusCode.ToString();
        if (reason == null)
          reason = "";
        throw new Exception(reason);
      }

      string res = await message.Content.ReadAsStringAsync();
      // The result is built from the looked-up user and not from the response body.
      return new UserInfo(user.userInfo.name, user.userInfo.email);
    }
  }
}
#nullable disable
