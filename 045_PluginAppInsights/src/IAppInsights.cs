using System.Collections.Generic;

namespace Plugin.AppInsights.Abstractions
{
    /// <summary>
    /// Usage analytics of the app: named events with their details, and timed operations.
    /// </summary>
    public interface IAppInsights
    {
        void Start();

        void ReportEvent(string eventName, Dictionary<string, string> additionalInfo = null, string logSender = null);

        void SetIdentity(string emailAddress);

        /// <summary>
        /// Starts timing an operation; the handle goes to StopTrackTime.
        /// </summary>
        object StartTrackTime(string identifier);

        void StopTrackTime(object trackHandle, Dictionary<string, string> additionalInfo = null, string logSender = null);
    }
}
