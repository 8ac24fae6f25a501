using System;
using QuaroFen.ArtemisManager.Helpers.JsonConverters;
using QuaroFen.ArtemisManager.Models;
using Newtonsoft.Json;

namespace QuaroFen.ArtemisManager.Portable.Models
{
    ///
    /// Identifies an account using its CustomerReference and the CustomerName
    ///
    public class AuthorizedAccountInfo
    {
        /// <summary>
        /// Provides the customer reference which uniquely identifies the account in B2B related API
        /// </summary>
        [JsonConverter(typeof(CustomerReferenceConverter))]
        public CustomerReference Reference { get; set; }

        /// <summary>
        /// B2B Rest API endpoint identification
        /// </summary>
        public string EndpointId { get; set; }

        /// <summary>
        /// Moment the authorization was released by the account
        /// </summary>
        public DateTime IssuedOn { get; set; }

        /// <summary>
        /// Moment in which the authorization will is expected to expire
        /// </summary>
        public DateTime ExpiresOn { get; set; }

        /// <summary>
        /// Account name / description
        /// </summary>
        public string CustomerName { get; set; }

        /// <summary>
        /// Express-mode frame of the account as hex text; its characters 8 to 15 are the TCI value. May be absent.
        /// </summary>
        public string EcpFrame { get; set; }
    }
}
