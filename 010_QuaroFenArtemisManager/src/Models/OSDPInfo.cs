/*
 * Holds configuration bytes, a key check value and two presence flags that start as NotDetermined.
 * HasConfiguration and HasSCBKDefault report whether the byte arrays were assigned.
 */
using QuaroFen.ArtemisManager.Helpers.JsonConverters;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace QuaroFen.ArtemisManager.Models
{
    [JsonObject(MemberSerialization.OptIn)]
    public class OSDPInfo
    {
        [JsonConverter(typeof(ByteArrayToHexStringConverter))]
        public byte[] Configuration { get; set; }

        public byte[] SCBKDefault_KCV { get; set; }

        [JsonProperty]
        [JsonConverter(typeof(StringEnumConverter))]
        public MultiStateBoolean IsAssemblyPresent { get; set; }

        [JsonProperty]
        [JsonConverter(typeof(StringEnumConverter))]
        public MultiStateBoolean IsPresent { get; set; }

        [JsonConverter(typeof(ByteArrayToHexStringConverter))]
        public byte[] UARTConfiguration { get; set; }
        /// <summary>
        /// Both flags are set to NotDetermined explicitly rather than left at the enum's zero
        /// value.
        /// </summary>
        public OSDPInfo()
        {
            IsPresent = MultiStateBoolean.NotDetermined;
            IsAssemblyPresent = MultiStateBoolean.NotDetermined;
        }

        public bool HasConfiguration
        {
            get
            {
                // True for any assigned array, an empty one included; only null gives false.
                return Configuration != null;
            }
        }

        public bool HasSCBKDefault
        {
            get
            {
                return SCBKDefault_KCV != null;
            }
        }
    }
}
