using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace QuaroFen.ArtemisManager.Portable.Models
{
    /// <summary>
    /// Data transfer object, use this when there is a need to create new device
    /// </summary>
    public class DeviceDTO: IEquatable<DeviceDTO>
    {
        /// <summary>
        /// Device identifier
        /// </summary>
        [JsonProperty("deviceIdentifier")]
        public string DeviceIdentifier { get; set; }

        /// <summary>
        /// Device Type
        /// </summary>
        [JsonProperty("deviceType")]
        public string DeviceType { get; set; }

        /// <summary>
        /// Hardware Version
        /// </summary>
        [JsonProperty("hardwareVersion")]
        public string HardwareVersion { get; set; }

        /// <summary>
        /// Comments for the device
        /// </summary>
        [JsonProperty("comments")]
        public string Comments { get; set; }

        /// <summary>
        /// Customer ID (optional)
        /// </summary>
        [JsonProperty("customerId")]
        public int? CustomerId { get; set; }

        /// <summary>
        /// EBS Customer ID (optional)
        /// </summary>
        [JsonProperty("ebsCustomerId")]
        public long? EbsCustomerId { get; set; }

        /// <summary>
        /// User name that has created this device
        /// </summary>
        [JsonProperty("createdBy")]
        public string CreatedBy { get; set; }

        /// <summary>
        /// User name that has modified this device
        /// </summary>
        [JsonProperty("modifiedBy")]
        public string ModifiedBy { get; set; }

        /// <summary>
        /// Timestamp when the device has been created
        /// </summary>
        [JsonProperty("createdTimestamp")]
        public DateTime? CreatedTimestamp { get; set; }

        /// <summary>
        /// Timestamp when the device has been modified
        /// </summary>
        [JsonProperty("modifiedTimestamp")]
        public DateTime? ModifiedTimestamp { get; set; }

        /// <summary>
        /// Device configuration history
        /// </summary>
        [JsonProperty("deviceConfigurationHistory")]
        public List<DeviceConfigurationHistoryDTO> DeviceConfigurationHistory { get; set; }

        /// <summary>
        /// Defers to object.Equals, so only the same instance is equal. Matching field values do
        /// not count, and neither do identical DeviceConfigurationHistory lists. Because
        /// List.Contains, IndexOf and Remove use IEquatable through the default comparer, they find
        /// only the exact object added. A deserialized copy of a device will not match the instance
        /// already held. GetHashCode is inherited too, so dictionary and set lookups also go by
        /// instance.
        /// </summary>
        public bool Equals(DeviceDTO other)
        {
            return base.Equals(other);
        }

        
    }


}
