using Newtonsoft.Json;

namespace QuaroFen.ArtemisManager.Portable.Models
{
    /// <summary>
    /// Where the phone was when an activity was reported.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class GeoLocationInfo
    {
        [JsonProperty]
        public double Longitude { get; }

        [JsonProperty]
        public double Latitude { get; }

        public GeoLocationInfo(double longitude, double latitude)
        {
            Longitude = longitude;
            Latitude = latitude;
        }
    }
}
