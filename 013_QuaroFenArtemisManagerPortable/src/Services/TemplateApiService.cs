/*
 * Client for a REST service that manages users, categories, connections, templates, shared
 * templates, files and incident events. Each method builds a path relative to the base class's
 * HttpClient, sends JSON with the vendor media type, reads the body through
 * EnsureSuccessStatusCodeCustom and deserializes it. Payloads that carry configuration items pass
 * through ConfigurationItemConverter on both write and read. Some endpoints wrap the request in
 * ParamsDTO and the reply in BaseResultDTO, others exchange bare objects or a bare "true"/"false"
 * body. Login and crash reporting use the injected connectivity, settings, credential and log
 * services, so they need the full constructor.
 */
using Acr.UserDialogs;
using Akavache;
using GalaSoft.MvvmLight.Ioc;
using QuaroFen.ArtemisManager.Portable.Exceptions;
using QuaroFen.ArtemisManager.Portable.Helpers;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Portable.Models.AWS;
using Microsoft.Maui.Networking;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Logging.Abstractions;
using Stateless;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reactive.Linq;
using System.Text;
using System.Threading.Tasks;

namespace QuaroFen.ArtemisManager.Portable.Services
{
    public class TemplateApiService : BaseMicroService, ITemplateApiService
    {
        /// <summary>
        /// Used only by RMLoginAsync to check that the service URL is reachable before logging in.
        /// </summary>
        private readonly IConnectivityService networkConnectivity;

        /// <summary>
        /// Read only in the login fallback, where IsDemoMode decides whether an unreachable service
        /// is an error.
        /// </summary>
        private readonly IAppSettingsService appSettings;

        /// <summary>
        /// Receives the user's email, stored password and role list after a successful online
        /// login.
        /// </summary>
        private readonly ICredentialCache credentialCache;

        /// <summary>
        /// Used by LogUnhandledException; it stays null when the short constructor is used, so that
        /// method needs the full constructor.
        /// </summary>
        protected readonly ILogService m_log;

        /// <summary>
        /// Swaggerized API for Template Management Micro-service at AWS
        /// </summary>
        /// <param name="baseUrl">Base URL of the Micro-service at AWS</param>
        /// <param name="apiKey">API Key of the Micro-service at AWS</param>
        public TemplateApiService(string baseUrl,
            string apiKey,
            string applicationID,
            UserAuthenticationInfo info)
            : base(baseUrl, apiKey, applicationID, info)
        {

        }

        /// <summary>
        /// The full constructor; the shorter one leaves all four service fields null.
        /// </summary>
        public TemplateApiService(
            string baseUrl,
            string apiKey,
            string applicationID,
            IConnectivityService networkConnectivity,
            ICredentialCache credentialCache,
            UserAuthenticationInfo info,
            IAppSettingsService appSettings,
            ILogService logService)
                : base(baseUrl, apiKey, applicationID, info)
        {
            this.networkConnectivity = networkConnectivity;
            this.credentialCache = credentialCache;
            this.appSettings = appSettings;
            this.m_log = logService;
        }

        public async Task<bool> CreateUserwithUserInfo()
        {
            // Serializes the base class's User with the item converter and posts it to "users".
            var httpResponse = await HttpClient.PostAsync("users",
                JsonConvert.SerializeObject(User, new JsonSerializerSettings()
                {
                    Converters = new List<JsonConverter>()
                    {
                        new ConfigurationItemConverter()
                    }
                })
                .ToStringContent(Encoding.UTF8, MicroServiceHelpers.JsonMediaTypeVendor));

            // The reply is a JSON object. The result is the token under "BaseResult", and a
            // missing key makes GetValue return null, which then fails on ToString.
            JObject httpResult = JObject.Parse(await httpResponse.EnsureSuccessStatusCodeCustom());

            // A boolean token prints as "True" or "False", which bool.Parse accepts; any other
            // text throws FormatException.
            var ret = bool.Parse(httpResult.GetValue("BaseResult").ToString());

            return ret;
        }

        public async Task<UserDTO> GetUserByID(string email)
        {
            var httpResponse = await HttpClient.GetAsync("users/" + email);
            var httpResult = await httpResponse.EnsureSuccessStatusCodeCustom();

            // Unlike the connection endpoints, the user reply is read as a bare UserDTO with no
            // result envelope.
            var ret = JsonConvert.DeserializeObject<UserDTO>(httpResult);

            return ret;
        }

        // App API

        /// <summary>
        /// API for getting names of all categories at AWS
        /// </summary>
        /// <returns></returns>
        public async Task<List<ConfigurationCategory>> GetAllCategoriesAsync()
        {
            HttpResponseMessage httpResponse = await HttpClient.GetAsync("categories");
            var httpResult = await httpResponse.EnsureSuccessStatusCodeCustom();

            // The category list comes back as a bare JSON array, and the converter is needed to
            // rebuild the configuration items inside each category.
            var ret = JsonConvert.DeserializeObject<List<ConfigurationCategory>>(httpResult,
                new JsonSerializerSettings()
                {
                    Converters = new List<JsonConverter>()
                    {
                        new ConfigurationItemConverter()
                    }
                });

            return ret;
        }

        /// <summary>
        /// API for creating a category at AWS
        /// </summary>
        /// <returns></returns>
        public async Task<ConfigurationCategory> CreateCategory(string categoryName)
        {
            // A new category starts with an empty item list, so it serializes as [] rather than
            // null.
            var params_ = new ConfigurationCategory()
            {
                Title = categoryName,
                Items = new List<ConfigurationItem>(),
            };

            HttpResponseMessage httpResponse = await HttpClient.PostAsync("categories",
                JsonConvert.SerializeObject(params_,
                    new JsonSerializerSettings()
                    {
                        Converters = new List<JsonConverter>()
                        {
                            new ConfigurationItemConverter()
                        }
                    })
                .ToStringContent(Encoding.UTF8, MicroServiceHelpers.JsonMediaTypeVendor));

            var httpResult = await httpResponse.EnsureSuccessStatusCodeCustom();

            bool success = false;
            // The service answers with a bare boolean. Text that is not "true" or "false" (in any
            // case), or a false value, gives null rather than an exception.
            if (bool.TryParse(httpResult, out success) == false || !success)
            {
                return null;
            }

            // The object returned is the one built locally, so nothing the server might have
            // assigned is read back.
            return params_;
        }

        /// <summary>
        /// API for creating a connection at AWS
        /// </summary>
        /// <returns></returns>
        public async Task<UserInfo> CreateConnection(Email email)
        {
            string uri = "connections";
            // The email is sent inside the params_ wrapper, not as the top-level body.
            var paramDto = new ParamsDTO
            {
                params_ = email
            };

            HttpResponseMessage httpResponse = await HttpClient.PostAsync(uri,
                JsonConvert.SerializeObject(paramDto).ToStringContent(Encoding.UTF8, MicroServiceHelpers.JsonMediaTypeVendor));

            string httpResult = await httpResponse.EnsureSuccessStatusCodeCustom();
            // The reply is a BaseResultDTO envelope; only its result field is returned, and it is
            // null if the envelope carries none.
            BaseResultDTO<UserInfo> result = JsonConvert.DeserializeObject<BaseResultDTO<UserInfo>>(httpResult);

            UserInfo connection = result.result;

            return connection;
        }

        /// <summary>
        /// API for retrieving all connections
        /// </summary>
        /// <returns></returns>
        public async Task<List<UserInfo>> GetAllConnection()
        {
            string uri = "connections";

            HttpResponseMessage httpResponse = await HttpClient.GetAsync(uri);

            string httpResult = await httpResponse.EnsureSuccessStatusCodeCustom();
            // Connections use the BaseResultDTO envelope, unlike templates, which come back as a
            // bare array.
            BaseResultDTO<List<UserInfo>> result = JsonConvert.DeserializeObject<BaseResultDTO<List<UserInfo>>>(httpResult);

            List<UserInfo> connections = result.result;

            return connections;
        }

        /// <summary>
        /// API for creating a configuration template at AWS
        /// </summary>
        /// <returns></returns>
        public async Task<ConfigurationTemplateInfo> CreateTemplates(ConfigurationTemplateInfo templateDTO)
        {
            string uri = "templates";

            HttpResponseMessage httpResponse = null;
              
            // The same settings serve the request and the reply, so configuration items round-trip
            // through one converter.
            JsonSerializerSettings jsonSettings = new JsonSerializerSettings();
            jsonSettings.Converters = new List<JsonConverter>();
            jsonSettings.Converters.Add(new ConfigurationItemConverter());

            httpResponse = await HttpClient.PostAsync(uri,
                    JsonConvert.SerializeObject(templateDTO, jsonSettings)
                    .ToStringContent(Encoding.UTF8, MicroServiceHelpers.JsonMediaTypeVendor));

            string httpResult = await httpResponse.EnsureSuccessStatusCodeCustom();

            // The template is read back from the response instead of returning the argument, so
            // any values the server fills in reach the caller.
            ConfigurationTemplateInfo template =
                JsonConvert.DeserializeObject<ConfigurationTemplateInfo>(httpResult, jsonSettings);

            return template;
        }

        /// <summary>
        /// API for retrieving all configuration templates
        /// </summary>
        /// <returns></returns>
        public async Task<List<ConfigurationTemplateInfo>> GetAllTemplates()
        {
            string uri = "templates";

            HttpResponseMessage httpResponse = await HttpClient.GetAsync(uri);

            string httpResult = await httpResponse.EnsureSuccessStatusCodeCustom();
            // Returns the bare array; an empty body or the literal null yields null instead of an
            // empty list.
            List<ConfigurationTemplateInfo> templates =
                JsonConvert.DeserializeObject<List<ConfigurationTemplateInfo>>(httpResult,
                    new JsonSerializerSettings()
                    {
                        Converters = new List<JsonConverter>()
                        {
                            new ConfigurationItemConverter()
                        }
                    });

            return templates;
        }

        /// <summary>
        /// API for deleting a configuration template
        /// </summary>
        /// <returns></returns>
        public async Task<bool> DeleteTemplateByID(string TemplateID)
        {
            // The ID is interpolated unescaped into the path segment.
            string uri = $"templates/{TemplateID}";
            HttpResponseMessage httpResponse = await HttpClient.DeleteAsync(uri);
            var httpResult = await httpResponse.EnsureSuccessStatusCodeCustom();

            // The body must be a bare boolean such as "true"; anything else throws
            // FormatException. ToString on a string returns it unchanged.
            var ret = bool.Parse(httpResult.ToString());

            return ret;
        }

        /// <summary>
        /// API for creating a shared template(s) at AWS
        /// </summary>
        /// <returns></returns>
        public async Task<List<ConfigurationTemplateInfo>> CreateSharedTemplate(List<UserInfo> users,
            ConfigurationTemplateInfo templateInfo)
        {
            string uri = "sharedTemplates";
            // Users and template go together in one Params object under params_, and the server
            // may answer with several templates.
            var paramDto = new ParamsDTO
            {
                params_ = new Params
                {
                    users = users,
                    templateInfo = templateInfo
                }
            };

            JsonSerializerSettings jsonSettings = new JsonSerializerSettings();
            jsonSettings.Converters = new List<JsonConverter>();
            jsonSettings.Converters.Add(new ConfigurationItemConverter());

            // The converter is needed here because templateInfo carries configuration items.
            HttpResponseMessage httpResponse = await HttpClient.PostAsync(uri,
                JsonConvert.SerializeObject(paramDto, jsonSettings).ToStringContent(Encoding.UTF8, MicroServiceHelpers.JsonMediaTypeVendor));

            string httpResult = await httpResponse.EnsureSuccessStatusCodeCustom();
            // The reply is unwrapped from BaseResultDTO, and only its list is returned.
            BaseResultDTO<List<ConfigurationTemplateInfo>> r =
                    JsonConvert.DeserializeObject<BaseResultDTO<List<ConfigurationTemplateInfo>>>(httpResult, jsonSettings);
            
            return r.result;
        }

        /// <summary>
        /// API for retrieving all shared templates
        /// </summary>
        /// <returns></returns>
        public async Task<List<SharedTemplateInfo>> GetAllSharedTemplates()
        {
            string uri = "sharedTemplates";

            HttpResponseMessage httpResponse = await HttpClient.GetAsync(uri);

            string httpResult = await httpResponse.EnsureSuccessStatusCodeCustom();
            // Shared templates are read as a bare array of SharedTemplateInfo, a different type
            // from what CreateSharedTemplate returns.
            List<SharedTemplateInfo> templates =
                JsonConvert.DeserializeObject<List<SharedTemplateInfo>>(httpResult,
                    new JsonSerializerSettings()
                    {
                        Converters = new List<JsonConverter>()
                        {
                            new ConfigurationItemConverter()
                        }
                    });

            return templates;
        }

        /// <summary>
        /// API for deleting a shared template
        /// </summary>
        /// <returns></returns>
        public async Task<bool> DeleteSharedTemplateByID(string templateID)
        {
            string uri = $"sharedTemplates/{templateID}";
            HttpResponseMessage httpResponse = await HttpClient.DeleteAsync(uri);
            var httpResult = await httpResponse.EnsureSuccessStatusCodeCustom();

            // Same bare-boolean rule as the other delete calls: non-boolean text throws
            // FormatException.
            var ret = bool.Parse(httpResult.ToString());

            return ret;
        }

        /// <summary>
        /// API for the Admin application to upload a file to AWS.
        /// </summary>
        /// <returns>Pre-signed URL.</returns>
        public async Task<string> UploadFile(Stream fileStream)
        {
            // Only a FileStream has a name. For any other stream the cast gives null, GetExtension
            // returns null, and the key is the GUID alone; "photo.jpg" gives "files/<guid>.jpg".
            string fileExtension = Path.GetExtension((fileStream as FileStream)?.Name);
            string uri = "files/" + $"{Guid.NewGuid()}{fileExtension}";

            // The stream is posted raw as octet-stream, and a fresh GUID per call keeps uploads
            // from overwriting each other.
            var httpResponse = await HttpClient.PostAsync(uri, MicroServiceHelpers.ToStreamContent(fileStream, "application/octet-stream"));

            var httpResult = await httpResponse.EnsureSuccessStatusCodeCustom();

            // The response body text is returned as is.
            var ret = httpResult.ToString();

            return ret;
        }

        /// <summary>
        /// API for Parameter Application to send an inspection event.
        /// </summary>
        /// <returns></returns>
        public async Task<bool> SendInspectionIncidentEvent(InspectionIncidentInfo incidentInfo)
        {
            string uri = "IncidentEvents";
            // The incident goes inside the params_ wrapper and is serialized without the item
            // converter.
            var para = new ParamsDTO
            {
                params_ = incidentInfo
            };

            HttpResponseMessage httpResponse = await HttpClient.PostAsync(
                uri,
                JsonConvert.SerializeObject(para).ToStringContent(Encoding.UTF8, MicroServiceHelpers.JsonMediaTypeVendor));

            var httpResult = await httpResponse.EnsureSuccessStatusCodeCustom();

            // A true or false body becomes the result; other text throws FormatException.
            var ret = bool.Parse(httpResult.ToString());

            return ret;
        }

        /// <summary>
        /// Runs synchronously and returns whether the crash report was accepted. It is false when
        /// there is no internet access or any step of the upload fails.
        /// </summary>
        public bool LogUnhandledException(Exception ex)
        {
            bool retValue = false;

            // The local log entry is written first, so the error is recorded even when the upload
            // is skipped or fails.
            m_log.Error(nameof(TemplateApiService), $"Unhandled Exception: {ex.Message}{Environment.NewLine}{ex.StackTrace}");

            // This uses the platform's static Connectivity API, not the injected connectivity
            // service.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    var date = DateTime.UtcNow;
                    // The incident ID is "CR" plus the UTC time in the pattern yyMMddhhmmss, for
                    // example CR240315093012.
                    var s = date.ToString("yyMMddhhmmss");

                    var crash = new CrashReport
                    {
                        IncidentId = $"CR{s}",
                        Email = userInfo.UserInfo.Email.Value,
                        Error = ex.Message,
                        StackTrace = ex.StackTrace,
                    };

                    var content = new StringContent(JsonConvert.SerializeObject(crash), Encoding.UTF8, "application/vnd.quarofen.reader-management-1.0+json");
                    // Clearing CharSet keeps the charset parameter out of the Content-Type header,
                    // which then carries only the vendor media type.
                    content.Headers.ContentType.CharSet = "";

                    // The report goes to a separate client from HttpClientManager, not the base
                    // HttpClient, and uses PUT keyed by the incident ID.
                    var req = HttpClientManager.OdmHttpClient.PutAsync(
                        $"incidents/{crash.IncidentId}",
                        content)
                        .GetAwaiter();

                    // GetResult blocks until the PUT completes; any exception from the request
                    // lands in the catch below.
                    retValue = req.GetResult().IsSuccessStatusCode;
                }
                catch (Exception ex2)
                {
                    m_log.Exception(nameof(TemplateApiService), ex2);
                }
            }

            return retValue;
        }

        /// <summary>
        /// Succeeds silently or throws; on success the credentials are cached for later use.
        /// </summary>
        public async Task RMLoginAsync(Email email, Password password)
        {
            try
            {
                // The connectivity check is the step expected to raise
                // MicroServiceNotReachableException, the only exception this method catches;
                // others propagate.
                await networkConnectivity.CheckNetworkConnectivityAndMicroServicesAccess(new string[] { UrlString });

                // The user record is fetched by email from the "users" path.
                var httpResponse = await GetHttpResponseWithAuthentication(HttpClient, "users/" + email.Value);
                var httpResult = await httpResponse.EnsureSuccessStatusCodeCustom();

                var user = JsonConvert.DeserializeObject<UserDTO>(httpResult);

                var encPassword = new EncryptedPassword(password.Value);

                // Single throws if the user has no ArtemisManager role entry, or more than one,
                // and bool.Parse throws unless State reads "true" or "false".
                var isArtemisAdmin = bool.Parse(user.authz.Single(x => x.Role == UserRoles.ArtemisManager).State);
                // Both sides are wrapped in EncryptedPassword, so the comparison depends on that
                // type's equality operator.
                var isPassword = encPassword == new EncryptedPassword(user.authc.Password);

                // A wrong password or a missing manager role both give the same
                // AuthenticationFailedException, which passes out of this method uncaught.
                if (!isPassword || !isArtemisAdmin)
                {
                    throw new AuthenticationFailedException();
                }

                // The password cached here is the stored value from the user record, not the typed
                // one.
                credentialCache.SaveCredentials(user.UserInfo.Email, user.authc.Password, authenticationRoles: user.authz);
            }
            catch (MicroServiceNotReachableException ex)
            {
                // Outside demo mode, an unreachable service is passed to the caller.
                if (!appSettings.IsDemoMode)
                {
                    throw ex;
                }

                // In demo mode the login is checked against the CredentialCache stored under
                // Constants.Credentials. Wait blocks on the read, and a failed read throws out of
                // the method.
                var cre = BlobCache.LocalMachine.GetObject<CredentialCache>(Constants.Credentials).Wait();

                var isArtemisAdmin = bool.Parse(cre.AuthenticationRoles.Single(x => x.Role == UserRoles.ArtemisManager).State);
                // Unlike the online path, the typed email and password are compared directly with
                // the cached values, with no EncryptedPassword wrapping.
                var isPassword = email == cre.Email && password == cre.Password;

                if (!isPassword || !isArtemisAdmin)
                {
                    throw new AuthenticationFailedException();
                }
            }
        }

        /// <summary>
        /// API for deleting a group
        /// </summary>
        /// <returns></returns>
        public async Task<bool> DeleteCategoryByID(string CategoryID)
        {
            // The ID is put unescaped into the path; deletion follows the same bare-boolean reply
            // rule as the template deletes.
            string uri = $"categories/{CategoryID}";
            HttpResponseMessage httpResponse = await HttpClient.DeleteAsync(uri);
            var httpResult = await httpResponse.EnsureSuccessStatusCodeCustom();

            var ret = bool.Parse(httpResult.ToString());

            return ret;
        }


        /// <summary>
        /// Adds nothing to the request: it issues a plain GET on the client that is passed in, here
        /// always the base HttpClient.
        /// </summary>
        private async Task<HttpResponseMessage> GetHttpResponseWithAuthentication(HttpClient client, string uri)
        {
            return await client.GetAsync(uri);
        }

    }
}
