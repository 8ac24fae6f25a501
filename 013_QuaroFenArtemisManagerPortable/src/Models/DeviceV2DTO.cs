/*
 * Describes a device record as nested plain objects that Newtonsoft.Json maps to and from JSON,
 * each property bound to an explicit camelCase key through JsonProperty. A DeviceV2DTO holds
 * identity strings plus nested objects, and Information in turn nests the model, owner and created
 * and modified stamps. The types hold no logic, validation or shared state, so a key missing from
 * the JSON just leaves its field at the default.
 */
using Newtonsoft.Json;
using System;

namespace QuaroFen.ArtemisManager.Portable.Models
{
    /// <summary>
    /// Root of the device record; each nested object stays null until it is set or read from a JSON
    /// object under its key.
    /// </summary>
    public class DeviceV2DTO
    {
        private string identifier;
        private string deviceType;
        private string deviceName;
        private Information information;
        private Software software;
        private Configuration configuration;
        private CustomProperties customProperties;

        /// <summary>
        /// The JSON key is fixed by the attribute string, not by the property or field name, so
        /// renaming either keeps the wire format while editing the string changes it.
        /// </summary>
        [JsonProperty("id")]
        public string Id { get => identifier; set => identifier = value; }

        [JsonProperty("deviceType")]
        public string DeviceType { get => deviceType; set => deviceType = value; }

        [JsonProperty("deviceName")]
        public string DeviceName { get => deviceName; set => deviceName = value; }

        [JsonProperty("information")]
        public Information Information { get => information; set => information = value; }

        [JsonProperty("software")]
        public Software Software { get => software; set => software = value; }

        [JsonProperty("configuration")]
        public Configuration Configuration { get => configuration; set => configuration = value; }

        [JsonProperty("customProperties")]
        public CustomProperties CustomProperties { get => customProperties; set => customProperties = value; }
    }

    public class Information
    {
        private Model model;
        private Owner owner;
        private string ebsCustomerId;
        /// <summary>
        /// Created and Modified have the same id-and-time shape but are separate types, so either
        /// can change without touching the other.
        /// </summary>
        private Created created;
        private Modified modified;

        [JsonProperty("model")]
        public Model Model { get => model; set => model = value; }

        [JsonProperty("owner")]
        public Owner Owner { get => owner; set => owner = value; }

        [JsonProperty("ebsCustomerId")]
        public string EbsCustomerId { get => ebsCustomerId; set => ebsCustomerId = value; }

        [JsonProperty("created")]
        public Created Created { get => created; set => created = value; }

        [JsonProperty("modified")]
        public Modified Modified { get => modified; set => modified = value; }
    }

    public class Model
    {
        private string version;
        private string subType;
        /// <summary>
        /// DateTime is a value type, so an absent dateTime key leaves DateTime.MinValue rather than
        /// null.
        /// </summary>
        private DateTime dateTime;

        [JsonProperty("version")]
        public string Version { get => version; set => version = value; }

        [JsonProperty("subType")]
        public string SubType { get => subType; set => subType = value; }

        [JsonProperty("dateTime")]
        public DateTime DateTime { get => dateTime; set => dateTime = value; }
    }

    public class Owner
    {
        /// <summary>
        /// Unlike the string ids in Created and Modified, this id is an int, so an absent key
        /// leaves 0.
        /// </summary>
        private int id;
        private DateTime dateTime;

        [JsonProperty("id")]
        public int Id { get => id; set => id = value; }

        [JsonProperty("dateTime")]
        public DateTime DateTime { get => dateTime; set => dateTime = value; }
    }

    public class Created
    {
        private string id;
        private DateTime dateTime;

        [JsonProperty("id")]
        public string Id { get => id; set => id = value; }

        [JsonProperty("dateTime")]
        public DateTime DateTime { get => dateTime; set => dateTime = value; }
    }

    public class Modified
    {
        private string id;
        private DateTime dateTime;

        [JsonProperty("id")]
        public string Id { get => id; set => id = value; }

        [JsonProperty("dateTime")]
        public DateTime DateTime { get => dateTime; set => dateTime = value; }
    }

    /// <summary>
    /// Same version-and-time shape as Model, without a subType.
    /// </summary>
    public class Software
    {
        private string version;
        private DateTime dateTime;

        [JsonProperty("version")]
        public string Version { get => version; set => version = value; }

        [JsonProperty("dateTime")]
        public DateTime DateTime { get => dateTime; set => dateTime = value; }
    }
}
