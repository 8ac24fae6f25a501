namespace QuaroFen.Asn1.Messaging.Artemis.Support
{
    /// <summary>
    /// A payload together with its routing header.
    /// </summary>
    public class ArtemisMessage
    {
        /// <summary>
        /// Wraps a payload that arrived without its header; the header is all zero.
        /// </summary>
        public ArtemisMessage(Payload payload)
        {
            Header = new ArtemisHeader("000000000000");
            Payload = payload;
        }

        public ArtemisHeader Header { get; set; }

        public Payload Payload { get; set; }

        /// <summary>
        /// The message as hex text: the header followed by the BER encoded payload.
        /// </summary>
        public string StringEncode()
        {
            return MessageBuilder.Create()
                .WithRoute(Header.From, Header.To, Header.ReplyTo, Header.Timeout, Header.SecureChannelId)
                .SetPriority(Header.Priority)
                .Build(Payload);
        }
    }
}
