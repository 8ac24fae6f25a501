/*
 * Holds one crash record whose incident id, email, error and stack trace are stored as set.
 */
using System;

namespace QuaroFen.ArtemisManager.Portable.Models
{
    public class CrashReport
    {
        private String _incidentId;
        private String _email;
        private String _error;
        private String _stackTrace;
        public string IncidentId { get { return _incidentId; } set { _incidentId = value; } }
        public string Email { get { return _email; } set { _email = value; } }
        /// <summary>
        /// Never stored: every read returns the current UTC time, so the value reflects when it is
        /// read, not when the other fields were set.
        /// </summary>
        public DateTime ReportedOn { get { return DateTime.UtcNow; } }
        public string Error { get { return _error; } set { _error = value; } }
        public string StackTrace { get { return _stackTrace; } set { _stackTrace = value; } }
    }
}
