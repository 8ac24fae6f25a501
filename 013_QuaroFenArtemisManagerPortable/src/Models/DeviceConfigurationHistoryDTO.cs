using Newtonsoft.Json;
using System;

namespace QuaroFen.ArtemisManager.Portable.Models
{
    /// <summary>
    /// Data transfer object for device configuration history, use this when there is a need to create new device configuration history associated with an existing device
    /// </summary>
    public class DeviceConfigurationHistoryDTO: IEquatable<DeviceConfigurationHistoryDTO>
    {
        /// <summary>
        /// Device configuration identifier
        /// </summary>
        [JsonProperty("id")]
        public string DeviceConfigurationIdentifier { get; set; }

        /// <summary>
        /// Timestamp of the device configuration
        /// </summary>
        [JsonProperty("dateTime")]
        public DateTime? Timestamp { get; set; }

        /// <summary>
        /// Defers to object.Equals, so this is reference equality. Two instances with the same
        /// identifier and timestamp are not equal, and null gives false.
        /// </summary>
        public bool Equals(DeviceConfigurationHistoryDTO other)
        {
            return base.Equals(other);
        }

    }
}
