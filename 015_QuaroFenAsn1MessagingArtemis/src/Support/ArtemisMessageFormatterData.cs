namespace QuaroFen.Asn1.Messaging.Artemis.Support
{
    /// <summary>
    /// The values a message pattern can name, e.g. "{From} -> {To}: {Payload}".
    /// </summary>
    public class ArtemisMessageFormatterData
    {
        public string To { get; set; }

        public string From { get; set; }

        public string ReplyTo { get; set; }

        public byte Timeout { get; set; }

        public byte SecureChannelId { get; set; }

        public string Payload { get; set; }

        public string Raw { get; set; }
    }
}
