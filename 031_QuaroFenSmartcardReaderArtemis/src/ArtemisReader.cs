using System;
using org.bn.coders;
using org.bn;
using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.Smartcard.Reader.Artemis.Modules;
using QuaroFen.Smartcard.Reader.Artemis.DataModels;
using QuaroFen.Asn1.Messaging.Artemis.Support;

namespace QuaroFen.Smartcard.Reader.Artemis
{
    #region Event Arguments

    /// <summary>
    /// Provides notification about a message received from the Artemis reader
    /// </summary>
    public class ArtemisReaderInTransportArgs : EventArgs
    {

        /// <summary>
        /// The ASN.1 message encoded in Hexadecimal.
        /// </summary>
        public String Message;

        /// <summary>
        /// The message number sent from the Artemis reader.
        /// </summary>
        public int AttemptNumber;

        /// <summary>
        /// Stores the hex text as given; the byte overload converts to this form first.
        /// </summary>
        public ArtemisReaderInTransportArgs(String message, int attemptNumber)
        {
            Message = message;
            AttemptNumber = attemptNumber;
        }

        /// <summary>
        /// Converts the raw bytes to hex text so subscribers always see the same form as the string
        /// overload.
        /// </summary>
        public ArtemisReaderInTransportArgs(Byte[] message, int attemptNumber)
            : this(Util.ByteArrayToHexString(message), attemptNumber)
        {

        }

    }

    /// <summary>
    /// Provides notification about a message sent by the library to the Artemis reader
    /// </summary>
    public class ArtemisReaderOutTransportArgs : EventArgs
    {
        /// <summary>
        /// ASN.1 message encoded in Hexademimal.
        /// </summary>
        public String Message;

        /// <summary>
        /// Reader specific implementation details.
        /// </summary>
        public long TargetProcessigTime;

        /// <summary>
        /// Stores the hex text and reader timing value as given; the byte overload converts to this
        /// form first.
        /// </summary>
        public ArtemisReaderOutTransportArgs(String message, long targetProcessingTime)
        {
            Message = message;
            TargetProcessigTime = targetProcessingTime;
        }

        /// <summary>
        /// Converts the raw bytes to hex text so both overloads give subscribers the same form.
        /// </summary>
        public ArtemisReaderOutTransportArgs(Byte[] message, long targetProcessingTime)
            : this(Util.ByteArrayToHexString(message), targetProcessingTime)
        {
        }
    }

    #endregion
}
