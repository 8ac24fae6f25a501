/*
 * Json.NET data holder for an artifact: an id, a type, and string lists of upgrade items and
 * files.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using QuaroFen.ArtemisManager.Helper;
using System.Runtime.CompilerServices;
using System.Reflection.Metadata;


namespace QuaroFen.ArtemisManager.Models
{
    public class Artifact
    {
        [JsonProperty("ArtifactId")]
        public string ArtifactId { get; set; }
        [JsonProperty("ArtifactType")]
        public string ArtifactType { get; set; }
        /// <summary>
        /// Both lists stay null when the JSON omits them, since no initializer sets them.
        /// </summary>
        [JsonProperty("UpgradeItems")]
        public List<string> UpgradeItems { get; set; }
        [JsonProperty("Files")]
        public List<string> Files { get; set; }
    }
}
