/*
 * Carries a user's company, address and contact details for JSON serialization. Each property's
 * JSON name is fixed by its attribute, and Email goes through EmailConverter instead of the
 * default serialization.
 */
using QuaroFen.ArtemisManager.Portal.Helpers.JsonConverters;
using Newtonsoft.Json;

namespace QuaroFen.ArtemisManager.Portable.Models
{
    /// <summary>
    /// The profile (company, address and contact) a first-time user completes; posted to the
    /// portal user information endpoint.
    /// </summary>
    public class UpdateUserInfo
    {
        [JsonProperty("companyName")]
        public string CompanyName { get; set; }

        /// <summary>
        /// An int, so a country that was never set is 0, not absent.
        /// </summary>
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

        /// <summary>
        /// The JSON names come from the attributes, so renaming a C# property, such as Zip or
        /// PhoneNumber, leaves its JSON name (zipCode, mobileNo) unchanged.
        /// </summary>
        [JsonProperty("zipCode")]
        public string Zip { get; set; }

        [JsonProperty("firstName")]
        public string FirstName { get; set; }

        [JsonProperty("lastName")]
        public string LastName { get; set; }

        /// <summary>
        /// Without this converter, Newtonsoft would write Email as an object holding its Value
        /// property.
        /// </summary>
        [JsonProperty("email"), JsonConverter(typeof(EmailConverter))]
        public Email Email { get; set; }

        [JsonProperty("mobileNo")]
        public string PhoneNumber { get; set; }

        [JsonProperty("jobTitle")]
        public string JobTitle { get; set; }
    }
}
