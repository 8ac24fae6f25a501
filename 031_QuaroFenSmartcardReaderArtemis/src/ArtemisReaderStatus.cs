namespace QuaroFen.Smartcard.Reader.Artemis
{
    /// <summary>
    /// Transport level errors reported by the reader or found in its replies.
    /// </summary>
    public enum ArtemisReaderStatus
    {
        InvalidCRC,
        InvalidSourceNodeId,
        InvalidMessageLength,
        InitializationInProgress,
        UnknownReaderResponseMessage
    }
}
