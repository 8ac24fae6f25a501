/*
 * Defines a JSON request body that carries one "oids" array of OidValue entries.
 */
using QuaroFen.ArtemisManager.Models;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace QuaroFen.ArtemisManager.Portable.Models
{
    public class DCIDRequest
    {
        [JsonProperty("oids")]
        public List<OidValue> OIDS { get; set; }
    }
}
