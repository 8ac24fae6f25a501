/*
 * Builds the core-command payloads for the assert log (record, count, clear and read by index) and
 * decodes replies into a count or an AssertLogEntry. Each builder nests one command in
 * AssertLogCommands inside a CoreCommand on a new Payload. The decoders reject error responses
 * first, then read the core response bytes: the count from the first TLV object, and an entry
 * through the generic ASN.1 decoder.
 */
using QuaroFen.Asn1;
using System;

namespace QuaroFen.Asn1.Messaging.Artemis.Support
{
    public static class CoreAssertLogMessageBuilder
    {
        /// <summary>
        /// Reads only the first object in resp; its tag and length are discarded and its value
        /// bytes hold the count.
        /// </summary>
        public static uint DecodeNumEntries(byte[] resp)
        {
            byte tag = 0;
            int len = 0, index = 0;
            byte[] data;
            ASN1Util.GetNextObject(resp, ref index, out tag, out len, out data);
            return DecodeNumEntriesInBytesRespose(data);
        }

        private static uint DecodeNumEntriesInBytesRespose(byte[] data)
        {
            uint retVal = 0;
            // Width follows value length: more than two bytes go through Util.GetUInt32 at offset
            // 0, two through Util.GetUInt16, and one byte is taken as is, so a value 05 gives 5.
            // An empty value throws IndexOutOfRangeException.
            if (data.Length > 2)
                retVal = Util.GetUInt32(data, 0);
            else if (data.Length > 1)
                retVal = Util.GetUInt16(data, 0);
            else
                retVal = data[0];

            return retVal;
        }

        /// <summary>
        /// Every field arrives as UInt16; assertSource is mapped to the source enum by its tag
        /// through MessageBuilder.GetEnumFromTag.
        /// </summary>
        public static Payload BuildRecordAssert(
            UInt16 assertSource,
            UInt16 fileId,
            UInt16 lineNum,
            UInt16 extraInfo1,
            UInt16 extraInfo2,
            UInt16 checkSum)
        {
            return new Payload
            {
                CoreCommand = new CoreCommand
                {
                    CoreCommandAssertLogCommand = new AssertLogCommands
                    {
                        CommandAssertLogRecord = new AssertLogEntry
                        {
                            AssertSource = new AssertLogSourceType
                            {
                                Value = MessageBuilder.GetEnumFromTag<AssertLogSourceType.EnumType>(assertSource)
                            },
                            FileId = fileId,
                            LineNum = lineNum,
                            ExtraInfo1 = extraInfo1,
                            ExtraInfo2 = extraInfo2,
                            Checksum = checkSum
                        }
                    }
                }
            };
        }        

        public static Payload BuildGetNumEntries()
        {
            return new Payload
            {
                CoreCommand = new CoreCommand
                {
                    CoreCommandAssertLogCommand = new AssertLogCommands
                    {
                        CommandAssertLogGetNumEntries = new NoArgument()
                    }
                }
            };
        }

        public static Payload BuildClearLog()
        {
            return new Payload
            {
                CoreCommand = new CoreCommand
                {
                    CoreCommandAssertLogCommand = new AssertLogCommands
                    {
                        CommandAssertLogClear = new NoArgument()
                    }
                }
            };
        }

        /// <summary>
        /// The Int64 index is assigned directly as the read command's value.
        /// </summary>
        public static Payload BuildRead(Int64 index)
        {
            return new Payload
            {
                CoreCommand = new CoreCommand
                {
                    CoreCommandAssertLogCommand = new AssertLogCommands
                    {
                        CommandAssertLogRead = index
                    }
                }
            };
        }

        /// <summary>
        /// The error check must come first, because an error payload is not read for a core
        /// response.
        /// </summary>
        public static uint DecodeNumEntries(Payload response)
        {
            if (response.isErrorResponseSelected())
                throw new Exception("response could not be decoded!");

            return DecodeNumEntries(response.Response.CoreResponse.Value);
        }

        public static AssertLogEntry DecodeEntry(Payload response)
        {
            if (response.isErrorResponseSelected())
                throw new Exception();

            // The response value is turned into a hex string and passed through
            // ASN1Util.BuildSequence, and DecodeAny then reads that text as an AssertLogEntry.
            string sequenceOf = ASN1Util.BuildSequence(Util.ByteArrayToHexString(response.Response.CoreResponse.Value));
            var assertLogEntry = MessageBuilder.Create().DecodeAny<AssertLogEntry>(sequenceOf);

            return assertLogEntry;
        }
    }
}
