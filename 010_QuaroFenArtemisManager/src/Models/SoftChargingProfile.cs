/*
 * Holds one string for the current soft charging profile, serialized under opt-in.
 */
using Newtonsoft.Json;

namespace QuaroFen.ArtemisManager.Models
{

    [JsonObject(MemberSerialization.OptIn)]
    public class SoftChargingProfile
    {
        [JsonProperty]
        public string CurrentSoftChargingProfile { get; set; }
    }
}
