/*
 * Json.NET data holder pairing an assembly "Name" with a "Version", both kept as plain strings
 * with no parsing or validation.
 */
using System;
using Newtonsoft.Json;
using QuaroFen.ArtemisManager.Helper;
using System.Runtime.CompilerServices;
using System.Reflection.Metadata;
using System.Security.Cryptography;

namespace QuaroFen.ArtemisManager.Models
{
    public class AssemblyList
    {
        [JsonProperty("Name")]
        public string Name { get; set; }
        [JsonProperty("Version")]
        public string Version { get; set; }
    }
}
