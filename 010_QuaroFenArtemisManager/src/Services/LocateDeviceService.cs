/*
 * Identifies a physical reader by making it beep. RunAsync waits in WaitForSelectionAsync until a
 * reader reaches a usable state, then prepares the link: over UART it suspends autonomous mode,
 * otherwise it reads system info from the admin card app. It then sends a prebuilt beep-pattern
 * message and a prebuilt sleep message, closes the session and releases the connection. Both
 * messages are built once in the static constructor and kept in static fields. The instance flag
 * _identificationComplete is cleared at the start of each run and set once beeping has finished,
 * which changes how WaitForSelectionAsync answers an admin card operation request on any later
 * pass.
 */
namespace QuaroFen.ArtemisManager.Services
{
    using QuaroFen.ArtemisManager.Interfaces;
    using QuaroFen.ArtemisManager.Helpers;
    using QuaroFen.ArtemisManager.Models;
    using QuaroFen.ArtemisManager.ResX;
    using QuaroFen.Asn1.ConfigurationItems;
    using QuaroFen.Asn1.Messaging.Artemis;
    using QuaroFen.Asn1.Messaging.Artemis.Support;
    using Plugin.Logging.Abstractions;
    using Plugin.SeosAdmin.Abstractions.Responses;
    using SDI;
    using System;
    using System.Threading.Tasks;
    using System.Threading;
    using System.Collections.Generic;

    public class LocateDeviceService : ReaderBaseService, ILocateDeviceService
    {
        /// <summary>
        /// Outcomes of WaitForSelectionAsync; RunAsync turns ReadyForLocate and LegacyExit into
        /// Complete and both bootload values into NotApplicable.
        /// </summary>
        private enum LocateSelectedOperation
        {
            ReadyForLocate = 0,
            CoreInBootloadMode,
            SamBootloadMode,
            LegacyExit
        }

        /// <summary>
        /// Shared by the beep pattern, the sleep command and the progress text: 8000 ms gives a
        /// total pattern duration of 80 in 100 ms units and shows as 8 seconds.
        /// </summary>
        private const int BUZZ_DURATION_IN_MS = 8000;
        /// <summary>
        /// Per instance; reset to false at the start of RunAsync and set to true right after the
        /// buzzer and delay exchanges. After that, a reconnect after link loss that arrives with an
        /// admin card operation request is answered with a session exit and LegacyExit instead of
        /// starting another locate.
        /// </summary>
        private bool _identificationComplete = false;

        private const string LOG_SENDER = "LocateDeviceService";

        public LocateDeviceService(
            ILogService logService,
            IReaderConnectorService readerConnectorService)
                : base(logService, readerConnectorService, null)
        { }

        /// <summary>
        /// Runs once for the type, building both outgoing messages before any instance can call
        /// ActivateBuzzerAsync or ActivateDelayAsync; each payload is encoded to a hex string by
        /// MessageBuilder, routed Host to Reader to Host, and converted to bytes.
        /// </summary>
        static LocateDeviceService()
        {
            var cmd = new Payload
            {
                HwioCommand = new HwIoCommand()
            };

            // A single register entry whose only setting is a sleep of BUZZ_DURATION_IN_MS, 8000
            // ms.
            var delayCommand = new HwioCommandSetIoRegister() { HwioCommandSleepMiliseconds = BUZZ_DURATION_IN_MS };
            var delayCommands = new List<HwioCommandSetIoRegister>() {
                  delayCommand
            };
            cmd.HwioCommand.HwioCommandSetIoRegisters = delayCommands;

            var delayMessageBuilder = MessageBuilder.Create()
                .WithRoute(NodeID.EnumType.Host, NodeID.EnumType.Reader, NodeID.EnumType.Host)
                .Build(cmd);

            _delayCommand = Util.HexStringToByteArray(delayMessageBuilder);


            //Buzzer
            cmd = new Payload
            {
                HwioCommand = new HwIoCommand
                {
                    HwioCommandSetPatternControl = new HwioCommandSetPatternControl()
                }
            };

            // The beeper starts on for 1 and alternates with off for 1 (100 ms units by the field
            // names) until the total of 8000 / 100 = 80 is reached.
            HwioBeepPatternParameters pattern = new HwioBeepPatternParameters();
            pattern.HwioInitialStateValue = new HwioBeeperState();
            pattern.HwioInitialStateValue.Value = HwioBeeperState.EnumType.On;
            pattern.HwioInitialStateTime100ms = 1;
            pattern.HwioAlternateStateValue = new HwioBeeperState();
            pattern.HwioAlternateStateValue.Value = HwioBeeperState.EnumType.Off;
            pattern.HwioAlternateStateTime100ms = 1;
            pattern.HwioTotalDurationTime100ms = (uint)BUZZ_DURATION_IN_MS / 100;
            cmd.HwioCommand.HwioCommandSetPatternControl.HwioCommandBeepControl = pattern;

            var buzzerMessageBuilder = MessageBuilder.Create()
                .WithRoute(NodeID.EnumType.Host, NodeID.EnumType.Reader, NodeID.EnumType.Host)
                .Build(cmd);

            _buzzerCommand = Util.HexStringToByteArray(buzzerMessageBuilder);
        }

        /// <summary>
        /// Loops on reader state notifications until one selects a locate outcome; plain Seos
        /// authentication, admin card authentication and unknown states get an error response and
        /// the loop waits again. Serial access and core bootload return at once; the other outcomes
        /// set ret, leave the switch with break and then leave the loop with the break after it.
        /// </summary>
        private async Task<LocateSelectedOperation> WaitForSelectionAsync(CancellationToken token = default(CancellationToken))
        {
            LocateSelectedOperation ret;
            // Ensure that any outstanding input from any earlier process step is ignored.
            ResetKnownReaderState(false);

            while (true)
            {
                try
                {
                    switch (await WaitForReaderStateNotificationAsync(null, token))
                    {
                        case ReaderState.ReadyForSerialAccess:
                            return LocateSelectedOperation.ReadyForLocate;

                        case ReaderState.StandardSeosAuthentication:
                            // The reader is in SEOS mode but not the Credential Management App.
                            await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_6A82);
                            continue;

                        case ReaderState.MobileSeosAdminCardAuthentication:
                            // The admin card authentication is answered with 6A82 after
                            // SkipSeosProcessing, the same reply sent for plain Seos
                            // authentication.
                            SkipSeosProcessing();
                            await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_6A82);
                            continue;

                        case ReaderState.MobileSeosAdminCardOperation:
                        case ReaderState.MobileSeosAdminCardOperationPostReset:
                            // If we're processing a discovery for any device with firmware <1.3.x, we can't cancel the
                            // session now as we'll see an incorrect 0000 response and retry the attempt, which is not
                            // the desired behavior after the first iteration...
                            m_log.Debug(LOG_SENDER, "Received Operation Selector AID ..");
                            // True only after this run has already beeped the reader, so the
                            // reader is told to exit the session and RunAsync finishes without
                            // beeping again; otherwise the reader is asked for the inspection
                            // operation and locating proceeds.
                            if (_identificationComplete)
                            {
                                await SendSeosAdminCardAppSessionExitResponseAsync();
                                ret = LocateSelectedOperation.LegacyExit;
                            }
                            else
                            {
                                await m_readerConnector.SendOperationSelectionResponse(AdminOperation.EnableInspection, SamBootloadAdditionalParameter.None);
                                ret = LocateSelectedOperation.ReadyForLocate;
                            }
                            
                            break;

                        case ReaderState.BleUartPassThrough:
                        case ReaderState.NfcPassThrough:
                        case ReaderState.BleUartLegacyPassThrough:
                            m_log.Debug(LOG_SENDER, "Received passthrough selection AID ..");
                            await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_9000);
                            ret = LocateSelectedOperation.ReadyForLocate;
                            break;

                        case ReaderState.BleCoreBootloadMode:
                            return LocateSelectedOperation.CoreInBootloadMode;

                        case ReaderState.SamBootloadMode:
                            // Sorry, we're not looking for an update but thanks for being present..
                            ret = LocateSelectedOperation.SamBootloadMode;
                            break;

                        default:
                            // Any other state gets 6F00 and the loop waits for the next
                            // notification.
                            await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_6F00);
                            continue;
                    }
                    break;
                }
                catch(OperationCanceledException)
                {
                    // Rethrown ahead of the general handler, so cancellation ends the wait without
                    // reaching IsLinkLossException.
                    throw;
                }
                catch (Exception ex)
                {
                    // We accept link-loss - just loop back and wait
                    if (!m_readerConnector.IsLinkLossException(ex))
                    {
                        // Anything other than link loss is logged and rethrown to RunAsync, whose
                        // handler then ends the run with FatalError.
                        m_log.Exception(LOG_SENDER, ex);
                        throw ex;
                    }
                }
            }
            return ret;
        }

        private static byte[] _delayCommand;
        private static byte[] _buzzerCommand;

        /// <summary>
        /// The buzzer and delay exchanges both drain pending reader input first, then send their
        /// prebuilt message and return the reply from ExchangeWithGetResponse.
        /// </summary>
        private async Task<byte[]> ActivateDelayAsync()
        {
            // Only read the response, if any, to ensure that any link-loss exceptions get caught;
            // the response to this message may not then be sent at all
            await m_readerConnector.ReceiveInputFromReader(true);

            return await m_readerConnector.ExchangeWithGetResponse(_delayCommand);
        }

        private async Task<byte[]> ActivateBuzzerAsync()
        {
            // Only read the response, if any, to ensure that any link-loss exceptions get caught;
            // the response to this message may not then be sent at all
            await m_readerConnector.ReceiveInputFromReader(true);

            return await m_readerConnector.ExchangeWithGetResponse(_buzzerCommand);
        }

        /// <summary>
        /// Runs one locate attempt and returns Complete, NotApplicable or FatalError, while
        /// cancellation is rethrown. The do loop repeats only after a link-loss exception,
        /// reporting Connecting again and waiting for a fresh selection.
        /// </summary>
        public async Task<ProcessNavigation> RunAsync(IProgress<GenericProgress> progress, CancellationToken token = default(CancellationToken))
        {
            ProcessNavigation ret;
            bool fatalError;

            LogProgressInfo("Attempting to connect");
            _identificationComplete = false;
            GenericProgress gp = new GenericProgress();
            gp.IsDeterministic = false;
            do
            {
                fatalError = false;

                try
                {
                    gp.MainTitle = AppResources.Connecting;
                    progress?.Report(gp);
                    // Block until we have a device connected
                    switch (await WaitForSelectionAsync(token))
                    {
                        case LocateSelectedOperation.ReadyForLocate:
                            // Link preparation and its undo are paired. UART sessions suspend
                            // autonomous mode here and resume it after beeping; other sessions
                            // read system info from the admin card app here and terminate its
                            // session afterwards.
                            if (m_readerConnector.IsUsingUart)
                            {
                                // Request exclusive use of the UART from the Core, so that it doesn't interfere with
                                // our direct line but also doesn't go into auto-bootload mode...
                                await m_readerConnector.SuspendAutonomousModeAsync(13000);
                            }
                            else
                            {
                                await ReceiveSystemInfoDataFromSeosAdminCardAppAsync();
                            }
                            // Integer division: 8000 / 1000 gives 8 for both the log text and the
                            // progress title.
                            LogProgressInfo($"Buzzing the reader for {BUZZ_DURATION_IN_MS/1000} seconds..");
                            gp.MainTitle = $"{AppResources.ReaderBeepingFor} {BUZZ_DURATION_IN_MS / 1000} {AppResources.Seconds}";
                            progress?.Report(gp);
                            // The beep pattern goes first and the delay second, both carrying the
                            // same 8000 ms. _identificationComplete is set only after both
                            // exchanges return, so a link loss during either one leads to a fresh
                            // attempt that beeps again.
                            await ActivateBuzzerAsync();
                            await ActivateDelayAsync();
                            _identificationComplete = true;
                            gp.MainTitle = AppResources.BeepingFinished;
                            progress?.Report(gp);
                            if (m_readerConnector.IsUsingUart)
                            {
                                await m_readerConnector.CancelAutoResetAndResumeAutonomousModeAsync();
                            }
                            else
                            {
                                await TerminateSeosAdminCardAppSessionAsync(false);
                            }

                            await m_readerConnector.ReleaseConnection(false);
                            return ProcessNavigation.Complete;

                        case LocateSelectedOperation.LegacyExit:
                            // Ignore..
                            await m_readerConnector.ReleaseConnection(false);
                            return ProcessNavigation.Complete;

                        // Both bootload states are rejected with 6A82 and treated as not
                        // applicable to locating.
                        case LocateSelectedOperation.CoreInBootloadMode:
                            await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_6A82);
                            await m_readerConnector.ReleaseConnection(false);
                            return ProcessNavigation.NotApplicable;

                        case LocateSelectedOperation.SamBootloadMode:
                            await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_6A82);
                            await m_readerConnector.ReleaseConnection(false);
                            return ProcessNavigation.NotApplicable;

                        default:
                            await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_6A82);
                            await m_readerConnector.ReleaseConnection(false);
                            return ProcessNavigation.FatalError;
                    }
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
                        // We expect all other exceptions to cause premature termination of the process but suppress
                        // the exception as the failure will be reported by the calling processing task,
                        // returning a result of "ProcessNavigation.FatalError" instead..
                        m_log.Exception(LOG_SENDER, ex);
                        // Ends the do loop; the connection is then released once below before
                        // FatalError is returned.
                        fatalError = true;
                    }
                    // Continue looping
                }
            } while (!fatalError);

            // Do not leave the device un-informed of possible session termination..
            await m_readerConnector.ReleaseConnection(false);
            ret = ProcessNavigation.FatalError;
            return ret;
        }
    }
}
