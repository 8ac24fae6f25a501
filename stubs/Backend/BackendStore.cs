// Part of the stand-in for the backend servers: the in-memory store behind every endpoint
// (accounts and sessions, the key references granted and the mobile-keys endpoints they are issued
// to, the critical-info cache, devices, configurations (DCIDs) and their command requests,
// inspection logs, and the realtime database tree).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Newtonsoft.Json.Linq;

namespace Backend
{
    public class UserAccount
    {
        public string Email { get; set; }
        public string Password { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }

        /// <summary>The registration or profile fields as last posted.</summary>
        public JObject Profile { get; set; } = new JObject();

        /// <summary>False until the profile is posted to api/rm-portaluserinfo; sign-in reports it as first_time_login.</summary>
        public bool ProfileCompleted { get; set; }

        public bool HasSignedIn { get; set; }

        /// <summary>Customer references the account has authorised for this user.</summary>
        public List<AuthorizedReference> References { get; } = new List<AuthorizedReference>();
    }

    public class AuthorizedReference
    {
        public string Reference { get; set; }
        public string CustomerName { get; set; }
        public string EndpointId { get; set; }
        public DateTime IssuedOn { get; set; }
        public DateTime ExpiresOn { get; set; }

        public JObject ToJson()
        {
            return new JObject
            {
                ["Reference"] = Reference,
                ["EndpointId"] = EndpointId,
                ["IssuedOn"] = IssuedOn,
                ["ExpiresOn"] = ExpiresOn,
                ["CustomerName"] = CustomerName,
            };
        }
    }

    public enum TokenKind { Jwt, Sis, Firebase }

    public class BackendStore
    {
        private class Session
        {
            public string Email;
            public TokenKind Kind;
            public DateTime Expires;
            public string SisToken;
        }

        internal readonly object Sync = new object();
        private readonly Dictionary<string, UserAccount> users = new Dictionary<string, UserAccount>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, Session> sessions = new Dictionary<string, Session>(StringComparer.Ordinal);
        private readonly List<(string email, string reference, string customerName, DateTime expiresOn)> grants = new List<(string, string, string, DateTime)>();
        private readonly Dictionary<string, string> invitationCodes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly HashSet<string> endpoints = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private int counter;

        public string BaseUrl { get; }

        public FirebaseDatabase Database { get; } = new FirebaseDatabase();

        /// <summary>How long issued tokens stay valid.</summary>
        public TimeSpan TokenLifetime { get; set; } = TimeSpan.FromHours(1);

        /// <summary>E-mail addresses a password reset was requested for, in order.</summary>
        public List<string> PasswordResetRequests { get; } = new List<string>();

        internal Dictionary<string, string> CriticalInfo { get; } = new Dictionary<string, string>(StringComparer.Ordinal);
        internal Dictionary<string, JObject> Devices { get; } = new Dictionary<string, JObject>(StringComparer.OrdinalIgnoreCase);
        internal Dictionary<string, List<JObject>> DeviceHistory { get; } = new Dictionary<string, List<JObject>>(StringComparer.OrdinalIgnoreCase);
        internal Dictionary<string, JObject> Configurations { get; } = new Dictionary<string, JObject>(StringComparer.OrdinalIgnoreCase);
        internal Dictionary<string, CommandRequest> CommandRequests { get; } = new Dictionary<string, CommandRequest>(StringComparer.OrdinalIgnoreCase);
        internal Dictionary<string, JToken> InspectionLogs { get; } = new Dictionary<string, JToken>(StringComparer.Ordinal);

        public BackendStore(string baseUrl)
        {
            BaseUrl = baseUrl;
        }

        public UserAccount AddUser(string email, string password, string firstName, string lastName, bool profileCompleted)
        {
            lock (Sync)
            {
                var user = new UserAccount
                {
                    Email = email,
                    Password = password,
                    FirstName = firstName,
                    LastName = lastName,
                    ProfileCompleted = profileCompleted,
                };
                users[email] = user;
                return user;
            }
        }

        public UserAccount FindUser(string email)
        {
            if (email == null)
                return null;
            lock (Sync)
            {
                UserAccount user;
                return users.TryGetValue(email.Trim(), out user) ? user : null;
            }
        }

        public void GrantReference(string email, string reference, string customerName, string endpointId, DateTime expiresOn)
        {
            lock (Sync)
            {
                var user = FindUser(email) ?? throw new ArgumentException("Unknown user " + email);
                user.References.RemoveAll(r => string.Equals(r.Reference, reference, StringComparison.OrdinalIgnoreCase));
                user.References.Add(new AuthorizedReference
                {
                    Reference = reference.ToUpperInvariant(),
                    CustomerName = customerName,
                    EndpointId = endpointId,
                    IssuedOn = DateTime.UtcNow,
                    ExpiresOn = expiresOn,
                });
            }
        }

        internal IEnumerable<AuthorizedReference> AllReferences()
        {
            return users.Values.SelectMany(u => u.References);
        }

        /// <summary>
        /// Grants a key reference to a technician, as the backend's administrators do; the
        /// technician need not have signed up yet. Returns the technician's invitation code: the
        /// reference is issued to the phone that registers as a mobile-keys endpoint with it.
        /// </summary>
        public string Grant(string email, string reference, string customerName, DateTime expiresOn)
        {
            lock (Sync)
            {
                grants.Add((email, reference, customerName, expiresOn));
                var code = invitationCodes.FirstOrDefault(c => string.Equals(c.Value, email, StringComparison.OrdinalIgnoreCase)).Key;
                if (code == null)
                    invitationCodes[code = NewInvitationCode()] = email;
                return code;
            }
        }

        /// <summary>
        /// Registers a phone as a new mobile-keys endpoint with an invitation code and issues the
        /// technician's granted references to it; null for an unknown code or a technician
        /// without an account.
        /// </summary>
        internal string RegisterEndpoint(string invitationCode)
        {
            string email;
            if (invitationCode == null || !invitationCodes.TryGetValue(invitationCode.Trim(), out email) || FindUser(email) == null)
                return null;
            var endpointId = Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant();
            endpoints.Add(endpointId);
            foreach (var grant in grants.Where(g => string.Equals(g.email, email, StringComparison.OrdinalIgnoreCase)))
                GrantReference(email, grant.reference, grant.customerName, endpointId, grant.expiresOn);
            return endpointId;
        }

        /// <summary>The unexpired references issued to an endpoint; null for an endpoint never registered.</summary>
        internal IEnumerable<AuthorizedReference> IssuedTo(string endpointId)
        {
            if (!endpoints.Contains(endpointId))
                return null;
            return AllReferences().Where(r => r.EndpointId == endpointId && r.ExpiresOn > DateTime.UtcNow).ToList();
        }

        /// <summary>Enrols a reader with device management, as it is after manufacturing.</summary>
        public void RegisterDevice(string uuid, string deviceType, string deviceName)
        {
            lock (Sync)
            {
                Devices[uuid] = new JObject
                {
                    ["id"] = uuid,
                    ["deviceType"] = deviceType,
                    ["deviceName"] = deviceName,
                    ["information"] = new JObject
                    {
                        ["created"] = new JObject { ["id"] = "device-management", ["dateTime"] = DateTime.UtcNow },
                        ["modified"] = new JObject { ["id"] = "device-management", ["dateTime"] = DateTime.UtcNow },
                    },
                };
            }
        }

        /// <summary>Issues the three tokens of one sign-in: JWT, SIS and database token.</summary>
        internal (string jwt, string sis, string fb) IssueTokens(UserAccount user)
        {
            var expires = DateTime.UtcNow + TokenLifetime;
            var jwt = NewToken("jwt");
            var sis = NewToken("sis");
            var fb = NewToken("fb");
            sessions[jwt] = new Session { Email = user.Email, Kind = TokenKind.Jwt, Expires = expires, SisToken = sis };
            sessions[sis] = new Session { Email = user.Email, Kind = TokenKind.Sis, Expires = expires };
            sessions[fb] = new Session { Email = user.Email, Kind = TokenKind.Firebase, Expires = expires };
            return (jwt, sis, fb);
        }

        /// <summary>The user a live token of that kind belongs to, or null.</summary>
        internal UserAccount UserOfToken(string token, TokenKind kind)
        {
            Session session;
            if (token == null || !sessions.TryGetValue(token, out session) || session.Kind != kind || session.Expires < DateTime.UtcNow)
                return null;
            return FindUser(session.Email);
        }

        /// <summary>True when sisToken was issued with the given JWT.</summary>
        internal bool SisTokenMatches(string jwt, string sisToken)
        {
            Session session;
            return jwt != null && sessions.TryGetValue(jwt, out session) && session.SisToken == sisToken;
        }

        internal string NextId(string prefix)
        {
            return prefix + (++counter).ToString("D6");
        }

        private static string NewToken(string prefix)
        {
            var bytes = new byte[24];
            using (var rng = RandomNumberGenerator.Create())
                rng.GetBytes(bytes);
            return prefix + "." + Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        /// <summary>Four groups of four letters or digits, e.g. K7QM-2XWD-9RTB-HC4F.</summary>
        private static string NewInvitationCode()
        {
            const string alphabet = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
            var bytes = new byte[16];
            using (var rng = RandomNumberGenerator.Create())
                rng.GetBytes(bytes);
            var chars = bytes.Select(b => alphabet[b % alphabet.Length]).ToArray();
            return string.Join("-", Enumerable.Range(0, 4).Select(i => new string(chars, i * 4, 4)));
        }

        /// <summary>
        /// Puts the release nodes of releases.json into the database. A url entry without "url"
        /// gets this server's address of the named asset file.
        /// </summary>
        internal void LoadReleases(string assetsDirectory)
        {
            var file = Path.Combine(assetsDirectory, "releases.json");
            if (!File.Exists(file))
                return;
            var releases = (JObject)Exchange.ParseJson(File.ReadAllText(file));
            foreach (var node in releases.Properties())
            {
                foreach (var url in (node.Value["urls"] as JArray ?? new JArray()).OfType<JObject>())
                {
                    if (url["url"] == null)
                        url["url"] = BaseUrl + "assets/" + Uri.EscapeDataString((string)url["name"]);
                }
                Database.Set(node.Name, node.Value);
            }
        }
    }

    internal class CommandRequest
    {
        public string RequestId;
        public string Dcid;
        public string DeviceId;
        public string EngineId;
        public string UserName;
        public string SoftwareVersion;
        public List<string> SecurityDomains;
        public JArray DeviceCommands;
        public string ExecStatus;
        public JToken SucceededOids;
    }
}
