/*
 * Opt-in JSON model: the profile name and SHA1 digest are serialized, while the
 * SoftwareChargingLicenseEntry collection has no JsonProperty and is never written to or read from
 * JSON.
 */
using System.Collections.Generic;
using QuaroFen.Asn1.ConfigurationItems;
using Newtonsoft.Json;

namespace QuaroFen.ArtemisManager.Models
{
    [JsonObject(MemberSerialization.OptIn)]
    public class SignoSoftChargingLicense
    { 
        
		public SignoSoftChargingLicense()
        {
		}

        [JsonProperty]
        public string SoftChargingProfileName { get; set; }

        [JsonProperty]
        public string SHA1DigestInfo { get; set; }

        public ICollection<
            QuaroFen.Asn1.ConfigurationItems
            .SoftwareChargingLicenseEntry> SoftwareChargingLicenseEntry { get; set; }
    }
}
