namespace Plugin.Serial.Abstractions
{
    /// <summary>
    /// Whether a serial adapter usable for a reader is attached.
    /// </summary>
    public enum SerialState
    {
        Disconnected,
        Connected
    }
}
