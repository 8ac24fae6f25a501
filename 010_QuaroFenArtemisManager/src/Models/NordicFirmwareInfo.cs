/*
 * Holds firmware records, a chip type string and a version. Only the version uses a custom
 * converter, WorkAroundVersionConverter; the rest get default JSON handling.
 */
using System;
using System.Collections.Generic;
using QuaroFen.ArtemisManager.Helpers.JsonConverters;
using QuaroFen.ArtemisManager.Services;
using Newtonsoft.Json;
using Plugin.SeosAdmin.Abstractions.NET;

namespace QuaroFen.ArtemisManager.Models
{
    public class NordicFirmwareInfo
    {
        [JsonConverter(typeof(WorkAroundVersionConverter))]
        public Version FirmwareVersion { get; set; }

        public string ChipType { get; set; }
        public List<byte[]> Records { get; set; }
    }

}
