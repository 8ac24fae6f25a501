/*
 * Serializes a configuration category as an id and display name pair, using opt-in JSON.
 */
using Newtonsoft.Json;

namespace QuaroFen.ArtemisManager.Portable.Models
{
    [JsonObject(MemberSerialization.OptIn)]
    public class ConfigurationCategory
    {
        [JsonProperty]
        public string Id { get; set; }

        [JsonProperty]
        public string Name { get; set; }
    }
}
