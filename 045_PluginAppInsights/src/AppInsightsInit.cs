/*
 * Passes the identifier straight to MobileCenter.Configure, with no checks or extra setup.
 */
using Microsoft.Azure.Mobile;
using Microsoft.Azure.Mobile.Analytics;
using Microsoft.Azure.Mobile.Crashes;

namespace Plugin.AppInsights
{
    public static class AppInsightsInit
    {   
        public static void Configure(string identifier)
        {
            MobileCenter.Configure(identifier);
        }
    }
}
