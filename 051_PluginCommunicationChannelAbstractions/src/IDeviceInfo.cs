namespace Plugin.CommunicationChannel.Abstractions
{
    /// <summary>
    /// A reader found on one of the links.
    /// </summary>
    public interface IDeviceInfo
    {
        DeviceCommunicationType DeviceCommunicationType { get; }

        string Address { get; }
    }
}
