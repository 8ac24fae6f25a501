using System;
using System.Threading.Tasks;

namespace Plugin.Logging.Abstractions
{
    /// <summary>
    /// Log sink shared by the services. Every line names its sender; the format and args follow
    /// string.Format.
    /// </summary>
    public interface ILogService
    {
        /// <summary>
        /// Lines below this level are dropped.
        /// </summary>
        LogLevel LogLevel { get; set; }

        void Debug(string sender, string format, params object[] args);

        void Info(string sender, string format, params object[] args);

        void Warning(string sender, string format, params object[] args);

        void Error(string sender, string format, params object[] args);

        void Exception(string sender, Exception ex);

        /// <summary>
        /// Debug line for data exchanged with a device: byte arrays among the args are written as hex.
        /// </summary>
        void DebugCom(string sender, string format, params object[] args);

        /// <summary>
        /// Debug line with a plain message.
        /// </summary>
        void Print(string sender, string message);

        /// <summary>
        /// Debug line with the bytes written as hex after the message.
        /// </summary>
        void PrintByte(string sender, params byte[] data);

        /// <summary>
        /// Info line; the task completes once the line is written.
        /// </summary>
        Task WriteLog(string sender, string message);
    }
}
