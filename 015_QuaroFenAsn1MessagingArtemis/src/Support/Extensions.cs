using QuaroFen;
using QuaroFen.Asn1;
using System;

namespace QuaroFen.Asn1.Messaging.Artemis.Support
{
    /// <summary>
    /// Convenience extensions over decoded messages: error detection, error text, and extraction of
    /// the SAM response bytes.
    /// </summary>
    public static class Extensions
    {
        /// <returns>True if the response is the error response payload.</returns>
        public static bool IsError(this Payload payload)
        {
            // Only the choice flag is checked; the error payload's fields are not inspected here.
            return payload.isErrorResponseSelected();
        }

        /// <param name="message">The extension method called on this paramater.</param>
        /// <returns>True if the response is the error response payload.</returns>
        public static bool IsError(this ArtemisMessage message)
        {
            // Assumes Payload is not null; a message without a payload throws
            // NullReferenceException here.
            return message.Payload.isErrorResponseSelected();
        }

        public static string GetErrorMessage(this Payload error)
        {
            // Error text comes entirely from ErrorMessageParser; this is only a pass-through.
            return ErrorMessageParser.Parse(error);
        }

        /// <summary>
        /// Checks the error response selected flag, and throws a <see cref="ArtemisMessageException"/> 
        /// with all the details of the error. Returns if there is 
        /// no error.
        /// </summary>
        public static void CheckForErrorAndThrow(this Payload payload)
        {
            // A payload with no error selected returns without side effects, so this can be called
            // on every decoded response.
            if (payload.IsError())
            {
                // The payload itself is handed to the exception, so the caller gets the full error
                // details.
                throw new ArtemisMessageException(payload);
            }
        }

        /// <summary>
        /// Checks the error response selected flag, and throws a <see cref="ArtemisMessageException"/> 
        /// with all the details of the error. Returns if there is 
        /// no error.
        /// </summary>
        public static void CheckForErrorAndThrow(this ArtemisMessage error)
        {
            if (error.Payload.IsError())
            {
                // The whole message is passed, not just the payload, so the exception can include
                // header details as well.
                throw new ArtemisMessageException(error);
            }
        }

        /// <summary>
        /// Checks the error response selected flag, and throws a <see cref="ArtemisMessageException"/> 
        /// with all the details of the error. Returns if there is 
        /// no error. Also displays given message.
        /// </summary>
        public static void CheckForErrorAndThrow(this ArtemisMessage error, string message)
        {
            if (error.Payload.IsError())
            {
                // Same check as the overload without text, with the caller's text added to the
                // exception.
                throw new ArtemisMessageException(error, message);
            }
        }

        /// <summary>
        /// Peeks into the payload of the message for any error codes and maps 
        /// them to contextual messages.
        /// </summary>
        public static string GetErrorMessage(this ArtemisMessage error)
        {
            // Works on the whole message, while the Payload overload works only on its payload.
            return ErrorMessageParser.Parse(error);
        }

        /// <param name="message">The extension method called on this paramater.</param>
        /// <returns>Convienence method to be called after decoding an <see cref="ArtemisMessage"/> that 
        /// has a Payload structure that has a type of Response and has chosen a <see cref="SamResponse"/>.
        /// Throws an error 
        /// if the payload does not have a Response that has not chosen a <see cref="SamResponse"/>, 
        /// or if the <see cref="SamResponse"/> value is null.
        ///</returns>
        public static byte[] ParseSamResponse(this ArtemisMessage message)
        {
            // Error responses are checked first, so they surface as ArtemisMessageException and
            // not as the generic structure error below.
            message.CheckForErrorAndThrow();

            // The checks short-circuit in this order, so Response and SamResponse are only read
            // after their choice flag is confirmed.
            if (
                    message.Payload.isResponseSelected()
                    && message.Payload.Response.isSamResponseSelected()
                    && message.Payload.Response.SamResponse.Value != null
                    )

                return message.Payload.Response.SamResponse.Value;

            else throw new Exception(string.Format("Payload structure of answer is not valid Sam Response Payload Structure. Message was: {0}", message.StringEncode()));
        }

        /// <param name="data">The extension method called on this paramater.</param>
        /// <returns>Parses the bytes in the <see cref="SamResponseTaggedData"/> into 
        /// a nice looking stirng representation.</returns>
        public static string ParseSamResponseTaggedData(this SamResponseTaggedData data)
        {
            // Starts empty and is set in every branch that reaches the final format; the fallback
            // branch returns before using it.
            string type = string.Empty;
            byte[] value;
            int trailBits;
            // Only one choice of the tagged data is expected to be selected; the first match in
            // this order wins.
            if (data.isBioSelected())
            {
                type = "Bio";
                value = data.Bio.Value;
                trailBits = data.Bio.TrailBitsCnt;
            }
            else if (data.isBluetoothSelected())
            {
                type = "Bluetooth";
                value = data.Bluetooth.Value;
                trailBits = data.Bluetooth.TrailBitsCnt;
            }
            else if (data.isContactMediaSelected())
            {
                type = "ContactMedia";
                value = data.ContactMedia.Value;
                trailBits = data.ContactMedia.TrailBitsCnt;
            }
            else if (data.isHfMediaSelected())
            {
                type = "HfMedia";
                value = data.HfMedia.Value;
                trailBits = data.HfMedia.TrailBitsCnt;
            }
            else if (data.isKeypadMediaSelected())
            {
                type = "KeyPad";
                // Keypad selection reads the KeypadMedia field and its trail bits, and the label is
                // "KeyPad".
                value = data.KeypadMedia.Value;
                trailBits = data.KeypadMedia.TrailBitsCnt;
            }
            else if (data.isLfMediaSelected())
            {
                // LfMedia selection is also labelled "KeyPad", so the text alone does not tell the
                // two choices apart.
                type = "KeyPad";
                value = data.LfMedia.Value;
                trailBits = data.LfMedia.TrailBitsCnt;
            }
            else if (data.isMagstripeMediaSelected())
            {
                type = "Magstripe";
                value = data.MagstripeMedia.Value;
                trailBits = data.MagstripeMedia.TrailBitsCnt;
            }
            else if (data.isNoneSelected())
            {
                type = "None";
                value = data.None.Value;
                trailBits = data.None.TrailBitsCnt;
            }
            else if (data.isUhfSelected())
            {
                type = "Uhf";
                value = data.Uhf.Value;
                trailBits = data.Uhf.TrailBitsCnt;
            }
            else if (data.isUnknownSelected())
            {
                type = "Unknown";
                value = data.Unknown.Value;
                trailBits = data.Unknown.TrailBitsCnt;
            }
            else
            {
                // Returned when no choice is selected, so callers always get a string and never an
                // exception from this branch chain.
                return "(No Tagged Data)";
            }


            // {0} holds the type name and is used three times, e.g. Bio with bytes 0A0B and 3
            // trail bits gives "\tBioValue: 0A0B Bio\tBioTrailBits: 3" without the space.
            return string.Format("\t{0}Value: {1}{0}\t{0}TrailBits: {2}", type, value.ToHex(), trailBits);
        }
    }
}
