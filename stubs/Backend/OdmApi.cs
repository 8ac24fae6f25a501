// Part of the stand-in for the backend servers: device management (ODM). Configurations (DCIDs)
// are created from posted OID lists or key configurations; generate-command turns a DCID into
// SNMP messages for the reader's engine; devices keep the DCIDs applied to them and their
// software version. Paths and statuses as DistributedDeviceManagementService reads them.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Backend
{
    internal class OdmApi
    {
        private readonly BackendStore store;

        public OdmApi(BackendStore store)
        {
            this.store = store;
        }

        public void Handle(Exchange x)
        {
            var s = x.Segments;
            if (s.Length > 0 && s[0] == "api")
                s = s.Skip(1).ToArray();

            lock (store.Sync)
            {
                // A request that carries a token must carry a live one; device management does not
                // require one.
                var bearer = x.AuthorizationToken("Bearer");
                if (bearer != null && store.UserOfToken(bearer, TokenKind.Jwt) == null)
                {
                    x.Message(401, "Unauthorized");
                    return;
                }

                var route = x.Method + " " + string.Join("/", s.Select((seg, i) => IsVariable(s, i) ? "*" : seg));
                switch (route)
                {
                    case "POST ddm/login": Login(x); return;
                    case "GET device/*": GetDevice(x, s[1]); return;
                    case "GET device/*/configuration-history": GetHistory(x, s[1]); return;
                    case "POST device/*/configuration": ApplyToDevice(x, s[1]); return;
                    case "POST device/*/software-version": SoftwareVersion(x, s[1]); return;
                    case "POST configuration": CreateConfiguration(x); return;
                    case "GET configuration/*/fullconfig": FullConfiguration(x, s[1]); return;
                    case "GET configuration/key/*": Keyset(x, s[2]); return;
                    case "POST configuration/*/actions/generate-command": GenerateCommand(x, s[1]); return;
                    case "GET configuration/*/command-request/*": GetCommandRequest(x, s[1], s[3]); return;
                    case "POST configuration/*/command-request/*/exec-status": ExecStatus(x, s[1], s[3]); return;
                    case "POST inspection-logs": InspectionLog(x); return;
                }
            }
            x.Message(404, "Not found");
        }

        /// <summary>Which segments are identifiers: device/{uuid}, configuration/{dcid}, configuration/key/{ref}, command-request/{id}.</summary>
        private static bool IsVariable(string[] s, int i)
        {
            if (i == 0)
                return false;
            if (s[0] == "configuration" && i == 1 && s[1] == "key")
                return false;
            if (s[0] == "configuration" && s.Length > 1 && s[1] == "key")
                return i == 2;
            return i == 1 && (s[0] == "device" || s[0] == "configuration") || i == 3 && s[2] == "command-request";
        }

        private void Login(Exchange x)
        {
            var body = x.JsonBody() as JObject;
            var user = store.FindUser((string)body?["username"]);
            if (user == null)
            {
                x.Message(401, "invalid user");
                return;
            }
            if (user.Password != (string)body["password"])
            {
                x.Message(401, "Unauthorized");
                return;
            }

            var tokens = store.IssueTokens(user);
            x.Json(200, new JObject { ["token"] = tokens.jwt, ["sisToken"] = tokens.sis });
        }

        private void GetDevice(Exchange x, string uuid)
        {
            JObject device;
            if (!store.Devices.TryGetValue(uuid, out device))
            {
                x.Message(404, "Device not found");
                return;
            }
            x.Json(200, device);
        }

        /// <summary>Newest first; a device without history (or not yet known) has an empty one.</summary>
        private void GetHistory(Exchange x, string uuid)
        {
            List<JObject> history;
            var list = store.DeviceHistory.TryGetValue(uuid, out history) ? history : new List<JObject>();
            x.Json(200, new JArray(list.AsEnumerable().Reverse()));
        }

        private JObject DeviceOf(string uuid)
        {
            JObject device;
            if (!store.Devices.TryGetValue(uuid, out device))
            {
                store.RegisterDevice(uuid, null, null);
                device = store.Devices[uuid];
            }
            device["information"]["modified"]["dateTime"] = DateTime.UtcNow;
            return device;
        }

        private void ApplyToDevice(Exchange x, string uuid)
        {
            var body = x.JsonBody() as JObject;
            var dcid = (string)body?["DCID"];
            if (string.IsNullOrEmpty(dcid) || !store.Configurations.ContainsKey(dcid))
            {
                x.Message(404, "Configuration not found");
                return;
            }

            var entry = new JObject { ["id"] = dcid, ["dateTime"] = (string)body["Timestamp"] ?? DateTime.UtcNow.ToString("o") };
            var device = DeviceOf(uuid);
            device["configuration"] = entry.DeepClone();
            List<JObject> history;
            if (!store.DeviceHistory.TryGetValue(uuid, out history))
                store.DeviceHistory[uuid] = history = new List<JObject>();
            history.Add(entry);
            x.Json(200, device);
        }

        private void SoftwareVersion(Exchange x, string uuid)
        {
            var body = x.JsonBody() as JObject;
            var version = (string)body?["version"];
            if (string.IsNullOrEmpty(version))
            {
                x.Message(400, "version is required");
                return;
            }

            var device = DeviceOf(uuid);
            device["software"] = new JObject { ["version"] = version, ["dateTime"] = (string)body["timestamp"] ?? DateTime.UtcNow.ToString("o") };
            x.Json(200, device);
        }

        /// <summary>
        /// Either {oidList:{oids:[{OID,Value}]}, metaData:{...}} or a key configuration object;
        /// answers 201 with the new DCID as the last segment of Location.
        /// </summary>
        private void CreateConfiguration(Exchange x)
        {
            var body = x.JsonBody() as JObject;
            if (body == null || !body.HasValues)
            {
                x.Message(400, "A configuration object is required");
                return;
            }

            var oids = new JArray();
            JObject baseConfiguration;
            if (body["oidList"] is JObject oidList)
            {
                var list = oidList["oids"] as JArray;
                if (list == null || list.Count == 0 || list.Any(o => !SnmpMessages.IsHex((string)o["OID"]) || !SnmpMessages.IsHex((string)o["Value"])))
                {
                    x.Message(400, "oidList.oids must hold hex OID and Value pairs");
                    return;
                }
                foreach (var o in list)
                    oids.Add(new JObject { ["oid"] = (string)o["OID"], ["value"] = (string)o["Value"], ["oidType"] = "configuration" });
                baseConfiguration = new JObject { ["metaData"] = body["metaData"]?.DeepClone() ?? new JObject() };
            }
            else
            {
                baseConfiguration = (JObject)body.DeepClone();
            }

            var dcid = NewDcid();
            store.Configurations[dcid] = new JObject
            {
                ["id"] = dcid,
                ["baseConfiguration"] = baseConfiguration,
                ["baseConfigurationOID"] = new JObject { ["oids"] = oids },
                ["created"] = DateTime.UtcNow.ToString("o"),
            };
            x.Location(store.BaseUrl + "configuration/" + dcid);
            x.Json(201, new JObject { ["id"] = dcid });
        }

        /// <summary>Six upper-case letters and digits, the form the app's DCID entry takes.</summary>
        private string NewDcid()
        {
            const string characters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            string dcid;
            var random = new Random();
            do
            {
                dcid = new string(Enumerable.Range(0, 6).Select(i => characters[random.Next(characters.Length)]).ToArray());
            } while (store.Configurations.ContainsKey(dcid));
            return dcid;
        }

        private void FullConfiguration(Exchange x, string dcid)
        {
            JObject configuration;
            if (!store.Configurations.TryGetValue(dcid, out configuration))
            {
                x.Message(404, "Configuration not found");
                return;
            }
            x.Json(200, configuration);
        }

        /// <summary>A key reference is known once an account has authorised it for some user.</summary>
        private void Keyset(Exchange x, string reference)
        {
            if (!KnownReference(reference))
            {
                x.Message(404, "Key reference not found");
                return;
            }
            x.Json(200, new JObject { ["name"] = reference.ToUpperInvariant(), ["status"] = "ACTIVE", ["ecp"] = null, ["aid"] = null });
        }

        private bool KnownReference(string reference)
        {
            return store.AllReferences().Any(r => string.Equals(r.Reference, reference, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// 202 with the Location of a new command request; 409 with the Location of the open one
        /// when the same DCID is already being applied to that device.
        /// </summary>
        private void GenerateCommand(Exchange x, string dcid)
        {
            JObject configuration;
            if (!store.Configurations.TryGetValue(dcid, out configuration))
            {
                x.Message(404, "Configuration not found");
                return;
            }

            var body = x.JsonBody() as JObject;
            var uuid = (string)body?["uuid"];
            var engineId = (string)body?["engineId"];
            var userName = (string)body?["userName"];
            if (string.IsNullOrEmpty(uuid) || !SnmpMessages.IsHex(engineId) || string.IsNullOrEmpty(userName))
            {
                x.Message(400, "uuid, engineId and userName are required");
                return;
            }

            var open = store.CommandRequests.Values.FirstOrDefault(r => r.Dcid == dcid && string.Equals(r.DeviceId, uuid, StringComparison.OrdinalIgnoreCase) && r.ExecStatus == null);
            if (open != null)
            {
                x.Location(CommandRequestUrl(open));
                x.Message(409, "A command request for this configuration and device is open");
                return;
            }

            var commands = new JArray();
            foreach (var oid in (JArray)configuration["baseConfigurationOID"]["oids"])
            {
                if ((string)oid["oidType"] != "configuration")
                    continue;
                commands.Add(new JObject
                {
                    ["oid"] = null,
                    ["value"] = SnmpMessages.BuildSet(engineId, userName, (string)oid["oid"], (string)oid["value"]),
                    ["type"] = "SNMP",
                });
            }

            var request = new CommandRequest
            {
                RequestId = store.NextId("REQ"),
                Dcid = dcid,
                DeviceId = uuid,
                EngineId = engineId,
                UserName = userName,
                SoftwareVersion = (string)body["softwareVersion"],
                SecurityDomains = (body["securityDomains"] as JArray)?.Select(d => (string)d).ToList() ?? new List<string>(),
                DeviceCommands = commands,
            };
            store.CommandRequests[request.RequestId] = request;
            x.Location(CommandRequestUrl(request));
            x.Message(202, "Accepted");
        }

        private string CommandRequestUrl(CommandRequest request)
        {
            return store.BaseUrl + "configuration/" + request.Dcid + "/command-request/" + request.RequestId;
        }

        private void GetCommandRequest(Exchange x, string dcid, string requestId)
        {
            CommandRequest request;
            if (!store.CommandRequests.TryGetValue(requestId, out request) || !string.Equals(request.Dcid, dcid, StringComparison.OrdinalIgnoreCase))
            {
                x.Message(404, "Command request not found");
                return;
            }

            x.Json(200, new JObject
            {
                ["status"] = "COMPLETED",
                ["reason"] = null,
                ["estimatedCompletion"] = 0,
                ["metadata"] = new JObject
                {
                    ["requestId"] = request.RequestId,
                    ["dcid"] = request.Dcid,
                    ["deviceId"] = request.DeviceId,
                    ["softwareVersion"] = request.SoftwareVersion,
                    ["engineId"] = request.EngineId,
                    ["username"] = request.UserName,
                    ["commandFormat"] = "SNMP",
                },
                ["deviceCommands"] = request.DeviceCommands.DeepClone(),
            });
        }

        private void ExecStatus(Exchange x, string dcid, string requestId)
        {
            CommandRequest request;
            if (!store.CommandRequests.TryGetValue(requestId, out request) || !string.Equals(request.Dcid, dcid, StringComparison.OrdinalIgnoreCase))
            {
                x.Message(404, "Command request not found");
                return;
            }

            var body = x.JsonBody() as JObject;
            var status = (string)body?["commandExecStatus"];
            if (string.IsNullOrEmpty(status))
            {
                x.Message(400, "commandExecStatus is required");
                return;
            }

            request.ExecStatus = status;
            request.SucceededOids = body["succeededOids"]?.DeepClone();
            x.Message(200, "Status recorded");
        }

        private void InspectionLog(Exchange x)
        {
            var body = x.JsonBody() as JObject;
            if (body == null || body["ReaderInfo"] == null)
            {
                x.Message(400, "An inspection log with ReaderInfo is required");
                return;
            }

            var requestId = store.NextId("INS");
            store.InspectionLogs[requestId] = body;
            x.Text(200, requestId, "text/plain");
        }
    }
}
