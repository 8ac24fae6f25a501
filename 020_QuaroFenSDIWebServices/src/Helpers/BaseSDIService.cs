/*
 * Holds the settings that the SDI helpers apply to their SOAP clients before a call: a timeout, a
 * retry count for web failures, and request and response tracing switches, all exposed as virtual
 * properties.
 */
namespace QuaroFen.SDI.WebServices.Helpers
{
    /// <summary>
    /// Common settings for the SDI Web Service helpers
    /// </summary>
#pragma warning disable 1591
    public abstract class BaseSDIService
    {
        private bool _traceRequestEnabled;
        private bool _traceResponseEnabled;
        /// <summary>
        /// The helpers copy this to the client Timeout, which counts milliseconds, so 100000 is 100
        /// seconds.
        /// </summary>
        protected int timeOut = 100000;
        /// <summary>
        /// The helpers loop this many times, so a value of 1 means one attempt and no retries.
        /// </summary>
        protected int numOfTries = 1;

        protected BaseSDIService()
        {
        }

        public virtual int TimeOut
        {
            get { return timeOut; }
            set { timeOut = value; }
        }

        public virtual int NumOfTries
        {
            get { return numOfTries; }
            set { numOfTries = value; }
        }

        public virtual bool TraceRequestEnabled
        {
            get { return _traceRequestEnabled; }
            set { _traceRequestEnabled = value; }
        }

        public virtual bool TraceResponseEnabled
        {
            get { return _traceResponseEnabled; }
            set { _traceResponseEnabled = value; }
        }
    }
}
