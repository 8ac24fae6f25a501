/*
 * Json.NET data holder with the same "Number" and "Revision" string members as AgilePart;
 * HardwareIdentificationGroup keeps a list of these.
 */
using Newtonsoft.Json;
using QuaroFen.ArtemisManager.Helper;
using System.Runtime.CompilerServices;
using System.Reflection.Metadata;
using System.Security.Cryptography;

namespace QuaroFen.ArtemisManager.Models
{
    public class AgilePartList
    {
        [JsonProperty("Number")]
        public string Number { get; set; }
        [JsonProperty("Revision")]
        public string Revision { get; set; }
    }
}
