/*
 * Json.NET converter that writes core version info as a flat object of version, cpuType, boardType
 * and firmwareId, with cpuType and boardType written as text. Reading discards the whole JSON
 * value and keeps the existing one.
 */
using System;
using Newtonsoft.Json;
using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.ArtemisManager.Models;

namespace QuaroFen.ArtemisManager.Helpers.JsonConverters
{
    public class CoreVersionInfoConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(CoreVersionInfo);
        }

        public override bool CanRead
        {
            get { return true; }
        }

        public override object ReadJson(JsonReader reader,
            Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Skip consumes the token and any nested content, which leaves the reader positioned
            // after this value for the next property.
            reader.Skip();
            return existingValue;
        }

        public override void WriteJson(JsonWriter writer,
            object value, JsonSerializer serializer)
        {
            
            // value must be a ResidentCoreVersionInfo, since it is cast to that type.
            var coreVersionInfo = (ResidentCoreVersionInfo)value;
            writer.WriteStartObject();
            writer.WritePropertyName("version");
            // "version" and "firmwareId" are always written. When either is null, a JSON null
            // goes in its place.
            if (coreVersionInfo.Version != null)
                serializer.Serialize(writer, coreVersionInfo.Version);
            else
                writer.WriteNull();

            // Unlike version and firmwareId, cpuType and boardType are left out entirely when
            // null. Otherwise each is written as the ToString text of its Value.
            if (coreVersionInfo.CPUType != null)
            {
                writer.WritePropertyName("cpuType");
                serializer.Serialize(writer, coreVersionInfo.CPUType.Value.ToString());
            }

            if (coreVersionInfo.BoardType != null)
            {
                writer.WritePropertyName("boardType");
                serializer.Serialize(writer, coreVersionInfo.BoardType.Value.ToString());
            }


            writer.WritePropertyName("firmwareId");
            if (coreVersionInfo.FirmwareId != null)
                serializer.Serialize(writer, coreVersionInfo.FirmwareId);
            else
                writer.WriteNull();

            writer.WriteEndObject();
        }
    }
}
