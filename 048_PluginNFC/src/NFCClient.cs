/*
 * Turns commands that the card-emulation side pushes in into an async channel that the caller
 * pulls from. ConnectAsync only sets the enabled flag. The caller then awaits ReceiveDataAsync,
 * which stores a task source, and OnReceive, called from the broadcast receiver, waits for that
 * source and completes it with the command bytes. Replies go out through SendDataAsync, which
 * posts them to the messenger given to SetNfcMessenger, so that call must come before any reply is
 * sent. Disconnect, Close and link loss all go through CleanupTasks, which clears the flag and
 * settles any pending task.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using Android.OS;

using Plugin.CommunicationChannel.Abstractions;
using Plugin.Logging.Abstractions;
using Plugin.NFC.Abstractions;

namespace Plugin.NFC
{
    public class NFCClient : INFCChannel
    {
        /// <summary>
        /// This is the reply sent when a command arrives while the channel is disabled, or when the
        /// channel becomes disabled while a command waits for a reader.
        /// </summary>
        private static byte[] SERVICE_NOT_IN_USE = new byte[] { 0x6F, 0x00 };

        /// <summary>
        /// Both PDU limits are fixed at 255 and are returned unchanged by the two getters below.
        /// </summary>
        private const int MaxReader = 255;
        private const int MaxDeviceToReader = 255;
        /// <summary>
        /// This bounds the disconnect attempts in ReleaseConnectionAsync. After five failed
        /// attempts that method throws.
        /// </summary>
        private const int MAX_NUMBER_RETRIES = 5;
        private const int MAX_DELAY_TIME_MS = 1000;

        private readonly INFCActivityFeedback m_feedbackService;
        private ILogService m_logService;

        const string TAG = "NFCClient";

        private Messenger m_nfcMessenger;

        /// <summary>
        /// ReceiveDataAsync sets this and OnReceive consumes it. While it is null, no caller is
        /// waiting for a command, so OnReceive keeps polling.
        /// </summary>
        private TaskCompletionSource<byte[]> m_characterisiticReadTaskSource;
        private TaskCompletionSource<bool> m_responseSentTaskSource;

        /// <summary>
        /// This is the only connection state. ConnectAsync sets it and only CleanupTasks clears it.
        /// IsConnected returns it without looking at the device.
        /// </summary>
        private bool m_isEnabled;

        public bool IsReadBLEModuleVersion { get; private set; }

        public NFCClient(ILogService logService, INFCActivityFeedback feedback)
        {
            m_logService = logService;
            m_feedbackService = feedback;
        }

        #region NFC Secific Methods.
        public int GetMaxReaderToDevicePduLength()
        {
            return MaxReader;
        }

        public int GetMaxDeviceToReaderPduLength()
        {
            return MaxDeviceToReader;
        }

        /// <summary>
        /// Returns true while the task is still pending, meaning it is not cancelled, faulted or
        /// completed. Callers use it so that each source is settled at most once.
        /// </summary>
        private static bool IsAwaitingState(Task task)
        {
            return !((task.Status == TaskStatus.Canceled) ||
                    (task.Status == TaskStatus.Faulted) ||
                    (task.Status == TaskStatus.RanToCompletion));
        }
        #endregion

        #region ICommunicationChannel
        /// <summary>
        /// Is the channel in connected state
        /// </summary>
        /// <param name="deviceInfo">device to verify that closely matches expected criteria</param>
        /// <returns>IsConnected</returns>
        public bool IsConnected(IDeviceInfo deviceInfo)
        {
            return m_isEnabled;
        }

        /// <summary>
        /// Polls the flag every 5 ms on a pool thread until DisconnectAsync, Close or a link loss
        /// clears it, and logs the elapsed time. It has no timeout and returns true once it ends.
        /// </summary>
        public async Task<bool> WaitForSelfDisconnect(IDeviceInfo deviceInfo)
        {
            await Task.Run(() =>
            {
                m_logService.Info(TAG, "Waiting for self disconnect ..");
                int elapse = Environment.TickCount;
                while (IsConnected(deviceInfo))
                {
                    Thread.Sleep(5);
                    int totalElapse = Environment.TickCount - elapse;
                    m_logService.Debug(TAG, "Wait until self-disconnect occurs : " + totalElapse + " ms");
                }
                m_logService.Info(TAG, "Waited for {0} ms for self disconnect", (Environment.TickCount - elapse));
            });
            return true;
        }

        /// <summary>
        /// Release connection to channel, may still have to be called even when connection failed.
        /// </summary>
        /// <param name="immediate">True = Release connection immediately. False will wait to give the reader a chance to process remaining data.</param>
        /// <returns>success/failure</returns>
        public async Task<bool> ReleaseConnectionAsync(bool immediate = false)
        {
            // A non-immediate release waits 150 ms before the disconnect and 1000 ms after a
            // successful one, which adds up to 1.15 s on success.
            if (!immediate)
            {
                await Task.Delay(150);
            }
            var tryCount = 0;
            // DisconnectAsync returns true unless it throws, so the first pass normally returns.
            // The loop only repeats when an attempt throws or reports false.
            while (tryCount < MAX_NUMBER_RETRIES)
            {
                try
                {
                    bool result = await DisconnectAsync();
                    if (result)
                    {
                        if (!immediate)
                        {
                            m_logService.Debug(TAG, "delay 1 second");
                            await Task.Delay(MAX_DELAY_TIME_MS);
                        }
                        // This normally finds nothing left to settle, because DisconnectAsync has
                        // already nulled both sources and cleared the flag.
                        Close();
                        return true;
                    }
                }
                catch (Exception Ex)
                {
                    m_logService.Exception(TAG, Ex);
                }
                tryCount++;
            }
            throw new Exception("Failed to disconnect...");
        }

        public async Task<bool> EstablishConnectionAsync(IDeviceInfo deviceInfo,bool isReadBLEModuleVersion)
        {
            IsReadBLEModuleVersion = isReadBLEModuleVersion;
            return await EstablishConnectionAsync(deviceInfo);
        }

        /// <summary>
        /// Runs connect, discover and subscribe in that order, and counts an exception in any step
        /// as a failure. A failed connect ends the loop with false. A failed discovery releases the
        /// connection at once and retries from connect, with no limit on retries.
        /// </summary>
        public async Task<bool> EstablishConnectionAsync(IDeviceInfo deviceInfo)
        {
            // If the channel is already enabled, this returns true without running any of the
            // steps again.
            if (IsConnected(deviceInfo))
            {
                return true;
            }
            bool success;
            while (true)
            {
                try
                {
                    success = await ConnectAsync(deviceInfo);
                }
                catch
                {
                    success = false;
                }
                m_logService.Debug(TAG, "ConnectAsync() status : {0}", success);
                if (!success)
                {
                    break;
                }

                try
                {
                    success = await DiscoverServicesAsync();
                }
                catch
                {
                    success = false;
                }
                m_logService.Debug(TAG, "DiscoverServicesAsync() status : {0}", success);

                if (success)
                {
                    break;
                }
                m_logService.Debug(TAG, "disconnect & try again");
                // An immediate release skips the delays, but it still throws after five failed
                // disconnects. That exception is outside any try here, so it leaves this method.
                await ReleaseConnectionAsync(true);
            }
            // Subscribing is attempted only after discovery succeeded. With all three steps
            // returning true, one pass yields true.
            if (success)
            {
                try
                {
                    success = await SubscribeToServicesAsync();
                }
                catch
                {
                    success = false;
                }
                m_logService.Debug(TAG, "SubscribeToServicesAsync() status : {0}", success);
            }
            m_logService.Debug(TAG, "connection established with status : {0}", success);
            return success;
        }

        public Task<bool> ConnectAsync(IDeviceInfo deviceInfo)
        {
            // Connecting only sets the enabled flag. The device info is ignored.
            m_isEnabled = true;
            return Task.FromResult(true);
        }

        public Task<bool> DisconnectAsync()
        {
            // Disconnecting is CleanupTasks: it clears the flag and settles pending tasks, then
            // reports success.
            CleanupTasks();
            return Task.FromResult(true);
        }

        public Task<bool> DiscoverServicesAsync()
        {
            return Task.FromResult(true);
        }

        public Task<bool> SubscribeToServicesAsync()
        {
            return Task.FromResult(true);
        }

        /// <summary>
        /// The token is ignored. A pending wait for a command ends only through OnReceive or
        /// CleanupTasks.
        /// </summary>
        public Task<byte[]> GetNextCommandAsync(CancellationToken token = default(CancellationToken))
        {
            return ReceiveDataAsync();
        }

        public Task<byte[]> ReceiveDataAsync()
        {
            // This throws synchronously instead of returning a faulted task, so the exception
            // surfaces at the call itself rather than at the await.
            if (!m_isEnabled)
            {
                m_logService.Debug(TAG, "m_isEnabled = false, in ReceiveDataAsync()");
                throw new LinkLossException(LinkLossStatus.UnexpectedReceive);
            }

            // Each call replaces the previous source. Only the latest task is completed by
            // OnReceive or settled by CleanupTasks.
            m_characterisiticReadTaskSource = new TaskCompletionSource<byte[]>();
            return m_characterisiticReadTaskSource.Task;
        }

        private void SendResponse(byte[] rApdu)
        {
            // The reply is posted to the messenger as a MSG_SENDING message that carries the bytes
            // under the "data" key. Posting it also stops the feedback that OnReceive started.
            Message m = Message.Obtain(null, (int)eMSG.MSG_SENDING);
            Bundle b = new Bundle();
            b.PutByteArray("data", rApdu);
            m.Data = b;
            m_nfcMessenger.Send(m);
            m_logService.DebugCom(TAG, "r-apdu: {0}", rApdu);
            m_feedbackService.StopFeedback();
        }

        public Task<bool> SendDataAsync(byte[] response)
        {
            if (!m_isEnabled)
            {
                m_logService.Debug(TAG, "m_isEnabled = false, in SendDataAsync()");
                throw new LinkLossException(LinkLossStatus.FailedToSend);
            }
            // The task is completed right after posting, so it reports only that the message went
            // to the messenger. CleanupTasks therefore never finds this task pending.
            m_responseSentTaskSource = new TaskCompletionSource<bool>();
            SendResponse(response);
            m_responseSentTaskSource.SetResult(true);
            return m_responseSentTaskSource.Task;
        }

        private void CleanupTasks()
        {
            // The flag is read before it is cleared so pending tasks can be told apart. If the
            // channel was enabled, they fault with LinkLossException; if it was already disabled,
            // they are cancelled.
            bool enabled = m_isEnabled;
            m_isEnabled = false;

            if (m_characterisiticReadTaskSource != null)
            {
                if (IsAwaitingState(m_characterisiticReadTaskSource.Task))
                {
                    if (enabled)
                    {
                        m_characterisiticReadTaskSource.TrySetException(new LinkLossException(LinkLossStatus.UnexpectedReceive));
                    }
                    else
                    {
                        m_logService.Debug(TAG, "cancelling characterisiticRead TaskSource");
                        m_characterisiticReadTaskSource.TrySetCanceled();
                    }
                }
                // The sources are dropped so that a later OnReceive or SendDataAsync never touches
                // an already-settled task.
                m_characterisiticReadTaskSource = null;
            }
            if (m_responseSentTaskSource != null)
            {
                if (IsAwaitingState(m_responseSentTaskSource.Task))
                {
                    if (enabled)
                    {
                        m_responseSentTaskSource.TrySetException(new LinkLossException(LinkLossStatus.FailedToSend));
                    }
                    else
                    {
                        m_logService.Debug(TAG, "cancelling responseSent TaskSource");
                        m_responseSentTaskSource.TrySetCanceled();
                    }
                }
                m_responseSentTaskSource = null;
            }
        }
        #endregion

        public void SetNfcMessenger(object messenger)
        {
            // The cast throws InvalidCastException if the object is not an Android Messenger.
            m_nfcMessenger = (Messenger)messenger;
        }

        public void OnReceive(byte[] apdu)
        {
            m_logService.DebugCom(TAG, "c-apdu : {0}", apdu);
            // When the channel is disabled, the command is answered at once with
            // SERVICE_NOT_IN_USE and no caller ever sees it.
            if (!m_isEnabled)
            {
                SendResponse(SERVICE_NOT_IN_USE);
                return;
            }
            m_feedbackService.StartFeedback();
            // Blocks the calling thread, polling every 10 ms, until ReceiveDataAsync sets a
            // source. If the channel is disabled meanwhile, it replies with SERVICE_NOT_IN_USE,
            // and that reply also stops the feedback.
            while (m_characterisiticReadTaskSource == null)
            {
                if (!m_isEnabled)
                {
                    SendResponse(SERVICE_NOT_IN_USE);
                    return;
                }

                //sleep 10 ms
                Thread.Sleep(0x000A);
            }

            // The source is cleared before delivery, so the next command waits for a new
            // ReceiveDataAsync call.
            var readSource = Interlocked.Exchange(ref m_characterisiticReadTaskSource, null);
            // The source may already have been taken or settled. The command is delivered only
            // when a pending source was obtained; otherwise it is dropped without any reply.
            if (readSource != null)
            {
                if (IsAwaitingState(readSource.Task))
                {
                    readSource.TrySetResult(apdu);
                }
            }
        }

        /// <summary>
        /// Runs on the deactivation broadcast. The flag is usually still set at that point, so a
        /// wait in progress faults with LinkLossException instead of being cancelled.
        /// </summary>
        public void OnLinkLoss()
        {
            m_feedbackService.StopFeedback();
            CleanupTasks();
        }
        #region IDisposable Methods
        /// <summary>
        /// Close and Dispose only settle tasks. The messenger and the services are kept, so a later
        /// ConnectAsync can enable the same client again.
        /// </summary>
        public void Close()
        {
            CleanupTasks();
        }

        public void Dispose()
        {
            Close();
        }
        #endregion
    }
}
