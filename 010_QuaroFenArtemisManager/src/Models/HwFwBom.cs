/*
 * Json.NET data holder for one HwFwBom entry, a pair of strings read from "Type" and "CpuType".
 */
using System;
using Newtonsoft.Json;
using QuaroFen.ArtemisManager;
using System.Security.Cryptography;

namespace QuaroFen.ArtemisManager.Models
{
    public class HwFwBom
    {
        [JsonProperty("Type")]
        public string Type { get; set; }
        [JsonProperty("CpuType")]
        public string CpuType { get; set; }
    }
}
