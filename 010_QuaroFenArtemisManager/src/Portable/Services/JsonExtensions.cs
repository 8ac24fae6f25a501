using System;
using Newtonsoft.Json;

namespace QuaroFen.ArtemisManager.Portable.Services
{
  /// <summary>
  /// Extension methods for JSON readers.
  /// </summary>
  public static class JsonExtensions
  {
    #region Public Methods

    /// <summary>
    /// Reads the next token from the <paramref name="reader"/>.
    /// </summary>
    /// <param name="reader">Reader from which to read.</param>
    /// <returns>The reader object.</returns>
    public static JsonReader ReadAndAssert(this JsonReader reader)
    {
      if (reader == null)
        throw new ArgumentNullException("reader");
      // Read returns false at end of input. Throwing keeps callers from acting on the previous
      // token.
      if (!reader.Read())
        throw new JsonReaderException("Unexpected end of JSON stream.");
      return reader;
    }

    /// <summary>
    /// Moves to the start of the content in the <paramref name="reader"/>.
    /// </summary>
    /// <param name="reader">Reader to read from.</param>
    /// <returns>The reader object.</returns>
    public static JsonReader MoveToContentAndAssert(this JsonReader reader)
    {
      if (reader == null)
        throw new ArgumentNullException("reader");
      // None means nothing has been read yet.
      if (reader.TokenType == JsonToken.None)
        reader.ReadAndAssert();
      // Input holding only comments ends in the end-of-stream exception.
      while (reader.TokenType == JsonToken.Comment)
        reader.ReadAndAssert();
      return reader;
    }

    #endregion
  }
}
