/*
 * Json.NET converter that stores a System.Version as the hex text of two bytes, Major then Minor.
 */
using System;
using Newtonsoft.Json;

namespace QuaroFen.ArtemisManager.Helpers.JsonConverters
{
    public class WorkAroundVersionConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(Version);
        }

        public override object ReadJson(JsonReader reader,
          Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Needs at least two decoded bytes. Extra bytes are ignored, and build and revision
            // are lost.
            var version = Util.HexStringToByteArray(reader.Value as string);
            return new Version(version[0], version[1]);
        }

        public override void WriteJson(JsonWriter writer,
            object value, JsonSerializer serializer)
        {
            var version = (Version)value;
            var versionData = new byte[2];
            // The byte casts keep only the low 8 bits, so Version(1, 10) gives 0x01 0x0A and a
            // Major of 256 is written as 0.
            versionData[0] = (byte)version.Major;
            versionData[1] = (byte)version.Minor;
            serializer.Serialize(writer, Util.ByteArrayToHexString(versionData));
        }
    }
}
