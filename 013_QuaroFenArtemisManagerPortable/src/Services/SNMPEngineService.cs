/*
 * Client for the micro-service endpoints that build and encrypt SNMP configuration for readers:
 * Seos mobile and admin onboarding configurations, DESFire EV3 proximity-check keys, OID
 * descriptions, encrypted OID values and key-roll sync. Most public methods wrap an internal
 * request in a retry policy with waits of 1, 2 and 3 seconds; the key-roll trigger runs once
 * without it. Each request first checks micro-service connectivity and uses a fresh authenticated
 * client from the base class. Only FetchAsync recovers from a 401, by logging in again with cached
 * credentials and repeating the request once.
 */
using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.ArtemisManager.Exceptions;
using QuaroFen.ArtemisManager.Factories;
using QuaroFen.ArtemisManager.Interfaces;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Portable.Exceptions;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.SDI.SnmpV3;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Polly;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace QuaroFen.ArtemisManager.Portable.Services
{
    public class SNMPEngineService : BaseMicroService, ISNMPEngineService
    {
        private readonly IConnectivityService networkConnectivity;
        private readonly Policy retryPolicy;
        private readonly ICredentialCache credentialCache;
        /// <summary>
        /// Used only by FetchAsync to log in again after a 401.
        /// </summary>
        private IUserManagementService userManagementService;

        private const string API_ENDPOINT_ENCRYPTCONFIG = "api/encryptconfig";
        private const string API_ENDPOINT_MOBCONFIG = "api/mobonboarding";
        private const string API_ENDPOINT_SEOSADMINCONFIG = "api/seosadminboarding";
        private const string API_ENDPOINT_OIDINFO = "api/oidInfo";
        private const string API_ENDPOINT_KEYROLL_SYNC = "api/keyrollsync";
        private const string API_ENDPOINT_DESFIRE_EV3_KEYS = "api/desfireEv3KeyManagement";

        public SNMPEngineService(string baseUrl, string apiKeyValue, IConnectivityService networkConnectivity, UserAuthenticationInfo info, ICredentialCache credentialCache, IUserManagementService userManagementService)
            : base(baseUrl, apiKeyValue, info)
        {
            this.networkConnectivity = networkConnectivity;
            this.credentialCache = credentialCache;
            this.userManagementService = userManagementService;

            // Any exception, including the MicroServiceException statuses thrown below, causes a
            // retry, so a request can run up to four times.
            retryPolicy = Policy
                         .Handle<Exception>()
                         .WaitAndRetryAsync(
                              new[]
                             {
                                  TimeSpan.FromSeconds(1),
                                  TimeSpan.FromSeconds(2),
                                  TimeSpan.FromSeconds(3),
                             });
        }

        /// <summary>
        /// Posts the engine id, user name, customer reference names and any existing Seos
        /// configuration to endPoint. It returns the value field of each object in the JSON array
        /// reply. The admin-onboarding endpoint gets a single customerReference, the first name;
        /// every other endpoint gets the whole list as customerReferences.
        /// </summary>
        private async Task<List<string>> FetchAsync(string endPoint, string engineID, string userName, string existingSeosConfig, List<CustomerReference> customerReferences)
        {
            await networkConnectivity.CheckMicroServiceConnectivity();

            HttpClient client = null;
            using (client = GetConfiguredHttpClient())
            {
                IEnumerable<string> customerNames = customerReferences.Select(r => r.Name);
                string json = null;
                if (endPoint == API_ENDPOINT_SEOSADMINCONFIG)
                {
                    // First() throws on an empty list, so this branch needs at least one
                    // reference; FetchSeosAdminConfigurationAsync always passes exactly one.
                    json = JsonConvert.SerializeObject(new { engineID = engineID, userName = userName, customerReference = customerNames.First(), existingSeosConfig = existingSeosConfig });

                } else
                {
                    json = JsonConvert.SerializeObject(new { engineID = engineID, userName = userName, customerReferences = customerNames, existingSeosConfig = existingSeosConfig });
                }

                var httpContent = new StringContent(json, Encoding.UTF8, "application/json");
                HttpResponseMessage responseMessage;
                // ConfigureAwait(false) lets the rest of the method resume off the caller's
                // context.
                using (responseMessage = await client.PostAsync(endPoint, httpContent).ConfigureAwait(false))
                {
                    // On a 401 the cached login is replayed, and the new client reads whatever
                    // token userInfo holds after the login; the same content is then posted again.
                    // Only one re-login is tried per attempt, so a second 401 ends as
                    // ENDPOINT_INTERNAL_ERROR and is left to the retry policy.
                    if (responseMessage.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        var loginCred = await credentialCache.GetLoginCredentials();
                        try
                        {
                            await userManagementService.LoginAsync(loginCred.Item1, loginCred.Item2);
                        }
                        catch (MicroServiceException e) when (e.Status == MicroServiceStatus.NOT_FIRST_TIME_APP_USER || e.Status == MicroServiceStatus.FIRST_TIME_APP_USER)
                        {
                            // A successful login ends by throwing one of these two statuses.
                        }
                        client = GetConfiguredHttpClient();
                        responseMessage = await client.PostAsync(endPoint, httpContent).ConfigureAwait(false);
                    }
                    if (responseMessage.StatusCode == HttpStatusCode.OK)
                    {
                        // Example: a reply of [{"value":"A1"},{"value":"B2"}] yields ["A1","B2"].
                        // Each element is expected to carry a value property.
                        var result = JArray.Parse(await responseMessage.Content.ReadAsStringAsync().ConfigureAwait(false));

                        var data = new List<string>();

                        foreach (var content in result.Children())
                        {
                            var jsonProperty = content.Children<JProperty>().FirstOrDefault(x => x.Name == "value");
                            data.Add(jsonProperty.Value.Value<string>());
                        }
                        return data;
                    }
                    else if (responseMessage.StatusCode == HttpStatusCode.InternalServerError)
                    {
                        // A 500 maps to SDI_INVALID_RESPONSE_ERROR and any other status to
                        // ENDPOINT_INTERNAL_ERROR; the public wrappers retry both.
                        throw new MicroServiceException(MicroServiceStatus.SDI_INVALID_RESPONSE_ERROR);
                    }
                    throw new MicroServiceException(MicroServiceStatus.ENDPOINT_INTERNAL_ERROR);
                }
            }
        }

        public Task<List<string>> FetchSeosSoftConfigurationAsync(string engineID, string userName, string existingSeosConfig, List<CustomerReference> references)
        {
            return retryPolicy.ExecuteAsync(() => FetchAsync(API_ENDPOINT_MOBCONFIG, engineID, userName, existingSeosConfig, references));
        }

        public Task<List<string>> FetchSeosAdminConfigurationAsync(string engineID, string userName, string existingSeosConfig, CustomerReference reference)
        {
            return retryPolicy.ExecuteAsync(() => 
              FetchAsync(API_ENDPOINT_SEOSADMINCONFIG, engineID, userName, existingSeosConfig, new List<CustomerReference>() { reference }));
        }

        /// <summary>
        /// Posts the DER OIDs as {"oids": [...]} and reads the reply as a flat JSON object mapping
        /// strings to strings.
        /// </summary>
        public async Task<Dictionary<string, string>> FetchOidInfoAsyncInternal(List<string> derOids)
        {
            await networkConnectivity.CheckMicroServiceConnectivity();

            using (HttpClient client = GetConfiguredHttpClient())
            {
                var httpContent = new StringContent(JsonConvert.SerializeObject(new { oids = derOids }), Encoding.UTF8, "application/json");
                HttpResponseMessage response = null;
                try
                {
                    response = await client.PostAsync(API_ENDPOINT_OIDINFO, httpContent);
                } catch (Exception)
                {

                }
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    return JObject.Parse(await response.Content.ReadAsStringAsync()).ToObject<Dictionary<string, string>>();
                }
                throw new MicroServiceException(MicroServiceStatus.ENDPOINT_INTERNAL_ERROR);
            }

        }

        public Task<Dictionary<string, string>> FetchOidInfoAsync(List<string> derOids)
        {
            return retryPolicy.ExecuteAsync(() => FetchOidInfoAsyncInternal(derOids));
        }

        /// <summary>
        /// Sends the OID/value configurations to be encrypted and returns the reply's JSON array of
        /// strings. Values longer than 64 bytes are split first. When walletData is given, it is
        /// merged into the top level of the request body.
        /// </summary>
        public async Task<List<string>> EncryptConfigurationAsyncInternal(string engineID, string userName, List<OidValue> configs, object walletData = null)
        {
            await networkConnectivity.CheckMicroServiceConnectivity();

            using (HttpClient client = GetConfiguredHttpClient())
            {
                var newConfigs = new List<OidValue>();
                foreach (var config in configs)
                {
                    // limit the length of the string to be max 64 bytes
                    if ((config.Value.Length) / 2 > 64)
                    {
                        // Lengths are counted at two characters per byte, so values of 130
                        // characters or more are cut into chunks of at most 64 bytes. Each chunk
                        // becomes a sequence of the original OID, the total byte length, the
                        // chunk's byte offset and the chunk's characters, and is sent under a
                        // fixed OID.
                        var rest = config.Value;
                        var oid = config.OID;
                        var totalLength = rest.Length / 2;
                        var bytePos = 0;
                        while (rest.Length > 0)
                        {
                            var newOidValue = new OidValue();
                            // Example: a 300-character value (150 bytes) gives 64 bytes at offset
                            // 0, then 64 bytes at offset 64. At that point 44 characters remain,
                            // under the 128-character threshold, so they go out as 22 bytes at
                            // offset 128.
                            var subLength = (rest.Length > 128) ? 64 : (rest.Length / 2);
                            var newValue = ASN1Util.BuildSequence(SnmpV3.BuildOID(oid),
                                ASN1Util.BuildInteger((UInt64)(totalLength)),
                                ASN1Util.BuildInteger((UInt64)(bytePos)),
                                ASN1Util.BuildOctectString(rest.Substring(0, subLength * 2)));

                            newOidValue.OID = "03000309";
                            newOidValue.Value = newValue;
                            newConfigs.Add(newOidValue);

                            rest = rest.Remove(0, subLength * 2);
                            bytePos += subLength;
                        }
                    } else
                    {
                        // Short values keep their OID and value unchanged. A chunked value is
                        // replaced by its chunks and is not sent itself.
                        newConfigs.Add(config);
                    }
                }
                var body = JObject.FromObject(new { engineID = engineID, userName = userName, configs = newConfigs });
                if (walletData != null)
                {
                    // Merging puts customerReference, existingSeosConfig and mfaLookup at the same
                    // level as engineID, userName and configs.
                    body.Merge(JObject.FromObject(walletData));
                }
                var httpContent = new StringContent(body.ToString(Formatting.None), Encoding.UTF8, "application/json");
                var responseMessage = await client.PostAsync(API_ENDPOINT_ENCRYPTCONFIG, httpContent);
                if (responseMessage.StatusCode == HttpStatusCode.OK)
                {
                    return JArray.Parse(await responseMessage.Content.ReadAsStringAsync()).Select(c => (string)c).ToList();
                }
                throw new MicroServiceException(MicroServiceStatus.ENDPOINT_INTERNAL_ERROR);
            }
        }

        public Task<List<string>> EncryptConfigurationAsync(string engineID, string userName, List<OidValue> configs)
        {
            return retryPolicy.ExecuteAsync(() => EncryptConfigurationAsyncInternal(engineID, userName, configs));
        }

        /// <summary>
        /// EncryptConfigurationAsync for a reader with a wallet: the wallet's customer reference,
        /// the reader's Seos configuration and the MFA lookup flag go with the configurations when
        /// a reference or a Seos configuration is given.
        /// </summary>
        public Task<List<string>> WalletEncryptConfigurationAsync(string engineID, string userName, List<OidValue> configs, string reference, string existingSeosConfig, bool mfaLookup, CoreBoardRev boardRev)
        {
            // When both strings are null or empty, walletData stays null and the body matches
            // EncryptConfigurationAsync's, so mfaLookup is not sent.
            object walletData = null;
            if (!string.IsNullOrEmpty(reference) || !string.IsNullOrEmpty(existingSeosConfig))
            {
                walletData = new { customerReference = reference, existingSeosConfig = existingSeosConfig, mfaLookup = mfaLookup };
            }
            return retryPolicy.ExecuteAsync(() => EncryptConfigurationAsyncInternal(engineID, userName, configs, walletData));
        }

        /// <summary>
        /// The SNMP messages that put the DESFire EV3 proximity-check keys on the reader, for the
        /// reader's final admin engine id and the admin user of its board.
        /// </summary>
        public Task<List<string>> FetchDesfireEV3ProximityCheckKeysConfigurationAsync(ReaderInfo readerInfo)
        {
            // The request carries no customer references and a null existing configuration, so
            // FetchAsync sends an empty customerReferences array. The user name comes from the
            // board revision.
            return retryPolicy.ExecuteAsync(() => FetchAsync(API_ENDPOINT_DESFIRE_EV3_KEYS, readerInfo.ComputedFinalElbetoAdminEngineId,
                QuaroFen.ArtemisManager.Helpers.SNMPUtils.GetAdminUsername(readerInfo.HardwareInfo.CoreBoardInfo.BoardRev), null, new List<CustomerReference>()));
        }

        /// <summary>
        /// Runs once without the retry policy. A 200 gives true and any other status gives false,
        /// while connectivity or transport failures throw to the caller.
        /// </summary>
        public async Task<bool> TriggerKeyRollOnSDIAsync(string engineID, CustomerReference reference, string verificationData)
        {
            await networkConnectivity.CheckMicroServiceConnectivity();

            using (HttpClient client = GetConfiguredHttpClient())
            {
                // Only the reference's Name is sent, as customerReference.
                var httpContent = new StringContent(JsonConvert.SerializeObject(new { engineID = engineID, customerReference = reference.Name, verificationData = verificationData }), Encoding.UTF8, "application/json");
                using (var responseMessage = await client.PostAsync(API_ENDPOINT_KEYROLL_SYNC, httpContent).ConfigureAwait(false))
                {
                    if (responseMessage.StatusCode == HttpStatusCode.OK)
                    {
                        return true;
                    }
                    return false;
                }
            }
        }
    }
}
