/*
 * Data model for a connection; opt-in serialization writes only email (through a custom converter)
 * and name to JSON.
 */
using QuaroFen.ArtemisManager.Portal.Helpers.JsonConverters;
using Newtonsoft.Json;

namespace QuaroFen.ArtemisManager.Portable.Models.AWS
{
    [JsonObject(MemberSerialization.OptIn)]
    public class Connection
    {
        [JsonProperty]
        [JsonConverter(typeof(EmailConverter))]
        public Email email { get; set; }

        [JsonProperty]
        public string name { get; set; }

        /// <summary>
        /// Has no [JsonProperty], so opt-in serialization skips it.
        /// </summary>
        public string id { get; set; }
    }

}
