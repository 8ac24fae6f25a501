// Stand-in for the Microsoft.AppCenter SDK: Start records the app secret and the services it
// starts (Analytics, Crashes); nothing is sent anywhere.
using System;
using System.Collections.Generic;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        private static readonly List<Type> s_services = new List<Type>();

        public static string AppSecret { get; private set; }

        public static IReadOnlyList<Type> StartedServices => s_services;

        public static void Start(string appSecret, params Type[] services)
        {
            AppSecret = appSecret;
            lock (s_services)
            {
                foreach (var service in services)
                {
                    if (!s_services.Contains(service))
                        s_services.Add(service);
                }
            }
        }
    }
}
