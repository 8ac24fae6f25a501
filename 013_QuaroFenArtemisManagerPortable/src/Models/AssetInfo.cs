/*
 * Describes one downloadable asset release. Opt-in serialization writes only the id, release name
 * and three status flags; DownloadedOn and FileUrls are left out of JSON.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace QuaroFen.ArtemisManager.Portable.Models
{
    [JsonObject(MemberSerialization.OptIn)]
    public class AssetInfo
    {
        [JsonProperty]
        public string ObjectId { get; set; }

        [JsonProperty]
        public string ReleaseName { get; set; }

        [JsonProperty]
        public bool IsFinal { get; set; }

        [JsonProperty]
        public bool IsUpcoming { get; set; }

        [JsonProperty]
        public bool IsUpcomingRolled { get; set; }

        public DateTime DownloadedOn { get; set; }

        public List<UrlInfo> FileUrls { get; set; }
        
        /// <summary>
        /// Pairs a file name with its download URL; the lower-case property names stand as written.
        /// </summary>
        public class UrlInfo
        {
            public string name { get; set; }
            public string url { get; set; }
        }
    }
}
