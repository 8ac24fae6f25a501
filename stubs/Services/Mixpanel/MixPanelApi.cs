// Stand-in for the Mixpanel analytics API: keeps the tracked events in memory, each with the
// super properties registered at the time merged under its own properties.
using System.Collections.Generic;

namespace Plugin.SeosAdmin.Abstractions
{
    public class MixPanelApi : IMixPanelApi
    {
        private readonly Dictionary<string, string> m_superProperties = new Dictionary<string, string>();
        private readonly List<KeyValuePair<string, Dictionary<string, string>>> m_events = new List<KeyValuePair<string, Dictionary<string, string>>>();

        /// <summary>The events tracked so far, in order.</summary>
        public IReadOnlyList<KeyValuePair<string, Dictionary<string, string>>> Events => m_events;

        public void Track(string eventName, Dictionary<string, string> properties)
        {
            var all = new Dictionary<string, string>(m_superProperties);
            if (properties != null)
            {
                foreach (var p in properties)
                    all[p.Key] = p.Value;
            }
            lock (m_events)
                m_events.Add(new KeyValuePair<string, Dictionary<string, string>>(eventName, all));
        }

        public void RegisterSuperProperties(Dictionary<string, string> properties)
        {
            if (properties == null)
                return;
            foreach (var p in properties)
                m_superProperties[p.Key] = p.Value;
        }

        public void ClearMixPanel_SuperProperties()
        {
            m_superProperties.Clear();
        }
    }
}
