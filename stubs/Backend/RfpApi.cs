// Part of the stand-in for the backend servers: the RFP microservice (api/...). Every call needs
// the X-RFP-API-KEY header. Sign-up, sign-in and the account calls answer from the accounts in
// BackendStore with the statuses and messages the app's UserManagementWithSISViaMicroService
// reads; the key and SNMP calls need the "JWT <token>" of a sign-in.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Backend
{
    internal class RfpApi
    {
        public const string NotRegisteredMessage = "User is not registered and shall proceed with the registration";
        public const string RegisteredMessage = "Email is currently registered. Please Login.";
        public const string TechnicianMessage = "You are already registered as a Reader Technician. Please Login.";
        public const string ProfileUpdatedMessage = "User information updated successfully";
        public const string NoSisUserMessage = "Updation of user information failed as no valid user with SIS account found with the given email";

        private readonly BackendStore store;

        public RfpApi(BackendStore store)
        {
            this.store = store;
        }

        public void Handle(Exchange x)
        {
            if (string.IsNullOrEmpty(x.Header("X-RFP-API-KEY")))
            {
                x.Message(403, "Forbidden");
                return;
            }

            var name = x.Segments.Length > 1 ? x.Segments[1] : string.Empty;
            lock (store.Sync)
            {
                switch (x.Method + " " + name)
                {
                    case "POST rm-validateuser": ValidateUser(x); return;
                    case "POST rm-register": Register(x); return;
                    case "POST rm-portaluserinfo": UpdateProfile(x); return;
                    case "POST rm-login": Login(x); return;
                    case "POST rm-forgotpwd": ForgotPassword(x); return;
                    case "POST rm-changepwd": ChangePassword(x); return;
                }

                var user = store.UserOfToken(x.AuthorizationToken("JWT"), TokenKind.Jwt);
                if (user == null)
                {
                    x.Message(401, "Unauthorized");
                    return;
                }

                switch (x.Method + " " + name)
                {
                    case "GET rm-userinfo": UserInfo(x, user); return;
                    case "GET cachekv": GetCache(x); return;
                    case "POST cachekv": PutCache(x); return;
                    case "DELETE cachekv": DeleteCache(x); return;
                    case "POST oidInfo": OidInfo(x); return;
                    case "POST encryptconfig": EncryptConfig(x); return;
                    case "POST mobonboarding": MobOnboarding(x, user); return;
                    case "POST seosadminboarding": SeosAdminOnboarding(x, user); return;
                    case "POST keyrollsync": KeyRollSync(x, user); return;
                }
            }
            x.Message(404, "Not found");
        }

        /// <summary>A string field, trimmed; names match without regard to case.</summary>
        private static string Field(JToken body, string name)
        {
            return Raw(body, name)?.Trim();
        }

        /// <summary>A string field as sent (passwords); names match without regard to case.</summary>
        private static string Raw(JToken body, string name)
        {
            var value = (body as JObject)?.GetValue(name, StringComparison.OrdinalIgnoreCase);
            return value == null || value.Type == JTokenType.Null ? null : (string)value;
        }

        private void ValidateUser(Exchange x)
        {
            var email = Field(x.JsonBody(), "email");
            if (string.IsNullOrEmpty(email))
            {
                x.Message(400, "Email is required");
                return;
            }

            var user = store.FindUser(email);
            if (user == null)
                x.Message(200, NotRegisteredMessage);
            else
                x.Message(409, user.HasSignedIn ? TechnicianMessage : RegisteredMessage);
        }

        private void Register(Exchange x)
        {
            var body = x.JsonBody() as JObject;
            var email = Field(body, "email");
            var password = Raw(body, "password");
            if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(password) ||
                string.IsNullOrEmpty(Field(body, "firstName")) || string.IsNullOrEmpty(Field(body, "lastName")))
            {
                x.Message(400, "email, password, firstName and lastName are required");
                return;
            }

            if (store.FindUser(email) != null)
            {
                x.Message(409, RegisteredMessage);
                return;
            }

            var user = store.AddUser(email, password, Field(body, "firstName"), Field(body, "lastName"), false);
            var profile = (JObject)body.DeepClone();
            profile.Remove("password");
            user.Profile = profile;
            x.Message(200, "User registered successfully");
        }

        private void UpdateProfile(Exchange x)
        {
            var body = x.JsonBody() as JObject;
            var user = store.FindUser(Field(body, "email"));
            if (user == null)
            {
                x.Message(500, NoSisUserMessage);
                return;
            }

            var profile = (JObject)body.DeepClone();
            profile.Remove("password");
            user.Profile.Merge(profile);
            user.FirstName = Field(body, "firstName") ?? user.FirstName;
            user.LastName = Field(body, "lastName") ?? user.LastName;
            user.ProfileCompleted = true;
            x.Json(200, new JValue(ProfileUpdatedMessage));
        }

        private void Login(Exchange x)
        {
            var body = x.JsonBody();
            var user = store.FindUser(Field(body, "email"));
            if (user == null || user.Password != Raw(body, "password"))
            {
                x.Message(401, "Unauthorized");
                return;
            }

            user.HasSignedIn = true;
            var tokens = store.IssueTokens(user);
            x.Json(200, new JObject
            {
                ["token"] = tokens.jwt,
                ["sisToken"] = tokens.sis,
                ["fbToken"] = tokens.fb,
                ["references"] = References(user),
                ["name"] = (user.FirstName + " " + user.LastName).Trim(),
                ["firstName"] = user.FirstName ?? string.Empty,
                ["lastName"] = user.LastName ?? string.Empty,
                ["first_time_login"] = !user.ProfileCompleted,
            });
        }

        private void ForgotPassword(Exchange x)
        {
            var user = store.FindUser(Field(x.JsonBody(), "email"));
            if (user == null)
            {
                x.Message(401, "User not found");
                return;
            }

            store.PasswordResetRequests.Add(user.Email);
            x.Message(200, "Password reset instructions have been sent to your email");
        }

        private void ChangePassword(Exchange x)
        {
            var body = x.JsonBody();
            var user = store.FindUser(Field(body, "email"));
            if (user == null || user.Password != Raw(body, "password"))
            {
                x.Message(401, "Unauthorized");
                return;
            }

            var newPassword = Raw(body, "newPassword");
            if (string.IsNullOrEmpty(newPassword))
            {
                x.Message(400, "newPassword is required");
                return;
            }

            user.Password = newPassword;
            x.Message(200, "Password changed successfully");
        }

        private void UserInfo(Exchange x, UserAccount user)
        {
            if (!store.SisTokenMatches(x.AuthorizationToken("JWT"), x.Header("X-SIS-TOKEN")))
            {
                x.Message(401, "Unauthorized");
                return;
            }
            x.Json(200, new JObject { ["references"] = References(user) });
        }

        private static JArray References(UserAccount user)
        {
            return new JArray(user.References.Select(r => r.ToJson()));
        }

        private void GetCache(Exchange x)
        {
            string value;
            if (x.Segments.Length != 3 || !store.CriticalInfo.TryGetValue(x.Segments[2], out value))
            {
                x.Message(404, "Not found");
                return;
            }
            x.Text(200, value, "text/plain");
        }

        private void PutCache(Exchange x)
        {
            var body = x.JsonBody();
            var key = Field(body, "key");
            var value = (body as JObject)?.GetValue("value", StringComparison.OrdinalIgnoreCase);
            if (string.IsNullOrEmpty(key) || value == null)
            {
                x.Message(400, "key and value are required");
                return;
            }
            store.CriticalInfo[key] = (string)value;
            x.Message(200, "Stored");
        }

        private void DeleteCache(Exchange x)
        {
            if (x.Segments.Length != 3 || !store.CriticalInfo.Remove(x.Segments[2]))
            {
                x.Message(404, "Not found");
                return;
            }
            x.Message(200, "Deleted");
        }

        private void OidInfo(Exchange x)
        {
            var oids = (x.JsonBody() as JObject)?["oids"] as JArray;
            if (oids == null)
            {
                x.Message(400, "oids are required");
                return;
            }

            var names = new JObject();
            foreach (var oid in oids.Select(o => (string)o))
            {
                var name = SnmpMessages.NameOfAdfOid(oid);
                if (name != null)
                    names[oid] = name;
            }
            x.Json(200, names);
        }

        private void EncryptConfig(Exchange x)
        {
            var body = x.JsonBody() as JObject;
            var engineId = Field(body, "engineID");
            var configs = body?["configs"] as JArray;
            // The app names the members in camel case (oid, value).
            Func<JToken, string, string> member = (c, name) => (string)(c as JObject)?.GetValue(name, StringComparison.OrdinalIgnoreCase);
            if (!SnmpMessages.IsHex(engineId) || configs == null ||
                configs.Any(c => !SnmpMessages.IsHex(member(c, "OID")) || !(member(c, "Value") == string.Empty || SnmpMessages.IsHex(member(c, "Value")))))
            {
                x.Message(400, "engineID and configs of hex OID and Value are required");
                return;
            }

            var userName = Field(body, "userName");
            x.Json(200, new JArray(configs.Select(c => SnmpMessages.BuildSet(engineId, userName, member(c, "OID"), member(c, "Value")))));
        }

        /// <summary>
        /// Keeps the hard key sets of the reader's configuration and adds a soft key set for each
        /// requested reference the user is authorised for.
        /// </summary>
        private void MobOnboarding(Exchange x, UserAccount user)
        {
            var body = x.JsonBody() as JObject;
            var references = (body?["customerReferences"] as JArray)?.Select(r => (string)r).ToList();
            Onboard(x, user, body, references, SnmpMessages.SeosPacsConfigurationOid);
        }

        private void SeosAdminOnboarding(Exchange x, UserAccount user)
        {
            var body = x.JsonBody() as JObject;
            var reference = Field(body, "customerReference");
            Onboard(x, user, body, reference == null ? null : new List<string> { reference }, SnmpMessages.SeosAdminConfigurationOid);
        }

        private void Onboard(Exchange x, UserAccount user, JObject body, List<string> references, string configurationOid)
        {
            var engineId = Field(body, "engineID");
            var sets = SnmpMessages.ParseConfigSets(Field(body, "existingSeosConfig"));
            if (!SnmpMessages.IsHex(engineId) || references == null || references.Count == 0 || sets == null)
            {
                x.Message(400, "engineID, customer references and a valid existingSeosConfig are required");
                return;
            }

            if (references.Any(r => !IsAuthorised(user, r)))
            {
                x.Message(403, "Customer reference is not authorised for this user");
                return;
            }

            var kept = sets.Where(s => !s[0].StartsWith(SnmpMessages.SoftKeyAdfPrefix, StringComparison.OrdinalIgnoreCase)).ToList();
            kept.AddRange(references.Select(SnmpMessages.SoftKeySet));
            var message = SnmpMessages.BuildSet(engineId, Field(body, "userName"), configurationOid, SnmpMessages.BuildConfigSets(kept));
            x.Json(200, new JArray(new JObject { ["value"] = message }));
        }

        private void KeyRollSync(Exchange x, UserAccount user)
        {
            var body = x.JsonBody();
            var reference = Field(body, "customerReference");
            if (!SnmpMessages.IsHex(Field(body, "engineID")) || string.IsNullOrEmpty(reference) || string.IsNullOrEmpty(Field(body, "verificationData")))
            {
                x.Message(400, "engineID, customerReference and verificationData are required");
                return;
            }

            if (!IsAuthorised(user, reference))
            {
                x.Message(403, "Customer reference is not authorised for this user");
                return;
            }
            x.Message(200, "Key roll synchronised");
        }

        private static bool IsAuthorised(UserAccount user, string reference)
        {
            return user.References.Any(r => string.Equals(r.Reference, reference, StringComparison.OrdinalIgnoreCase) && r.ExpiresOn > DateTime.UtcNow);
        }
    }
}
