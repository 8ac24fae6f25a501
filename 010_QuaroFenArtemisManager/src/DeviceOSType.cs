namespace QuaroFen.ArtemisManager
{
    /// <summary>
    /// Android and iOS devices
    /// </summary>
    public enum DeviceOSType
    {
        /// <summary>
        /// Unknown is 0, so it is the default value.
        /// </summary>
        Unknown,
        iOS,
        Android,
        macOS,
        iOSSimulator,
        AndroidSimulator,
    }
}
