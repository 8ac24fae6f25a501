/*
 * Switches a reader's BLE module between adjusted message and fragment timer intervals and its
 * earlier ones. PrepareAsync adjusts and RestoreAsync restores, and both run ProcessAsync. Each
 * pass waits in WaitForSelectionAsync for an authenticated admin card operation or BLE UART
 * passthrough, prepares the link and reads the current intervals. When the intervals differ from
 * the target, it enables admin mode, writes the target and loops to reconnect and read them back.
 * Once the read values match, admin mode is turned off and the session is closed, with restore
 * also resetting the Core. Values read on the first pass are kept in instance fields, so a restore
 * after an adjust on the same instance returns to them.
 */
namespace QuaroFen.ArtemisManager.Services
{
    using QuaroFen.ArtemisManager.Interfaces;
    using QuaroFen.ArtemisManager.Helpers;
    using QuaroFen.ArtemisManager.Models;
    using SDI;
    using Plugin.SeosAdmin.Abstractions;
    using Plugin.Logging.Abstractions;
    using System;
    using System.Threading.Tasks;
    using System.Threading;
    using ResX;
    using QuaroFen.Asn1.Messaging.Artemis;
    using QuaroFen.Asn1.Messaging.Artemis.Support;

    public class SlowBleDevicesFwUpgradeService : ReaderBaseService, ISlowBleDeviceFirmwareUpgradeService
    {
        /// <summary>
        /// ReadyForAdjustBleTimers lets ProcessAsync go on to the timer work; NotApplicable makes
        /// it reply 6A82 and return NotApplicable.
        /// </summary>
        private enum SlowBleDevicesFwUpgradeSelectedOperation
        {
            ReadyForAdjustBleTimers = 0,
            NotApplicable
        }

        public const int AUTO_RESET_DELAY_IN_MILLISECONDS = 2000;
        //Timer values go from 16.384 ms to 327680 ms
        private const UInt32 ADJUSTED_MESSAGE_TIMER_INTERVAL = 327680; // 327.680 ms
        //Retrieved from original SDK port
        private const UInt32 ADJUSTED_FRAGMENT_TIMER_INTERVAL = 65536; // 65.536 ms

        /// <summary>
        /// Targets for RestoreAsync, filled once per instance on the first pass that reaches the
        /// timer read: with the module's values read during an adjust run, or with the fixed 32768
        /// and 9830 if a restore runs first.
        /// </summary>
        private UInt32 m_originalMessageTimerIntervalValue;
        private UInt32 m_originalFragmentTimerIntervalValue;
        /// <summary>
        /// Stays true for the life of the instance, so the second adjust pass, which reads the
        /// already adjusted values, does not overwrite the recorded originals.
        /// </summary>
        private bool m_originalTimerIntervalValuesSaved = false;

        /// <summary>
        /// Overwritten by ReadCurrentBleTimerIntervalValues on every pass and compared against the
        /// target to decide whether a write is needed.
        /// </summary>
        private UInt32 m_currentMessageTimerIntervalValue;
        private UInt32 m_currentFragmentTimerIntervalValue;


        private const string LOG_SENDER = "SlowBleDevicesFwUpgradeService";

        public SlowBleDevicesFwUpgradeService(
            ILogService logService,
            IReaderConnectorService readerConnectorService,
            ISeosSecureElement secureElement)
               : base(logService, readerConnectorService, secureElement)
        { }


        /// <summary>
        /// Raised after the base implementation runs, when a power cycle is required or has been
        /// performed; both pass a null EventArgs.
        /// </summary>
        public event EventHandler RequirePowerCycle;
        public event EventHandler PerfomedPowerCycle;
        protected override void IndicateRequirePowerCycle()
        {
            base.IndicateRequirePowerCycle();
            RequirePowerCycle?.Invoke(this, null);
        }

        protected override void HideRequirePowerCycle()
        {
            base.HideRequirePowerCycle();
            PerfomedPowerCycle?.Invoke(this, null);
        }

        /// <summary>
        /// Mutates and reports the shared progress object, so later reports from the same gp still
        /// carry the last percentage until it is set again.
        /// </summary>
        private static void UpgradeProgress(IProgress<GenericProgress> progress, GenericProgress gp, int percentage)
        {
            gp.PercentComplete = percentage;
            progress?.Report(gp);
        }

        /// <summary>
        /// Waits for a reader state that allows the timer work. Admin card operations
        /// (authenticated, or after a reset) and BLE UART passthrough return
        /// ReadyForAdjustBleTimers, and other unhandled states return NotApplicable. Plain Seos
        /// authentication, unfinished admin card authentication and unauthenticated operation
        /// requests wait for the next notification.
        /// </summary>
        private async Task<SlowBleDevicesFwUpgradeSelectedOperation> WaitForSelectionAsync(
            IProgress<GenericProgress> progress,
            CancellationToken token)
        {
            m_log.Debug(LOG_SENDER, "WaitForSelectionAsync");
            SlowBleDevicesFwUpgradeSelectedOperation ret;

            // Ensure that any outstanding input from any earlier process step is ignored.
            ResetKnownReaderState(true);

            while (true)
            {
                try
                {
                    var state = await WaitForReaderStateNotificationAsync(progress, token);

                    // Re-evaluate the reader state for as long as the Seos processing moves it on.
                    while (state == ReaderState.MobileSeosAdminCardAuthentication && await PerformSeosProcessing())
                    {
                        state = CurrentReaderState;
                    }

                    switch (state)
                    {
                        case ReaderState.MobileSeosAdminCardOperation:
                            // An unauthenticated operation request gets a session exit and the
                            // connection is released before waiting again, instead of the
                            // passthrough selection response.
                            if (!IsSeosAdminCardAppAuthenticated)
                            {
                                await SendSeosAdminCardAppSessionExitResponseAsync();
                                await m_readerConnector.ReleaseConnection(false);
                                continue;
                            }
                            await m_readerConnector.SendOperationSelectionResponse(AdminOperation.EnableInterpretedPassthrough);

                            ret = SlowBleDevicesFwUpgradeSelectedOperation.ReadyForAdjustBleTimers;
                            break;

                        // After a reset the authentication check is skipped and passthrough is
                        // enabled directly.
                        case ReaderState.MobileSeosAdminCardOperationPostReset:
                            await m_readerConnector.SendOperationSelectionResponse(AdminOperation.EnableInterpretedPassthrough);
                            ret = SlowBleDevicesFwUpgradeSelectedOperation.ReadyForAdjustBleTimers;
                            break;

                        case ReaderState.BleUartPassThrough:
                        case ReaderState.BleUartLegacyPassThrough:
                            await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_9000);
                            ret = SlowBleDevicesFwUpgradeSelectedOperation.ReadyForAdjustBleTimers;
                            break;

                        case ReaderState.MobileSeosAdminCardAuthentication:
                            // The Seos processing did not complete; wait for the next notification.
                            continue;

                        case ReaderState.StandardSeosAuthentication:
                            // The reader is in SEOS mode but not the Credential Management App.
                            await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_6A82);
                            continue;

                        default:
                            // HideNeedPhysicalReset is called before giving up with NotApplicable.
                            HideNeedPhysicalReset();
                            ret = SlowBleDevicesFwUpgradeSelectedOperation.NotApplicable;
                            break;
                    }
                    break;
                }
                catch(OperationCanceledException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    // We accept link-loss - just loop back and wait
                    if (!m_readerConnector.IsLinkLossException(ex))
                    {
                        // Non-link-loss errors are logged and rethrown; ProcessAsync's handler
                        // turns them into FatalError.
                        m_log.Exception(LOG_SENDER, ex);
                        throw ex;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Strips the transport-specific header located by PayloadUtils and re-encodes the rest as
        /// hex behind a fixed 12-character zero prefix, the form passed to MessageBuilder.Decode
        /// here. Example: a 20-byte reply with offset 4 leaves 16 bytes, 32 hex characters, 44 with
        /// the prefix.
        /// </summary>
        private string BuildArtemisMessage(byte[] message)
        {
            int offset = PayloadUtils.GetPayloadOffset(m_readerConnector.DeviceContext.DeviceInfo.DeviceCommunicationType, message);
            return "000000000000" + Util.ByteArrayToHexString(message, offset, message.Length - offset);
        }
        /// <summary>
        /// Asks the BLE module, addressed by the BLE I2C address in m_currentReaderInfo, for its
        /// properties and stores the message and fragment timer intervals from the reply in the
        /// current-value fields. It returns true whenever it completes; failures surface as
        /// exceptions.
        /// </summary>
        public async Task<bool> ReadCurrentBleTimerIntervalValues()
        {
            var cmd = new Payload()
            {
                BleModuleCommand = new BLEModuleCommand()
                {
                    BleModuleCommandGetProperties = new BLEModuleCommandGetProperties()
                    {
                        Value = new byte[] { 0x0C, 0x0D }
                    }
                }
            };
            byte[] message = ReaderConnectorService.BuildMessageForExternalDevices(cmd, NodeID.EnumType.BleModule, m_currentReaderInfo.HardwareInfo.BLEI2CAddress, m_readerConnector.IsUsingUart);

            // Only read the response, if any, to ensure that any link-loss exceptions get caught;
            // the response to this message may not then be sent at all
            await m_readerConnector.ReceiveInputFromReader(true);

            var received = await m_readerConnector.ExchangeWithGetResponse(message);

            // The property fields are reached through the decoded response without checks, so a
            // reply lacking them ends in an exception handled by ProcessAsync's catch.
            var receivedArtemis = MessageBuilder.Create().Decode<Payload>(BuildArtemisMessage(received));

            m_currentMessageTimerIntervalValue = Util.GetUInt32(receivedArtemis.Response.BleModuleResponse.BleModuleResponseGetProperties.MessageTimerInterval, 0);
            m_currentFragmentTimerIntervalValue = Util.GetUInt32(receivedArtemis.Response.BleModuleResponse.BleModuleResponseGetProperties.FragmentTimerInterval, 0);

            return true;
        }

        /// <summary>
        /// Admin mode brackets the timer write: ProcessAsync enables it before SetBleTimerIntervals
        /// and disables it with DeactivateAdminMode only after the read-back matches the target;
        /// the reply contents are not examined.
        /// </summary>
        private async Task<bool> ActivateAdminMode()
        {

            m_log.Debug(LOG_SENDER, "activate admin-mode");

            var cmd = new Payload()
            {
                BleModuleCommand = new BLEModuleCommand()
                {
                    BleModuleCommandActivateAdminMode = new BLEModuleCommandActivateAdminMode()
                }
            };
            byte[] message = ReaderConnectorService.BuildMessageForExternalDevices(cmd, NodeID.EnumType.BleModule, m_currentReaderInfo.HardwareInfo.BLEI2CAddress, m_readerConnector.IsUsingUart);

            // Only read the response, if any, to ensure that any link-loss exceptions get caught;
            // the response to this message may not then be sent at all
            await m_readerConnector.ReceiveInputFromReader(true);

            await m_readerConnector.ExchangeWithGetResponse(message);
            return true;
        }

        /// <summary>
        /// Each interval is formatted as eight hex digits and turned into four bytes, most
        /// significant first: 327680 becomes 00050000, bytes 00 05 00 00, and 65536 becomes 00 01
        /// 00 00.
        /// </summary>
        private async Task<bool> SetBleTimerIntervals(UInt32 messageTimeInterval, UInt32 fragmentTimerInterval)
        {
            m_log.Debug(LOG_SENDER, "Set timers (messageTimeInterval = 0x" + messageTimeInterval.ToString("X8") + ", fragmentTimerInterval = 0x" + fragmentTimerInterval.ToString("X8") + ")");

            var cmd = new Payload()
            {
                BleModuleCommand = new BLEModuleCommand()
                {
                    BleModuleCommandSetConfiguration = new BLEModuleCommandSetConfiguration()
                    {
                        FragmentTimerInterval = Util.HexStringToByteArray(fragmentTimerInterval.ToString("X8")),
                        MessageTimerInterval = Util.HexStringToByteArray(messageTimeInterval.ToString("X8"))
                    }
                }
            };
            byte[] message = ReaderConnectorService.BuildMessageForExternalDevices(cmd, NodeID.EnumType.BleModule, m_currentReaderInfo.HardwareInfo.BLEI2CAddress, m_readerConnector.IsUsingUart);

            // Only read the response, if any, to ensure that any link-loss exceptions get caught;
            // the response to this message may not then be sent at all
            await m_readerConnector.ReceiveInputFromReader(true);

            await m_readerConnector.ExchangeWithGetResponse(message);
            return true;
        }

        private async Task<bool> DeactivateAdminMode()
        {
            m_log.Debug(LOG_SENDER, "de-activate admin-mode");
            var cmd = new Payload()
            {
                BleModuleCommand = new BLEModuleCommand()
                {
                    BleModuleCommandDeactivateAdminMode = new BLEModuleCommandDeactivateAdminMode()
                }
            };
            byte[] message = ReaderConnectorService.BuildMessageForExternalDevices(cmd, NodeID.EnumType.BleModule, m_currentReaderInfo.HardwareInfo.BLEI2CAddress, m_readerConnector.IsUsingUart);

            // Only read the response, if any, to ensure that any link-loss exceptions get caught;
            // the response to this message may not then be sent at all
            await m_readerConnector.ReceiveInputFromReader(true);

            await m_readerConnector.ExchangeWithGetResponse(message);
            return true;
        }

        /// <summary>
        /// Drives the whole adjust or restore flow in a loop. Each pass waits for a selection,
        /// prepares the link and reads the intervals. It then either writes the target and loops to
        /// verify it on a fresh connection, or, once the values match, finishes. Link-loss
        /// exceptions repeat the pass; any other exception releases the connection and returns
        /// FatalError.
        /// </summary>
        private async Task<ProcessNavigation> ProcessAsync(IProgress<GenericProgress> progress, bool adjust, CancellationToken token)
        {
            ProcessNavigation ret;
            GenericProgress gp = new GenericProgress();
            while (true)
            {
                bool fatalError = false;
                try
                {
                    gp.IsDeterministic = false;
                    gp.MainTitle = AppResources.Connecting;
                    gp.MoreInformation = string.Empty;
                    progress?.Report(gp);

                    // Block until we have a device connected
                    var op = await WaitForSelectionAsync(progress, token);
                    m_log.Debug(LOG_SENDER, "DiscoveryProcess selected operation = " + op);
                    switch (op)
                    {
                        case SlowBleDevicesFwUpgradeSelectedOperation.ReadyForAdjustBleTimers:
                            // Progress moves 0, 30 and 50 on a pass that writes, and 0, 30, 80 and
                            // 100 on the pass that confirms the values.
                            gp.IsDeterministic = true;
                            gp.MainTitle = AppResources.AdjustingForSlowDevices;
                            UpgradeProgress(progress, gp, 0);
                            // UART sessions suspend autonomous mode here and resume it at the end
                            // of an adjust; other sessions read system info from the admin card
                            // app here and terminate that session at the end of an adjust.
                            if(m_readerConnector.IsUsingUart)
                            {
                                // Request exclusive use of the UART from the Core, so that it doesn't interfere with
                                // our direct line but also doesn't go into auto-bootload mode...
                                await m_readerConnector.SuspendAutonomousModeAsync(20000);
                            }
                            else
                            {
                                await ReceiveSystemInfoDataFromSeosAdminCardAppAsync();
                            }

                            UpgradeProgress(progress, gp, 30);

                            if (!await ReadCurrentBleTimerIntervalValues())
                            {
                                continue;
                            }

                            // Runs once per instance. Example: an adjust run reads 1000/500,
                            // records them and writes 327680/65536; a later restore on this
                            // instance then targets 1000/500. A restore without an earlier adjust
                            // targets 32768/9830.
                            if (!m_originalTimerIntervalValuesSaved)
                            {
                                if (adjust)
                                {
                                    m_originalMessageTimerIntervalValue = m_currentMessageTimerIntervalValue;
                                    m_originalFragmentTimerIntervalValue = m_currentFragmentTimerIntervalValue;
                                }
                                else
                                {
                                    m_originalMessageTimerIntervalValue = 32768;
                                    m_originalFragmentTimerIntervalValue = 9830;
                                }

                                m_originalTimerIntervalValuesSaved = true;
                            }

                            bool completed = false;
                            // Adjust counts as done when both read values equal the adjusted
                            // constants, and restore when both equal the recorded originals; a
                            // single mismatch leads to a write of both.
                            if (adjust)
                            {
                                if (m_currentMessageTimerIntervalValue == ADJUSTED_MESSAGE_TIMER_INTERVAL &&
                                   m_currentFragmentTimerIntervalValue == ADJUSTED_FRAGMENT_TIMER_INTERVAL)
                                {
                                    completed = true;
                                }
                            }
                            else
                            {
                                if (m_currentMessageTimerIntervalValue == m_originalMessageTimerIntervalValue &&
                                    m_currentFragmentTimerIntervalValue == m_originalFragmentTimerIntervalValue)
                                {
                                    completed = true;
                                }
                            }

                            if (!completed)
                            {
                                UpgradeProgress(progress, gp, 50);

                                await ActivateAdminMode();

                                // Writes both intervals together. The loop then starts again from
                                // WaitForSelectionAsync so the next read confirms them, and the
                                // saved-once flag keeps the originals unchanged on that pass.
                                if (adjust)
                                {
                                    await SetBleTimerIntervals(ADJUSTED_MESSAGE_TIMER_INTERVAL, ADJUSTED_FRAGMENT_TIMER_INTERVAL);
                                }
                                else
                                {
                                    await SetBleTimerIntervals(m_originalMessageTimerIntervalValue, m_originalFragmentTimerIntervalValue);
                                }

                                // Reconnect and verify the new values on the next pass
                                continue;
                            }

                            UpgradeProgress(progress, gp, 80);

                            await DeactivateAdminMode();

                            UpgradeProgress(progress, gp, 100);

                            gp.IsDeterministic = false;
                            gp.MainTitle = AppResources.FinalizingAdjustment;
                            progress?.Report(gp);

                            // Adjust ends by resuming autonomous mode (UART) or terminating the
                            // admin card session, matching how the link was prepared; restore
                            // resets the Core instead.
                            if (adjust)
                            {
                                if(m_readerConnector.IsUsingUart)
                                {
                                    await m_readerConnector.CancelAutoResetAndResumeAutonomousModeAsync();
                                }
                                else
                                {
                                    await TerminateSeosAdminCardAppSessionAsync(false);
                                }
                            }
                            else
                            {
                                await m_readerConnector.PerformCoreResetAsync();
                            }

                            await m_readerConnector.ReleaseConnection(false);
                            ret = ProcessNavigation.Complete;
                            break;

                        default:
                            // NotApplicable from WaitForSelectionAsync is answered with 6A82
                            // before the connection is released.
                            await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_6A82);
                            await m_readerConnector.ReleaseConnection(false);
                            ret = ProcessNavigation.NotApplicable;
                            break;
                    }
                    break;
                }
                catch (Exception ex)
                {
                    // We accept link-loss - just loop back and wait
                    if (!m_readerConnector.IsLinkLossException(ex))
                    {
                        // We expect all other exceptions to cause premature termination of the process but suppress
                        // the exception as the failure will be reported by the calling processing task,
                        // returning a result of "ProcessNavigation.FatalError" instead..
                        m_log.Exception(LOG_SENDER, ex);
                        // Link loss leaves fatalError false, so the loop starts over from
                        // Connecting.
                        fatalError = true;
                    }
                    // Continue looping
                }

                // Reached as true only after a non-link-loss exception; the completed and
                // not-applicable paths leave the loop with the break after the switch.
                if (fatalError)
                {
                    await m_readerConnector.ReleaseConnection(false);
                    ret = ProcessNavigation.FatalError;
                    break;
                }
            }
            return ret;
        }

        /// <summary>
        /// Adjust mode: records the module's first-read intervals and sets the adjusted ones.
        /// </summary>
        public Task<ProcessNavigation> PrepareAsync(IProgress<GenericProgress> progress, CancellationToken token = default(CancellationToken))
        {
            return ProcessAsync(progress, true, token);
        }

        /// <summary>
        /// Restore mode: writes back the recorded intervals, or the fixed values if none were
        /// recorded, then resets the Core.
        /// </summary>
        public Task<ProcessNavigation> RestoreAsync(IProgress<GenericProgress> progress, CancellationToken token = default(CancellationToken))
        {
            return ProcessAsync(progress, false, token);
        }
    }
}
