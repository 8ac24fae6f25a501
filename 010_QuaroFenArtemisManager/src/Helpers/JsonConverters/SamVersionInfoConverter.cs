/*
 * Json.NET converter that writes SAM version info as an object of version, an optional cpuType and
 * firmwareId, in that order. Reading skips the JSON value and keeps the existing one.
 */
using System;
using Newtonsoft.Json;
using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.ArtemisManager.Models;

namespace QuaroFen.ArtemisManager.Helpers.JsonConverters
{
    public class SamVersionInfoConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(SamVersionInfo);
        }

        public override object ReadJson(JsonReader reader,
            Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Skip advances past the whole value, so the following properties still read
            // correctly.
            reader.Skip();
            return existingValue;
        }

        public override void WriteJson(JsonWriter writer,
            object value, JsonSerializer serializer)
        {
            
            // value must be a ResidentSAMVersionInfo, since it is cast to that type.
            var samVersionInfo = (ResidentSAMVersionInfo)value;
            writer.WriteStartObject();
            writer.WritePropertyName("version");
            // "version" and "firmwareId" are always emitted. A null value is written as a JSON
            // null.
            if (samVersionInfo.Version != null)
                serializer.Serialize(writer, samVersionInfo.Version);
            else
                writer.WriteNull();

            // cpuType is left out when null. Otherwise it is written as the ToString text of its
            // Value.
            if (samVersionInfo.CPUType != null)
            {
                writer.WritePropertyName("cpuType");
                serializer.Serialize(writer, samVersionInfo.CPUType.Value.ToString());
            }


            writer.WritePropertyName("firmwareId");
            if (samVersionInfo.FirmwareId != null)
                serializer.Serialize(writer, samVersionInfo.FirmwareId);
            else
                writer.WriteNull();

            writer.WriteEndObject();
        }
    }
}
