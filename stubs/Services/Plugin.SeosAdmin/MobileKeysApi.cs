// Stand-in for the mobile-keys API of the Plugin.SeosAdmin SDK: an endpoint kept in memory. An
// invitation code personalises it; the keys issued to an invitation code are those given to
// IssueKeys for it, and UpdateEndpointAsync brings them onto the endpoint.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Plugin.SeosAdmin.Abstractions
{
    public class MobileKeysApi : IMobileKeysApi
    {
        public const string ApiVersion = "7.0";

        private readonly Dictionary<string, List<SeosAdminKeyInfo>> m_issued = new Dictionary<string, List<SeosAdminKeyInfo>>();
        private readonly List<SeosAdminKeyInfo> m_keys = new List<SeosAdminKeyInfo>();
        private bool m_initialized;
        private string m_invitationCode;
        private string m_endpointId;

        /// <summary>Keys that the endpoint secured with invitationCode receives on its next update.</summary>
        public void IssueKeys(string invitationCode, IEnumerable<SeosAdminKeyInfo> keys)
        {
            List<SeosAdminKeyInfo> list;
            if (!m_issued.TryGetValue(invitationCode, out list))
                m_issued[invitationCode] = list = new List<SeosAdminKeyInfo>();
            list.AddRange(keys);
        }

        public Task InitializeAsync()
        {
            m_initialized = true;
            return Task.FromResult(true);
        }

        public bool IsPersonalized()
        {
            return m_endpointId != null;
        }

        public Task SecureEndpointAsync(string invitationCode)
        {
            CheckInitialized();
            if (string.IsNullOrWhiteSpace(invitationCode))
                throw new MobileKeysException("Invalid invitation code");
            m_invitationCode = invitationCode.Trim();
            m_endpointId = Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant();
            return Task.FromResult(true);
        }

        public Task UpdateEndpointAsync()
        {
            CheckInitialized();
            if (!IsPersonalized())
                throw new MobileKeysException("Endpoint is not personalized");
            List<SeosAdminKeyInfo> keys;
            if (m_issued.TryGetValue(m_invitationCode, out keys))
            {
                foreach (var key in keys)
                {
                    if (!m_keys.Exists(k => k.Oid == key.Oid))
                        m_keys.Add(key);
                }
            }
            return Task.FromResult(true);
        }

        public EndpointInfo GetEndpointInfo()
        {
            return new EndpointInfo
            {
                APIVersion = ApiVersion,
                EndpointId = m_endpointId,
                IsPersonalized = IsPersonalized(),
            };
        }

        public List<SeosAdminKeyInfo> ListKeys()
        {
            return new List<SeosAdminKeyInfo>(m_keys);
        }

        private void CheckInitialized()
        {
            if (!m_initialized)
                throw new MobileKeysException("Mobile keys API is not initialized");
        }
    }
}
