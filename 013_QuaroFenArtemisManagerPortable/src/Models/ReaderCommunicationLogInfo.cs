namespace QuaroFen.ArtemisManager.Portable.Models
{
    public class ReaderCommunicationLogInfo
    {
        public string ReaderCommunicationLogURL
        {
            get { return m_ReaderCommunicationLogURL; }
        }

        /// <summary>
        /// Set only in the constructor, so the URL never changes for an instance.
        /// </summary>
        readonly string m_ReaderCommunicationLogURL;

        /// <summary>
        /// Create an instance of a ReaderCommunicationLogInfo object for the given log URL.
        /// </summary>
        /// <param name="ReaderCommunicationLogURL">URL of the reader communication log</param>
        public ReaderCommunicationLogInfo(string ReaderCommunicationLogURL)
        {
            // The value is kept as given, without null checks or URL validation.
            m_ReaderCommunicationLogURL = ReaderCommunicationLogURL;
        }
    }
}
