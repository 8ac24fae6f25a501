/*
 * Turns error replies into one line of text. The message overload prints the header routing fields
 * and delegates to the payload's GetErrorMessage. The payload overload needs exactly two bytes of
 * error data and names the detail by error code: a hex internal status for the card programming
 * codes, an exception kind with its status name for erArtemisException, and a status word for
 * erClrException. It always appends the numeric code and data, and a payload that is not an error
 * gives an empty string.
 */
using System;

namespace QuaroFen.Asn1.Messaging.Artemis.Support
{
    public static class ErrorMessageParser
    {
        public static string Parse(ArtemisMessage error)
        {
            return string.Format("ArtemisMessage:\r\nHeader:[From:{0}, To:{1}, ReplyTo:{2}], {3}", error.Header.From, error.Header.To, error.Header.ReplyTo, error.Payload.GetErrorMessage());
        }

        public static string Parse(Payload error)
        {
            if (error.IsError())
            {
                // Both bytes are used below, as one UInt16 and by index, so any other length
                // returns this fixed text instead of failing.
                if (error.ErrorResponse.Data == null || error.ErrorResponse.Data.Length != 2)
                {
                    return "error.ErrorResponse.Data is null or it has unexpected length.";
                }

                // Kept when the code has no case below or when the first lookup throws.
                string exceptionName = "No Char Error Code present";
                try
                {
                    // A throwing lookup is swallowed by the empty catch, so the final line is
                    // still built with whatever exceptionName held at that moment.
                    switch (error.ErrorResponse.ErrorCode.Value)
                    {
                        case ErrorCode.EnumType.erArtemisPgmCardConfiguration:
                        case ErrorCode.EnumType.erArtemisProgrammingCard:

                            // The two data bytes are read as one UInt16 and shown as four hex
                            // digits.
                            exceptionName = "Internal Status: " + Util.GetUInt16(error.ErrorResponse.Data).ToString("X4");
                            break;
                        case ErrorCode.EnumType.erArtemisException:
                            // The first data byte selects the exception kind and the second byte
                            // is looked up as that kind's status.
                            var exType = MessageBuilder.GetEnumFromTag<ArtemisExceptionBase.EnumType>(error.ErrorResponse.Data[0]);

                            // This is set before the inner switch, so if a status lookup throws,
                            // the text keeps its "Status: " ending with nothing after it.
                            exceptionName = exType.ToString() + " Status: ";
                            switch (exType)
                            {
                                case ArtemisExceptionBase.EnumType.lastProcessedApplicationStatus:
                                    exceptionName += MessageBuilder.GetEnumFromTag<MediaTransactionStatus.EnumType>(error.ErrorResponse.Data[1]).ToString();
                                    break;
                                case ArtemisExceptionBase.EnumType.mifareException:
                                    exceptionName += MessageBuilder.GetEnumFromTag<MifareExceptionStatus.EnumType>(error.ErrorResponse.Data[1]).ToString();
                                    break;
                                case ArtemisExceptionBase.EnumType.picopassException:
                                    exceptionName += MessageBuilder.GetEnumFromTag<PicopassExceptionStatus.EnumType>(error.ErrorResponse.Data[1]).ToString();
                                    break;
                                case ArtemisExceptionBase.EnumType.seosException:
                                    exceptionName += MessageBuilder.GetEnumFromTag<SeosExceptionStatus.EnumType>(error.ErrorResponse.Data[1]).ToString();
                                    break;
                                case ArtemisExceptionBase.EnumType.desfireException:
                                    exceptionName += MessageBuilder.GetEnumFromTag<DesfireExceptionStatus.EnumType>(error.ErrorResponse.Data[1]).ToString();
                                    break;
                                // These kinds have no status enum, so the text ends at "Status: ".
                                case ArtemisExceptionBase.EnumType.generalError:
                                    break;
                                case ArtemisExceptionBase.EnumType.destronException:
                                    break;
                                case ArtemisExceptionBase.EnumType.mifareProgrammerException:
                                    break;
                                case ArtemisExceptionBase.EnumType.picopassProgrammerException:
                                    break;
                                case ArtemisExceptionBase.EnumType.bioSioAnalyzerException:
                                    break;
                                case ArtemisExceptionBase.EnumType.bioSioGeneratorException:
                                    break;
                                case ArtemisExceptionBase.EnumType.configCardProgrammerException:
                                    break;
                                case ArtemisExceptionBase.EnumType.desfireProgrammerException:
                                    break;
                            }
                            break;
                        case ErrorCode.EnumType.erClrException:
                            // The two data bytes together form the tag looked up as a status word.
                            exceptionName = MessageBuilder.GetEnumFromTag<ClrExceptionStatusWord.EnumType>(Util.GetUInt16(error.ErrorResponse.Data)).ToString();
                            break;
                    }
                }
                catch { }

                // Index 0 is used twice, giving for example "(0x0012) 18", and index 2 shows the
                // enum as 0x{X} and as its name.
                return string.Format("Command failed. Error Code: (0x{0:X4}) {0}, Exception id: {1}, Status: 0x{2:X} ({2}), {3}",
                MessageBuilder.GetEnumTag(error.ErrorResponse.ErrorCode.Value),
                Util.GetUInt16(error.ErrorResponse.Data),
                error.ErrorResponse.ErrorCode.Value,
                exceptionName);
            }
            // Payloads that are not errors produce no text.
            return string.Empty;
        }
    }
}
