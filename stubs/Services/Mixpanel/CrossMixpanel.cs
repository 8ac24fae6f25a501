// Stand-in for the entry point of the Mixpanel analytics API: one instance per process.
using System;
using Plugin.SeosAdmin.Abstractions;

namespace Plugin.SeosAdmin
{
    public static class CrossMixpanel
    {
        private static readonly Lazy<MixPanelApi> s_current = new Lazy<MixPanelApi>(() => new MixPanelApi());

        public static IMixPanelApi CurrentMixpanelApi => s_current.Value;
    }
}
