/*
 * Carries device metadata to and from JSON. Opt-in mode serializes only the members marked
 * JsonProperty, and each uses its own camelCase name as the key.
 */
namespace QuaroFen.ArtemisManager.Portable.Models
{
    using Newtonsoft.Json;

    [JsonObject(MemberSerialization.OptIn)]
    public class DDMMetadata
    {
        [JsonProperty]
        public string deviceType { get; set; }

        [JsonProperty]
        public string softwareVersion { get; set; }
        [JsonProperty]
        public string name { get; set; }
        [JsonProperty]
        public string comments { get; set; }
        [JsonProperty]
        public string status { get; set; }
        /// <summary>
        /// This is not nullable, so an unset value still serializes as 0.
        /// </summary>
        [JsonProperty]
        public int customerId { get; set; }
    }
}
