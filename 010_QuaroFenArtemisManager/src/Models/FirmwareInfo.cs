/*
 * Holds SAM firmware records with their version, and a summary of a reader's resident components
 * for JSON. FirmwareInfo uses opt-in serialization, so only members marked JsonProperty are
 * written.
 */
using System;
using System.Collections.Generic;
using QuaroFen.ArtemisManager.Helpers.JsonConverters;
using Newtonsoft.Json;

namespace QuaroFen.ArtemisManager.Models
{
    /// <summary>
    /// SamFirmwareInfo has no opt-in attribute, so both of its properties are serialized.
    /// </summary>
    public class SamFirmwareInfo
    {
        public List<byte[]> Records { get; set; }
        [JsonConverter(typeof(WorkAroundVersionConverter))]
        public Version FirmwareVersion { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class FirmwareInfo
    {
        /// <summary>
        /// Json serialization version
        /// </summary>
        [JsonProperty]
        public int Version { get { return 1; } }

        [JsonProperty]
        public ResidentCoreVersionInfo Core { get; set; }

        [JsonProperty]
        public ResidentSAMVersionInfo Sam { get; set; }

        [JsonProperty]
        public Version SmartModule { get; set; }

        [JsonProperty]
        public Version SideCar { get; set; }

        [JsonProperty]
        public Version Nordic { get; set; }

        [JsonProperty]
        public string NordicMemory { get; set; }

        /// <summary>
        /// SCProfile and SignoSCLicense lack JsonProperty, so they stay in memory and are left out
        /// of the JSON.
        /// </summary>
        public SoftChargingProfile SCProfile { get; set; }

        public SignoSoftChargingLicense SignoSCLicense { get; set; }

        [JsonProperty]
        public SignoType SignoReaderType { get; set; }

        [JsonProperty]
        public Version LF { get; set; }

        [JsonProperty]
        public Version KeyPad { get; set; }

        [JsonProperty]
        public string BluetoothSmart { get; set; }
    }
}
