/*
 * Wraps an error response, given as a Payload or an ArtemisMessage, in an exception whose text is
 * the caller's message, a colon and the response's error text. A constructor given a response
 * first builds that text, then rejects a response that is not an error. ErrorCode, StatusWord and
 * GetStatusEnum all read the kept ArtemisMessage.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using QuaroFen;

namespace QuaroFen.Asn1.Messaging.Artemis.Support
{
    public class ArtemisMessageException : Exception
    {
        public ArtemisMessage ArtemisMessage;
        public ArtemisMessageException(Payload error, string message)
            : base(string.Format("{0}: {1}", message, error.GetErrorMessage()))
        {
            Guard.Against<ArgumentException>(!error.IsError(), "The payload is not an error response.");
            ArtemisMessage = new ArtemisMessage(error);
        }
        /// <summary>
        /// With no message the text starts with a bare colon, as in ": " followed by the error
        /// text.
        /// </summary>
        public ArtemisMessageException(Payload error) : this(error, string.Empty) {}
        public ArtemisMessageException(ArtemisMessage error, string message)
            : base(string.Format("{0}: {1}", message, error.GetErrorMessage()))
        {
            Guard.Against<ArgumentException>(!error.IsError(), "The payload is not an error response.");
            ArtemisMessage = error;
        }
        public ArtemisMessageException(ArtemisMessage error) : this(error, string.Empty) { }
        /// <summary>
        /// The message names the status byte that came back with the error response.
        /// </summary>
        public ArtemisMessageException(Payload error, byte status)
            : this(error, string.Format("Status 0x{0:X2}", status)) { }
        /// <summary>
        /// For a failure that has no error response; ArtemisMessage stays null.
        /// </summary>
        public ArtemisMessageException(string message) : base(message) { }
        public ErrorCode.EnumType ErrorCode
        {
            get
            {
                // Needs ArtemisMessage, which the string-only constructor leaves null.
                return ArtemisMessage.Payload.ErrorResponse.ErrorCode.Value;
            }
        }

        public ushort StatusWord
        {
            get
            {
                // Built from the error response's Data bytes, not from the status byte the
                // Payload-and-byte constructor puts in the text.
                return Util.GetUInt16(ArtemisMessage.Payload.ErrorResponse.Data);
            }
        }
        
        [SuppressMessage("Microsoft.Design", "CA1043:UseIntegralOrStringArgumentForIndexers", Justification = "This is an enum return value.")]
        public T GetStatusEnum<T>()
        {
            // Passes StatusWord to MessageBuilder.GetEnumFromTag, so it needs ArtemisMessage set
            // just as StatusWord does.
            return MessageBuilder.GetEnumFromTag<T>(StatusWord);
        }
    }
}
