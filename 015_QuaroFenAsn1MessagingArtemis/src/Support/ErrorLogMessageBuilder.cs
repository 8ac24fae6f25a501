/*
 * Decodes error-log reply bytes into a count taken from the first TLV object, or into an entry
 * read from seven consecutive TLV objects in fixed order. Each object's value bytes become an
 * unsigned number chosen by their length.
 */
using System;

namespace QuaroFen.Asn1.Messaging.Artemis.Support
{
    public static class ErrorLogMessageBuilder
    {

        public static uint DecodeNumEntries(byte[] resp)
        {
            byte tag = 0;
            int len = 0, index = 0;
            byte[] data;
            // Only the first object's value bytes are used; its tag and length are ignored.
            ASN1Util.GetNextObject(resp, ref index, out tag, out len, out data);
            return DecodeNumEntriesInBytesRespose(data);
        }
        public static ErrorLogEntry DecodeEntry(byte[] resp)
        {
            // Fields are filled in the order IpcNode, Exception, Status, Data0 to Data3, which
            // must match the reply, since tags are not checked.
            ErrorLogEntry entry = new ErrorLogEntry();

            byte tag = 0;
            int len = 0, index = 0;
            byte[] data;

            // Each call advances index past one object, so the seven reads walk the reply in
            // sequence.
            ASN1Util.GetNextObject(resp, ref index, out tag, out len, out data);
            // The byte cast keeps the low eight bits of the decoded value.
            entry.IpcNode = (byte)DecodeNumEntriesInBytesRespose(data);

            ASN1Util.GetNextObject(resp, ref index, out tag, out len, out data);
            entry.Exception = (byte)DecodeNumEntriesInBytesRespose(data);

            ASN1Util.GetNextObject(resp, ref index, out tag, out len, out data);
            entry.Status = DecodeNumEntriesInBytesRespose(data);

            ASN1Util.GetNextObject(resp, ref index, out tag, out len, out data);
            entry.Data0 = DecodeNumEntriesInBytesRespose(data);

            ASN1Util.GetNextObject(resp, ref index, out tag, out len, out data);
            entry.Data1 = DecodeNumEntriesInBytesRespose(data);

            ASN1Util.GetNextObject(resp, ref index, out tag, out len, out data);
            entry.Data2 = DecodeNumEntriesInBytesRespose(data);

            ASN1Util.GetNextObject(resp, ref index, out tag, out len, out data);
            entry.Data3 = DecodeNumEntriesInBytesRespose(data);

            return entry;
        }

        private static uint DecodeNumEntriesInBytesRespose(byte[] data)
        {
            uint retVal = 0;
            // More than two bytes are read as UInt32, two as UInt16 and one as itself; an empty
            // value throws IndexOutOfRangeException.
            if (data.Length > 2)
                retVal = Util.GetUInt32(data, 0);
            else if (data.Length > 1)
                retVal = Util.GetUInt16(data, 0);
            else
                retVal = data[0];

            return retVal;
        }
    }
}
