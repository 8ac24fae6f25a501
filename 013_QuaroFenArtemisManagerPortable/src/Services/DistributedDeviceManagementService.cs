/*
 * Talks to a remote device-management backend over HTTP for one reader. It fetches the device
 * record and its configuration history, creates configurations and returns their DCIDs, reports
 * firmware and apply-command status, requests apply commands and logs a user in. Before sending,
 * each public method awaits the connectivity service's backend check, takes one of two shared
 * clients from HttpClientManager, builds a JSON or GET request with versioned headers, and maps
 * the HTTP status to a return value or a MicroServiceException. Reader identifiers and the SNMP
 * configuration type come from the injected DeviceContext, and login stores its tokens on the base
 * class's userInfo. Most methods log and swallow failures, returning null or false, while
 * GetDevice, GetDeviceConfigurationHistory, KeysetInfoAsync and RMLoginAsync can throw.
 */
using QuaroFen.ArtemisManager;
using QuaroFen.ArtemisManager.Helpers.JsonConverters;
using QuaroFen.ArtemisManager.Models;
using static QuaroFen.ArtemisManager.Portable.Constants;
using QuaroFen.ArtemisManager.Portable.Exceptions;
using QuaroFen.ArtemisManager.Portable.Helpers;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Portable.Results;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Logging.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace QuaroFen.ArtemisManager.Portable.Services
{
    /// <summary>
    /// Inherits the URLs, API key and userInfo from BaseMicroService. Requests go through the
    /// static HttpClientManager clients rather than a client held here, so an instance holds only
    /// its injected collaborators and reads the device context afresh on each call.
    /// </summary>
    public class DistributedDeviceManagementService : BaseMicroService, IDistributedDeviceManagementService
    {
        /// <summary>
        /// Awaited before each request. Whatever CheckBackendConnectivity throws escapes only from
        /// GetDevice, GetDeviceConfigurationHistory and RMLoginAsync, which call it outside their
        /// try blocks; the other methods turn it into their failure value.
        /// </summary>
        private readonly IConnectivityService _networkConnectivity;
        private readonly ICredentialCache _credentialCache;
        private readonly IAppSettingsService _appSettings;
        /// <summary>
        /// Logs failures with the class name as the category; it is dereferenced in catch blocks,
        /// so it must be set for those paths to complete.
        /// </summary>
        protected readonly ILogService m_log;
        /// <summary>
        /// Supplies the reader's management UUID, SNMP configuration type, ICE number and firmware
        /// digest to the request builders. It is read on every call, so a change to the context
        /// shows up in the next request.
        /// </summary>
        protected readonly DeviceContext _deviceContext;

        /// <summary>
        /// Passes its arguments only to the base. The logger, connectivity service and device
        /// context stay null, so the request methods, which dereference them, need an instance
        /// built by the longer constructor.
        /// </summary>
        public DistributedDeviceManagementService(string baseUrl, string odmUrl, string apiKeyValue, UserAuthenticationInfo info) : base(baseUrl, odmUrl, apiKeyValue, info)
        {
        }
        /// <summary>
        /// Stores the collaborators that the request methods read; the URLs, API key and user info
        /// go to the base as with the short constructor.
        /// </summary>
        public DistributedDeviceManagementService(string baseUrl, string odmUrl,
                                                    string apiKeyValue, IConnectivityService networkConnectivity, 
                                                    ICredentialCache credentialCache,UserAuthenticationInfo info, IAppSettingsService appSettings,
                                                    DeviceContext deviceContext, ILogService logService) : base(baseUrl, odmUrl, apiKeyValue, info)
        {
            _networkConnectivity = networkConnectivity;
            _credentialCache = credentialCache;
            _appSettings = appSettings;
            m_log = logService;
            _deviceContext = deviceContext;
        }

        #region Interface Methods

        /// <summary>
        /// Fetches the device record for the reader's management UUID. There are three outcomes: a
        /// deserialized DeviceV2DTO on 200, null when the send itself throws (the exception is
        /// logged), and a MicroServiceException for 500 (ENDPOINT_INTERNAL_ERROR) or any other
        /// status (UNKNOWN_ERROR), including 404.
        /// </summary>
        public async Task<DeviceV2DTO> GetDevice()
        {
            await _networkConnectivity.CheckBackendConnectivity();
            var client = HttpClientManager.OdmBaseHttpClient;
            HttpResponseMessage response = null;

            try
            {
                // Relative path, resolved by HttpClient against OdmBaseHttpClient's base address.
                // Under standard URI resolution it is appended after a base ending in a slash,
                // while without that slash the base's last segment is replaced.
                var requestUrl = "device/" + _deviceContext.ReaderInfo.DeviceManagementUUID;
                var request = new HttpRequestMessage(HttpMethod.Get, requestUrl);
                // The api-version header selects the device-2.0 contract; the other device
                // sub-resource calls below send the same value.
                request.Headers.Add("api-version", "quarofen.odm.device-2.0");
                response = await client.SendAsync(request);
            }
            catch (Exception e)
            {
                m_log.Exception("DistributedDeviceManagementService", e);
                m_log.Error("DistributedDeviceManagementService", e.StackTrace);
                // Because this path returns null instead of throwing, a null result from this
                // method means only a transport failure; HTTP error statuses throw below.
                return null;
            }

            // Reaching here means SendAsync returned, so response is non-null.
            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                // Read the response content as a string
                string responseContent = await response.Content.ReadAsStringAsync();

                // Deserialize the JSON string to DeviceV2DTO
                return JsonConvert.DeserializeObject<DeviceV2DTO>(responseContent);
            }
            else if (response.StatusCode == System.Net.HttpStatusCode.InternalServerError)
            {
                throw new MicroServiceException(MicroServiceStatus.ENDPOINT_INTERNAL_ERROR);
            }
            else
            {
                throw new MicroServiceException(MicroServiceStatus.UNKNOWN_ERROR);
            }
        }

        /// <summary>
        /// Handles the request and response like GetDevice, but against the configuration-history
        /// sub-resource, deserializing a JSON array. An empty array gives an empty list and a JSON
        /// null body gives null.
        /// </summary>
        public async Task<List<DeviceConfigurationHistoryDTO>> GetDeviceConfigurationHistory()
        {
            await _networkConnectivity.CheckBackendConnectivity();
            var client = HttpClientManager.OdmBaseHttpClient;
            HttpResponseMessage response = null;

            try
            {
                var requestUrl = "device/" + _deviceContext.ReaderInfo.DeviceManagementUUID + "/configuration-history";
                var request = new HttpRequestMessage(HttpMethod.Get, requestUrl);
                request.Headers.Add("api-version", "quarofen.odm.device-2.0");
                response = await client.SendAsync(request);
            }
            catch (Exception e)
            {
                m_log.Exception("DistributedDeviceManagementService", e);
                m_log.Error("DistributedDeviceManagementService", e.StackTrace);
                return null;
            }

            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                // Read the response content as a string
                string responseContent = await response.Content.ReadAsStringAsync();

                // Deserialize the JSON string to a list of DeviceConfigurationHistoryDTO
                return JsonConvert.DeserializeObject<List<DeviceConfigurationHistoryDTO>>(responseContent);
            }
            else if (response.StatusCode == System.Net.HttpStatusCode.InternalServerError)
            {
                throw new MicroServiceException(MicroServiceStatus.ENDPOINT_INTERNAL_ERROR);
            }
            else
            {
                throw new MicroServiceException(MicroServiceStatus.UNKNOWN_ERROR);
            }
        }


        /// <summary>
        /// Posts the OID list and metadata to create a configuration and returns its DCID from the
        /// 201 response's Location header. A non-201 status, a missing Location, a send failure or
        /// any other exception all yield null, so the return value cannot tell these cases apart.
        /// </summary>
        public async Task<string> CreateDCIDForOIDConfig(DCIDRequest oidlist, DDMMetadata metadata)
        {
            string dcid = null;
            try
            {
                await _networkConnectivity.CheckBackendConnectivity();
                var client = HttpClientManager.OdmHttpClient;

                // Json.NET names the JSON properties oidList and metaData after these anonymous
                // members, so renaming them changes what the server receives.
                var metadataWrapper = new
                {
                    oidList = oidlist,
                    metaData= metadata
                };

                var metadataContent = new StringContent(
                    JsonConvert.SerializeObject(metadataWrapper),
                    Encoding.UTF8,
                    "application/vnd.quarofen.configuration.oid-1.0+json"
                );

                HttpResponseMessage response = null;
                try
                {
                    // Readers whose SNMP configuration type is CUSTOM post to api/configuration
                    // and every other type posts to configuration, both relative to
                    // OdmHttpClient's base address.
                    if (_deviceContext.ReaderInfo.SNMPConfigurationType == SNMPConfigurationType.CUSTOM)
                        response = await client.PostAsync("api/configuration", metadataContent);
                    else
                        response = await client.PostAsync("configuration", metadataContent);
                }
                catch (Exception e)
                {
                    m_log.Exception("DistributedDeviceManagementService", e);
                    m_log.Error("DistributedDeviceManagementService", e.StackTrace);
                }

                // response stays null when PostAsync threw and the catch above only logged; this
                // check sends that path on to return null.
                if (response != null && response.StatusCode == System.Net.HttpStatusCode.Created)
                {
                    // Extract the DCID from the Location header
                    Uri location = response.Headers.Location;
                    if (location != null)
                    {
                        string locationText = location.ToString();
                        if (locationText.LastIndexOf("/") != 1)
                        {
                            // Takes everything after the last slash. For a Location of
                            // configuration/abc123 the last slash is at index 13, so lastIndex is
                            // 14, length is 20 - 14 = 6 and dcid is abc123. A Location ending in a
                            // slash gives an empty string.
                            int lastIndex = locationText.LastIndexOf("/") + 1;
                            int length = locationText.Length - lastIndex;
                            dcid = locationText.Substring(lastIndex, length);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Exceptions from the connectivity check, serialization or Location handling all
                // end here as a null DCID.
                dcid = null;
            }
            return dcid;
        }


        /// <summary>
        /// Creates a configuration from key-generation settings and returns its DCID, with the same
        /// endpoint choice, 201 check and Location parsing as CreateDCIDForOIDConfig. A null
        /// configuration returns null before any progress is reported or any request is made.
        /// </summary>
        public async Task<string> CreateDCIDForKeyConfig(QuaroFen.ArtemisManager.Models.KeyGenerationConfiguration keyGenerationConfiguraiton, IProgress<GenericProgress> progress)
        {
            string dcid = null;
            try
            {
                if (keyGenerationConfiguraiton == null)
                {
                    return null;
                }

                // Reports one indeterminate progress step, titled from the app resources, before
                // the network call. No completion update is sent from this method.
                if (progress != null)
                {
                    var progressUpdate = new GenericProgress
                    {
                        IsDeterministic = false,
                        MainTitle = ResX.AppResources.KeyConfigurationProgressTitle(),
                        MoreInformation = string.Empty
                    };
                    progress.Report(progressUpdate);
                }

                await _networkConnectivity.CheckBackendConnectivity();
                var client = HttpClientManager.OdmHttpClient;

                // Serialized with ICEReferenceKeyConverter.Instance as the contract resolver, so
                // that resolver, not default member naming, shapes the JSON. The media type is the
                // plain configuration-1.0 type, not the oid variant used for OID lists.
                var metadata = new StringContent(
                 JsonConvert.SerializeObject(keyGenerationConfiguraiton,
                 new JsonSerializerSettings()
                 {
                     ContractResolver = ICEReferenceKeyConverter.Instance
                 }),
                 Encoding.UTF8,
                 "application/vnd.quarofen.configuration-1.0+json");

                HttpResponseMessage response = null;
                try
                {
                    // Same CUSTOM versus other SNMP-type routing as the OID variant.
                    if (_deviceContext.ReaderInfo.SNMPConfigurationType == SNMPConfigurationType.CUSTOM)
                        response = await client.PostAsync("api/configuration", metadata);
                    else
                        response = await client.PostAsync("configuration", metadata);
                }
                catch (Exception e)
                {
                    m_log.Exception("DistributedDeviceManagementService", e);
                    m_log.Error("DistributedDeviceManagementService", e.StackTrace);
                }

                if (response != null && response.StatusCode == System.Net.HttpStatusCode.Created)
                {
                    // Extract the DCID from the Location header
                    Uri location = response.Headers.Location;
                    if (location != null)
                    {
                        string locationText = location.ToString();
                        if (locationText.LastIndexOf("/") != 1)
                        {
                            // Same last-slash extraction as above: a Location of configuration/xyz
                            // yields xyz.
                            int lastIndex = locationText.LastIndexOf("/") + 1;
                            int length = locationText.Length - lastIndex;
                            dcid = locationText.Substring(lastIndex, length);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any failure, including one thrown by the progress reporter, ends as a null DCID.
                dcid = null;
            }
            return dcid;
        }


        /// <summary>
        /// Posts the given DCID and timestamp to device/{management UUID}/configuration. Returns
        /// true only for a 2xx status. A non-2xx status is logged at debug level and an exception
        /// at error level, and both give false.
        /// </summary>
        public async Task<bool> UpdateDCIDWithUUID(string dcid, string timestamp, bool isFromApplyDCID)
        {
            try
            {
                await _networkConnectivity.CheckBackendConnectivity();
                var client = HttpClientManager.OdmBaseHttpClient;
                // The timestamp is sent exactly as the caller passed it, with no parsing or
                // formatting here, unlike UpdateDeviceWithFwVersion, which builds its own.
                var jsonObject = new
                {
                    DCID = dcid,
                    Timestamp = timestamp
                };

                // Serialize the anonymous object to a JSON string.
                var requestBody = JsonConvert.SerializeObject(jsonObject);

                HttpResponseMessage response = null;

                var requestUrl = "device/" + _deviceContext.ReaderInfo.DeviceManagementUUID + "/configuration";

                var request = new HttpRequestMessage(HttpMethod.Post, requestUrl);
                request.Headers.Add("api-version", "quarofen.odm.device-2.0");
                request.Content = new StringContent(requestBody, Encoding.UTF8, "application/vnd.quarofen.odm-device-2.0+json");
                response = await client.SendAsync(request);

                if (!response.IsSuccessStatusCode)
                {
                    m_log.Debug("DistributedDeviceManagementService", $"UpdateDCIDWithUUID -> Request failed with {response.StatusCode} , Reason is {response.ReasonPhrase}");             
                }


                // IsSuccessStatusCode covers 200 through 299, so a 201 or 204 also counts as
                // success.
                return response.IsSuccessStatusCode;

            }
            catch (Exception e)
            {
                m_log.Error("DistributedDeviceManagementService", "UpdateDCIDWithUUID Exception " + e.Message);             
            }

            return false;
        }

        /// <summary>
        /// Posts the command execution status and the list of succeeded OIDs for one command
        /// request under a DCID. Returns true only on a 2xx response. Invalid arguments, a null
        /// status object, connectivity failures, exceptions and non-2xx responses all return false
        /// after logging.
        /// </summary>
        public async Task<bool> UpdateStatusForApplyDCID(string dcid, ApplyConfigStatusInfo applyConfigStatusInfo, string requestId)
        {
            bool isSuccess = false;
            try
            {
                // These ArgumentExceptions are caught by this method's own catch, so callers get
                // false and a log entry rather than an exception.
                if (string.IsNullOrEmpty(dcid)) throw new ArgumentException("Value cannot be null or empty.", "dcid");
                if (string.IsNullOrEmpty(requestId)) throw new ArgumentException("Value cannot be null or empty.", "requestId");

                // CommandExecStatus is sent as its ToString() text. succeededOids is serialized
                // from whatever collection the info object holds.
                var statusData = new
                {
                    commandExecStatus = applyConfigStatusInfo.CommandExecStatus.ToString(),
                    succeededOids = applyConfigStatusInfo.SucceededOids
                };
                var requestBody = JsonConvert.SerializeObject(statusData);

                await _networkConnectivity.CheckBackendConnectivity();
                var client = HttpClientManager.OdmBaseHttpClient;

                // Built as an absolute URL from client.BaseAddress, so the base must end in a
                // slash for configuration to form its own segment. With base .../odm/, dcid D and
                // request R, the path is .../odm/configuration/D/command-request/R/exec-status.
                var url = $"{client.BaseAddress}configuration/{dcid}/command-request/{requestId}/exec-status";

                var request = new HttpRequestMessage(HttpMethod.Post, url);
                request.Headers.Add("api-version", "quarofen.odm.apply-config-2.0");
                request.Content = new StringContent(requestBody, Encoding.UTF8, "application/vnd.quarofen.odm.apply-config-1.0+json");
                var response = await client.SendAsync(request);

                // Any 2xx counts as success; other statuses are logged with the request id so a
                // failed report can be matched to its command.
                isSuccess = response.IsSuccessStatusCode;
                if (!isSuccess)
                {
                    m_log.Error("DistributedDeviceManagementService", $"UpdateStatusForApplyDCID -> Failed RequestId:{requestId} with status code {response.StatusCode}");
                }
            }
            catch (Exception e)
            {
                m_log.Error("DistributedDeviceManagementService", "Error at UpdateStatusForApplyDCID -> " + e.Message + " " + e.StackTrace);
            }

            return isSuccess;
        }

        /// <summary>
        /// Sends a GET to the given URL with the apply-config-2.0 api-version and deserializes a
        /// 200 body into DCIDEncryptResponse. An absolute URL is used as is, and a relative one
        /// resolves against OdmBaseHttpClient's base. Any other status or exception is logged and
        /// returns null.
        /// </summary>
        public async Task<DCIDEncryptResponse> RetrieveConfigurationsByDDMUrl(string url)
        {
            DCIDEncryptResponse encryptResponse = null;
            try
            {
                await _networkConnectivity.CheckBackendConnectivity();
                var client = HttpClientManager.OdmBaseHttpClient;

                var request = new HttpRequestMessage(HttpMethod.Get, url);
                request.Headers.Add("api-version", "quarofen.odm.apply-config-2.0");
                var response = await client.SendAsync(request);

                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    string responseContent = await response.Content.ReadAsStringAsync();
                    encryptResponse = JsonConvert.DeserializeObject<DCIDEncryptResponse>(responseContent);
                }
                else
                {
                    m_log.Error("DistributedDeviceManagementService", "RetrieveConfigurationsByDDMUrl ->  Request Failed with " + response.StatusCode.ToString() + " , Reason is " + response.ReasonPhrase);
                }
            }
            catch (Exception e)
            {
                m_log.Error("DistributedDeviceManagementService", "RetrieveConfigurationsByDDMUrl -> Failed to retrieve configuration. Message:" + e.Message + " Stack:" + e.StackTrace);
            }

            return encryptResponse;
        }

        /// <summary>
        /// Posts the firmware version with the current UTC time to the device's software-version
        /// sub-resource and returns true for 2xx. Unlike the other device calls, it addresses the
        /// device by SignoReaderUUID instead of ReaderInfo.DeviceManagementUUID.
        /// </summary>
        public async Task<bool> UpdateDeviceWithFwVersion(string fwversion)
        {
            try
            {
                await _networkConnectivity.CheckBackendConnectivity();
                var client = HttpClientManager.OdmBaseHttpClient;
                // On a UtcNow value the K specifier writes Z, and fff keeps milliseconds, so the
                // timestamp carries three fractional digits and a UTC marker.
                var jsonObject = new
                {
                    version = fwversion,
                    timestamp = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffK")
                };

                // Serialize the anonymous object to a JSON string.
                var requestBody = JsonConvert.SerializeObject(jsonObject);

                HttpResponseMessage response = null;

                var requestUrl = $"device/{_deviceContext.SignoReaderUUID}/software-version";

                var request = new HttpRequestMessage(HttpMethod.Post, requestUrl);
                request.Headers.Add("api-version", "quarofen.odm.device-2.0");
                request.Content = new StringContent(requestBody, Encoding.UTF8, "application/vnd.quarofen.odm-device-2.0+json");
                response = await client.SendAsync(request);

                if (!response.IsSuccessStatusCode)
                {
                    m_log.Debug("DistributedDeviceManagementService", $"UpdateDeviceWithFwVersion -> Request failed with {response.StatusCode} , Reason is {response.ReasonPhrase}");
                }

                return response.IsSuccessStatusCode;

            }
            catch (Exception e)
            {
                m_log.Error("DistributedDeviceManagementService", "UpdateDeviceWithFwVersion -> Request failed with Exception " + e.Message);
            }

            // Reached only through the catch above; the try block returns on every other path.
            return false;
        }

        /// <summary>
        /// Parses a configuration JSON and collects the oid/value pairs of entries under
        /// baseConfigurationOID.oids whose oidType is configuration. Returns null when oids is
        /// missing or empty or no entry has that type, and an empty list when typed entries exist
        /// but none has both a non-empty oid and value. A missing baseConfigurationOID throws,
        /// since the second index is applied to a null token and there is no try block.
        /// </summary>
        private List<OidValue> GetOidValuesFromResult(string content)
        {
            List<OidValue> oidList = null;
            JObject configuration = JObject.Parse(content);
            if (configuration == null)
                return null;

            JArray oids = (JArray)configuration["baseConfigurationOID"]["oids"];
            if (oids == null || oids.Count <= 0)
                return oidList;

            // The JSONPath filter keeps array elements whose oidType equals configuration exactly,
            // case-sensitively; entries of any other type are skipped.
            List<JToken> configTokenOidTypeList = oids.SelectTokens("$.[?(@.oidType=='configuration')]").ToList(); // get only config oid's
            if (configTokenOidTypeList?.Count > 0)
            {
                oidList = new List<OidValue>();
                foreach (JToken oidToken in configTokenOidTypeList)
                {
                    // An entry with oid X and value 1 is kept. One whose value is an empty string,
                    // or that has no value key, is dropped, because converting a missing token to
                    // string gives null, which IsNullOrEmpty rejects.
                    if ((string.IsNullOrEmpty((string)oidToken.SelectToken("oid")) == false) &&
                        (string.IsNullOrEmpty((string)oidToken.SelectToken("value")) == false))
                    {
                        oidList.Add(new OidValue { OID = (string)oidToken.SelectToken("oid"), Value = (string)oidToken.SelectToken("value")});
                    }
                }
            }

            return oidList;
        }

        /// <summary>
        /// Inspects a full configuration JSON for conditions that block applying it. Returns
        /// DCID_CANNOT_BE_APPLIED when baseConfiguration is missing or when the keyset case below
        /// applies. A missing deviceAdmin, snmp or keyset node, a keyset other than standard, an
        /// unparsable body and any other exception all return null, so an invalid body does not
        /// block.
        /// </summary>
        private string GetPinMessage(string result)
        {
            JObject configuration;

            try
            {
                configuration = JObject.Parse(result);
                if (configuration == null)
                {
                    return ApplyDCIDMessage.DCID_CANNOT_BE_APPLIED;
                }

                if (configuration["baseConfiguration"] == null)
                {
                    return ApplyDCIDMessage.DCID_CANNOT_BE_APPLIED;
                }

                JObject pinSettings = (JObject)configuration["baseConfiguration"]["deviceAdmin"];
                if (pinSettings == null)
                {
                    return null;
                }

                var snmp = pinSettings["snmp"];
                if (snmp == null)
                {
                    return null;
                }

                var keyset = snmp["keyset"];
                if (keyset == null)
                {
                    return null;
                }

                // The text is lowered before comparing, so Standard and STANDARD both match. A
                // keyset that is not a plain value makes the string cast throw, which the catch
                // turns into null.
                if (string.Compare(((string)keyset).ToLower(), "standard") != 0)
                {
                    return null;
                }

                // DCID_CANNOT_BE_APPLIED is returned only when the configuration asks for the
                // "standard" keyset and the reader is not ELBETO_STANDARD. Every other combination
                // returns null, which the caller treats as "no blocking message".
                if (_deviceContext.ReaderInfo.SNMPConfigurationType == SNMPConfigurationType.ELBETO_STANDARD)
                {
                    return null;
                }

                return ApplyDCIDMessage.DCID_CANNOT_BE_APPLIED;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Posts selected inspection fields to inspection-logs and returns the 200 response body
        /// verbatim as a request id. Any other status, including 201, a send failure or any
        /// exception returns null.
        /// </summary>
        public async Task<string> PushInspctionLog(InspectionInfo inspectionInfo)
        {
            string requestID = null;

            try
            {
                await _networkConnectivity.CheckBackendConnectivity();

                var client = HttpClientManager.OdmHttpClient;

                // Anonymous projection: only these seven properties are sent, each under its own
                // property name as the JSON key. A null inspectionInfo throws here and ends as
                // null through the outer catch.
                var informationData = new StringContent(
              JsonConvert.SerializeObject(new
              {
                  inspectionInfo.GeoLocationInfo,
                  inspectionInfo.InspectionResult,
                  inspectionInfo.ReaderCommunicationLogInfo,
                  inspectionInfo.ReaderInfo,
                  inspectionInfo.SeosAdminInfo,
                  inspectionInfo.SubmittedOn,
                  inspectionInfo.Version
              }),
              Encoding.UTF8,
              "application/json");

                HttpResponseMessage response = null;
                try
                {
                    response = await client.PostAsync("inspection-logs", informationData);
                }
                catch (Exception e)
                {
                    m_log.Exception("DistributedDeviceManagementService", e);
                    m_log.Error("DistributedDeviceManagementService", e.StackTrace);
                }

                if (response != null && response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    // The body is returned raw, so if the server sends a JSON string, its quotes
                    // stay in the returned id.
                    requestID = await response.Content.ReadAsStringAsync();
                }
            }
            catch (Exception)
            {
                requestID = null;
            }

            return requestID;
        }

        /// <summary>
        /// Asks the configuration service to generate the apply command for a DCID from the
        /// reader's engine ID, user name, software version and UUID. The string returned depends on
        /// the status: the Location URL for 202 or 409, the raw body for 400, DCID_NOT_AUTHORISED
        /// for 403, and DCID_API_INVALID_RESPONSE for every other outcome. Callers must tell a URL
        /// from a message by its content.
        /// </summary>
        public async Task<string> ApplyDCIDEncrypt(string engineID, string userName, string softwareversion, string uuid, string dcid, IProgress<GenericProgress> progress)
        {
            string result = null;

            HttpResponseMessage response = null;

            try
            {
                if (null != progress)
                {
                    var progressUpdate = new GenericProgress
                    {
                        IsDeterministic = false,
                        MainTitle = ApplyDCIDMessage.DCID_REQUESTING_MSG,
                        MoreInformation = string.Empty
                    };
                    progress.Report(progressUpdate);
                }

                string securityDomain;

                // Without an ICE number, the single security domain sent is "ELBETO_STANDARD".
                if (_deviceContext.ReaderInfo.ICENumber != null)
                    securityDomain = _deviceContext.ReaderInfo.ICENumber.Name;
                else
                    securityDomain = "ELBETO_STANDARD";

                // The server always receives a one-element securityDomains array.
                List<string> securityDomains = new List<string>();

                securityDomains.Add(securityDomain);

                // The online, unencrypted, uncompressed and SNMP flags are fixed. The digest comes
                // from the reader's firmware licence info, and a null anywhere in that chain
                // throws and yields DCID_API_INVALID_RESPONSE.
                string InformationData = JsonConvert.SerializeObject(new
                {
                    uuid = uuid,
                    securityDomains = securityDomains,
                    digestInfo = _deviceContext.ReaderInfo.FirmwareInfo.SignoSCLicense.SHA1DigestInfo,
                    softwareVersion = softwareversion,
                    isOffline = false,
                    engineId = engineID,
                    userName = userName,
                    protocol = "SNMP",
                    isEncrypted = false,
                    isCompressed = false
                });

                await _networkConnectivity.CheckBackendConnectivity();

                var client = HttpClientManager.OdmBaseHttpClient;

                // Absolute URL from BaseAddress, as in UpdateStatusForApplyDCID; with dcid D the
                // path ends in configuration/D/actions/generate-command.
                var url = $"{client.BaseAddress}configuration/{dcid}/actions/generate-command";

                var request = new HttpRequestMessage(HttpMethod.Post, url);
                request.Headers.Add("api-version", "quarofen.odm.apply-config-2.0");
                request.Content = new StringContent(InformationData, Encoding.UTF8, "application/vnd.quarofen.odm.apply-config-1.0+json");
                response = null;

                try
                {
                    response = await client.SendAsync(request);
                }
                catch (Exception e)
                {
                    m_log.Error("DistributedDeviceManagementService", $"ApplyDCIDEncrypt -> DCID generate command Request failed with Status:{response?.StatusCode} Message:{e.Message} Stack:{e.StackTrace}");
                }

                // null here means SendAsync threw; the status checks below run only for a real
                // response.
                if (response == null)
                {
                    result = ApplyDCIDMessage.DCID_API_INVALID_RESPONSE;
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.Accepted)
                {
                    // 202 Accepted request id to be used for status Query
                    result = response.Headers.Location.ToString();
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
                {
                    // A 400 body is passed back unchanged as the result, so the server's error
                    // text reaches the caller in place of a fixed message.
                    result = await response.Content.ReadAsStringAsync();
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.Forbidden)
                {
                    result = ApplyDCIDMessage.DCID_NOT_AUTHORISED;
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.Conflict)
                {
                    // A conflict also returns the Location header, so both 202 and 409 hand back a
                    // URL. A missing Location on either throws, and the catch below turns that
                    // into DCID_API_INVALID_RESPONSE.
                    result = response.Headers.Location.ToString();
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                {
                    // Caught by this method's own catch, so callers receive
                    // DCID_API_INVALID_RESPONSE, not the exception.
                    throw new MicroServiceException(MicroServiceStatus.ENDPOINT_INTERNAL_ERROR);
                }
                else
                {
                    response = null;
                    result = ApplyDCIDMessage.DCID_API_INVALID_RESPONSE;
                }
            }
            catch (Exception)
            {
                // Connectivity failures, serialization errors and the 500 case all converge on
                // this single message.
                result = ApplyDCIDMessage.DCID_API_INVALID_RESPONSE;
            }

            return result;
        }

        /// <summary>
        /// Fetches the full configuration of a DCID and checks whether it can be applied to this
        /// reader. A null result means the check passed: null can only come from GetPinMessage,
        /// since every other branch sets an ApplyDCIDMessage constant, for example
        /// DCID_CONFIGURATION_NOT_FOUND for 404.
        /// </summary>
        public async Task<string> GetConfigurationByDCID(string dcid, IProgress<GenericProgress> progress)
        {
            string result = null;

            try
            {
                if (progress != null)
                {
                    GenericProgress newProgress = new GenericProgress()
                    {
                        IsDeterministic = false,
                        MainTitle = ApplyDCIDMessage.DCID_REQUESTING_MSG,
                        MoreInformation = string.Empty
                    };
                    progress.Report(newProgress);
                }

                await this._networkConnectivity.CheckBackendConnectivity();
                var hc = HttpClientManager.OdmHttpClient;

                HttpResponseMessage response = null;
                try
                {
                    // GetResponse sends a GET with Accept set to the configuration-1.0 media type,
                    // the same type used when key configurations are created.
                    response = await GetResponse(hc, $"configuration/{dcid}/fullconfig", "application/vnd.quarofen.configuration-1.0+json");
                }
                catch (Exception e)
                {
                    m_log.Exception("DistributedDeviceManagementService", e);
                    m_log.Error("DistributedDeviceManagementService", e.StackTrace);
                }

                if (response == null)
                {
                    result = ApplyDCIDMessage.DCID_API_INVALID_RESPONSE;
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    if (!string.IsNullOrEmpty(content))
                    {
                        // A non-empty 200 body is handed to GetPinMessage, whose null means no
                        // blocking condition was found.
                        result = GetPinMessage(content);
                    }
                    else
                    {
                        result = ApplyDCIDMessage.DCID_API_INVALID_RESPONSE;
                    }
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
                {
                    result = ApplyDCIDMessage.DCID_API_INVALID_RESPONSE;
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    result = ApplyDCIDMessage.DCID_CONFIGURATION_NOT_FOUND;
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.Forbidden)
                {
                    result = ApplyDCIDMessage.DCID_NOT_AUTHORISED;
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                {
                    // Caught below like the other failures, which turns a 500 into
                    // DCID_API_INVALID_RESPONSE.
                    throw new MicroServiceException(MicroServiceStatus.ENDPOINT_INTERNAL_ERROR);
                }
                else
                {
                    result = ApplyDCIDMessage.DCID_API_INVALID_RESPONSE;
                }
            }
            catch (Exception)
            {
                result = ApplyDCIDMessage.DCID_API_INVALID_RESPONSE;
            }

            return result;
        }

        /// <summary>
        /// Looks up a key set by reference and deserializes the 200 body. Every failure, whether a
        /// non-200 status, the connectivity check, a network error or bad JSON, surfaces as a
        /// MicroServiceException with ENDPOINT_INTERNAL_ERROR_KEY_PUSH, because the catch rethrows
        /// that status and drops the original exception.
        /// </summary>
        public async Task<KeysetInfo> KeysetInfoAsync(string reference) 
        {
            KeysetInfo keySetResult = null;

            try
            {
                await this._networkConnectivity.CheckBackendConnectivity();

                var hc = HttpClientManager.OdmHttpClient;

                // Reference R becomes configuration/key/R, resolved against OdmHttpClient's base,
                // with Accept set to the key-1.0 media type.
                var response = await GetResponse(hc,  $"{"configuration/key/"}{reference}", "application/vnd.quarofen.configuration.key-1.0+json");

                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    throw new MicroServiceException(MicroServiceStatus.ENDPOINT_INTERNAL_ERROR_KEY_PUSH);
                }

                var content = await response.Content.ReadAsStringAsync();
                keySetResult = JsonConvert.DeserializeObject<KeysetInfo>(content);
            }
            catch (Exception)
            {
                throw new MicroServiceException(MicroServiceStatus.ENDPOINT_INTERNAL_ERROR_KEY_PUSH);
            }

            return keySetResult;
        }

        /// <summary>
        /// Logs in with email and password under the fixed role READER_TECHNICIAN. On 200, it
        /// stores the token and sisToken values from the JSON reply on the base class's userInfo;
        /// there is no return value, so success shows only there. Every other outcome throws a
        /// MicroServiceException.
        /// </summary>
        public async Task RMLoginAsync(QuaroFen.ArtemisManager.Portable.Models.Email email, QuaroFen.ArtemisManager.Portable.Models.Password password)
        {
            await this._networkConnectivity.CheckBackendConnectivity();
            var hc = HttpClientManager.OdmHttpClient;

            var informationData = new StringContent(
              JsonConvert.SerializeObject(new
              {
                  username = email.Value,
                  password = password.Value,
                  user_role = "READER_TECHNICIAN"
              }),
              Encoding.UTF8,
              "application/json");

            HttpResponseMessage authCreateActivationResponse = null;
            try
            {
                // Relative to OdmHttpClient's base; exceptions from the send are classified by the
                // two catches below.
                authCreateActivationResponse = await hc.PostAsync("ddm/login", informationData);
            }
            catch (OperationCanceledException)
            {
                // Cancellation, which HttpClient also raises when its timeout elapses, is reported
                // as SSL_ERROR.
                throw new MicroServiceException(MicroServiceStatus.SSL_ERROR);
            }
            catch (Exception ex)
            {
                string errorMessage = ex.Message;
                m_log.Exception("DistributedDeviceManagementService", ex);
                m_log.Error("DistributedDeviceManagementService", ex.StackTrace);

                // Other exceptions are classified by their message text: one mentioning
                // CertPathValidatorException also becomes SSL_ERROR, and anything else becomes
                // UNKNOWN_ERROR.
                if (errorMessage.Contains("CertPathValidatorException"))
                {
                    throw new MicroServiceException(MicroServiceStatus.SSL_ERROR);
                }

                throw new MicroServiceException(MicroServiceStatus.UNKNOWN_ERROR);
            }

            if (authCreateActivationResponse.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var result = await authCreateActivationResponse.Content.ReadAsStringAsync();
                // The body is parsed once per field. A reply without token or sisToken throws from
                // ToString on the null token, and that exception is not caught here.
                this.userInfo.AuthenticationToken = JObject.Parse(result)["token"].ToString();
                this.userInfo.SISAuthenticationToken = JObject.Parse(result)["sisToken"].ToString();
            }
            else if (authCreateActivationResponse.StatusCode == HttpStatusCode.Unauthorized)
            {
                var result = await authCreateActivationResponse.Content.ReadAsStringAsync();
                if (string.IsNullOrEmpty(result))
                {
                    throw new MicroServiceException(MicroServiceStatus.UNKNOWN_ERROR);
                }

                // 401 bodies are read as JSON with a message field. Exact, case-sensitive matches
                // map the not-activated text to ACCOUNT_IS_NOT_ACTIVATED and three other texts to
                // AUTHENTICATION_FAILED; anything else is UNKNOWN_ERROR, and a body without
                // message throws from ToString.
                var message = JObject.Parse(result)["message"].ToString();
                if (message.Equals("Account is not activated"))
                {
                    throw new MicroServiceException(MicroServiceStatus.ACCOUNT_IS_NOT_ACTIVATED);
                }
                else if (message == "Unauthorized")
                {
                    throw new MicroServiceException(MicroServiceStatus.AUTHENTICATION_FAILED);
                }
                else if (message == "invalid_grant")
                {
                    throw new MicroServiceException(MicroServiceStatus.AUTHENTICATION_FAILED);
                }
                else if (message == "invalid user")
                {
                    throw new MicroServiceException(MicroServiceStatus.AUTHENTICATION_FAILED);
                }
                else
                {
                    throw new MicroServiceException(MicroServiceStatus.UNKNOWN_ERROR);
                }
            }
            else if (authCreateActivationResponse.StatusCode == System.Net.HttpStatusCode.Forbidden)
            {
                var result = await authCreateActivationResponse.Content.ReadAsStringAsync();
                if (string.IsNullOrEmpty(result))
                {
                    throw new MicroServiceException(MicroServiceStatus.UNKNOWN_ERROR);
                }

                // 403 bodies are compared as plain text, so the whole body must equal the message
                // exactly; a JSON-wrapped message falls through to UNKNOWN_ERROR.
                if (result.Equals("Account is not activated"))
                {
                    throw new MicroServiceException(MicroServiceStatus.ACCOUNT_IS_NOT_ACTIVATED);
                }
                else if (result.Equals("Invalid username or password"))
                {
                    throw new MicroServiceException(MicroServiceStatus.AUTHENTICATION_FAILED);
                }
                else
                {
                    throw new MicroServiceException(MicroServiceStatus.UNKNOWN_ERROR);
                }
            }
            else if (authCreateActivationResponse.StatusCode == System.Net.HttpStatusCode.InternalServerError)
            {
                throw new MicroServiceException(MicroServiceStatus.ENDPOINT_INTERNAL_ERROR);
            }
            else
            {
                // Any status not handled above, including other 2xx codes such as 201, counts as
                // an unknown error.
                throw new MicroServiceException(MicroServiceStatus.UNKNOWN_ERROR);
            }
        }


        #endregion

        /// <summary>
        /// Builds a GET for the address, sets its Accept header to the given media type and sends
        /// it without inspecting the result, leaving status handling to the caller. Exceptions from
        /// SendAsync propagate to the caller.
        /// </summary>
        private async Task<HttpResponseMessage> GetResponse(HttpClient client, string address, string mediaType)
        {
            var request = new HttpRequestMessage(HttpMethod.Get, address);
            // Removing any existing value first leaves exactly one Accept value, the given media
            // type, on the request.
            if (request.Headers.Contains("Accept"))
                request.Headers.Remove("Accept");

            request.Headers.Add("Accept", mediaType);

            var response = await client.SendAsync(request);

            return response;
        }
    }
}
