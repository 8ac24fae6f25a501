using QuaroFen.Asn1;
using QuaroFen.Asn1.Messaging.Artemis.DynamicBuilder;
using org.bn.attributes;
using org.bn.attributes.constraint;
using org.bn.coders;
using org.bn.coders.der;
using org.bn.coders.per;
using org.bn.metadata;
using org.bn.types;
using System;
using System.IO;
using System.Text;

namespace QuaroFen.Asn1.Messaging.Artemis.Support
{
    /// <summary>
    /// Provides an API to encode or decode a given ASN1 data type. Can add a header to the top of 
    /// the serialized hex string.
    /// </summary>
    public class MessageBuilder : IMessageBuilder
    {
        /// <summary>
        /// Routing is on by default through the constructor; only WithoutRoute turns it off.
        /// </summary>
        bool _useRouting = false;
        NodeID.EnumType _from;
        NodeID.EnumType _to;
        NodeID.EnumType _replyTo;
        byte _priority;
        byte _timeout;
        byte _secureChannelId;


        /// <summary>
        /// Used to build, and populate the current element.
        /// </summary>
        private MessageBuilder()
        {
            // Every builder starts with routing enabled, so the 6-byte header is written unless
            // WithoutRoute is called.
            this._useRouting = true;
        }

        /// <summary>
        /// Gets the tag of the <see cref="ASN1EnumItem"/> attribute set on the given enum value.
        /// If the value has no such attribute, its name is parsed as an int.</summary>
        /// <param name="value">The enum to search the attribute in.</param>
        /// <returns>The tag as an int.</returns> <exception cref="FormatException">Thrown if the
        /// enum has no attribute and its name is not parsable to an int.</exception>
        public static int GetEnumTag(Enum value)
        {
            // Looks up the enum field by name; a value that matches no named member makes GetField
            // return null and throws.
            ASN1EnumItem[] attributes = (ASN1EnumItem[])value.GetType()
             .GetField(value.ToString())
             .GetCustomAttributes(typeof(ASN1EnumItem), false);

            // With no ASN1EnumItem attribute the member name must itself be numeric, otherwise
            // int.Parse throws FormatException.
            if (attributes.Length == 0)
                return int.Parse(value.ToString());

            return attributes[0].Tag;
        }

        /// <summary>
        /// Gets the given enum type's corresponding element for the given
        /// tag provided.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="tag"></param>
        /// <returns></returns>
        public static T GetEnumFromTag<T>(UInt16 tag)
        {
            // Linear scan over every member, parsing each name twice; the first member whose tag
            // matches wins if tags are duplicated.
            foreach (string name in Enum.GetNames(typeof(T)))
            {
                if (MessageBuilder.GetEnumTag((Enum)Enum.Parse(typeof(T),name,true)).Equals(tag))
                {
                    return (T)Enum.Parse(typeof(T),name,true);
                }
            }
            // Thrown for any tag with no matching member, including tags above 255 reached through
            // the byte overload.
            throw new ArgumentException("No such value exists.");
        }

        /// <summary>
        /// Gets the given enum type's corresponding element for the given
        /// tag provided.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="tag"></param>
        /// <returns></returns>
        public static T GetEnumFromTag<T>(byte tag)
        {
            return GetEnumFromTag<T>((UInt16)tag);
        }

        public static Payload BuildPayloadFromPath(string path)
        {
            // Dot-separated path of choice names, e.g. "Payload.Response.SamResponse" adds
            // Response then SamResponse.
            var paths = path.Split(new []{'.'});
            var msg = new DynamicMessage();
            if (paths.Length > 0)
            {
                // A leading "Payload" segment is optional and skipped, since the dynamic message
                // already starts at Payload.
                var start = paths[0] == "Payload" ? 1 : 0;
                for (var i = start; i < paths.Length; i++)
                {
                    // A segment that is not valid at the current level aborts the whole build
                    // instead of returning a partial payload.
                    if (!msg.AddNext(paths[i]))
                    {
                        throw new Exception("Payload path invalid.");
                    }
                }
            }
            return msg.CurrentMessage;
        }

        /// <summary>
        /// Has no effect for this builder.
        /// </summary>
        /// <param name="i2cAddress"></param>
        /// <returns></returns>
        public IMessageBuilder ToI2CModule(ModuleI2CAddress.EnumType i2cAddress)
        {
            // Deliberately ignored so both builders can be used through IMessageBuilder.
            return this;
        }

        /// <summary>
        /// Sets the from field in the path.
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public IMessageBuilder From(NodeID.EnumType node)
        {
            _from = node;
            return this;
        }
        /// <summary>
        /// Sets the to field in the path.
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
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
        /// Sets the timeout byte of the header.
        /// </summary>
        /// <param name="timeOut"></param>
        /// <returns></returns>
        public IMessageBuilder SetTimeOut(byte timeOut)
        {
            this._timeout = timeOut;
            return this;
        }
        /// <summary>
        /// Sets the secure channel id of the request.
        /// </summary>
        /// <param name="secureChannelId"></param>
        /// <returns></returns>
        public IMessageBuilder SetSecureChannelId(byte secureChannelId)
        {
            this._secureChannelId = secureChannelId;
            return this;
        }
        /// <summary>
        /// Sets the priority of the request.
        /// </summary>
        /// <param name="priority"></param>
        /// <returns></returns>
        public IMessageBuilder SetPriority(byte priority)
        {
            this._priority = priority;
            return this;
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
        /// Sets the from, to, replyTo, timeout, and secure channel id fields.
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <param name="replyTo"></param>
        /// <param name="timeout"></param>
        /// <param name="secureChannelId"></param>
        /// <returns></returns>
        public IMessageBuilder WithRoute(NodeID.EnumType from, NodeID.EnumType to, NodeID.EnumType replyTo, byte timeout, byte secureChannelId)
        {
            this._replyTo = replyTo;
            this._to = to;
            this._from = from;
            this._timeout = timeout;
            this._secureChannelId = secureChannelId;
            return this;
        }

        /// <summary>
        /// Does not use From, To, and ReplyTo fields. This may be problematic in consumer devices like 
        /// SCBs, and HIDCR4500 readers.
        /// </summary>
        /// <returns></returns>
        public IMessageBuilder WithoutRoute()
        {
            // Without routing, Build output is just the encoded payload, and the Decode methods
            // that skip 6 bytes no longer fit this output.
            this._useRouting = false;
            return this;
        }

        /// <summary>
        /// Creates a <see cref="MessageBuilder"/>.
        /// </summary>
        /// <returns></returns>
        public static MessageBuilder Create()
        {
            return new MessageBuilder();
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
            // Header layout is from, to, replyTo, priority, timeout, secureChannelId, one byte
            // each written as two hex digits, so 12 characters.
            StringBuilder result = new StringBuilder();
            if (_useRouting)
            {
                // Each tag must fit in one byte; a tag above 255 prints three or more hex digits
                // and shifts the rest of the header.
                result.Append(MessageBuilder.GetEnumTag(_from).ToString("X2"));
                result.Append(MessageBuilder.GetEnumTag(_to).ToString("X2"));
                result.Append(MessageBuilder.GetEnumTag(_replyTo).ToString("X2"));
                result.Append(_priority.ToString("X2"));
                result.Append(_timeout.ToString("X2"));
                result.Append(_secureChannelId.ToString("X2"));
            }
            // The encoded payload comes straight after the header with no length prefix; decoders
            // depend on the fixed 6-byte header size.
            result.Append(Encoder.Encode(t));
            return result.ToString(); ;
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
            var output = new MemoryStream();
            try
            {
                if (_useRouting)
                {
                    // The byte header uses the same order as Build, so the hex and binary forms
                    // line up byte for byte.
                    output.WriteByte((byte)MessageBuilder.GetEnumTag(_from));
                    output.WriteByte((byte)MessageBuilder.GetEnumTag(_to));
                    output.WriteByte((byte)MessageBuilder.GetEnumTag(_replyTo));
                    output.WriteByte(_priority);
                    output.WriteByte(_timeout);
                    output.WriteByte(_secureChannelId);
                }
                var rval = Encoder.EncodeAsByteArray(t);
                output.Write(rval, 0, rval.Length);
                return output.ToArray();
            }
            finally
            {
                // The array is taken before the finally block, so closing the stream does not
                // affect the returned result.
                output.Close();
            }
        }


        public T Decode<T>(byte[] message)
        {
            // Assumes the 6-byte routing header is present; output from a builder using
            // WithoutRoute loses its first 6 payload bytes here.
            return Decoder.Decode<T>(message, 6, message.Length - 6); ;
        }

        public T Decode<T>(string message)
        {
            // The hex string is converted to bytes first, so the header skip is done in bytes and
            // not characters.
            return Decode<T>(Util.HexStringToByteArray(message));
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
            return Decoder.Decode<T>(message);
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
            return Decoder.Decode<T>(message, offset, length);
        }

        /// <summary>
        /// Builds the ASN1 <see cref="Payload"/> element into a string that represents
        /// its encoded form using unaligned PER.
        /// Proper selection and assignment of the ASN1 <see cref="Payload"/>'s
        /// properties is not checked in this method, and any violations should be handled in the
        /// calling code.
        /// </summary>
        /// <typeparam name="T">The ASN1 <see cref="Payload"/> to build.</typeparam>
        /// <param name="t">The <see cref="Payload"/> populated to be encoded.</param>
        /// <returns>The encoded hexStr.</returns>
        public string BuildUPER<T>(T t)
            where T : IASN1PreparedElement
        {
            StringBuilder result = new StringBuilder();
            if (_useRouting)
            {
                // Same header layout as Build; only the payload encoding differs, using unaligned
                // PER.
                result.Append(GetEnumTag(_from).ToString("X2"));
                result.Append(GetEnumTag(_to).ToString("X2"));
                result.Append(GetEnumTag(_replyTo).ToString("X2"));                
                result.Append(_priority.ToString("X2"));
                result.Append(_timeout.ToString("X2"));
                result.Append(_secureChannelId.ToString("X2"));
            }
            // The header stays byte-aligned hex even though the payload is unaligned PER.
            result.Append(Encoder.EncodeUnalignedPER(t));
            return result.ToString(); ;
        }

        /// <summary>
        /// Same as <see cref="BuildUPER"/>, except will not return
        /// as a string. Useful when working with binary data. 
        /// </summary>
        /// <typeparam name="T">A PreparedElement to serialize.</typeparam>
        /// <param name="t">The element to serialize.</param>
        /// <returns></returns>
        public byte[] BuildUPERAsByteArray<T>(T t) where T : IASN1PreparedElement
        {
            var output = new MemoryStream();
            try
            {
                if (_useRouting)
                {
                    output.WriteByte((byte)GetEnumTag(_from));
                    output.WriteByte((byte)GetEnumTag(_to));
                    output.WriteByte((byte)GetEnumTag(_replyTo));
                    output.WriteByte(_priority);
                    output.WriteByte(_timeout);
                    output.WriteByte(_secureChannelId);
                }                
                // Unaligned PER output is padded to whole bytes, so it can be appended after the
                // byte header.
                var rval = Encoder.EncodeUnalignedPERAsByteArray(t);
                output.Write(rval, 0, rval.Length);
                return output.ToArray();
            }
            finally
            {
                output.Close();
            }
        }

        public T DecodeUPER<T>(byte[] message)
        {
            // Decodes unaligned PER after skipping the same 6-byte header as Decode.
            return Decoder.DecodeUnalignedPER<T>(message, 6, message.Length - 6);
        }

        public T DecodeUPER<T>(string message)
        {
            return DecodeUPER<T>(Util.HexStringToByteArray(message));
        }

        /// <summary>
        /// Decodes a hex string message into the specified type, without removing the header.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="message"></param>
        /// <returns></returns>
        public T DecodeAnyUPER<T>(string message)
        {
            return Decoder.DecodeUnalignedPER<T>(message);
        }

        /// <summary>
        /// Decodes a message into a specified type marked as type byte[], without cutting off the first 6 bytes.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="message"></param>
        /// <returns></returns>
        public T DecodeAnyUPER<T>(byte[] message)
        {
            return Decoder.DecodeUnalignedPER<T>(message);
        }

        /// <summary>
        /// Decodes a message into the specified type given, at the offset and length given.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="message"></param>
        /// <param name="offset"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public T DecodeAnyUPER<T>(byte[] message, int offset, int length)
        {
            return Decoder.DecodeUnalignedPER<T>(message, offset, length);
        }
    }
}
