/*
 * Carries an id, a description and free-form JSON properties. Opt-in serialization writes all
 * three, keeping Properties as a JObject tree.
 */
using QuaroFen.ArtemisManager.Helpers.JsonConverters;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace QuaroFen.ArtemisManager.Models
{
    [JsonObject(MemberSerialization.OptIn)]
    public class ConfigurationItemInfo
    {
        [JsonProperty]
        public string Id { get; set; }

        [JsonProperty]
        public string Description { get; set; }

        [JsonProperty]
        public JObject Properties { get; set; }
    }
}
