using Plugin.CommunicationChannel.Abstractions;

namespace Plugin.Serial.Abstractions
{
    /// <summary>
    /// Channel to a reader over a serial line, with the line settings in use.
    /// </summary>
    public interface ISerialChannel : ICommunicationChannel
    {
        int CurrentBaudRate { get; }

        int CurrentStopBits { get; }
    }
}
