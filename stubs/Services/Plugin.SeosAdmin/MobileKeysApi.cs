// Stand-in for the mobile-keys API of the Plugin.SeosAdmin SDK: the phone's Seos endpoint, kept in
// the app's data folder across starts. An invitation code registers the phone as an endpoint with
// the mobile-keys server; UpdateEndpointAsync brings the keys the server issued for the endpoint
// onto it. The server is the one the READERMANAGER_BACKEND_URL setting names (the backend stand-in).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Plugin.SeosAdmin.Abstractions
{
    public class MobileKeysApi : IMobileKeysApi
    {
        public const string ApiVersion = "7.0";
        public const string ServerUrlVariable = "READERMANAGER_BACKEND_URL";

        private static readonly HttpClient s_http = new HttpClient();
        private bool m_initialized;

        /// <summary>The endpoint's file: its id on the first line, then one key a line (OID, tab, label).</summary>
        private static string EndpointFile => Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, "seos-endpoint");

        /// <summary>The lines of the endpoint's file; none when the phone is not personalized.</summary>
        private static string[] EndpointLines() => File.Exists(EndpointFile) ? File.ReadAllLines(EndpointFile) : new string[0];

        public Task InitializeAsync()
        {
            m_initialized = true;
            return Task.FromResult(true);
        }

        public bool IsPersonalized()
        {
            return File.Exists(EndpointFile);
        }

        public async Task SecureEndpointAsync(string invitationCode)
        {
            CheckInitialized();
            if (string.IsNullOrWhiteSpace(invitationCode))
                throw new MobileKeysException("Invalid invitation code");
            var body = new JObject { ["invitationCode"] = invitationCode.Trim() }.ToString();
            var answer = await CallAsync(HttpMethod.Post, "mobilekeys/endpoints", new StringContent(body, Encoding.UTF8, "application/json")).ConfigureAwait(false);
            if (answer == null)
                throw new MobileKeysException("Invalid invitation code");
            Save((string)JObject.Parse(answer)["endpointId"], new List<SeosAdminKeyInfo>());
        }

        public async Task UpdateEndpointAsync()
        {
            CheckInitialized();
            if (!IsPersonalized())
                throw new MobileKeysException("Endpoint is not personalized");
            var endpointId = EndpointLines()[0];
            var answer = await CallAsync(HttpMethod.Get, "mobilekeys/endpoints/" + Uri.EscapeDataString(endpointId) + "/keys", null).ConfigureAwait(false);
            if (answer == null)
            {
                // The server no longer knows the endpoint: it has lost its personalization.
                File.Delete(EndpointFile);
                return;
            }
            Save(endpointId, JArray.Parse(answer).Select(k => new SeosAdminKeyInfo { Oid = (string)k["oid"], Label = (string)k["label"] }).ToList());
        }

        public EndpointInfo GetEndpointInfo()
        {
            var lines = EndpointLines();
            return new EndpointInfo
            {
                APIVersion = ApiVersion,
                EndpointId = lines.FirstOrDefault(),
                IsPersonalized = lines.Length > 0,
            };
        }

        public List<SeosAdminKeyInfo> ListKeys()
        {
            return EndpointLines().Skip(1).Select(line => line.Split('\t'))
                .Select(key => new SeosAdminKeyInfo { Oid = key[0], Label = key[1] }).ToList();
        }

        private static void Save(string endpointId, List<SeosAdminKeyInfo> keys)
        {
            File.WriteAllLines(EndpointFile, new[] { endpointId }.Concat(keys.Select(k => k.Oid + "\t" + k.Label)));
        }

        /// <summary>The server's answer; null when it does not know what was asked for (404).</summary>
        private static async Task<string> CallAsync(HttpMethod method, string path, HttpContent content)
        {
            var server = Environment.GetEnvironmentVariable(ServerUrlVariable);
            if (string.IsNullOrEmpty(server))
                throw new MobileKeysException("No mobile-keys server is set (" + ServerUrlVariable + ")");
            try
            {
                using (var response = await s_http.SendAsync(new HttpRequestMessage(method, new Uri(new Uri(server), path)) { Content = content }).ConfigureAwait(false))
                {
                    if (response.StatusCode == HttpStatusCode.NotFound)
                        return null;
                    if (!response.IsSuccessStatusCode)
                        throw new MobileKeysException("The mobile-keys server answered " + (int)response.StatusCode);
                    return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                }
            }
            catch (HttpRequestException e)
            {
                throw new MobileKeysException("The mobile-keys server is not reachable: " + e.Message);
            }
        }

        private void CheckInitialized()
        {
            if (!m_initialized)
                throw new MobileKeysException("Mobile keys API is not initialized");
        }
    }
}
