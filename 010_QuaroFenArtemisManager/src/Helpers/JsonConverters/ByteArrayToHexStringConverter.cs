/*
 * Json.NET converter that writes byte arrays as hex text produced by Util.ByteArrayToHexString. On
 * reading, it leaves the target's existing value in place.
 */
using System;
using Newtonsoft.Json;

namespace QuaroFen.ArtemisManager.Helpers.JsonConverters
{
    public class ByteArrayToHexStringConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(byte[]);
        }

        public override bool CanRead
        {
            get { return true; }
        }

        public override object ReadJson(JsonReader reader,
            Type objectType, object existingValue, JsonSerializer serializer)
        {
            // The token is not parsed, so the result is whatever value the member already held.
            return existingValue;
        }

        public override void WriteJson(JsonWriter writer,
            object value, JsonSerializer serializer)
        {
            // A null array is written as an empty string, not as JSON null.
            if (value == null)
            {
                serializer.Serialize(writer, string.Empty);
                return;
            }
            var val = (byte[])value;
            serializer.Serialize(writer, Util.ByteArrayToHexString(val));
        }
    }
}
