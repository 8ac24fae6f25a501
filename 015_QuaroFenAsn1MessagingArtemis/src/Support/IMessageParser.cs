/*
 * Declares text renderings of a message: from an encoded string, a Payload or
 * SamResponseTaggedData, with an optional pattern, a short form, or hex.
 */
namespace QuaroFen.Asn1.Messaging.Artemis.Support
{
    /// <summary>
    /// Turns encoded Artemis messages into readable text.
    /// </summary>
    public interface IMessageParser
    {
        string Parse(string artemisDer);

        string Parse(string artemisDer, string pattern);

        string Parse(Payload payload);

        string Parse(SamResponseTaggedData taggedData);

        string ParseShort(string artemisDer);

        string ParseShort(Payload payload);

        string ParseToHex(string artemisDer);
    }
}
