/*
 * Holds free-text comments, read from and written to the JSON key "comments".
 */
using Newtonsoft.Json;

namespace QuaroFen.ArtemisManager.Portable.Models
{
    public class CustomProperties
    {
        [JsonProperty("comments")]
        public string Comments { get; set; }
    }
}
