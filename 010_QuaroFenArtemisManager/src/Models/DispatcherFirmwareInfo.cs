/*
 * Holds firmware records as byte arrays with their version. The version is serialized through
 * WorkAroundVersionConverter and the records by default handling.
 */
using System;
using System.Collections.Generic;
using QuaroFen.ArtemisManager.Helpers.JsonConverters;
using QuaroFen.ArtemisManager.Services;
using Newtonsoft.Json;

namespace QuaroFen.ArtemisManager.Models
{
    public class DispatcherFirmwareInfo
    {
        public List<byte[]> Records { get; set; }

        [JsonConverter(typeof(WorkAroundVersionConverter))]
        public Version FirmwareVersion { get; set; }
    }
}
