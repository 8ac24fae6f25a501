/*
 * Configuration record with an id and a timestamp, mapped to the JSON keys "id" and "dateTime".
 */
using System;
using Newtonsoft.Json;

namespace QuaroFen.ArtemisManager.Portable.Models
{
    public class Configuration
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("dateTime")]
        public DateTime DateTime { get; set; }


    }
}
