/*
 * Extends the user update data with a password, written to JSON as "password" through
 * PasswordConverter.
 */
using QuaroFen.ArtemisManager.Portal.Helpers.JsonConverters;
using Newtonsoft.Json;

namespace QuaroFen.ArtemisManager.Portable.Models
{
    public class UserRegistrationInfo : UpdateUserInfo
    {
        [JsonProperty("password"), JsonConverter(typeof (PasswordConverter))]
        public Password Password { get; set; }
    }
}
