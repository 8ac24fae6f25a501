namespace QuaroFen.Asn1.Messaging.Artemis.Support
{
    /// <summary>
    /// Describes an assert log entry in words, from the file map of its source.
    /// </summary>
    public interface IAssertLogMessageParser
    {
        string Parse(AssertLogEntry assertLogEntry);
    }
}
