/*
 * Pairs an OID string with a value string, both written to JSON.
 */
using Newtonsoft.Json;

namespace QuaroFen.ArtemisManager.Models
{
    public class OidValue
    {
        [JsonProperty]
        public string OID { get; set; }

        [JsonProperty]
        public string Value { get; set; }
    }
}
