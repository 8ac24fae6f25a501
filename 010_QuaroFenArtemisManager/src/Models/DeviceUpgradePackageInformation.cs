using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace QuaroFen.ArtemisManager.Models
{
    /// <summary>
    /// Describes one file in the package and the CPU type it applies to.
    /// </summary>
    public class ItemType
    {
        /// <summary>
        /// Gets or sets the CPU type that this file is allowed to be applied to.
        /// </summary>
        [JsonProperty("CpuType")] 
        public string CpuType { get; set; }
        /// <summary>
        /// Gets or sets the version of the package.
        /// </summary>
        [JsonProperty("Version")]
        public string Version { get; set; }
        /// <summary>
        /// Gets or sets the firmware ID for the upgrade package.
        /// </summary>
        [JsonProperty("FirmwareID")]
        public string FirmwareID { get; set; }

        /// <summary>
        /// Gets the release notes for this package.
        /// </summary>
        [JsonProperty("AssemblyList")]
        public List<AssemblyList> AssemblyList { get; set; }
    }

    public class Prerequisites
    {
        /// <summary>
        /// Release identifiers stay as plain strings with no parsing or ordering. Any match against
        /// a device's current release must use the same text form.
        /// </summary>
        [JsonProperty("BaseReleases")]
        public List<string> BaseReleases { get; set; }
    }

    /// <summary>
    /// One step of a field upgrade. All three values are kept as the raw strings from the metadata,
    /// so any checking of them against known values happens wherever they are consumed.
    /// </summary>
    public class UpgradeStage
    {
        /// <summary>
        /// Gets or sets the description of this upgrade stage.
        /// </summary>
        [JsonProperty("Description")] 
        public string Description { get; set; }
        /// <summary>
        /// Gets or sets the artifact ID that this upgrade stage is applicable for.
        /// </summary>
        [JsonProperty("ArtifactId")]
        public string ArtifactId { get; set; }
        /// <summary>
        /// Gets or sets the upgrade type of this upgrade stage.
        /// </summary>
        [JsonProperty("UpgradeType")]
        public string UpgradeType { get; set; }
    }

    /// <summary>
    /// Connects the hardware groups that can take this upgrade to the releases they must already
    /// run and the stages used to apply it.
    /// </summary>
    public class UpgradeMethodGroup
    {
        /// <summary>
        /// Newtonsoft leaves this null, not empty, when the key is absent, so callers must check
        /// for null before treating it as a list of groups.
        /// </summary>
        [JsonProperty("HwGroupList")]
        public List<string> HwGroupList { get; set; }
        [JsonProperty("AgilePart")]
        public AgilePart AgilePart { get; set; }

        /// <summary>
        /// Gets or sets the prerequisites of this upgrade method group.
        /// </summary>
        [JsonProperty("Prerequisites")] 
        public Prerequisites Prerequisites { get; set; }
        /// <summary>
        /// Gets the upgrade stages for this upgrade method group.
        /// </summary>
        [JsonProperty("UpgradeStages")]
        public List<UpgradeStage> UpgradeStages { get; set; }
    }

    /// <summary>
    /// Acts as a wrapper for the "InField" JSON object. It holds nothing beyond the list of method
    /// groups.
    /// </summary>
    public class InField
    {
        /// <summary>
        /// Gets or sets the collection of upgrade method groups that this AVI file is meant for.
        /// </summary>
        [JsonProperty("UpgradeMethodGroups")]
        public List<UpgradeMethodGroup> UpgradeMethodGroups { get; set; }
    }

    public class Upgrade
    {
        /// <summary>
        /// Gets or sets the upgrade that is meant to be applied in the field to the device.
        /// </summary>
        [JsonProperty("InField")] 
        public InField InField { get; set; }
    }

    public class SupportedHw
    {
        /// <summary>
        /// Gets or sets the list of hardware identification groups that this upgrade package is meant for.
        /// </summary>
        [JsonProperty("HardwareIdentificationGroups")]
        public List<HardwareIdentificationGroup> HardwareIdentificationGroups { get; set; }
    }

}
