/*
 * Waits for the reader to reach a state in which SNMP key-rolling messages can be sent, sends them
 * one by one to the SAM, then ends the session differently on UART and NFC links.
 * WaitForKeyRollingSelectionAsync answers each reader state notification on the link until it
 * reaches a state that allows writing or one it does not handle. The public
 * WriteKeyRollingSNMPMessageAsync repeats the whole wait-and-write sequence after link losses and
 * ends with FatalError after any other caught error it does not rethrow. The four events are
 * raised from overrides of the base class's power-cycle and device-presentation hooks.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using QuaroFen.ArtemisManager;
using QuaroFen.ArtemisManager.Configuration;
using QuaroFen.ArtemisManager.Exceptions;
using QuaroFen.ArtemisManager.Helpers;
using QuaroFen.ArtemisManager.Interfaces;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.ResX;
using Plugin.Logging.Abstractions;
using Plugin.SeosAdmin.Abstractions;
using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.Asn1.SharedTypes;
using Plugin.CommunicationChannel.Abstractions;
using QuaroFen.Asn1.Messaging.Artemis.Support;

using System.Collections.Generic;

using static QuaroFen.Util;
using System.Threading;

namespace QuaroFen.ArtemisManager.Services
{
    public class KeyRollingService : ReaderBaseService, IKeyRollingService
    {
        /// <summary>
        /// Log entries from this class are tagged with the name ConfigurationService, not
        /// KeyRollingService.
        /// </summary>
        private const string LOG_SENDER = nameof(ConfigurationService);

        /// <summary>
        /// These events are raised only from the overrides at the end of the class, each after its
        /// base hook has run.
        /// </summary>
        public event EventHandler RequirePowerCycle;
        public event EventHandler PerfomedPowerCycle;
        public event EventHandler PresentDeviceToReader;
        public event EventHandler DevicePresentedToReader;

        /// <summary>
        /// The constructor only forwards its dependencies to ReaderBaseService.
        /// </summary>
        public KeyRollingService(ILogService logService, IReaderConnectorService readerConnectorService,
            ISeosSecureElement secureElement) : base(logService, readerConnectorService, secureElement)
        {
        }

        /// <summary>
        /// Outcome of the selection wait; the public write method switches on it to decide whether
        /// to send messages.
        /// </summary>
        private enum SelectedOperation
        {
            ReadyForKeyRolling,
            NotApplicable,
            LegacyExit,
        }

        /// <summary>
        /// Each outer pass awaits one state notification. The inner loop answers that state and
        /// then returns, goes back for the next notification, or, after successful Seos processing,
        /// handles the updated CurrentReaderState without waiting. Link-loss exceptions restart the
        /// outer loop; cancellation and other errors propagate.
        /// </summary>
        private async Task<SelectedOperation> WaitForKeyRollingSelectionAsync(IProgress<GenericProgress> progress, CancellationToken token)
        {
            m_log.Debug(LOG_SENDER, nameof(WaitForKeyRollingSelectionAsync));

            // Runs once per call, outside the loop, so it is not repeated on link-loss retries.
            ResetKnownReaderState();

            while (true)
            {
                try
                {
                    var readerState = await WaitForReaderStateNotificationAsync(progress, token);

                    bool waitForNextState = false;

                    while (!waitForNextState)
                    {
                        // A break inside a case leaves only the switch. The inner loop then stops
                        // if waitForNextState was set, or handles readerState again otherwise.
                        switch (readerState)
                        {
                            case ReaderState.MobileSeosAdminCardOperation:
                            {
                                // Only an authenticated admin app session gets the operation
                                // selection. Otherwise the app session is exited, the connection
                                // released and the next notification awaited.
                                if (IsSeosAdminCardAppAuthenticated)
                                {
                                    m_log.Debug(LOG_SENDER, $"Received Operation Selector AID ..");

                                    await m_readerConnector.SendOperationSelectionResponse(AdminOperation.EnableInterpretedPassthrough /* Essentially an operation selector */, SamBootloadAdditionalParameter.None);

                                    return SelectedOperation.ReadyForKeyRolling;
                                }
                                else
                                {
                                    await SendSeosAdminCardAppSessionExitResponseAsync();
                                    await m_readerConnector.ReleaseConnection();

                                    waitForNextState = true;
                                    break;
                                }
                            }
                            // After a reset the state alone is accepted;
                            // IsSeosAdminCardAppAuthenticated is not checked.
                            case ReaderState.MobileSeosAdminCardOperationPostReset:
                            {
                                m_log.Debug(LOG_SENDER, $"Received Operation Selector AID ..");

                                await m_readerConnector.SendOperationSelectionResponse(AdminOperation.EnableInterpretedPassthrough /* Essentially an operation selector */, SamBootloadAdditionalParameter.None);

                                return SelectedOperation.ReadyForKeyRolling;
                            }
                            // All three passthrough states are acknowledged with the ISO 7816
                            // success status 9000 and treated as ready.
                            case ReaderState.BleUartPassThrough:
                            case ReaderState.NfcPassThrough:
                            case ReaderState.BleUartLegacyPassThrough:
                            {
                                m_log.Debug(LOG_SENDER, $"Received passthrough selection AID ..");

                                await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_9000);

                                return SelectedOperation.ReadyForKeyRolling;
                            }
                            // No response is sent for this state.
                            case ReaderState.ReadyForSerialAccess:
                            {
                                return SelectedOperation.ReadyForKeyRolling;
                            }
                            // Declined with 6A82, the ISO 7816 status for file or application not
                            // found, and the wait continues with the next notification.
                            case ReaderState.StandardSeosAuthentication:
                            {
                                await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_6A82);

                                waitForNextState = true;
                                break;
                            }
                            // On success the inner loop handles CurrentReaderState straight away;
                            // on failure it goes back to waiting for a notification.
                            case ReaderState.MobileSeosAdminCardAuthentication:
                            {
                                if (await PerformSeosProcessing())
                                {
                                    readerState = CurrentReaderState;
                                }
                                else
                                {
                                    waitForNextState = true;
                                }
                                break;
                            }
                            // Any other state, such as NotDetermined, a bootload mode, SilentState
                            // or UnknownAID, ends the wait with NotApplicable.
                            default:
                            {
                                return SelectedOperation.NotApplicable;
                            }
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                    // Rethrown ahead of the general handler, so cancellation is neither logged nor
                    // treated as a link loss.
                    throw;
                }
                catch (Exception ex)
                {
                    // A lost link restarts the outer loop and awaits a new state notification; any
                    // other error is logged and rethrown.
                    if (m_readerConnector.IsLinkLossException(ex))
                    {
                        continue;
                    }
                    else
                    {
                        m_log.Exception(LOG_SENDER, ex);
                        throw ex;
                    }
                }
            }
        }

        /// <summary>
        /// Wraps one hex-encoded SNMP message in a SAMCommand payload routed from ANDROID through
        /// sam and back to ANDROID, exchanges it, and maps failures to
        /// ConfigurationServiceException statuses.
        /// </summary>
        private async Task WriteKeyRollingSNMPMessageAsync(string snmpMessage)
        {
            Payload payload = new Payload();
            payload.SamCommand = new SAMCommand();
            payload.SamCommand.SamCommandProcessSNMPMessage = Util.HexStringToByteArray(snmpMessage);
            string message = MessageBuilder.Create()
                .WithRoute(NodeID.EnumType.ANDROID, NodeID.EnumType.sam, NodeID.EnumType.ANDROID)
                .Build(payload);

            try
            {
                await m_readerConnector.ExchangeSnmpMessage(message, false, ErrorCode.EnumType.RESPONSE_6A82FU);
            }
            catch (System.Security.SecurityException securityException)
            {
                // A SecurityException from the exchange is reported as AUTHENTICATION_FAILED.
                throw new ConfigurationServiceException(ConfigurationServiceStatus.AUTHENTICATION_FAILED);
            }
            catch (Exception ex)
            {
                // Statuses are chosen by exact comparison with the exception message text, so any
                // other wording falls through to the rethrow below.
                if (ex.Message == "Sam rejected the command")
                {
                    throw new ConfigurationServiceException(ConfigurationServiceStatus.UNKNOWN);
                }

                if (ex.Message == "Invalid get response")
                {
                    throw new ConfigurationServiceException(ConfigurationServiceStatus.INVALID_GET_RESPONSE);
                }
                throw ex;
            }
        }

        /// <summary>
        /// Runs the selection wait and, when the reader is ready, writes every message in order
        /// before ending the session. A link loss anywhere repeats the whole attempt, the wait
        /// included. Any other caught error ends the loop with FatalError, except
        /// SnmpMessagesNotSynchronizedException and INVALID_GET_RESPONSE, which are rethrown to the
        /// caller.
        /// </summary>
        public async Task<ProcessNavigation> WriteKeyRollingSNMPMessageAsync(List<string> snmpMessages, IProgress<GenericProgress> progress, CancellationToken token = default(CancellationToken))
        {
            bool fatalError = false;


            do
            {
                fatalError = false;
                try
                {
                    SelectedOperation selectedOperation = await WaitForKeyRollingSelectionAsync(progress, token);

                    m_log.Info(LOG_SENDER, "Configuration selected operation = " + selectedOperation.ToString());

                    switch (selectedOperation)
                    {
                        case SelectedOperation.ReadyForKeyRolling:
                        {
                            if (m_readerConnector.IsUsingUart)
                            {
                                // Using long time out to receive Information by uart, because need time to exit the Seos app and send info by uart.
                                await m_readerConnector.SetAutoResetDelayAsync(120 * 1000);
                            }
                            else
                            {
                                // On NFC the system information from the admin app is received
                                // before the version query and the message writes.
                                await ReceiveSystemInfoDataFromSeosAdminCardAppAsync();
                            }

                            var samVersionInfo = await m_readerConnector.GetSamVersionAsync();
                            Version samVersion = samVersionInfo.Version;

                            // If snmpMessages is null or the connector reports SNMP as
                            // unsupported, nothing is written, yet the session is still ended and
                            // Complete returned.
                            if (snmpMessages != null)
                            {
                                bool snmpSupported = await m_readerConnector.CanUseSnmpMessage();
                                if (snmpSupported)
                                {
                                    try
                                    {
                                        // Messages go one at a time in list order. The first
                                        // failure stops the rest, and a retry after a link loss
                                        // starts again from the first message.
                                        for (int i = 0; i < snmpMessages.Count; i++)
                                        {
                                            await WriteKeyRollingSNMPMessageAsync(snmpMessages[i]);
                                        }
                                    }
                                    catch (ConfigurationServiceException cse)
                                    {
                                        switch (cse.Status)
                                        {
                                            // UNKNOWN and AUTHENTICATION_FAILED from a single
                                            // message are passed on to the outer handler, so the
                                            // session is not closed as if everything had been written.
                                            case ConfigurationServiceStatus.UNKNOWN:
                                                throw;
                                            case ConfigurationServiceStatus.INVALID_GET_RESPONSE:
                                                // Rethrown as a new exception with the same status;
                                                // the outer handler then passes it on to the caller.
                                                throw new ConfigurationServiceException(ConfigurationServiceStatus.INVALID_GET_RESPONSE);
                                            case ConfigurationServiceStatus.AUTHENTICATION_FAILED:
                                                throw;
                                        }
                                    }
                                }
                            }

                            if (m_readerConnector.IsUsingUart)
                            {
                                // Using uart, last snmp message always return 0x6A82 because the following information.
                                // Core sets this flags(m_bSettingUpdated) and(m_rfIsDeselectIndicated) to true.
                                // So ProcessApplicationDataExchangeContinue() will process exit seos admin app workfolow when receiving next RF data or uart data.
                                // That means Artemis must set nextMessageAsLast to true since the Core treats any StandardSecureDataExchangeInitialMessage as an AID,
                                // therefore Core will not exit the Seos app until it receives a new start communication.
                                // When the Core gets the next message, it knows the location of 'last past''. Next command will exit the FW.
                                m_readerConnector.SetNextMessageAsLast();
                                // Using short time out to exit app by uart, because we don't need wait to receive Information from seos admin card app.
                                await m_readerConnector.SetAutoResetDelayAsync(1 * 1000);
                                // Don't know the Application Data Exchange has been performed at Core side, delay 750 millisecond
                                await Task.Delay(500 + 250);
                            }
                            else
                            {
                                // On NFC the admin app session is terminated under a 2 s
                                // auto-reset delay, then 1500 + 250 = 1750 ms pass before the
                                // connection is released.
                                await m_readerConnector.SetAutoResetDelayAsync(2 * 1000);

                                await TerminateSeosAdminCardAppSessionAsync(true);

                                await Task.Delay(1500 + 250);
                            }

                            // Both links release the connection before Complete is returned.
                            await m_readerConnector.ReleaseConnection();

                            return ProcessNavigation.Complete;
                        }
                        case SelectedOperation.LegacyExit:
                        {
                            await m_readerConnector.ReleaseConnection();

                            return ProcessNavigation.Complete;
                        }
                        default:
                        {
                            // For NotApplicable the reader gets 6A82 and the connection is
                            // released, without any message being sent.
                            await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_6A82);

                            await m_readerConnector.ReleaseConnection();

                            return ProcessNavigation.NotApplicable;
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                    // Cancellation bypasses the retry logic and propagates unchanged.
                    throw;
                }
                catch (Exception ex)
                {
                    // A link loss leaves fatalError false, so the do-while repeats the whole
                    // attempt; any other exception is logged and ends the loop.
                    if (!m_readerConnector.IsLinkLossException(ex))
                    {
                        m_log.Exception(LOG_SENDER, ex);
                        fatalError = true;
                    }

                    // Checked even after a link loss, so this exception always reaches the caller
                    // as a new instance.
                    if (ex is SnmpMessagesNotSynchronizedException)
                    {
                        throw new SnmpMessagesNotSynchronizedException();
                    }
                    else if (ex is ConfigurationServiceException)
                    {
                        var cse = (ConfigurationServiceException)ex;

                        // AUTHENTICATION_FAILED and UNKNOWN fall out of the switch, and fatalError
                        // alone decides whether to retry; INVALID_GET_RESPONSE goes to the caller.
                        switch (cse.Status)
                        {
                            case ConfigurationServiceStatus.AUTHENTICATION_FAILED:
                                break;
                            case ConfigurationServiceStatus.UNKNOWN:
                                break;
                            case ConfigurationServiceStatus.INVALID_GET_RESPONSE:
                                throw new ConfigurationServiceException(ConfigurationServiceStatus.INVALID_GET_RESPONSE);
                        }
                    }
                }

            } while (!fatalError);

            // Reached only after a non-link-loss error that was not rethrown.
            await m_readerConnector.ReleaseConnection();
            return ProcessNavigation.FatalError;
        }

    /// <summary>
    /// Each override runs the base hook first, then raises its event with this as sender and null
    /// event args, so handlers must not rely on the args.
    /// </summary>
    protected override void IndicateRequirePowerCycle()
    {
        base.IndicateRequirePowerCycle();

        RequirePowerCycle?.Invoke(this, null);
    }

    /// <summary>
    /// The HideRequirePowerCycle hook is surfaced as the PerfomedPowerCycle event.
    /// </summary>
    protected override void HideRequirePowerCycle()
    {
        base.HideRequirePowerCycle();

        PerfomedPowerCycle?.Invoke(this, null);
    }

    /// <summary>
    /// Surfaced as the PresentDeviceToReader event.
    /// </summary>
    protected override void RequestNFCDevicePresentationToReader()
    {
        base.RequestNFCDevicePresentationToReader();

        PresentDeviceToReader?.Invoke(this, null);
    }

    /// <summary>
    /// Surfaced as the DevicePresentedToReader event.
    /// </summary>
    protected override void NFCDevicePresentedToReader()
    {
        base.NFCDevicePresentedToReader();

        DevicePresentedToReader?.Invoke(this, null);
    }
}
}
