/*
 * Drives the host side of a reader session over the connector: it receives reader state
 * notifications, runs Seos admin card authentication through the secure element, and sends the ISO
 * 7816 responses that end a session. Every state change goes through the CurrentReaderState
 * setter. The setter uses the previous state, m_seosAuthExpected and the secure element's
 * authentication to show or hide a physical-reset indicator through virtual hooks.
 * PerformSeosProcessing passes reader input to the secure element until it stops replying, then
 * may derive a new state from the last input. The termination methods follow a fixed order of
 * receive and send calls, and most are skipped in pass-through mode.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using QuaroFen.ArtemisManager.Helpers;
using QuaroFen.ArtemisManager.Interfaces;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.ResX;
using Plugin.CommunicationChannel.Abstractions;
using Plugin.Logging.Abstractions;
using Plugin.SeosAdmin.Abstractions;

namespace QuaroFen.ArtemisManager.Services
{
    public class ReaderBaseService : IReaderService
    {
        /// <summary>
        /// Holds the P1 value that ReceiveSystemInfoDataFromSeosAdminCardAppAsync compares with
        /// byte index 2 of the reader input.
        /// </summary>
        enum P1SamBootloadPointers
        {
            P1_SYSTEM_INFO = 0x55
        };

        /// <summary>
        /// Guards the indicator hooks so that IndicateRequirePowerCycle and HideRequirePowerCycle
        /// run once per show or hide, not on every repeated request.
        /// </summary>
        bool m_isNeedPhysicalResetHUDActive = false;

        protected ISeosSecureElement m_secureElement;
        /// <summary>
        /// Set by an authentication state notification or by ResetKnownReaderState(bool). Cleared
        /// by SkipSeosProcessing or by an out-of-order operation state. The setter reads it to
        /// decide whether an operation state needs a completed authentication.
        /// </summary>
        bool m_seosAuthExpected = false;

        protected readonly DeviceContext m_deviceContext;
        protected readonly ILogService m_log;
        protected readonly ReaderInfo m_currentReaderInfo;
        protected readonly IReaderConnectorService m_readerConnector;
        const string LOG_SENDER = "ReaderBaseService";
        public ReaderBaseService(ILogService log, IReaderConnectorService readerConnectorService, ISeosSecureElement secureElement)
        {
            m_deviceContext = readerConnectorService.DeviceContext;
            m_currentReaderInfo = readerConnectorService.DeviceContext.ReaderInfo;
            m_log = log;
            m_secureElement = secureElement;
            m_readerConnector = readerConnectorService;
            // The null-conditional call allows a null secure element. In that case
            // IsSeosAdminCardAppAuthenticated is false and PerformSeosProcessing answers 6A82.
            m_secureElement?.ResetSession();

            // One progress object is built here and reused; WaitForReaderStateNotificationAsync
            // reports it for serial devices only.
            presentDeviceProgress = new GenericProgress();
            presentDeviceProgress.IsDeterministic = false;
            presentDeviceProgress.MainTitle = AppResources.PresentDeviceToReader;
            presentDeviceProgress.MoreInformation = AppResources.PresentDeviceToReader_Note;
        }

        ReaderState m_currentReaderState;
        readonly GenericProgress presentDeviceProgress;

        public DeviceContext DeviceContext => m_deviceContext;

        protected void LogProgressInfo(string value)
        {
            m_log.Debug(LOG_SENDER, " $$$$$$$$$$$ ProgressInfo => {0}", value);
        }

        /// <summary>
        /// The setter checks before it stores, so comparisons against m_currentReaderState still
        /// see the previous state.
        /// </summary>
        protected ReaderState CurrentReaderState
        {
            set
            {
                //Need to do this first to know what state follows
                if (value == ReaderState.MobileSeosAdminCardAuthentication)
                {
                    m_seosAuthExpected = true; //Any future ReaderState.MobileSeosAdminCardOperation state must be processed as authenticated..
                }

                // Checks run only on a transition into the operation state; repeating the same
                // value skips them.
                if (value == ReaderState.MobileSeosAdminCardOperation && value != m_currentReaderState)
                {
                    // An operation state must follow NotDetermined or the authentication state;
                    // any other previous state shows the indicator. After a valid predecessor, the
                    // indicator is also shown if authentication was expected but the secure
                    // element is not authenticated and the connector is not legacy. In every other
                    // case it is hidden.
                    if (m_currentReaderState != ReaderState.NotDetermined && m_currentReaderState != ReaderState.MobileSeosAdminCardAuthentication)
                    {
                        DisplayNeedPhysicalReset(); //Not expected. Missed a ReaderState.MobileSeosAdminCardAuthentication state
                        m_seosAuthExpected = false; //Unexpected ReaderState.MobileSeosAdminCardOperation state
                    }
                    else if (m_seosAuthExpected == true && !IsSeosAdminCardAppAuthenticated && !m_readerConnector.IsLegacySeosAdmin)
                    {
                        DisplayNeedPhysicalReset(); //The SeosAdmin card shall have failed to authenticated because of a previous session state..
                    }
                    else
                    {
                        HideNeedPhysicalReset();
                    }
                }

                m_currentReaderState = value;
                m_log.Debug(LOG_SENDER, "readerState: " + m_currentReaderState.ToString());

                // Reaching the post-reset operation state always hides the indicator, whatever the
                // checks above decided.
                if (m_currentReaderState == ReaderState.MobileSeosAdminCardOperationPostReset)
                {
                    HideNeedPhysicalReset();
                }
            }

            get
            {
                return m_currentReaderState;
            }
        }
        /// <summary>
        /// Forgets the known reader state only; whether Seos authentication is expected stays as
        /// it was.
        /// </summary>
        protected void ResetKnownReaderState()
        {
            m_currentReaderState = ReaderState.NotDetermined;
        }

        /// <summary>
        /// Also sets the authentication expectation, so the next operation state is judged against
        /// the given value.
        /// </summary>
        protected void ResetKnownReaderState(bool isSeosAuthExpected)
        {
            m_currentReaderState = ReaderState.NotDetermined;
            m_seosAuthExpected = isSeosAuthExpected; //Any future ReaderState.MobileSeosAdminCardOperation state must be processed as authenticated..
        }
        /// <summary>
        /// For serial devices it first asks for the NFC device to be presented and reports the
        /// shared progress. Each notification passes through the setter. NfcCoreBootloadMode is
        /// answered with 6A82 and swallowed. The counter rises only when the previous notification
        /// was also bootload: the first bootload leaves it at 0 and the second sets it to 1. The
        /// sixth consecutive one reaches 5 and is returned without a response.
        /// </summary>
        protected virtual async Task<ReaderState> WaitForReaderStateNotificationAsync(IProgress<GenericProgress> progress, CancellationToken token)
        {
            ReaderState previousReaderState = ReaderState.NotDetermined;
            var numberOfConsecutiveNfcCoreBootloadModeReaderState = 0;

            if (m_readerConnector.DeviceContext.DeviceInfo.DeviceCommunicationType == DeviceCommunicationType.Serial)
            {
                RequestNFCDevicePresentationToReader();
                if (progress != null)
                {
                    progress.Report(presentDeviceProgress);
                }
            }

            while (true)
            {
                this.CurrentReaderState = await m_readerConnector.WaitForReaderStateNotificationAsync(token);
                if (CurrentReaderState != ReaderState.NfcCoreBootloadMode)
                {
                    break;
                }
                else
                {
                    // previousReaderState is only updated on bootload, and any other state leaves
                    // the loop, so the count is always of consecutive notifications.
                    if (previousReaderState == ReaderState.NfcCoreBootloadMode)
                    {
                        numberOfConsecutiveNfcCoreBootloadModeReaderState++;
                    }
                    if (numberOfConsecutiveNfcCoreBootloadModeReaderState >= 5)
                    {
                        //Abort, returns CurrentReaderState
                        break;
                    }
                    else
                    {
                        //Swallow the NfcCoreBootloadMode readerState for now
                        m_log.Debug(LOG_SENDER, "Swallow NfcCoreBootloadMode reader state");
                        previousReaderState = CurrentReaderState;
                        await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_6A82);
                    }
                }
            }

            return CurrentReaderState;
        }
        /// <summary>
        /// False when no secure element was supplied.
        /// </summary>
        protected bool IsSeosAdminCardAppAuthenticated
        {
            get
            {
                return (m_secureElement != null && m_secureElement.IsAuthenticated);
            }
        }

        /// <summary>
        /// Default hooks do nothing; subclasses override them to show or dismiss the power-cycle
        /// prompt or to react to device presentation.
        /// </summary>
        protected virtual void IndicateRequirePowerCycle()
        {
        }
        protected virtual void HideRequirePowerCycle()
        {
        }
        protected virtual void RequestNFCDevicePresentationToReader()
        {
        }
        protected virtual void NFCDevicePresentedToReader()
        {
        }
        /// <summary>
        /// Shows the indicator only when the reader requires a power cycle, its Seos admin
        /// configuration is Unknown, or it is serial with configuration None; otherwise the call
        /// has no effect.
        /// </summary>
        void DisplayNeedPhysicalReset()
        {
            if (m_currentReaderInfo.UpgradeAuthorization == UpgradeAuthorization.RequiresPowerCycle ||
                m_currentReaderInfo.SeosAdminConfigurationType == SeosAdminConfigurationType.Unknown ||
                (m_deviceContext.DeviceInfo.DeviceCommunicationType == DeviceCommunicationType.Serial && m_currentReaderInfo.SeosAdminConfigurationType == SeosAdminConfigurationType.None))
            {
                if (!m_isNeedPhysicalResetHUDActive)
                {
                    m_isNeedPhysicalResetHUDActive = true;
                    m_log.Debug(LOG_SENDER, "***** 'Physical Reset Needed HUD' should be now be displayed");
                    IndicateRequirePowerCycle();
                }
            }
        }
        protected void HideNeedPhysicalReset()
        {
            if (m_isNeedPhysicalResetHUDActive)
            {
                m_isNeedPhysicalResetHUDActive = false;
                m_log.Debug(LOG_SENDER, "***** 'Physical Reset Needed HUD' should now be dismissed");
                HideRequirePowerCycle();
            }
        }
        /// <summary>
        /// Clears the expectation so a later operation state is not treated as needing
        /// authentication.
        /// </summary>
        protected void SkipSeosProcessing()
        {
            m_seosAuthExpected = false;
        }

        /// <summary>
        /// Returns true only when the exchange ends with the secure element reporting state and the
        /// reader state is set from the last input. Returns false when there is no secure element
        /// or the configuration is StandardKeySet (both answered 6A82), on authentication, or on an
        /// unexpected end (answered 6F00).
        /// </summary>
        protected async Task<bool> PerformSeosProcessing()
        {
            m_log.Print("ReaderBaseService ", "PerformSeosProcessing ");
            if (m_secureElement == null)
            {
                m_log.Print("ReaderBaseService ", "PerformSeosProcessing m_secureElement null");
                await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_6A82);
                return false;
            }


            if (m_currentReaderInfo.SeosAdminConfigurationType == SeosAdminConfigurationType.StandardKeySet)
            {
                m_log.Print("ReaderBaseService ", "PerformSeosProcessing m_currentReaderInfo.SeosAdminConfigurationType " + m_currentReaderInfo.SeosAdminConfigurationType.ToString());
                await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_6A82);
                return false;
            }

            // The session is reset before answering the select, so the dispatch loop starts from a
            // fresh secure element state.
            m_secureElement.ResetSession();
            await m_readerConnector.SendResponse(m_secureElement.ResponseForSelectByAID());

            bool reportsState;
            byte[] bytes;
            while (true)
            {   // Receive SAM SCBR, and send commands to secure element until it has no more reply.

                bytes = await m_readerConnector.ReceiveInputFromReader(false);

                var replyToReaderBytes = m_secureElement.Dispatch(bytes, out reportsState);

                // A null reply ends the loop, leaving bytes and reportsState from the last
                // Dispatch for the checks below.
                if (replyToReaderBytes == null)
                {
                    break;
                }

                await m_readerConnector.SendResponse(replyToReaderBytes);

                // The reply has already been sent when this check runs; once authenticated, the
                // method returns false and leaves the state unchanged.
                if (m_secureElement.IsAuthenticated)
                {
                    m_log.Debug(LOG_SENDER, "SeosAdminCard app properly authenticated & GetData() content returned");
                    return false;
                }
            }

            if (reportsState)
            {
                // Reads byte index 4 and passes data from index 5, so the last input must hold at
                // least five bytes.
                CurrentReaderState = ReaderStateAnalyzer.AnalyseAID(m_readerConnector.DeviceContext.DeviceInfo.DeviceCommunicationType, bytes, 5, bytes[4]);
                return true;
            }
            else
            {
                m_log.Error(LOG_SENDER, "Unexpected SeosAdminAuth state");
                await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_6F00);
                return false;
            }
        }

        /// <summary>
        /// In pass-through mode this does nothing. Otherwise it reads one input, which must hold at
        /// least three bytes. If the P1 byte equals P1_SYSTEM_INFO it acknowledges with 9000; else
        /// it exchanges the SAM version message with the reader.
        /// </summary>
        protected async Task ReceiveSystemInfoDataFromSeosAdminCardAppAsync()
        {
            const int P1_SYSTEM_INFO = (int)P1SamBootloadPointers.P1_SYSTEM_INFO;

            if (!m_readerConnector.IsUsingPassThrough)
            {
                m_log.Debug(LOG_SENDER, "Start ReceiveSystemInfoDataFromSeosAdminCardAppAsync");
                try
                {
                    byte[] bytes = await m_readerConnector.ReceiveInputFromReader();

                    if (bytes[2] == P1_SYSTEM_INFO)
                    {
                        await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_9000);
                        return;
                    }
                    else
                    {
                        await m_readerConnector.ExchangeWithGetResponse(ReaderConnectorService.GET_SAM_VERSION_MESSAGE, false);
                    }
                }
                finally
                {
                    // The finally block logs the end even when a receive or send throws; the
                    // exception still propagates.
                    m_log.Debug(LOG_SENDER, "End ReceiveSystemInfoDataFromSeosAdminCardAppAsync");
                }
            }
        }

        /// <summary>
        /// Only BLE connections wait; other types return at once. Every input is answered with 6F00
        /// until a link-loss exception arrives, which counts as the expected extension message. Any
        /// other exception is logged and rethrown to the caller.
        /// </summary>
        protected async Task WaitForBleExtensionMessageAsync()
        {
            if (m_readerConnector.DeviceContext.DeviceInfo.DeviceCommunicationType == DeviceCommunicationType.BLE)
            {
                m_log.Debug(LOG_SENDER, "Expect a BLE extension message");

                while (true)
                {
                    try
                    {
                        await m_readerConnector.ReceiveInputFromReader();
                        await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_6F00);
                    }
                    catch (Exception e)
                    {
                        if (m_readerConnector.IsLinkLossException(e))
                        {
                            m_log.Debug(LOG_SENDER, "BLE Extension message received.. keep processing normally");
                            break;
                        }
                        else
                        {
                            m_log.Debug(LOG_SENDER, "Received another type of exception while waiting for a Linkloss one due to expected BLE extension message");
                            m_log.Exception(LOG_SENDER, e);
                            throw e;
                        }
                    }
                }
            }
        }

        protected async Task SendSeosAdminCardAppSessionExitResponseAsync()
        {
            // An Illegal operation selection ends the session without a reset; on BLE the call
            // then waits for the link loss that follows.
            await m_readerConnector.SendOperationSelectionResponse(AdminOperation.Illegal, SamBootloadAdditionalParameter.None);
            await WaitForBleExtensionMessageAsync();
        }

        protected async Task SendSeosAdminCardAppSessionSystemResetResponseAsync()
        {
            await m_readerConnector.SendOperationSelectionResponse(AdminOperation.ResetSystem, SamBootloadAdditionalParameter.None);
            // Waits 300 ms after the reset selection is sent before control returns to the caller.
            await Task.Delay(300);
        }


        // Send response for ending a session.
        // A session is a set of multiple operations on an SeosAdminCard app, as a part of One-Time Provisioning or Reset Operations or Retrieve Master Key.
        protected async Task TerminateSeosAdminCardAppSessionAsync(bool withSystemReset = false)
        {
            // The sequence must stay in this order. The method receives the power-on request and
            // answers with the version message with termination. It then receives the version
            // get-response and answers 9300, and receives one more input. Last it sends either the
            // exit or the reset selection.
            if (!m_readerConnector.IsUsingPassThrough)
            {
                m_log.Debug(LOG_SENDER, "Start TerminateSeosAdminCardAppSessionAsync");
                try
                {
                    await m_readerConnector.ReceiveInputFromReader(); // PowerOnRequest

                    // Respond to PowerOnRequest
                    await m_readerConnector.SendResponse(ReaderConnectorService.GET_SAM_VERSION_MESSAGE_WITH_TERMINATION);

                    await m_readerConnector.ReceiveInputFromReader(); // Get response, SAM version info.
                    await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_9300);

                    // This input is read but not examined before the closing selection response is
                    // sent.
                    await m_readerConnector.ReceiveInputFromReader(false);

                    if (!withSystemReset)
                    {
                        await SendSeosAdminCardAppSessionExitResponseAsync();
                        return;
                    }

                    await SendSeosAdminCardAppSessionSystemResetResponseAsync();
                }
                finally
                {
                    m_log.Debug(LOG_SENDER, "End TerminateSeosAdminCardAppSessionAsync");
                }
            }
            else
            {
                // In pass-through mode only a single input is received and answered with 9300.
                await m_readerConnector.ReceiveInputFromReader();
                await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_9300);                          // prop.app close ok.
            }
        }
    }
}
