/*
 * Records a template applied to a reader, with the technician, Seos admin data, reader, template
 * and location. Opt-in serialization writes only the marked members.
 */
using System;
using QuaroFen.ArtemisManager.Models;
using Newtonsoft.Json;

namespace QuaroFen.ArtemisManager.Portable.Models
{
    [JsonObject(MemberSerialization.OptIn)]
    public class AppliedTemplateInfo
    {
        [JsonProperty]
        public int Version => 2;

        /// <summary>
        /// There is no stored value here, so each read, including the one during serialization,
        /// returns the current UTC time.
        /// </summary>
        [JsonProperty]
        public DateTime SubmittedOn => DateTime.UtcNow;

        [JsonProperty]
        public UserAuthenticationInfo TechnicianInfo { get; set; }

        [JsonProperty]
        public SeosAdminInfo SeosAdminInfo { get; set; }

        [JsonProperty]
        public ReaderInfo ReaderInfo { get; set; }

        [JsonProperty]
        public ConfigurationTemplateInfo Template { get; set; }

        // Audit

        [JsonProperty]
        public GeoLocationInfo GeoLocationInfo { get; set; }
    }
}
