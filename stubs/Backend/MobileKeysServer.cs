// Part of the stand-in for the backend servers: the mobile-keys server that the phone's mobile-keys
// SDK calls (mobilekeys/...). An invitation code that the backend issued to a technician registers
// the phone as a new endpoint; the endpoint's keys are the Seos admin keys of the unexpired key
// references issued to it, each named by the ADF OID of the reference's soft key.
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Backend
{
    internal class MobileKeysServer
    {
        private readonly BackendStore store;

        public MobileKeysServer(BackendStore store)
        {
            this.store = store;
        }

        public void Handle(Exchange x)
        {
            lock (store.Sync)
            {
                if (x.Method == "POST" && x.Segments.Length == 2 && x.Segments[1] == "endpoints")
                {
                    var endpointId = store.RegisterEndpoint((string)(x.JsonBody() as JObject)?["invitationCode"]);
                    if (endpointId == null)
                        x.Message(404, "Invitation code not found");
                    else
                        x.Json(200, new JObject { ["endpointId"] = endpointId });
                    return;
                }

                if (x.Method == "GET" && x.Segments.Length == 4 && x.Segments[1] == "endpoints" && x.Segments[3] == "keys")
                {
                    var issued = store.IssuedTo(x.Segments[2]);
                    if (issued == null)
                        x.Message(404, "Endpoint not found");
                    else
                        x.Json(200, new JArray(issued.Select(r => new JObject { ["oid"] = SnmpMessages.KeyAdfOid(r.Reference, true), ["label"] = r.Reference })));
                    return;
                }
            }
            x.Message(404, "Not found");
        }
    }
}
