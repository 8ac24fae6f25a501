/*
 * JSON-serializable record of a core board's revision and type, converted from the ASN.1 enum
 * types to plain ints so the JSON holds numbers.
 */
using QuaroFen.Asn1.Messaging.Artemis;
using Newtonsoft.Json;

namespace QuaroFen.ArtemisManager.Models
{
    [JsonObject(MemberSerialization.OptIn)]
    public class CachedCoreBoardInfo
    {
        [JsonProperty]
        public int coreBoardRevision { get; set; }
        [JsonProperty]
        public int coreBoardType { get; set; }

        public CachedCoreBoardInfo(CoreBoardRev.EnumType coreBoardRev, CoreBoardType.EnumType coreBoardType)
        {
            // The cast keeps the enum's underlying value, so reading it back needs a cast to the
            // same enum type.
            coreBoardRevision = (int)coreBoardRev;
            this.coreBoardType = (int)coreBoardType;
        }
    }
}
