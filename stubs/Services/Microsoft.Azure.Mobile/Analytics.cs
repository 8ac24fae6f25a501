// Stand-in for the Analytics module of the Microsoft.Azure.Mobile SDK: records the events it is
// given while it is started and enabled.
using System.Collections.Generic;

namespace Microsoft.Azure.Mobile.Analytics
{
    public static class Analytics
    {
        private static readonly List<KeyValuePair<string, IDictionary<string, string>>> s_events = new List<KeyValuePair<string, IDictionary<string, string>>>();

        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            if (!MobileCenter.IsRunning(typeof(Analytics)))
                return;
            lock (s_events)
            {
                s_events.Add(new KeyValuePair<string, IDictionary<string, string>>(name, properties));
            }
        }

        /// <summary>
        /// The events tracked so far, oldest first: name and properties.
        /// </summary>
        public static List<KeyValuePair<string, IDictionary<string, string>>> TrackedEvents
        {
            get
            {
                lock (s_events)
                {
                    return new List<KeyValuePair<string, IDictionary<string, string>>>(s_events);
                }
            }
        }
    }
}
