using QuaroFen.Asn1;
using org.bn.attributes;
using org.bn.attributes.constraint;
using org.bn.coders;
using org.bn.coders.der;
using org.bn.coders.per;
using org.bn.metadata;
using org.bn.types;
using System;
using System.Collections.Generic;

namespace QuaroFen.Asn1.Messaging.Artemis.Support
{
    /// <summary>
    /// Provides an API to encode a given ASN1 data type, and add it to an I2C message.
    /// </summary>
    public class I2CMessageBuilder : IMessageBuilder
    {
        /// <summary>
        /// Routing fields go into the inner I2C header; the default enum value is used if they are
        /// never set.
        /// </summary>
        NodeID.EnumType _from;
        NodeID.EnumType _to;
        NodeID.EnumType _replyTo;
        /// <summary>
        /// Bus address byte for the I2C command; starts at the reserved module address unless
        /// ToI2CModule overrides it.
        /// </summary>
        byte _i2cAddress;

        // Used to build, and populate the current element.
        private I2CMessageBuilder()
        {
            // The reserved address is the default, so messages built without ToI2CModule target
            // that address.
            this._i2cAddress = (byte)MessageBuilder.GetEnumTag(ModuleI2CAddress.EnumType.reserved);
        }

        /// <summary>
        /// Creates a <see cref="I2CMessageBuilder"/>.
        /// </summary>
        /// <returns></returns>
        public static I2CMessageBuilder Create()
        {
            return new I2CMessageBuilder();
        }

        /// <summary>
        /// Gets the enum tags 
        /// </summary>
        /// <param name="value">The enum to get the tag from.</param>
        public static byte GetEnumTag(Enum value)
        {
            // Narrows the tag to a byte; tags above 255 are truncated.
            return (byte)MessageBuilder.GetEnumTag(value);
        }

        public static T GetEnumFromTag<T>(byte tag)
        {
            // Delegates to the byte overload, which widens the tag before matching.
            return MessageBuilder.GetEnumFromTag<T>(tag);
        }


        /// <summary>
        /// If used, overrides the particular module address that messages sent to.
        /// </summary>
        /// <param name="i2cAddress"></param>
        /// <returns></returns>
        public IMessageBuilder ToI2CModule(ModuleI2CAddress.EnumType i2cAddress)
        {
            this._i2cAddress = (byte)MessageBuilder.GetEnumTag(i2cAddress);
            return this;
        }

        public IMessageBuilder From(NodeID.EnumType node)
        {
            _from = node;
            return this;
        }

        public IMessageBuilder To(NodeID.EnumType node)
        {
            _to = node;
            return this;
        }
        /// <summary>
        /// Sets the node that the SE will send the response to.
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public IMessageBuilder ReplyTo(NodeID.EnumType node)
        {
            _replyTo = node;
            return this;
        }
        /// <summary>
        /// Unused.
        /// </summary>
        /// <param name="timeOut"></param>
        /// <returns></returns>
        public IMessageBuilder SetTimeOut(byte timeOut)
        {
            // Header fields that MessageBuilder supports are rejected here because the I2C header
            // carries only the route.
            throw new NotSupportedException();
        }
        /// <summary>
        /// Unused.
        /// </summary>
        /// <param name="priority"></param>
        /// <returns></returns>
        public IMessageBuilder SetPriority(byte priority)
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// Unused.
        /// </summary>
        /// <param name="secureChannelId"></param>
        /// <returns></returns>
        public IMessageBuilder SetSecureChannelId(byte secureChannelId)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Sets the from, to, and replyTo fields.
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <param name="replyTo"></param>
        /// <returns></returns>
        public IMessageBuilder WithRoute(NodeID.EnumType from, NodeID.EnumType to, NodeID.EnumType replyTo)
        {
            this._replyTo = replyTo;
            this._to = to;
            this._from = from;
            return this;
        }

        /// <summary>
        /// Sets the from, to, and replyTo fields. The timeout and secure channel id are ignored.
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <param name="replyTo"></param>
        /// <param name="timeout"></param>
        /// <param name="secureChannelId"></param>
        /// <returns></returns>
        public IMessageBuilder WithRoute(NodeID.EnumType from, NodeID.EnumType to, NodeID.EnumType replyTo, byte timeout, byte secureChannelId)
        {
            // Timeout and secure channel id are accepted for interface compatibility but not
            // stored, so they never reach the header.
            this._replyTo = replyTo;
            this._to = to;
            this._from = from;
            return this;
        }

        /// <summary>
        /// Not supported by this builder.
        /// </summary>
        /// <returns></returns>
        public IMessageBuilder WithoutRoute()
        {
            // This builder always writes a route into the I2C header, so routing cannot be turned
            // off.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Builds the ASN1 <see cref="Payload"/> element into a string that represents
        /// its encoded form. Proper selection and assignment of the ASN1 <see cref="Payload"/>'s
        /// properties is not checked in this method, and any violations should be handled in the
        /// calling code.
        /// </summary>
        /// <typeparam name="T">The ASN1 <see cref="Payload"/> to build.</typeparam>
        /// <param name="t">The <see cref="Payload"/> populated to be encoded.</param>
        /// <returns>The encoded hexStr.</returns>
        public string Build<T>(T t) where T : IASN1PreparedElement
        {
            // Only Payload is accepted because the input is nested inside a Payload's I2C command.
            Guard.Against<ArgumentException>(!(t is Payload),
                "Build can only build a Payload object. Please check the method signature and edit your code accordingly.");

            // Six bytes to match the routing header layout; only the first three are set, the rest
            // stay zero.
            byte[] header = new byte[6];
            Payload pl = t as Payload;

            // The caller's payload is wrapped inside a new outer Payload carrying an I2C command,
            // not encoded directly.
            Payload newPl = new Payload();
            newPl.I2cCommand = new I2CCommand();
            newPl.I2cCommand.BusAddress = this._i2cAddress;

            // Inner header: from, to and replyTo tags in bytes 0 to 2, e.g. tags 1, 2, 3 give 01
            // 02 03 00 00 00.
            header[0] = GetEnumTag(_from);
            header[1] = GetEnumTag(_to);
            header[2] = GetEnumTag(_replyTo);

            newPl.I2cCommand.Header = new Header(header);
            newPl.I2cCommand.Payload = pl;

            // The outer routing header always targets the direct I2C access node, while the
            // caller's "to" only appears in the inner header.
            return MessageBuilder.Create()
            .WithRoute(this._from, NodeID.EnumType.ipcNodeIdDirectAccessI2CA, this._replyTo).Build(newPl);
        }


        /// <summary>
        /// Same as <see cref="Build"/>, except will not return
        /// as a string. Useful when working with binary data. 
        /// </summary>
        /// <typeparam name="T">A PreparedElement to serialize.</typeparam>
        /// <param name="t">The element to serialize.</param>
        /// <returns></returns>
        public byte[] BuildAsByteArray<T>(T t) where T : IASN1PreparedElement
        {
            Guard.Against<ArgumentException>(!(t is Payload),
                "Build can only build a Payload object. Please check the method signature and edit your code accordingly.");

            // Same wrapping as Build; the two methods must stay in step so the string and byte
            // forms encode the same message.
            byte[] header = new byte[6];
            Payload pl = t as Payload;

            Payload newPl = new Payload();
            newPl.I2cCommand = new I2CCommand();
            newPl.I2cCommand.BusAddress = this._i2cAddress;

            header[0] = GetEnumTag(_from);
            header[1] = GetEnumTag(_to);
            header[2] = GetEnumTag(_replyTo);

            newPl.I2cCommand.Header = new Header(header);
            newPl.I2cCommand.Payload = pl;

            // Differs from Build only in returning bytes instead of a hex string.
            return MessageBuilder.Create()
                .WithRoute(this._from, NodeID.EnumType.ipcNodeIdDirectAccessI2CA, this._replyTo).BuildAsByteArray(newPl);
        }

        public string BuildUPER<T>(T t) where T : IASN1PreparedElement
        {
            throw new NotSupportedException();
        }

        public byte[] BuildUPERAsByteArray<T>(T t) where T : IASN1PreparedElement
        {
            throw new NotSupportedException();
        }

        public T Decode<T>(string message)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(message);
            // Removes the 6-byte routing header as 12 hex characters; a string shorter than 12
            // characters throws.
            sb.Remove(0, 12); // Remove the 6-byte header (12 hex chars)
            return Decoder.Decode<T>(sb.ToString());
        }

        public T Decode<T>(byte[] message)
        {
            // Skips the 6-byte header; a message shorter than 6 bytes gives a negative length.
            return Decoder.Decode<T>(message, 6, message.Length - 6); ;
        }

        /// <summary>
        /// Decodes a hex string message into the specified type, without removing the header.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="message"></param>
        /// <returns></returns>
        public T DecodeAny<T>(string message)
        {
            // Decodes the whole string, header included, so use this only for input that has no
            // routing header.
            return Decoder.Decode<T>(new System.Text.StringBuilder(message).ToString());
        }

        /// <summary>
        /// Decodes a message into a specified type marked as type byte[], without cutting off the first 6 bytes.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="message"></param>
        /// <returns></returns>
        public T DecodeAny<T>(byte[] message)
        {
            return Decoder.Decode<T>(message);
        }

        /// <summary>
        /// Decodes a message into the specified type given, at the offset and length given.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="message"></param>
        /// <param name="offset"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public T DecodeAny<T>(byte[] message, int offset, int length)
        {
            // Offset and length are passed as given, with no bounds check here.
            return Decoder.Decode<T>(message, offset, length);
        }
    }
}
