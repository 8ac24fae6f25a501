using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.ArtemisManager.Helpers.JsonConverters;
using Newtonsoft.Json;

namespace QuaroFen.ArtemisManager.Models
{
    /// <summary>
    /// Reader details set by the user. The Signo license has no [JsonProperty], so it is not
    /// serialized.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class CustomUserReaderInfo
    {
        [JsonProperty]
        public CoreBoardInfo CoreBoardInfo { get; set; }

        /// <summary>
        /// SoftChargingProfile used to store Flex Soft Charging License
        /// </summary>
        [JsonProperty]
        public SoftChargingProfile SoftChargingProfile { get; set; }

        /// <summary>
        /// SignoSCLicense used to store Signo Soft Charging License
        /// </summary>
        public SignoSoftChargingLicense SignoSCLicense { get; set; }

        [JsonProperty]
        public HardwareInfo HardwareInfo { get; set; }

        /// <summary>
        /// Include forces the type to be written even when it has the enum's default value, so a
        /// reader of the JSON always finds it.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public SignoType SignoReaderType { get; set; }

    }
}
