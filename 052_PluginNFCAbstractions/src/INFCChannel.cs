using Plugin.CommunicationChannel.Abstractions;

namespace Plugin.NFC.Abstractions
{
    /// <summary>
    /// Channel to a reader over host card emulation: the reader's commands come in through
    /// OnReceive, the answers leave through the messenger of the emulation service.
    /// </summary>
    public interface INFCChannel : ICommunicationChannel
    {
        /// <summary>
        /// The messenger of the bound emulation service; null once it is unbound.
        /// </summary>
        void SetNfcMessenger(object messenger);

        /// <summary>
        /// A command APDU from the reader.
        /// </summary>
        void OnReceive(byte[] apdu);

        /// <summary>
        /// The reader has deselected the emulation service or left the field.
        /// </summary>
        void OnLinkLoss();
    }
}
