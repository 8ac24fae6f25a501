/*
 * Declares a factory that creates generically typed loggers, and the logger contract with warn,
 * error, info and debug levels.
 */
using System;

namespace QuaroFen.Logger
{
    public interface ILoggerFactory
    {
        ILogger<T> Create<T>();
    }

    public interface ILogger<T>
    {
        void LogWarn(string message);
        void LogWarn(string message, Exception ex);
        void LogError(string message);
        void LogError(string message, Exception ex);
        void LogInfo(string message);
        void LogDebug(string message);
    }
}
