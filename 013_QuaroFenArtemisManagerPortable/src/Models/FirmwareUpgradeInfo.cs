using System;
using QuaroFen.ArtemisManager.Models;
using Newtonsoft.Json;

namespace QuaroFen.ArtemisManager.Portable.Models
{
    /// <summary>
    /// Information reported for a firmware upgrade or downgrade of a reader.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class FirmwareUpgradeInfo
    {
        [JsonProperty]
        public int Version => 1;

        [JsonProperty]
        public DateTime SubmittedOn => DateTime.UtcNow;

        [JsonProperty]
        public UserAuthenticationInfo TechnicianInfo { get; set; }

        [JsonProperty]
        public SeosAdminInfo SeosAdminInfo { get; set; }

        [JsonProperty]
        public ReaderInfo ReaderInfo { get; set; }

        /// <summary>
        /// The release the reader was brought to.
        /// </summary>
        [JsonProperty]
        public AssetInfo AvailableRelease { get; set; }

        /// <summary>
        /// Whether the upgrade ended in success.
        /// </summary>
        [JsonProperty]
        public bool Successful { get; set; }

        // Audit
        [JsonProperty]
        public GeoLocationInfo GeoLocationInfo { get; set; }
    }
}
