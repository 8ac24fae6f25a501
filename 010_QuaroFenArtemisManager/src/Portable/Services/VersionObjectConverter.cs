using System;
using Newtonsoft.Json;

namespace QuaroFen.ArtemisManager.Portable.Services
{
  /// <summary>
  /// Converter for Version object.
  /// </summary>
  public class VersionObjectConverter :
    JsonConverter<Version>
  {
    /// <summary>
    /// Helper class for de/serializing <see cref="Version"/>.
    /// </summary>
    class VersionData
    {
      #region Public Properties

      /// <summary>
      /// Major version number.
      /// </summary>
      public int Major;

      /// <summary>
      /// Minor version number.
      /// </summary>
      public int Minor;

      /// <summary>
      /// Build version number.
      /// </summary>
      public int Build = -1;

      /// <summary>
      /// Revision version number.
      /// </summary>
      public int Revision = -1;

      /// <summary>
      /// Major revision version number.
      /// </summary>
      public short MajorRevision = -1;

      /// <summary>
      /// Minor revision version number.
      /// </summary>
      public short MinorRevision = -1;

      #endregion
      #region Public Methods

      /// <summary>
      /// Constructs a <see cref="Version"/> object from this data.
      /// </summary>
      public Version ToVersion()
      {
        // Version constructors reject negative parts, so -1 (unset, and the default for an absent
        // property) picks a shorter constructor. Revision is dropped when Build is -1. {} reads as
        // 0.0.
        if (Build == -1)
          return new Version(Major, Minor);
        if (Revision == -1)
          return new Version(Major, Minor, Build);
        // MajorRevision and MinorRevision are not read back, since Revision already holds both.
        return new Version(Major, Minor, Build, Revision);
      }

      #endregion
    }

    #region Static Data Members

    /// <summary>
    /// Standard version converter for <see cref="Version"/>.
    /// </summary>
    private static readonly Newtonsoft.Json.Converters.VersionConverter VersionConverter =
      new Newtonsoft.Json.Converters.VersionConverter();

    #endregion

    #region Public Methods

    /// <summary>
    /// Serializes the given <see cref="Version"/> object.
    /// </summary>
    public override void WriteJson(
      JsonWriter writer,
      Version value,
      JsonSerializer serializer)
    {
      if (value == null)
      {
        writer.WriteNull();
        return;
      }
      // Unset Build and Revision are written as -1, so 1.2 reads back as 1.2.
      serializer.Serialize(writer, new VersionData
      {
        Major = value.Major,
        Minor = value.Minor,
        Build = value.Build,
        Revision = value.Revision,
        MajorRevision = value.MajorRevision,
        MinorRevision = value.MinorRevision,
      });
    }

    /// <summary>
    /// Deserializes a <see cref="Version"/> object.
    /// </summary>
    public override Version ReadJson(
      JsonReader reader,
      Type objectType,
      Version existingValue,
      bool hasExistingValue,
      JsonSerializer serializer)
    {
      // Reads a fresh reader's first token and skips comments before choosing a form.
      switch (reader.MoveToContentAndAssert().TokenType)
      {
        case JsonToken.Null:
          return null;
        case JsonToken.StartObject:
          return serializer.Deserialize<VersionData>(reader).ToVersion();
        case JsonToken.String:
          // The string form, such as "1.2.3", goes to the stock converter.
          return (Version)VersionConverter.ReadJson(
            reader, objectType, existingValue, serializer);
        default:
          // Numbers, arrays and other tokens are rejected.
          throw new JsonSerializationException(
            string.Format("Unknown token type {0}", reader.TokenType));
      }
    }

    #endregion
  }
}
