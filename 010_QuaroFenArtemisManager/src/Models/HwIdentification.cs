/*
 * Json.NET data holder for hardware identification: two model identifier strings and a flag read
 * from "ArtemisLfPresence".
 */
using Newtonsoft.Json;
using QuaroFen.ArtemisManager;
using System.Security.Cryptography;

namespace QuaroFen.ArtemisManager.Models
{
    public class HwIdentification
    {
        [JsonProperty("ArtemisSignoModelIdent")]
        public string ArtemisSignoModelIdent { get; set; }
        [JsonProperty("ArtemisKeypadModelId")]
        public string ArtemisKeypadModelId { get; set; }
        /// <summary>
        /// When the key is absent the flag stays false, the bool default.
        /// </summary>
        [JsonProperty("ArtemisLfPresence")]
        public bool ArtemisLfPresence { get; set; }
    }
}
