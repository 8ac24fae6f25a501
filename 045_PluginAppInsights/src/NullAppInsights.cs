/*
 * An IAppInsights that records nothing, so callers can keep making every call while no telemetry
 * is sent.
 */
using Plugin.AppInsights.Abstractions;
using System;
using System.Collections.Generic;

namespace Plugin.AppInsights
{
	/// <summary>
	/// Default implementation for IAppInsights that does nothing
	/// </summary>
	public class NullAppInsights : IAppInsights
    {
        /// <summary>
        /// The value is stored, but no member here reads it, so setting it changes no behavior.
        /// </summary>
        public bool Enabled { get; set; }

        public void ReportEvent(string eventName, Dictionary<string, string> additionalInfo = null, string logSender = null)
        {
        }

        public void ReportException(Exception ex, string logSender = null)
        {
        }

        public void SetIdentity(string emailAddress)
        {
        }

        public void Start()
        {
        }

        public object StartTrackTime(string identifier)
        {
            // Each call returns a fresh object as the handle, and StopTrackTime ignores whatever
            // handle it is given.
            return new Object();
        }

        public void StopTrackTime(object trackHandle, Dictionary<string, string> additionalInfo = null, string logSender = null)
        {
        }
    }
}
