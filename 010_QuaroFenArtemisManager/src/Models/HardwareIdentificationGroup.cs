/*
 * Json.NET data holder for one named hardware group: its part list, a single HwIdentification
 * object and a list of HwFwBom entries.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using QuaroFen.ArtemisManager;
using System.Security.Cryptography;

namespace QuaroFen.ArtemisManager.Models
{
    public class HardwareIdentificationGroup
    {
        [JsonProperty("HwGroupName")]
        public string HwGroupName { get; set; }
        /// <summary>
        /// Keys missing from the JSON leave these members null.
        /// </summary>
        [JsonProperty("AgilePartList")]
        public List<AgilePartList> AgilePartList { get; set; }
        [JsonProperty("HwIdentification")]
        public HwIdentification HwIdentification { get; set; }
        [JsonProperty("HwFwBom")]
        public List<HwFwBom> HwFwBom { get; set; }

    }
}
