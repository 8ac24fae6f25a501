/*
 * Holds one discarded configuration entry as seven string fields. Newtonsoft reads and writes them
 * under explicit PascalCase keys such as "OID" and "DotLimitedName".
 */
using QuaroFen.ArtemisManager.Models;
using Newtonsoft.Json;

namespace QuaroFen.ArtemisManager.Portable.Models
{
    public class DiscardedConfiguration
    {
        /// <summary>
        /// These are public fields, not properties. Each attribute fixes the JSON key to this exact
        /// casing.
        /// </summary>
        [JsonProperty("OID")]
        public string OID;
        [JsonProperty("Name")]
        public string Name;
        [JsonProperty("OIDType")]
        public string OIDType;
        [JsonProperty("Value")]
        public string Value;
        [JsonProperty("KeySet")]
        public string KeySet;
        [JsonProperty("KeySetRef")]
        public string KeySetRef;
        [JsonProperty("DotLimitedName")]
        public string DotLimitedName;
    }
}
