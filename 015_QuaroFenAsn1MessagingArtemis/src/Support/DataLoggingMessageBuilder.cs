/*
 * Builds two data-logging payloads: one that adds a record with a tag, a timestamp and optional
 * data bytes, and one that asks for the next record. Both set only DataLoggingCommand on a new
 * Payload.
 */
using QuaroFen.Asn1;
using System;

namespace QuaroFen.Asn1.Messaging.Artemis.Support
{
    public static class DataLoggingMessageBuilder
    {
        /// <summary>
        /// data defaults to null, so a record can carry only a tag and a timestamp.
        /// </summary>
        public static Payload BuildWriteDataLoggingRecord(UInt16 dataTag,uint timestamp, byte[] data=null)
        {
            return new Payload
            {
                DataLoggingCommand = new DataLoggingCommand
                    {
                        DataLoggingCommandAddRecord = new DataLoggingRecord
                        {
                            DataLoggingTag = dataTag,
                            DataLoggingTimeStamp = timestamp,
                            DataLoggingData = data
                        }
                        
                    }

            };
        }

        /// <summary>
        /// Takes no index; the command carries a NoArgument value.
        /// </summary>
        public static Payload BuildReadDataLoggingRecord()
        {
            return new Payload
            {
                DataLoggingCommand = new DataLoggingCommand
                    {
                        DataLoggingCommandGetNextRecord = new NoArgument()
                    }
            };
        }
    }
}
