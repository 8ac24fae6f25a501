/*
 * Wraps a SamVersionInfo, copying CPU type, firmware id and version into read-only properties.
 * SamVersionInfoConverter shapes the JSON, and JsonIgnore keeps the wrapped message out.
 */
using System;
using Newtonsoft.Json;
using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.ArtemisManager.Helpers.JsonConverters;
using QuaroFen.ArtemisManager.Extensions;

namespace QuaroFen.ArtemisManager.Models
{
    [JsonConverter(typeof(SamVersionInfoConverter))]
    public class ResidentSAMVersionInfo
    {
        #region Properties
        public SamCPUType CPUType { get; }
        public string FirmwareId { get; }
        public Version Version { get; }
        [JsonIgnore]
        public SamVersionInfo SamVersionInfo { get; }
        #endregion

        public ResidentSAMVersionInfo(SamVersionInfo versionInfo)
        {
            CPUType = versionInfo.SamCPUType;
            // A null FirmwareId yields null here rather than an exception.
            FirmwareId = versionInfo.FirmwareId?.ToHex();
            Version = versionInfo.Version();
            SamVersionInfo = versionInfo;
        }
    }
}
