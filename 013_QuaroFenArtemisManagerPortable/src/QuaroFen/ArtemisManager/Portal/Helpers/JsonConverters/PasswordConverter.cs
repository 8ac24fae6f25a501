/*
 * Newtonsoft converter that writes a Password as its plain Value and rebuilds a Password from a
 * JSON string on read.
 */
using System;
using QuaroFen.ArtemisManager.Portable.Models;
using Newtonsoft.Json;

namespace QuaroFen.ArtemisManager.Portal.Helpers.JsonConverters
{
    public class PasswordConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return typeof(Password) == objectType;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Any non-string token casts to null. True is always passed as the second constructor
            // argument.
            return new Password(reader.Value as string, true);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var password = (Password) value;
            // Only the inner Value is serialized, so the JSON holds a plain value and not a
            // Password object.
            serializer.Serialize(writer, password.Value);
        }
    }
}
