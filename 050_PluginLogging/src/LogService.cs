/*
 * Writes each log entry as one timestamped line to a text writer and drops entries below the
 * current level. Every public method ends in Write: Debug, DebugCom, Print and PrintByte log at
 * Debug, Info and WriteLog at Info, Warning at Warning, and Error and Exception at Error. DebugCom
 * first turns byte-array args into hex, and Format skips string.Format when no args are given.
 * Write writes and flushes under one lock, so lines from concurrent callers do not interleave.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Logging.Abstractions;

namespace Plugin.Logging
{
    /// <summary>
    /// Writes one line per entry to a text writer: local time, level, sender and message, for
    /// example "2024-05-01 10:42:07.135 INFO    MainActivity: OnStart()".
    /// </summary>
    public class LogService : ILogService
    {
        private readonly TextWriter m_writer;
        private readonly object m_lock = new object();

        public LogService(TextWriter writer)
        {
            m_writer = writer;
        }

        /// <summary>
        /// With the default of Info, Debug, DebugCom, Print and PrintByte write nothing until the
        /// level is lowered.
        /// </summary>
        public LogLevel LogLevel { get; set; } = LogLevel.Info;

        public void Debug(string sender, string format, params object[] args)
        {
            Write(LogLevel.Debug, sender, Format(format, args));
        }

        public void Info(string sender, string format, params object[] args)
        {
            Write(LogLevel.Info, sender, Format(format, args));
        }

        public void Warning(string sender, string format, params object[] args)
        {
            Write(LogLevel.Warning, sender, Format(format, args));
        }

        public void Error(string sender, string format, params object[] args)
        {
            Write(LogLevel.Error, sender, Format(format, args));
        }

        public void Exception(string sender, Exception ex)
        {
            Write(LogLevel.Error, sender, ex.ToString());
        }

        public void DebugCom(string sender, string format, params object[] args)
        {
            object[] shown = args;
            if (args != null)
            {
                // A new array leaves the caller's args untouched; args {new byte[]{0x0A,0xFF}, 3}
                // become {"0AFF", 3}.
                shown = new object[args.Length];
                for (int i = 0; i < args.Length; i++)
                {
                    byte[] bytes = args[i] as byte[];
                    shown[i] = (bytes != null) ? ToHex(bytes) : args[i];
                }
            }
            Write(LogLevel.Debug, sender, Format(format, shown));
        }

        public void Print(string sender, string message)
        {
            Write(LogLevel.Debug, sender, message);
        }

        public void PrintByte(string sender, params byte[] data)
        {
            Write(LogLevel.Debug, sender, ToHex(data));
        }

        public Task WriteLog(string sender, string message)
        {
            Write(LogLevel.Info, sender, message);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Text without args is taken as it is, so braces in a plain message do not throw.
        /// </summary>
        private static string Format(string format, object[] args)
        {
            if (args == null || args.Length == 0)
                return format;
            return string.Format(format, args);
        }

        private static string ToHex(byte[] data)
        {
            // A null array passed to PrintByte is written as the text null instead of throwing.
            if (data == null)
                return "null";
            return BitConverter.ToString(data).Replace("-", "");
        }

        private void Write(LogLevel level, string sender, string message)
        {
            // The enum values order Debug < Info < Warning < Error, so with LogLevel Warning, Info
            // and Debug entries return here.
            if (level < LogLevel)
                return;

            // {1,-7} left-aligns the level in seven columns, the width of WARNING, so messages
            // line up; a null sender becomes empty.
            string line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1,-7} {2}: {3}",
                DateTime.Now, level.ToString().ToUpperInvariant(), (sender ?? string.Empty).Trim(), message);
            lock (m_lock)
            {
                m_writer.WriteLine(line);
                m_writer.Flush();
            }
        }
    }
}
