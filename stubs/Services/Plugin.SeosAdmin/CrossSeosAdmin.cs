// Stand-in for the Plugin.SeosAdmin SDK's entry point: one mobile-keys API and one secure element
// per process; the secure element holds the keys of the API's endpoint.
using System;
using Plugin.SeosAdmin.Abstractions;

namespace Plugin.SeosAdmin
{
    public static class CrossSeosAdmin
    {
        private static readonly Lazy<MobileKeysApi> s_mobileKeyApi = new Lazy<MobileKeysApi>(() => new MobileKeysApi());
        private static readonly Lazy<SeosSecureElement> s_secureElement = new Lazy<SeosSecureElement>(() => new SeosSecureElement(s_mobileKeyApi.Value));

        public static IMobileKeysApi CurrentMobileKeyApi => s_mobileKeyApi.Value;

        public static ISeosSecureElement CurrentSecureElement => s_secureElement.Value;
    }
}
