/*
 * Models a user whose Id comes from the email. The Id is the lower-case hex SHA-1 digest of the
 * email's UTF-8 bytes, computed once in the constructor. Name, first and last names and email are
 * serialized; Id is not.
 */
using QuaroFen.ArtemisManager.Portal.Helpers.JsonConverters;
using Newtonsoft.Json;
using Org.BouncyCastle.Crypto.Digests;

namespace QuaroFen.ArtemisManager.Portable.Models
{
    [JsonObject(MemberSerialization.OptIn)]
    public class UserInfo
    {
        // Not serializable just internal
        public string Id { get; }

        [JsonProperty]
        public string Name { get; }

        [JsonProperty]
        public string FirstName { get; set; }

        [JsonProperty]
        public string LastName { get; set; }

        [JsonProperty, JsonConverter(typeof(EmailConverter))]
        public Email Email { get; }

        // Client flavor
        public UserInfo(string name, Email email)
        {
            Name = name;
            Email = email;
            Id = ComputeFirebaseUserId(email);
        }

        /// <summary>
        /// The same email text always gives the same id, while emails differing only in letter case
        /// give different ids. A null email throws when Value is read.
        /// </summary>
        public static string ComputeFirebaseUserId(Email email)
        {
            var digest = new Sha1Digest();
            var inputBytes = System.Text.Encoding.UTF8.GetBytes(email.Value);
            digest.BlockUpdate(inputBytes, 0, inputBytes.Length);

            var hashValue = new byte[digest.GetDigestSize()];
            digest.DoFinal(hashValue, 0);

            return hashValue.ToHex().ToLower();
        }
    }
}
