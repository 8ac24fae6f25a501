/*
 * Wraps the user-account endpoints of a remote micro service: checking an email, registration,
 * login, password reset and change, profile update, and refreshing the user's authorized account
 * references. Each public method first awaits the connectivity check. It then builds a short-lived
 * HttpClient from the base class, sends JSON to a relative endpoint path and maps HTTP status
 * codes onto MicroServiceException statuses. LoginAsync writes tokens, references and user details
 * into the shared userInfo from the base class and into app settings, and RefreshUserInfo sends
 * the SIS token stored there. Several outcomes that are not errors, such as a completed login or
 * profile update, are reported by throwing MicroServiceException with a status, so callers must
 * catch that type to learn the result. On a 401, RefreshUserInfo logs in again with cached
 * credentials and retries once.
 */
namespace QuaroFen.ArtemisManager.Portable.Services
{
    using QuaroFen.ArtemisManager.Portable.Exceptions;
    using QuaroFen.ArtemisManager.Portable.Interfaces;
    using QuaroFen.ArtemisManager.Portable.Models;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections.Generic;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Text;
    using System.Threading.Tasks;
    using Plugin.Logging.Abstractions;

    /// <summary>
    /// Service responsible for talking to SIS to get list of references
    /// </summary>
    public class UserManagementWithSISViaMicroService : BaseMicroService, IUserManagementService
    {
        /// <summary>
        /// Relative endpoint paths handed to GetAsync and PostAsync; each public method uses
        /// exactly one of them, and the portal user info path serves the profile update.
        /// </summary>
        private const string API_ENDPOINT_USER_VALIDATE = "api/rm-validateuser";
        private const string API_ENDPOINT_REGISTERUSER= "api/rm-register";
        private const string API_ENDPOINT_RM_LOGIN = "api/rm-login";
        private const string API_ENDPOINT_RM_RESET_PASSWORD = "api/rm-forgotpwd";
        private const string API_ENDPOINT_RM_CHANGE_PASSWORD= "api/rm-changepwd";
        private const string API_ENDPOINT_RM_USER_INFO = "api/rm-userinfo";
        private const string API_ENDPOINT_RM_PORTAL_USER_INFO = "api/rm-portaluserinfo";

        /// <summary>
        /// Every public method awaits networkConnectivity first, LoginAsync writes _appSettings and
        /// RefreshUserInfo reads credentialCache, so these methods need the six-argument
        /// constructor; the three-argument one leaves all three null.
        /// </summary>
        private readonly IConnectivityService networkConnectivity;
        private readonly ICredentialCache credentialCache;
        /// <summary>
        /// The m_log
        /// </summary>
        protected readonly ILogService m_log;
        private readonly IAppSettingsService _appSettings;
        /// <summary>
        /// Sender tag passed with every log call in this class.
        /// </summary>
        private const string LOG_SENDER = "UserManagementWithSISViaMicroService";

        /// <summary>
        /// Initializes a new instance of the <see cref="UserManagementWithSISViaMicroService"/> class.
        /// </summary>
        /// <param name="baseUrl">The base URL.</param>
        /// <param name="apiKeyValue">The API key value.</param>
        /// <param name="info">The info.</param>
        public UserManagementWithSISViaMicroService(string baseUrl, string apiKeyValue, UserAuthenticationInfo info)
            : base(baseUrl, apiKeyValue, info)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserManagementWithSISViaMicroService" /> class.
        /// </summary>
        /// <param name="baseUrl">The base URL.</param>
        /// <param name="apiKeyValue">The API key value.</param>
        /// <param name="networkConnectivity">The network connectivity.</param>
        /// <param name="credentialCache">The credential cache.</param>
        /// <param name="info">The information.</param>
        /// <param name="appSettings">The application settings.</param>
        public UserManagementWithSISViaMicroService(string baseUrl, string apiKeyValue, IConnectivityService networkConnectivity, ICredentialCache
            credentialCache, UserAuthenticationInfo info, IAppSettingsService appSettings)
            : base(baseUrl, apiKeyValue, info)
        {
            this.networkConnectivity = networkConnectivity;
            this.credentialCache = credentialCache;
            this._appSettings = appSettings;
            // The logger is resolved from the IoC container at construction time rather than
            // passed in; the three-argument constructor leaves m_log null.
            this.m_log = Mvvm.IoC.Get<ILogService>();
        }

        /// <summary>
        /// Refreshes the user information.
        /// </summary>
        /// <returns></returns>
        /// <exception cref="QuaroFen.ArtemisManager.Portable.Exceptions.NetworkNotAvailableException"></exception>
        /// <exception cref="QuaroFen.ArtemisManager.Portable.Exceptions.MicroServiceNotReachableException"></exception>
        public async Task RefreshUserInfo()
        {
            // Connectivity exceptions are rethrown as new instances of the same types, so callers
            // see the type but not the original stack trace.
            try
            {
                await this.networkConnectivity.CheckMicroServiceConnectivity();
            }
            catch (NetworkNotAvailableException)
            {
                throw new NetworkNotAvailableException();
            }
            catch (MicroServiceNotReachableException)
            {
                throw new MicroServiceNotReachableException();
            }

            // A new client is created per call and disposed when the using block ends; the SIS
            // header added next takes its token from userInfo, which LoginAsync fills.
            using (HttpClient client = this.GetConfiguredHttpClient(true))
            {
                //Get Local Authentication Token From App
                client.DefaultRequestHeaders.Add(SIS_TOKEN_HEADER, this.userInfo.SISAuthenticationToken);
                // response stays null only if GetAsync throws, and that path always throws, so
                // every later line sees a response.
                HttpResponseMessage response = null;
                try
                {
                    response = await client.GetAsync(API_ENDPOINT_RM_USER_INFO);
                }
                catch (Exception e)
                {
                    // Any transport failure, a client timeout included, is logged twice
                    // (exception, then stack trace) and collapsed into
                    // MicroServiceNotReachableException.
                    m_log.Exception(LOG_SENDER, e);
                    m_log.Error(LOG_SENDER, e.StackTrace);
                    throw new MicroServiceNotReachableException();
                }

                //Handle Authentication Error
                if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    //Get login Credentials cached.
                    Tuple<Email, Password> credentials = await this.credentialCache.GetLoginCredentials();
                    // Re-login replaces the tokens stored on userInfo; the JWT and SIS headers are
                    // then swapped for the new tokens and the request retried exactly once, with no
                    // further retry if it is rejected again.
                    try
                    {
                        // The cached email and password are replayed through LoginAsync, which
                        // rewrites AuthenticationToken and SISAuthenticationToken on userInfo
                        // before throwing its status; any other status, such as
                        // AUTHENTICATION_FAILED, escapes RefreshUserInfo unchanged.
                        await this.LoginAsync(credentials.Item1, credentials.Item2);
                    }
                    catch (MicroServiceException e) when (e.Status == MicroServiceStatus.NOT_FIRST_TIME_APP_USER || e.Status == MicroServiceStatus.FIRST_TIME_APP_USER)
                    {
                        // A successful login ends by throwing one of these two statuses.
                    }
                    // The Authorization header now carries the fresh token under the JWT scheme.
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("JWT", this.userInfo.AuthenticationToken);
                    // Remove must come first because HttpHeaders.Add appends another value to an
                    // existing header instead of replacing it, which would send the stale SIS
                    // token alongside the new one.
                    client.DefaultRequestHeaders.Remove(SIS_TOKEN_HEADER);
                    client.DefaultRequestHeaders.Add(SIS_TOKEN_HEADER, this.userInfo.SISAuthenticationToken);
                    // This retry sits outside the try that maps transport failures, so an
                    // exception here reaches the caller as thrown by HttpClient.
                    response = await client.GetAsync(API_ENDPOINT_RM_USER_INFO);
                }

                // A non-OK status, including a failed retry after re-login, is reported as a
                // MicroServiceException before the body is parsed.
                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    // Example: a retry that still answers 401 lands here as AUTHENTICATION_FAILED,
                    // while a 404 passes both checks and becomes UNKNOWN_ERROR.
                    if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        throw new MicroServiceException(MicroServiceStatus.AUTHENTICATION_FAILED);
                    }

                    if (response.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                    {
                        throw new MicroServiceException(MicroServiceStatus.ENDPOINT_INTERNAL_ERROR);
                    }

                    throw new MicroServiceException(MicroServiceStatus.UNKNOWN_ERROR);
                }

                // The 200 body must be a JSON object; a "references" field that is missing or not
                // an array makes the as-cast yield null.
                JArray references = JObject.Parse(await response.Content.ReadAsStringAsync())["references"] as JArray;
                // Replaces the whole references list on the shared userInfo rather than merging
                // with it.
                this.userInfo.References = references.ToObject<List<AuthorizedAccountInfo>>();
            }
        }

        /// <summary>
        /// Reset the password of the user
        /// </summary>
        /// <param name="email">The email</param>
        /// <returns></returns>
        /// <exception cref="QuaroFen.ArtemisManager.Portable.Exceptions.NetworkNotAvailableException"></exception>
        /// <exception cref="QuaroFen.ArtemisManager.Portable.Exceptions.MicroServiceNotReachableException"></exception>
        public async Task<bool> ResetPasswordAsync(Email email)
        {
            // Unlike LoginAsync and RefreshUserInfo, neither the connectivity check nor PostAsync
            // is wrapped, so their exceptions reach the caller unchanged.
            await this.networkConnectivity.CheckMicroServiceConnectivity();
            using (HttpClient client = this.GetConfiguredHttpClient(false))
            {
                // The body carries a single field, e.g. {"email":"..."}, built from email.Value.
                string emailPasswordObject = JsonConvert.SerializeObject(
                    new
                    {
                        email = email.Value
                    });

                var encodedEmailPasswordContent = new StringContent(
                    emailPasswordObject,
                    Encoding.UTF8,
                    "application/json");

                var httpResult = await client.PostAsync(API_ENDPOINT_RM_RESET_PASSWORD, encodedEmailPasswordContent);
                // Only a 200 yields true; no path returns false, so every failure surfaces as an
                // exception.
                if (httpResult.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    return true;
                }

                // Mapping: 401 becomes AUTHENTICATION_FAILED, 500 becomes ENDPOINT_INTERNAL_ERROR,
                // and any other status becomes UNKNOWN_ERROR.
                if (httpResult.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    throw new MicroServiceException(MicroServiceStatus.AUTHENTICATION_FAILED);
                }

                if (httpResult.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                {
                    throw new MicroServiceException(MicroServiceStatus.ENDPOINT_INTERNAL_ERROR);
                }

                throw new MicroServiceException(MicroServiceStatus.UNKNOWN_ERROR);
            }
        }

        /// <summary>
        /// Change the password of the user
        /// </summary>
        /// <param name="email">The email</param>
        /// <param name="password">The old password</param>
        /// <param name="newPassword">The new password</param>
        /// <returns></returns>
        /// <exception cref="QuaroFen.ArtemisManager.Portable.Exceptions.NetworkNotAvailableException"></exception>
        /// <exception cref="QuaroFen.ArtemisManager.Portable.Exceptions.MicroServiceNotReachableException"></exception>
        public async Task<bool> ChangePasswordAsync(Email email, Password password, Password newPassword)
        {
            await this.networkConnectivity.CheckMicroServiceConnectivity();
            using (HttpClient client = this.GetConfiguredHttpClient(false))
            {
                // The email, old password and new password travel together in one body, each taken
                // from its wrapper's Value.
                string emailPasswordObject = JsonConvert.SerializeObject(
                    new
                    {
                        email = email.Value,
                        password = password.Value,
                        newPassword = newPassword.Value
                    });

                var encodedEmailPasswordContent = new StringContent(
                    emailPasswordObject,
                    Encoding.UTF8,
                    "application/json");

                var httpResult = await client.PostAsync(API_ENDPOINT_RM_CHANGE_PASSWORD, encodedEmailPasswordContent);
                // True only on a 200; other statuses map exactly as in ResetPasswordAsync.
                if (httpResult.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    return true;
                }

                if (httpResult.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    throw new MicroServiceException(MicroServiceStatus.AUTHENTICATION_FAILED);
                }

                if (httpResult.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                {
                    throw new MicroServiceException(MicroServiceStatus.ENDPOINT_INTERNAL_ERROR);
                }

                throw new MicroServiceException(MicroServiceStatus.UNKNOWN_ERROR);
            }
        }


        /// <summary>
        /// Login the user
        /// </summary>
        /// <param name="email">The email</param>
        /// <param name="password">The password</param>
        /// <returns></returns>
        /// <exception cref="QuaroFen.ArtemisManager.Portable.Exceptions.NetworkNotAvailableException"></exception>
        /// <exception cref="QuaroFen.ArtemisManager.Portable.Exceptions.MicroServiceNotReachableException"></exception>
        public async Task LoginAsync(Email email, Password password)
        {
            // LoginAsync never completes normally: a 200 ends in one of two status exceptions, and
            // every other outcome throws too.
            await this.networkConnectivity.CheckMicroServiceConnectivity();
            using (HttpClient client = this.GetConfiguredHttpClient(false))
            {
                string emailPasswordObject = JsonConvert.SerializeObject(
                    new
                    {
                        email = email.Value,
                        password = password.Value
                    });

                var encodedEmailPasswordContent = new StringContent(
                    emailPasswordObject,
                    Encoding.UTF8,
                    "application/json");
                // The timeout is set before this client's first request, since HttpClient rejects
                // changes after it has sent one; the ten minutes apply only to this login client.
                client.Timeout = TimeSpan.FromMinutes(10);
                HttpResponseMessage response =null;
                try
                {
                    // Transport failures are logged and collapsed exactly as in RefreshUserInfo.
                    response = await client.PostAsync(API_ENDPOINT_RM_LOGIN, encodedEmailPasswordContent);
                }
                catch (Exception e)
                {
                    m_log.Exception(LOG_SENDER, e);
                    m_log.Error(LOG_SENDER, e.StackTrace);
                    throw new MicroServiceNotReachableException();
                }
               
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                   
                    // The body is read once, but each field lookup below parses the same string
                    // again. It needs token, sisToken, fbToken, name, firstName, lastName,
                    // first_time_login and a references array.
                    var jsonResult = await response.Content.ReadAsStringAsync();
                    JArray references = JObject.Parse(jsonResult)["references"] as JArray;
                    // These tokens are what RefreshUserInfo sends later and reinstalls after its
                    // re-login.
                    this.userInfo.AuthenticationToken = JObject.Parse(jsonResult)["token"].ToString();
                    this.userInfo.SISAuthenticationToken = JObject.Parse(jsonResult)["sisToken"].ToString();
                    this.userInfo.References = references.ToObject<List<AuthorizedAccountInfo>>();
                    this.userInfo.FBAuthenticationToken = JObject.Parse(jsonResult)["fbToken"].ToString();
                    string name = JObject.Parse(jsonResult)["name"].ToString();
                    string firstName = JObject.Parse(jsonResult)["firstName"].ToString();
                    string lastName = JObject.Parse(jsonResult)["lastName"].ToString();
                    bool firstTimeAppUser = (bool)JObject.Parse(jsonResult)["first_time_login"];
                    // UserInfo pairs the server's name with the email argument as passed, not with
                    // any email from the response.
                    this.userInfo.UserInfo = new UserInfo(name, email);
                    _appSettings.FirstName = firstName;
                    _appSettings.LastName = lastName;

                    // Both branches throw after userInfo and _appSettings are already updated, so
                    // success is read from Status. Example: first_time_login false gives
                    // NOT_FIRST_TIME_APP_USER, and true gives FIRST_TIME_APP_USER.
                    if (!firstTimeAppUser)
                    {
                        throw new MicroServiceException(MicroServiceStatus.NOT_FIRST_TIME_APP_USER);
                    }
                    else 
                    {
                        throw new MicroServiceException(MicroServiceStatus.FIRST_TIME_APP_USER);
                    }
                }

                // Failure statuses follow the same 401, 500 and otherwise UNKNOWN_ERROR mapping as
                // the password methods.
                if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    throw new MicroServiceException(MicroServiceStatus.AUTHENTICATION_FAILED);
                }

                if (response.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                {
                    throw new MicroServiceException(MicroServiceStatus.ENDPOINT_INTERNAL_ERROR);
                }

                throw new MicroServiceException(MicroServiceStatus.UNKNOWN_ERROR);
            }
        }



        /// <summary>
        /// Registers the specified registration information.
        /// </summary>
        /// <param name="registrationInfo">The registration information.</param>
        /// <returns></returns>
        /// <exception cref="QuaroFen.ArtemisManager.Portable.Exceptions.NetworkNotAvailableException"></exception>
        /// <exception cref="QuaroFen.ArtemisManager.Portable.Exceptions.MicroServiceNotReachableException"></exception>
        public async Task<bool> RegisterAsync(UserRegistrationInfo registrationInfo)
        {
            // The whole registrationInfo object is serialized as the body, so its property names
            // as Json.NET writes them become the field names sent.
            await this.networkConnectivity.CheckMicroServiceConnectivity();
            using (HttpClient client = this.GetConfiguredHttpClient(false))
            {
                var emailPasswordContent = new StringContent(
                    JsonConvert.SerializeObject(registrationInfo),
                    Encoding.UTF8,
                    "application/json");

                var httpResult = await client.PostAsync(API_ENDPOINT_REGISTERUSER, emailPasswordContent);
                // Example: a 409 gives USER_ALREADY_EXISTS, a 500 gives ENDPOINT_INTERNAL_ERROR,
                // and a 400 gives FAILED_TO_REGISTER_USER.
                if (httpResult.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    if (httpResult.StatusCode == System.Net.HttpStatusCode.Conflict)
                    {
                        throw new MicroServiceException(MicroServiceStatus.USER_ALREADY_EXISTS);
                    }

                    if (httpResult.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                    {
                        throw new MicroServiceException(MicroServiceStatus.ENDPOINT_INTERNAL_ERROR);
                    }

                    throw new MicroServiceException(MicroServiceStatus.FAILED_TO_REGISTER_USER);
                }
            }

            // Reached only after a 200, once the client is already disposed.
            return true;
        }

        /// <summary>
        /// Validate User
        /// </summary>
        /// <param name="email">The email</param>
        /// <returns></returns>
        /// <exception cref="QuaroFen.ArtemisManager.Portable.Exceptions.NetworkNotAvailableException"></exception>
        /// <exception cref="QuaroFen.ArtemisManager.Portable.Exceptions.MicroServiceNotReachableException"></exception>
        public async Task<bool> UserValidateAsync(Email email)
        {

            // Asks whether an email may register; most answers come back as exceptions chosen from
            // the status and the message text.
            await this.networkConnectivity.CheckMicroServiceConnectivity();
            using (HttpClient client = this.GetConfiguredHttpClient(false))
            {
                string emailPasswordObject = JsonConvert.SerializeObject(
                    new
                    {
                        email = email.Value,
                        
                    });

                var emailPasswordContent = new StringContent(
                    emailPasswordObject,
                    Encoding.UTF8,
                    "application/json");

                var response = await client.PostAsync(API_ENDPOINT_USER_VALIDATE, emailPasswordContent);
                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    // A 409 body must be a JSON object with a message field, matched by ordinal,
                    // case-sensitive prefix. Example: "Email is currently registered. Please
                    // Login." maps to USER_ALREADY_EXISTS.
                    if (response.StatusCode == System.Net.HttpStatusCode.Conflict)
                    {
                        String message = JObject.Parse(await response.Content.ReadAsStringAsync())["message"].ToString();
                        if (message.StartsWith("Email registered with", StringComparison.Ordinal))
                        {
                            throw new MicroServiceException(MicroServiceStatus.USER_ALREADY_EXISTS_AS_SISPORTAL_USER);
                        }
                        else if (message.StartsWith("You are already registered as a Reader Technician.", StringComparison.Ordinal))
                        {
                            throw new MicroServiceException(MicroServiceStatus.USER_ALREADY_EXISTS_AS_READER_TECHNICIAN);
                        }
                        else if (message.StartsWith("Email is currently registered. Please Login.", StringComparison.Ordinal))
                        {
                            throw new MicroServiceException(MicroServiceStatus.USER_ALREADY_EXISTS);
                        }
                        
                    }
                    // A 409 whose message matches none of the three prefixes falls through here
                    // and, not being a 500, ends as FAILED_TO_REGISTER_USER.
                    if (response.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                    {
                        throw new MicroServiceException(MicroServiceStatus.ENDPOINT_INTERNAL_ERROR);
                    }
                    throw new MicroServiceException(MicroServiceStatus.FAILED_TO_REGISTER_USER);
                }

                // Only a 200 reaches this point, since every other status has already thrown.
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    String message = JObject.Parse(await response.Content.ReadAsStringAsync())["message"].ToString();  
                    
                    // This prefix means the email is free, reported by throwing
                    // USER_NOT_REGISTERED; any other 200 message leads to returning true.
                    if (message.StartsWith("User is not registered and shall proceed with the registration", StringComparison.Ordinal))
                    {
                        throw new MicroServiceException(MicroServiceStatus.USER_NOT_REGISTERED);
                    }
                }
                  
                
            }

            return true;
        }

        /// <summary>
        /// Update User Information
        /// </summary>
        /// <param name="updateUserInfo">The portaluser</param>
        /// <returns></returns>
        /// <exception cref="QuaroFen.ArtemisManager.Portable.Exceptions.NetworkNotAvailableException"></exception>
        /// <exception cref="QuaroFen.ArtemisManager.Portable.Exceptions.MicroServiceNotReachableException"></exception>
        public async Task<bool> UpdateProfileAsync(UpdateUserInfo updateUserInfo)
        {
            // Posts the serialized updateUserInfo; results, success included, come back mostly as
            // MicroServiceException statuses.
            await this.networkConnectivity.CheckMicroServiceConnectivity();
            using (HttpClient client = this.GetConfiguredHttpClient(false))
            {
              
                var emailPasswordContent = new StringContent(
                    JsonConvert.SerializeObject(updateUserInfo),
                    Encoding.UTF8,
                    "application/json");

                var response = await client.PostAsync(API_ENDPOINT_RM_PORTAL_USER_INFO, emailPasswordContent);
                string message = null;
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    string body = await response.Content.ReadAsStringAsync();
                    // Stripping every double quote lets a body that is a JSON string, such as
                    // "User information updated successfully" in quotes, match the bare text by
                    // ordinal prefix.
                    String outputString = body.Replace("\"", string.Empty);
                    if (outputString.StartsWith("User information updated successfully", StringComparison.Ordinal))
                    {
                        // A successful update is signalled by throwing UPDATE_PROFILE_SUCCESS, not
                        // by returning.
                        throw new MicroServiceException(MicroServiceStatus.UPDATE_PROFILE_SUCCESS);
                    }
                }
                else if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    // On any non-200 status the body must be a JSON object with a message field.
                    message = JObject.Parse(await response.Content.ReadAsStringAsync())["message"].ToString();
                    // A 500 becomes UPDATE_PROFILE_ERROR only with this message prefix. A 500 with
                    // other text, like any status other than 409, ends as FAILED_TO_REGISTER_USER.
                    if (response.StatusCode == System.Net.HttpStatusCode.InternalServerError &&
                        message.StartsWith("Updation of user information failed as no valid user with SIS account found with the given email", StringComparison.Ordinal))
                    {
                        throw new MicroServiceException(MicroServiceStatus.UPDATE_PROFILE_ERROR);
                    }
                    else if (response.StatusCode == System.Net.HttpStatusCode.Conflict )
                    {
                        throw new MicroServiceException(MicroServiceStatus.USER_ALREADY_EXISTS);
                    }

                    throw new MicroServiceException(MicroServiceStatus.FAILED_TO_REGISTER_USER);
                }
            }

            // True is returned only for a 200 whose body lacks the success prefix.
            return true;
        }
    }
}
