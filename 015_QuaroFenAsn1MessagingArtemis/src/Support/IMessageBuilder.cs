/*
 * Declares a chained builder: every route and header setter returns an IMessageBuilder, so calls
 * link as in ArtemisMessage.StringEncode, which calls WithRoute, then SetPriority, then Build. The
 * Build methods turn a prepared element into a string or a byte array, with separate UPER forms,
 * and the Decode and DecodeAny methods read strings or bytes back into a type.
 */
using org.bn.coders;

namespace QuaroFen.Asn1.Messaging.Artemis.Support
{
    /// <summary>
    /// Builds routed Artemis messages (header and encoded element) and decodes them back.
    /// </summary>
    public interface IMessageBuilder
    {
        IMessageBuilder ToI2CModule(ModuleI2CAddress.EnumType i2cAddress);

        IMessageBuilder From(NodeID.EnumType node);

        IMessageBuilder To(NodeID.EnumType node);

        IMessageBuilder ReplyTo(NodeID.EnumType node);

        IMessageBuilder SetTimeOut(byte timeOut);

        IMessageBuilder SetSecureChannelId(byte secureChannelId);

        IMessageBuilder SetPriority(byte priority);

        /// <summary>
        /// Three-node form; the five-argument overload below also takes timeout and secure channel
        /// id and is the one ArtemisMessage.StringEncode uses.
        /// </summary>
        IMessageBuilder WithRoute(NodeID.EnumType from, NodeID.EnumType to, NodeID.EnumType replyTo);

        IMessageBuilder WithRoute(NodeID.EnumType from, NodeID.EnumType to, NodeID.EnumType replyTo, byte timeout, byte secureChannelId);

        /// <summary>
        /// Returns the builder, so it chains like the other setters.
        /// </summary>
        IMessageBuilder WithoutRoute();

        string Build<T>(T t) where T : IASN1PreparedElement;

        byte[] BuildAsByteArray<T>(T t) where T : IASN1PreparedElement;

        string BuildUPER<T>(T t) where T : IASN1PreparedElement;

        byte[] BuildUPERAsByteArray<T>(T t) where T : IASN1PreparedElement;

        T Decode<T>(byte[] message);

        T Decode<T>(string message);

        T DecodeAny<T>(string message);

        T DecodeAny<T>(byte[] message);

        T DecodeAny<T>(byte[] message, int offset, int length);
    }
}
