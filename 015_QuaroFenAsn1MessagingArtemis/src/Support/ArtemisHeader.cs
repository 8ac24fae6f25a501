using System;

namespace QuaroFen.Asn1.Messaging.Artemis.Support
{
    /// <summary>
    /// The 6-byte routing header in front of an encoded payload: from, to, replyTo, priority,
    /// timeout and secure channel id, one byte each.
    /// </summary>
    public class ArtemisHeader
    {
        /// <summary>
        /// Reads the header from its 12 hex characters. A node byte that no NodeID item carries
        /// throws ArgumentException.
        /// </summary>
        public ArtemisHeader(string headerHex)
        {
            byte[] header = Util.HexStringToByteArray(headerHex);
            Guard.Against<ArgumentException>(header.Length != 6, "An Artemis header is 6 bytes long.");

            From = MessageBuilder.GetEnumFromTag<NodeID.EnumType>(header[0]);
            To = MessageBuilder.GetEnumFromTag<NodeID.EnumType>(header[1]);
            ReplyTo = MessageBuilder.GetEnumFromTag<NodeID.EnumType>(header[2]);
            Priority = header[3];
            Timeout = header[4];
            SecureChannelId = header[5];
        }

        public NodeID.EnumType From { get; set; }

        public NodeID.EnumType To { get; set; }

        public NodeID.EnumType ReplyTo { get; set; }

        public byte Priority { get; set; }

        public byte Timeout { get; set; }

        public byte SecureChannelId { get; set; }
    }
}
