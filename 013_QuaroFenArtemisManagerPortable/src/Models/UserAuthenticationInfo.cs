using Newtonsoft.Json;
using System.Collections.Generic;

namespace QuaroFen.ArtemisManager.Portable.Models
{
    /// <summary>
    /// Authentication result object when authenticating with User/Password against Firebase
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class UserAuthenticationInfo
    {
        [JsonProperty]
        public UserInfo UserInfo { get; set; }
        
        // Not serializable
        public string AuthenticationToken { get; set; }
        
        /// <summary>
        /// SIS public key, allowing us to request AccountAuthorizationInfo, related to this authentication
        /// </summary>
        public string SISAuthenticationToken { get; set; }

        /// <summary>
        /// None of the three tokens is serialised; only the user and account references are
        /// written.
        /// </summary>
        public string FBAuthenticationToken { get; set; }

        [JsonProperty]
        public List<AuthorizedAccountInfo> References { get; set; }

        /// <summary>
        /// The user's account for readers with the standard or Artemis Seos admin profile.
        /// </summary>
        public AuthorizedAccountInfo StandardKeyReference { get; set; }

        /// <summary>
        /// The organizations the user belongs to, each with the accounts it holds.
        /// </summary>
        public List<Organization> organizations { get; set; }
    }
}
