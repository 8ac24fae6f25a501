using QuaroFen.Asn1;
using QuaroFen.Asn1.Messaging.Artemis.Support;
using QuaroFen.Asn1.Messaging.Artemis;

namespace QuaroFen.Asn1.Messaging.Artemis.Support
{
    public static class MessagingExtensions
    {
        /// <summary>
        /// Decodes the SamResponse value into a <see cref="SamResponseTaggedData"/>.
        /// Throws if the payload is an error response.
        /// </summary>
        public static SamResponseTaggedData GetSamTaggedData(this Payload payload)
        {
            // Error responses throw before the Response field is read, since Response is not the
            // selected choice then.
            if (payload.isErrorResponseSelected())
            {
                throw new ArtemisMessageException(payload);
            }

            // Assumes a Response holding a SamResponse; other payload choices fail here, not with
            // a clear message.
            return MessageBuilder.Create().DecodeAny<SamResponseTaggedData>(payload.Response.SamResponse.Value);
        }
    }
}
