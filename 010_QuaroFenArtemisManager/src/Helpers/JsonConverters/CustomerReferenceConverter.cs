/*
 * Json.NET converter that reads a customer reference from its JSON text and writes it back as its
 * Name.
 */
using System;
using Newtonsoft.Json;
using QuaroFen.ArtemisManager.Models;


namespace QuaroFen.ArtemisManager.Helpers.JsonConverters
{
    public class CustomerReferenceConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(CustomerReference);
        }

        public override object ReadJson(JsonReader reader,
            Type objectType, object existingValue, JsonSerializer serializer)
        {
            // The token must be a string. It is uppercased, turned into ASCII hex and then into
            // bytes, so "ab" becomes 0x41 0x42.
            return new CustomerReference(Util.AsciiStringToHexString((reader.Value as string).ToUpper()).HexToBytes());
        }

        public override void WriteJson(JsonWriter writer,
            object value, JsonSerializer serializer)
        {
            CustomerReference reference = (CustomerReference)value;
            serializer.Serialize(writer, reference.Name);
        }
    }
}
