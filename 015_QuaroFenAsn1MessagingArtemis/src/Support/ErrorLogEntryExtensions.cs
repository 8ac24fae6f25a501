/*
 * Formats an error-log entry as multi-line text. The IPC node and exception code appear as
 * two-digit hex followed by their enum names when the tag maps, or by "(?)" when it does not.
 */
using QuaroFen.Asn1;
using System;

namespace QuaroFen.Asn1.Messaging.Artemis.Support
{
    public static class ErrorLogEntryExtensions
    {
        public static string Print(this ErrorLogEntry entry)
        {
            string ipcTag = ((byte)entry.IpcNode).ToString("X2");
            string exceptionTag = ((byte)entry.Exception).ToString("X2");

            // Any exception from the lookup is swallowed; the bare hex tag then gets "(?)"
            // appended with no space in between.
            try
            {
                ipcTag = string.Format("{0} ({1})",
                    ipcTag,
                    MessageBuilder.GetEnumFromTag<NodeID.EnumType>((byte)entry.IpcNode).ToString());
            }
            catch
            {
                //The ipc id is not mapped
                ipcTag += "(?)";
            }

            try
            {
                exceptionTag = string.Format("{0} ({1})",
                    exceptionTag,
                    MessageBuilder.GetEnumFromTag<ErrorCode.EnumType>((byte)entry.Exception).ToString());
            }
            catch
            {
                //The error code is not mapped
                exceptionTag += "(?)";
            }

            // Index 2 is the line break after each field and index 0 a leading one, so the text
            // starts and ends with a newline. Status pads to four hex digits and each Data word to
            // eight, so 255 shows as 000000FF.
            return string.Format("{0}Code : {1}{2}Status : {3}{2}IPC Node : {4}{2}Data0 : {5}{2}Data1 : {6}{2}Data2 : {7}{2}Data3 : {8}{2}",
                                    Environment.NewLine,
                                    exceptionTag,
                                    Environment.NewLine,
                                    entry.Status.ToString("X4"),
                                    ipcTag,
                                    entry.Data0.ToString("X8"),
                                    entry.Data1.ToString("X8"),
                                    entry.Data2.ToString("X8"),
                                    entry.Data3.ToString("X8"));
        }
    }
}
