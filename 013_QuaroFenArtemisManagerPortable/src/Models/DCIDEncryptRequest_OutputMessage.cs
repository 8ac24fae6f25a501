/*
 * Maps camelCase JSON names to C# members through Json.NET JsonProperty attributes. A
 * DCIDEncryptResponse carries a status, a reason and an estimated completion number. It also holds
 * an ApplyDCIDMetadata that describes the request, device and user, and a list of DeviceCommand
 * entries, each an oid with a string value and type. ApplyConfigStatusInfo stands apart, pairing
 * an ApplyConfigStatus with the oids that succeeded and an index.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using QuaroFen.ArtemisManager.Enums;

namespace QuaroFen.ArtemisManager.Portable.Models
{
    public class ApplyConfigStatusInfo
    {
        [JsonProperty("commandExecStatus")]
        public ApplyConfigStatus CommandExecStatus;
        [JsonProperty("succeededOids")]
        public List<string> SucceededOids;
        /// <summary>
        /// A missing oidIndex leaves the default 0, the same as an explicit zero.
        /// </summary>
        [JsonProperty("oidIndex")]
        public int OidIndex;
    }

    public class ApplyDCIDMetadata
    {
        [JsonProperty("requestId")]
        public string RequestId;
        [JsonProperty("dcid")]
        public string Dcid;
        [JsonProperty("deviceId")]
        public string DeviceId;
        [JsonProperty("softwareVersion")]
        public string SoftwareVersion;
        [JsonProperty("hardwareVersion")]
        public string HardwareVersion;
        [JsonProperty("engineId")]
        public string EngineId;
        [JsonProperty("username")]
        public string Username;
        [JsonProperty("deviceType")]
        public string DeviceType;
        [JsonProperty("requester")]
        public string Requester;
        [JsonProperty("commandFormat")]
        public string CommandFormat;
        [JsonProperty("softChargingProfile")]
        public string SoftChargingProfile;
        /// <summary>
        /// Stays null when the JSON omits this key, so check it before iterating.
        /// </summary>
        [JsonProperty("discardedConfigurations")]
        public List<Models.DiscardedConfiguration> DiscardedConfigurations;
    }

    public class DCIDEncryptResponse
    {
        private string _status;
        private string _reason;
        private int _estimatedCompletion;
        private ApplyDCIDMetadata _metadata;
        private List<DeviceCommand> _deviceCommands;
        [JsonProperty("status")]
        public string Status { get { return _status; } set { _status = value; } }
        [JsonProperty("reason")]
        public string Reason { get { return _reason; } set { _reason = value; } }
        /// <summary>
        /// Because this is an int, a missing estimatedCompletion reads as 0.
        /// </summary>
        [JsonProperty("estimatedCompletion")]
        public int EstimatedCompletion { get { return _estimatedCompletion; } set { _estimatedCompletion = value; } }
        [JsonProperty("metadata")]
        public ApplyDCIDMetadata Metadata { get { return _metadata; } set { _metadata = value; } }
        [JsonProperty("deviceCommands")]
        public List<DeviceCommand> DeviceCommands { get { return _deviceCommands; } set { _deviceCommands = value; } }
    }

    public class DeviceCommand
    {
        private string _oid;
        private string _value;
        private string _type;
        /// <summary>
        /// Value is kept as text next to a separate type string, so any conversion depends on the
        /// caller reading Type.
        /// </summary>
        [JsonProperty("oid")]
        public string Oid { get { return _oid; } set { _oid = value; } }
        [JsonProperty("value")]
        public string Value { get { return _value; } set { _value = value; } }
        [JsonProperty("type")]
        public string Type { get { return _type; } set { _type = value; } }
    }
}
