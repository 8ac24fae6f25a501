/*
 * Plain Json.NET data holder for a part identified by a "Number" and "Revision" string pair; it
 * carries no logic.
 */
using Newtonsoft.Json;
using QuaroFen.ArtemisManager.Helper;
using System.Runtime.CompilerServices;
using System.Reflection.Metadata;
using System.Security.Cryptography;

namespace QuaroFen.ArtemisManager.Models
{
    public class AgilePart
    {
        [JsonProperty("Number")]
        public string Number { get; set; }
        [JsonProperty("Revision")]
        public string Revision { get; set; }
    }
}
