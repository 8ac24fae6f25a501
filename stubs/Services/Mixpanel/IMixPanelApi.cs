// Stand-in for the Mixpanel analytics API that the Plugin.SeosAdmin SDK exposes: events with
// their properties, and super properties that go with every later event.
using System.Collections.Generic;

namespace Plugin.SeosAdmin.Abstractions
{
    public interface IMixPanelApi
    {
        void Track(string eventName, Dictionary<string, string> properties);
        void RegisterSuperProperties(Dictionary<string, string> properties);
        void ClearMixPanel_SuperProperties();
    }
}
