/*
 * Json.NET data holder that names a firmware item and lists its ItemType entries; ItemTypes stays
 * null when the JSON omits it.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using QuaroFen.ArtemisManager.Helper;
using System.Runtime.CompilerServices;
using System.Reflection.Metadata;
using System.Security.Cryptography;

namespace QuaroFen.ArtemisManager.Models
{
    public class FirmwareDefinition
    {
        [JsonProperty("ItemName")]
        public string ItemName { get; set; }
        [JsonProperty("ItemTypes")]
        public List<ItemType> ItemTypes { get; set; }
    }
}
