// Stand-in for the Microsoft.Azure.Mobile (Mobile Center) SDK: keeps the app identifier, the
// switch and the started services in memory; no data leaves the process.
using System;
using System.Collections.Generic;

namespace Microsoft.Azure.Mobile
{
    public enum LogLevel
    {
        Debug
    }

    public static class MobileCenter
    {
        private static readonly object s_lock = new object();
        private static readonly HashSet<Type> s_started = new HashSet<Type>();
        private static string s_appSecret;

        /// <summary>
        /// Services are off while false; events given to them are dropped.
        /// </summary>
        public static bool Enabled { get; set; } = true;

        public static LogLevel LogLevel { get; set; }

        public static void Configure(string appSecret)
        {
            s_appSecret = appSecret;
        }

        /// <summary>
        /// Starts the given services. Without an app identifier from Configure nothing starts.
        /// </summary>
        public static void Start(params Type[] services)
        {
            if (string.IsNullOrEmpty(s_appSecret))
                return;
            lock (s_lock)
            {
                foreach (Type service in services)
                    s_started.Add(service);
            }
        }

        internal static bool IsRunning(Type service)
        {
            lock (s_lock)
            {
                return Enabled && s_started.Contains(service);
            }
        }
    }
}
