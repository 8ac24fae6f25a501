using QuaroFen.ArtemisManager.Portal.Helpers.JsonConverters;
using Newtonsoft.Json;

namespace QuaroFen.ArtemisManager.Portable.Models
{
    /// <summary>
    /// Sign-up payload; property names map to the camelCase JSON keys shown.
    /// </summary>
    public class UserRegistrationInfo
    {
        [JsonProperty("companyName")]
        public string CompanyName { get; set; }

        [JsonProperty("countryId")]
        public int CountryId { get; set; }

        [JsonProperty("addr1")]
        public string AddressLine1 { get; set; }

        [JsonProperty("addr2")]
        public string AddressLine2 { get; set; }

        [JsonProperty("addr3")]
        public string AddressLine3 { get; set; }

        [JsonProperty("city")]
        public string City { get; set; }

        [JsonProperty("state")]
        public string State { get; set; }

        [JsonProperty("county")]
        public string County { get; set; }

        [JsonProperty("zipCode")]
        public string Zip { get; set; }

        [JsonProperty("firstName")]
        public string FirstName { get; set; }

        [JsonProperty("lastName")]
        public string LastName { get; set; }

        [JsonProperty("email"), JsonConverter(typeof(EmailConverter))]
        public Email Email { get; set; }

        [JsonProperty("mobileNo")]
        public string PhoneNumber { get; set; }

        [JsonProperty("jobTitle")]
        public string JobTitle { get; set; }

        /// <summary>
        /// Written through PasswordConverter rather than as an object.
        /// </summary>
        [JsonProperty("password"), JsonConverter(typeof (PasswordConverter))]
        public Password Password { get; set; }
    }
}
