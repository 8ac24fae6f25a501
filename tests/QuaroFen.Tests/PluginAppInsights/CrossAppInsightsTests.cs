/*
 * Checks the two analytics sinks the plugin hands out. After AppInsightsInit.Configure and Start,
 * CrossAppInsights.Current passes ReportEvent calls on to the Mobile Center Analytics recorder.
 * CrossAppInsights.Null takes the same calls and records nothing. Both tests read back
 * Analytics.TrackedEvents by a fresh event name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Azure.Mobile.Analytics;
using Plugin.AppInsights;
using Xunit;

namespace QuaroFen.Tests.PluginAppInsights
{
    public class CrossAppInsightsTests
    {
        /// <summary>
        /// Returns the properties of the one recorded event with this name, or null when none was
        /// recorded. SingleOrDefault would throw on two events with the same name, which the
        /// Guid-based names prevent.
        /// </summary>
        private static IDictionary<string, string> Tracked(string eventName)
        {
            return Analytics.TrackedEvents.Where(e => e.Key == eventName).Select(e => e.Value).SingleOrDefault();
        }

        [Fact]
        public void CurrentReportsEventsToMobileCenterOnceStarted()
        {
            // Analytics.TrackedEvents is static and shared by every test, so each test uses a
            // unique name to find only its own event.
            string eventName = "inspection-" + Guid.NewGuid().ToString("N");
            var info = new Dictionary<string, string> { { "reader", "R40" } };

            AppInsightsInit.Configure("app-key");
            var insights = CrossAppInsights.Current;
            insights.Start();
            insights.ReportEvent(eventName, info);

            Assert.IsType<MobileCenterAppInsights>(insights);
            Assert.Same(insights, CrossAppInsights.Current);
            Assert.Equal("R40", Tracked(eventName)["reader"]);
        }

        [Fact]
        public void NullReportsNothingEvenWhenMobileCenterRuns()
        {
            string eventName = "inspection-" + Guid.NewGuid().ToString("N");

            AppInsightsInit.Configure("app-key");
            CrossAppInsights.Current.Start();
            var insights = CrossAppInsights.Null;
            insights.Start();
            insights.ReportEvent(eventName, new Dictionary<string, string>());

            Assert.IsType<NullAppInsights>(insights);
            // StartTrackTime still returns an object on the null sink, so callers need no null
            // check.
            Assert.NotNull(insights.StartTrackTime("upgrade"));
            Assert.Null(Tracked(eventName));
        }
    }
}
