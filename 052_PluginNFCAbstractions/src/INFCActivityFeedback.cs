namespace Plugin.NFC.Abstractions
{
    /// <summary>
    /// Tells the user that an exchange with the reader is running.
    /// </summary>
    public interface INFCActivityFeedback
    {
        void StartFeedback();

        void StopFeedback();
    }
}
