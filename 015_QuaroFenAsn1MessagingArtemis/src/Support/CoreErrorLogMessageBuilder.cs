/*
 * Builds the core-command payloads for the error log (record, count, clear and read by index) and
 * decodes the replies. Each builder sets one member of ErrorLogCommands under a CoreCommand on a
 * new Payload. The decoders throw on error responses before passing the core response bytes to
 * ErrorLogMessageBuilder.
 */
using System;

namespace QuaroFen.Asn1.Messaging.Artemis.Support
{
    public static class CoreErrorLogMessageBuilder
    {
        /// <summary>
        /// data needs at least four elements; only data[0] to data[3] are copied, and a shorter
        /// array throws IndexOutOfRangeException.
        /// </summary>
        public static Payload BuildRecordError(byte IpcNode, byte Exception, ushort Staus, uint[] data)
        {
            Payload p = new Payload();

            p.CoreCommand = new CoreCommand();

            p.CoreCommand.CoreCommandErrorLogCommand = new ErrorLogCommands();
            p.CoreCommand.CoreCommandErrorLogCommand.CommandErrorLogRecord = new ErrorLogEntry();
            p.CoreCommand.CoreCommandErrorLogCommand.CommandErrorLogRecord.IpcNode = IpcNode;
            p.CoreCommand.CoreCommandErrorLogCommand.CommandErrorLogRecord.Exception = Exception;
            p.CoreCommand.CoreCommandErrorLogCommand.CommandErrorLogRecord.Status = Staus;
            p.CoreCommand.CoreCommandErrorLogCommand.CommandErrorLogRecord.Data0 = data[0];
            p.CoreCommand.CoreCommandErrorLogCommand.CommandErrorLogRecord.Data1 = data[1];
            p.CoreCommand.CoreCommandErrorLogCommand.CommandErrorLogRecord.Data2 = data[2];
            p.CoreCommand.CoreCommandErrorLogCommand.CommandErrorLogRecord.Data3 = data[3];

            return p;
        }
        public static Payload BuildGetNumEntries()
        {
            Payload p = new Payload();

            p.CoreCommand = new CoreCommand();

            p.CoreCommand.CoreCommandErrorLogCommand = new ErrorLogCommands();
            p.CoreCommand.CoreCommandErrorLogCommand.CommandErrorLogGetNumEntries = new NoArgument();

            return p;
        }

        public static Payload BuildClearLog()
        {
            Payload p = new Payload();

            p.CoreCommand = new CoreCommand();

            p.CoreCommand.CoreCommandErrorLogCommand = new ErrorLogCommands();
            p.CoreCommand.CoreCommandErrorLogCommand.CommandErrorLogClear = new NoArgument();

            return p;
        }

        /// <summary>
        /// The index is a byte, so only entries 0 to 255 can be requested, unlike the assert log's
        /// Int64 index.
        /// </summary>
        public static Payload BuildRead(byte index)
        {
            Payload p = new Payload();

            p.CoreCommand = new CoreCommand();

            p.CoreCommand.CoreCommandErrorLogCommand = new ErrorLogCommands();
            p.CoreCommand.CoreCommandErrorLogCommand.CommandErrorLogRead = index;

            return p;
        }

        /// <summary>
        /// Error responses throw here, so the byte decoder only ever sees a core response value.
        /// </summary>
        public static uint DecodeNumEntries(Payload response)
        {
            if (response.isErrorResponseSelected())
                throw new Exception("response could not be decoded!");

            return ErrorLogMessageBuilder.DecodeNumEntries(response.Response.CoreResponse.Value);
        }

        /// <summary>
        /// Throws a message-less Exception on an error response; otherwise the seven fields are
        /// read from the response bytes in fixed order.
        /// </summary>
        public static ErrorLogEntry DecodeEntry(Payload response)
        {
            if (response.isErrorResponseSelected())
                throw new Exception();

            return ErrorLogMessageBuilder.DecodeEntry(response.Response.CoreResponse.Value);
        }

    }
}
