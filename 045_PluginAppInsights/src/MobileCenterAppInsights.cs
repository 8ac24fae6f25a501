/*
 * Implements IAppInsights on top of MobileCenter: Enabled reads and writes MobileCenter.Enabled,
 * Start launches the Analytics and Crashes services, and ReportEvent hands events to
 * Analytics.TrackEvent.
 */
using System;
using System.Collections.Generic;
using Plugin.AppInsights.Abstractions;
using Microsoft.Azure.Mobile;
using Microsoft.Azure.Mobile.Analytics;
using Microsoft.Azure.Mobile.Crashes;

namespace Plugin.AppInsights
{
    public class MobileCenterAppInsights : IAppInsights
    {
        public bool Enabled {
            get {
                return MobileCenter.Enabled;
            }
            set {
                MobileCenter.Enabled = value;
            }
        }

        public void Start()
        {
            // The log level is set to Debug before the services are started, and again on each
            // Start call.
            MobileCenter.LogLevel = Microsoft.Azure.Mobile.LogLevel.Debug;
            MobileCenter.Start(typeof(Analytics), typeof(Crashes));
        }

        public void ReportEvent(string eventName, Dictionary<string, string> additionalInfo = null, string logSender = null)
        {
            // Only eventName and additionalInfo reach Analytics; logSender is dropped, and a null
            // additionalInfo is passed along as is.
            Analytics.TrackEvent(eventName, additionalInfo);
        }

        public void ReportException(Exception ex, string logSender = null)
        {
        }

        public void SetIdentity(string emailAddress)
        {
        }

        public object StartTrackTime(string identifier)
        {
            return new Object();
        }

        public void StopTrackTime(object trackHandle, Dictionary<string, string> additionalInfo = null, string logSender = null)
        {
        }
    }
}
