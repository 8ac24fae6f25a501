/*
 * Outgoing HTTP requests get an authorization header chosen by path, then are sent through a Polly
 * retry policy built for each request. SendAsync adds the headers, makes sure a Polly Context is
 * stored in the request properties, and runs SendCoreAsync under the policy from GetPolicy.
 * SendCoreAsync disposes the previous attempt's response before sending again, and stores the new
 * one. The policy retries transient status codes and most 401 responses up to three times with
 * doubling delays. On a 401 the retry callback logs in again with cached credentials and rewrites
 * the header before the next attempt.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.Exceptions;
using QuaroFen.ArtemisManager.Portable.Models;
using Plugin.Logging.Abstractions;
using Polly;
using System.Linq;

namespace QuaroFen.ArtemisManager.Portable.Helpers
{
    public class AuthenticationDelegateHandler : DelegatingHandler
    {
       
        #region Consts

        const double DELAYEXPO = 2.0;
        #endregion

        #region Fields
        private static readonly string PolicyExecutionContext = "PolicyExecutionContext";
        /// <summary>
        /// Delay multiplies this base, so the waits before retries 1, 2 and 3 are 1s, 2s and 4s.
        /// </summary>
        private TimeSpan baseTimeSpan = TimeSpan.FromSeconds(1);
        private readonly Func<HttpRequestMessage, IAsyncPolicy<HttpResponseMessage>> policySelector;
        
        
        private readonly ILogService logService;

        /// <summary>
        /// Paths, without the leading slash, that get no Bearer header; a path must equal an entry
        /// exactly to match.
        /// </summary>
        private static readonly List<string> _authenticatedMethods = new List<string>{"api/rm-forgotpwd" ,
            "api/rm-changepwd",
            "ddm/login",
            "api/rm-register",
            "api/rm-validateuser",
            "api/rm-portaluserinfo",
            "api/rm-activationemail",
        };

        /// <summary>
        /// Paths sent with the "JWT" scheme instead of "Bearer". The "api/rm-userinfo" entry never
        /// takes effect, because an earlier switch case in AddAuthToHeaders handles that path.
        /// </summary>
        private static readonly List<string> _lockList = new List<string>
        {
            "api/cachekv",
            "api/seosadminboarding",
            "api/mobonboarding",
            "api/eliteonboarding",
            "api/iclasskeymanagement",
            "api/desfireEv3KeyManagement",
            "api/oidInfo",
            "api/encryptconfig",
            "api/keyrollsync",
             "api/validateder",
            "api/rm-userinfo",
             "api/configuration",
            "api/keyretrieval"
        };

        #endregion

        #region Constructors

        public AuthenticationDelegateHandler(HttpMessageHandler innerHandler) : base(innerHandler)
        {
            policySelector = GetPolicy;
            // Resolved once, when the handler is built.
            logService = IoC.Get<ILogService>();
        }
        #endregion
        
        #region Methodes
        protected override async Task<HttpResponseMessage> SendAsync(
            HttpRequestMessage request,
            CancellationToken cancellationToken)
        {
            var createdContext = false;
            HttpResponseMessage policyResponse = null;
            try
            {
                try
                {
                    AddAuthToHeaders(request);
                    // A Context placed on the request by the caller is reused. Otherwise one is
                    // created and marked, so the finally block clears only what this call added.
                    request.Properties.TryGetValue(PolicyExecutionContext, out var obj);
                    var context = obj as Context;
                    if (context == null)
                    {
                        context = new Context(string.Empty);
                        request.Properties[PolicyExecutionContext] = context;
                        createdContext = true;
                    }

                    // Each attempt, retries included, sends the same request object through
                    // SendCoreAsync.
                    policyResponse = await PolicySelector(request).ExecuteAsync(
                        (c, token) => SendCoreAsync(request, c, token),
                        context,
                        cancellationToken).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    // Any exception, including cancellation, is logged here. The exception is
                    // then passed on to the caller.
                    logService.Debug(nameof(AuthenticationDelegateHandler), "Error while processing http request " + "Message:" + ex.Message + " " + "Stack:" + ex.StackTrace);
                    throw;
                }
            }
            finally
            {
                if (createdContext)
                {
                    request.Properties[PolicyExecutionContext] = null;
                }
            }

            return policyResponse;
        }

        protected virtual async Task<HttpResponseMessage> SendCoreAsync(HttpRequestMessage request, Context context, CancellationToken cancellationToken)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            // Disposes the response from the previous attempt before retrying. The last response
            // stays in the properties and is the one returned to the caller.
            if (request.Properties.TryGetValue("PolicyHttpMessageHandler.PriorResponse", out var priorResponse) && priorResponse is IDisposable disposable)
            {
                request.Properties.Remove("PolicyHttpMessageHandler.PriorResponse");
                disposable.Dispose();
            }

            var response = await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
            request.Properties["PolicyHttpMessageHandler.PriorResponse"] = response;
            return response;
        }
        private IAsyncPolicy<HttpResponseMessage> GetPolicy(HttpRequestMessage _)
        {
            // "/api/rm-userinfo" becomes "api/rm-userinfo". The checks below use Contains, while
            // AddAuthToHeaders uses exact equality.
            var uri = _.RequestUri.AbsolutePath.TrimStart('/');

            return Policy.HandleResult<HttpResponseMessage>(r =>
            {
                if (IsTransientError(r.StatusCode))
                    return true;

                switch(r.StatusCode)
                {

                 // A 401 is retried unless the path contains "ddm/login" or "api/rm-changepwd", so
                 // a failed login or password change is not repeated.
                 case HttpStatusCode.Unauthorized:

                      if (uri.Contains("ddm/login"))
                            return false;
                        return !uri.Contains("api/rm-changepwd");

                }
                return false;
            })
                .WaitAndRetryAsync(3, (attempts) => TimeSpan.FromTicks((long)(baseTimeSpan.Ticks * Delay(attempts))),
                    
                    (result, timespan, retryCount, context) =>
                    {
                        // Polly runs this before each wait, with retryCount 1, 2 and 3. The third
                        // retry therefore sends without a fresh login. The login task is waited on
                        // synchronously here.
                        if (retryCount < 3 && result.Result.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            if (this.PolledLoginAsync().Result)
                            {
                                // Rewrites the header on the same request, so the next attempt
                                // carries the token left by the new login.
                                AddAuthToHeaders(_);
                            }
                        }
                    });

        }

        private async Task<bool> PolledLoginAsync()
        {
            // With no cached credentials the method returns false and the header is not refreshed.
            var credentials = await IoC.Get<ICredentialCache>().GetLoginCredentials();
            if (credentials != null)
            {
                var user = IoC.Get<IUserManagementService>();
                try
                {
                    await user.LoginAsync(credentials.Item1, credentials.Item2);
                }
                catch (MicroServiceException e) when (e.Status == MicroServiceStatus.NOT_FIRST_TIME_APP_USER || e.Status == MicroServiceStatus.FIRST_TIME_APP_USER)
                {
                    // A successful login ends by throwing one of these two statuses.
                }
                // Reached when LoginAsync returns or throws one of the two statuses caught above.
                // Any other exception propagates out of the retry callback.
                return true;
            }

            return false;
        }
        /// <summary>
        /// Throws if the selector returns null, so ExecuteAsync is never called on a null policy.
        /// </summary>
        private IAsyncPolicy<HttpResponseMessage> PolicySelector(HttpRequestMessage request) => policySelector(request) ?? throw new InvalidOperationException("Policy Selector is null");
        private bool IsTransientError(HttpStatusCode result)
        {
            switch (result)
            {
                case HttpStatusCode.ServiceUnavailable:
                case HttpStatusCode.GatewayTimeout:
                // Covers 502 to 504, which adds Bad Gateway to the two cases above.
                case var _ when (ushort)result >= 502 && (ushort)result <= 504:
               
                case HttpStatusCode.RequestTimeout:
               
                // 429 (Too Many Requests) and 507 (Insufficient Storage) are also treated as
                // transient.
                case (HttpStatusCode)429:
                  
                case (HttpStatusCode)507:
                    return true;
                default:
                    return false;
            }
        }
     


        private void AddAuthToHeaders(HttpRequestMessage request)
        {
            string authorizationHeader=null;
            _ = request.RequestUri.Authority;
            var uri = request.RequestUri.AbsolutePath.TrimStart('/');
            var userData = IoC.Get<UserAuthenticationInfo>();
            var backEndConfiguration = IoC.Get<IBackEndConfiguration>();
            // Without a token the request is left unchanged, and any Authorization header it
            // already has stays.
            if (userData == null || string.IsNullOrEmpty(userData.AuthenticationToken))
            {
                return;
            }

            // Every path not in the list first gets "Bearer " followed by the token.
            if (!_authenticatedMethods.Exists(method => uri.Equals(method)))
            {
                authorizationHeader = "Bearer " + userData.AuthenticationToken;
            }

            switch (uri)
            {
                // Matched before the lock list, so this path keeps its Bearer header and also gets
                // a fresh X-SIS-TOKEN.
                case "api/rm-userinfo":
                    if (request.Headers.Contains("X-SIS-TOKEN"))
                    {
                        request.Headers.Remove("X-SIS-TOKEN");
                    }

                    request.Headers.Add("X-SIS-TOKEN", userData.SISAuthenticationToken);
                    break;
                // The extra Contains check also gives paths that contain "api/cachekv", such as
                // longer paths starting with it, the JWT scheme.
                case var _ when _lockList.Any(method => uri.Equals(method)) || uri.Contains("api/cachekv"):

                        authorizationHeader = "JWT " + userData.AuthenticationToken;
                   break;
            }
            if (!string.IsNullOrEmpty(authorizationHeader))
            {
                // Removing the old value first means a header rewritten during a retry replaces
                // the token instead of adding a second Authorization value.
                if (request.Headers.Contains("Authorization"))
                {
                    request.Headers.Remove("Authorization");
                }

                request.Headers.Add("Authorization", authorizationHeader);
            }
        }

        private double Delay(int attempt)
        {
            
            // attempt 1 gives 2^0 = 1, and attempt 3 gives 2^2 = 4.
            double delay = (Math.Pow(DELAYEXPO, attempt - 1));

           
            return delay;
        }
        #endregion
    }
}
