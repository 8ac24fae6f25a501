/*
 * Describes a firmware release and its upgrade rules: whether an upgrade, a standard-reader
 * upgrade or configuration without upgrade is possible, and the minimum module version each
 * upgrade path needs. Opt-in serialization leaves SAM and Core out.
 */
using System;
using QuaroFen.Asn1.Messaging.Artemis;
using Newtonsoft.Json;

namespace QuaroFen.ArtemisManager.Portable.Models
{
    [JsonObject(MemberSerialization.OptIn)]
    public class FirmwareReleaseInfo
    {
        [JsonProperty]
        public string ReleaseName { get; set; }

        /// <summary>
        /// Gets the firmware version.
        /// Not serializable
        /// </summary>
        public SamVersionInfo SAM { get; set; }

        /// <summary>
        /// Like SAM, this has no JsonProperty, so it is neither written nor read by JSON.
        /// </summary>
        public CoreVersionInfo Core { get; set; }

        [JsonProperty]
        public bool IsR7 { get; set; }

        [JsonProperty]
        public bool CanUpgrade { get; set; }

        [JsonProperty]
        public bool CanUpgradeStandardReader { get; set; }

        [JsonProperty]
        public bool CanConfigureWithOutUpgrade { get; set; }

        [JsonProperty]
        public Version MinModuleVersionRequiredForStandardReaderUpgrade { get; set; }

        [JsonProperty]
        public Version MinModuleVersionRequiredForUpgrade { get; set; }
    }
}
