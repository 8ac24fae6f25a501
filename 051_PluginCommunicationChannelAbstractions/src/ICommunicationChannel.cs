using System.Threading;
using System.Threading.Tasks;

namespace Plugin.CommunicationChannel.Abstractions
{
    /// <summary>
    /// Transport to one reader. The phone answers the reader: it receives the reader's commands
    /// and sends back its responses. Link failures surface as LinkLossException.
    /// </summary>
    public interface ICommunicationChannel
    {
        Task<bool> EstablishConnectionAsync(IDeviceInfo deviceInfo);

        /// <summary>
        /// Same as EstablishConnectionAsync(deviceInfo); with isReadBLEModuleVersion the first send
        /// goes to the BLE module itself.
        /// </summary>
        Task<bool> EstablishConnectionAsync(IDeviceInfo deviceInfo, bool isReadBLEModuleVersion);

        /// <summary>
        /// immediate = false gives the reader time to take the last response first.
        /// </summary>
        Task<bool> ReleaseConnectionAsync(bool immediate = false);

        /// <summary>
        /// Completes once the reader has dropped the link itself.
        /// </summary>
        Task<bool> WaitForSelfDisconnect(IDeviceInfo deviceInfo);

        /// <summary>
        /// Next complete command from the reader.
        /// </summary>
        Task<byte[]> ReceiveDataAsync();

        /// <summary>
        /// ReceiveDataAsync that gives up when the token is cancelled.
        /// </summary>
        Task<byte[]> GetNextCommandAsync(CancellationToken token = default(CancellationToken));

        Task<bool> SendDataAsync(byte[] response);

        /// <summary>
        /// Largest payload, in bytes, that one send can carry to the reader.
        /// </summary>
        int GetMaxDeviceToReaderPduLength();
    }
}
