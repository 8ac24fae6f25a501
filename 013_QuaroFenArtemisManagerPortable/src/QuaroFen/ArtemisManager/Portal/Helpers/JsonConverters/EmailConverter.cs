/*
 * Newtonsoft converter that stores an Email in JSON as its bare Value rather than as an object,
 * and wraps a read value back into an Email.
 */
using System;
using QuaroFen.ArtemisManager.Portable.Models;
using Newtonsoft.Json;

namespace QuaroFen.ArtemisManager.Portal.Helpers.JsonConverters
{
    public class EmailConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return typeof(Email) == objectType;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // If the token is not a string, the cast gives null and an Email is built from null.
            return new Email(reader.Value as string);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var email = (Email) value;
            // The unwrapped Value goes back through the serializer, so its own settings apply to
            // the string.
            serializer.Serialize(writer, email.Value);
        }
    }
}
