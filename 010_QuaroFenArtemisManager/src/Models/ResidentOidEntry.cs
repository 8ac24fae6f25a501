/*
 * Holds an OID string with optional value and check bytes, built from text by its constructors.
 */
using System;

using QuaroFen.Asn1.Messaging.Artemis;
using Newtonsoft.Json;
using QuaroFen.ArtemisManager.Helpers.JsonConverters;

namespace QuaroFen.ArtemisManager.Models
{
    public class ResidentOidEntry
    {
        [JsonProperty]
        public string Oid { get; private set; }

        [JsonConverter(typeof(ByteArrayToHexStringConverter))]
        public byte[] Kcv { get; set; }

        [JsonConverter(typeof(ByteArrayToHexStringConverter))]
        public byte[] Value { get; set; }

        public ResidentOidEntry()
        {
            
        }

        public ResidentOidEntry(string oid)
        {
            // oid must not be null. An OID starting with 2B gets an empty Value; any other keeps
            // null.
            Oid = oid.ToUpper();
            if (Oid.StartsWith("2B"))
            {
                Value = new byte[0];
                return;
            }
        }

        public ResidentOidEntry(string oid, string value)
            : this(oid)
        {
            // Runs after the one-argument constructor, so the parsed value replaces the empty
            // array set for 2B OIDs.
            Value = QuaroFen.Util.HexStringToByteArray(value);
        }
    }
}
