using System;
using Plugin.Logging.Abstractions;

namespace Plugin.Logging
{
    /// <summary>
    /// Cross platform logging implementation.
    /// </summary>
    public static class CrossLogging
    {
        /// <summary>
        /// One log service for the whole process, writing to the standard error stream.
        /// </summary>
        static Lazy<ILogService> Implementation = new Lazy<ILogService>(() => new LogService(Console.Error));

        /// <summary>
        /// Current plugin implementation to use
        /// </summary>
        public static ILogService Current
        {
            get { return Implementation.Value; }
        }
    }
}
