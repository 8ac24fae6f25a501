/*
 * Runs read and write sessions against a connected reader. Each public method that opens a session
 * waits for the reader to announce a state it can serve, does its SNMP reads or writes, and
 * releases the connection. The two private wait methods turn reader-state notifications from the
 * base class into a SelectedOperation. They answer states they cannot use with ISO 7816 status
 * words and loop until a usable one arrives. Around this, every session method repeats the same
 * loop: cancellation is rethrown, a link-loss exception starts the wait again, and any other
 * exception is logged, the connection released and FatalError returned. The one exception is a
 * key-roll resynchronisation request, which is passed on to the caller.
 * m_configurationInspectionComplete and m_sdiKeyRollSyncRequestIssued carry state between attempts
 * and calls, and four base-class hooks are overridden to also raise public events.
 */
using Plugin.Logging.Abstractions;
using QuaroFen.Asn1.Messaging.Artemis;
using Plugin.BLE.Abstractions;
using Plugin.SeosAdmin.Abstractions;
using QuaroFen.ArtemisManager.Interfaces;
using QuaroFen.ArtemisManager.Configuration;
using QuaroFen.ArtemisManager.Exceptions;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.ResX;
using QuaroFen.Asn1.Messaging.Artemis.Support;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Reactive.Linq;
using System.Security;
using System.Linq;
using BinaryNotes;
using QuaroFen.Asn1.ConfigurationItems;
using Constants = QuaroFen.ArtemisManager.Constants;

namespace QuaroFen.ArtemisManager.Services
{
    /// <summary>
    /// Inherits reader-state tracking, m_readerConnector, m_log and m_currentReaderInfo from
    /// ReaderBaseService. The two bool fields below are instance state shared by every call made on
    /// the same object.
    /// </summary>
    public class ConfigurationService : ReaderBaseService, IConfigurationService
    {
        /// <summary>
        /// Passes the log, connector and secure element to the base class and keeps microService
        /// for this instance.
        /// </summary>
        public ConfigurationService
        (
            ILogService logService,
            IReaderConnectorService readerConnectorService,
            ISeosSecureElement secureElement,
            ISNMPEngineService microService
        ) : base(logService, readerConnectorService, secureElement)
        {
            _microService = microService;
            // Starting false lets the first qualifying write failure in
            // WriteConfigurationItemsAsync ask for one key-roll resynchronisation.
            m_sdiKeyRollSyncRequestIssued = false;
        }

        private const string LOG_SENDER = nameof(ConfigurationService);

        /// <summary>
        /// Each of these four events is raised by one of the overrides at the end, after the
        /// matching base-class hook has run, and always with null as EventArgs.
        /// </summary>
        public event EventHandler RequirePowerCycle;
        public event EventHandler PerfomedPowerCycle;
        public event EventHandler PresentDeviceToReader;
        public event EventHandler DevicePresentedToReader;
        
        
        /// <summary>
        /// Result of the two wait methods. ReadyForInspection and ReadyForConfiguration let the
        /// session proceed, NotApplicable comes only from the configuration wait for an unhandled
        /// state, and LegacyExit only from the inspection wait once an inspection in the same call
        /// has already finished.
        /// </summary>
        private enum SelectedOperation
        {
            ReadyForInspection = 0,
            ReadyForConfiguration = 1,
            NotApplicable = 2,
            LegacyExit = 3
        }

        /// <summary>
        /// Cleared at the start of each read method and set once its reads are done, just before
        /// the session is closed. If a link loss during the close forces a retry,
        /// WaitForInspectionSelectionAsync sees true and returns LegacyExit, so the items are not
        /// read a second time.
        /// </summary>
        private bool m_configurationInspectionComplete;
        protected ISNMPEngineService _microService;
        /// <summary>
        /// Set true only where WriteConfigurationItemsAsync decides to request a key-roll sync, and
        /// never cleared after the constructor. From then on, every later write failure on this
        /// instance is rethrown instead of asking again.
        /// </summary>
        private bool m_sdiKeyRollSyncRequestIssued;

        /// <summary>
        /// Loops over reader-state notifications until one allows inspection and returns only
        /// ReadyForInspection or LegacyExit. forcePowerCycle goes to ResetKnownReaderState and also
        /// decides whether admin-card authentication is skipped and whether an unauthenticated
        /// admin app is refused.
        /// </summary>
        private async Task<SelectedOperation> WaitForInspectionSelectionAsync(bool forcePowerCycle, IProgress<GenericProgress> progress, CancellationToken token)
        {
            m_log.Debug(LOG_SENDER, nameof(WaitForInspectionSelectionAsync));
            // Runs once before the loop, so retries after a link loss keep waiting without
            // resetting again.
            ResetKnownReaderState(forcePowerCycle);
            while (true)
            {
                try
                {
                    // Waits for the next state reported through the base class; progress and token
                    // are passed straight through, so cancellation surfaces here as
                    // OperationCanceledException.
                    var readerState = await WaitForReaderStateNotificationAsync(progress, token);
                    switch (readerState)
                    {
                        // Serial access needs no answer to the reader and is ready at once.
                        case ReaderState.ReadyForSerialAccess:
                            return SelectedOperation.ReadyForInspection;

                        // Answers 6A82; the break leaves only the switch, so the while loop waits
                        // for the next notification.
                        case ReaderState.StandardSeosAuthentication:
                            await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_6A82);
                            break;

                        // Without a forced power cycle the authentication step is skipped. Either
                        // way, the reader then gets the same 6A82 answer as a standard
                        // authentication and the wait goes on.
                        case ReaderState.MobileSeosAdminCardAuthentication:
                            if (!forcePowerCycle)
                            {
                                SkipSeosProcessing();
                            }
                            goto case ReaderState.StandardSeosAuthentication;

                        case ReaderState.MobileSeosAdminCardOperation:
                            m_log.Debug(LOG_SENDER, $"Received Operation Selector AID ..");
                            // True here only on a retry within the same read call after its reads
                            // finished, so the admin app session is exited instead of offering
                            // inspection again.
                            if (m_configurationInspectionComplete)
                            {
                                await SendSeosAdminCardAppSessionExitResponseAsync();
                                return SelectedOperation.LegacyExit;
                            }
                            // With forcePowerCycle set, an unauthenticated admin app is not used:
                            // the session is exited, the connection released, and the loop waits
                            // for a fresh notification.
                            if (forcePowerCycle && !IsSeosAdminCardAppAuthenticated)
                            {
                                //This can happen when running diagnoises after an SC change
                                await SendSeosAdminCardAppSessionExitResponseAsync();
                                await m_readerConnector.ReleaseConnection(false);
                                break;
                            }
                            // The reader is told to enable inspection before returning, so the
                            // caller can start reading directly.
                            await m_readerConnector.SendOperationSelectionResponse(AdminOperation.EnableInspection);
                            return SelectedOperation.ReadyForInspection;

                        // After a reset, the authentication check is not made; only the
                        // completed-inspection check applies.
                        case ReaderState.MobileSeosAdminCardOperationPostReset:
                            m_log.Debug(LOG_SENDER, $"Received Operation Selector AID ..");
                            if (m_configurationInspectionComplete)
                            {
                                await SendSeosAdminCardAppSessionExitResponseAsync();
                                return SelectedOperation.LegacyExit;
                            }
                            await m_readerConnector.SendOperationSelectionResponse(AdminOperation.EnableInspection);
                            return SelectedOperation.ReadyForInspection;

                        // All three pass-through selections are acknowledged with 9000 and treated
                        // as ready without any admin operation selection.
                        case ReaderState.BleUartPassThrough:
                        case ReaderState.NfcPassThrough:
                        case ReaderState.BleUartLegacyPassThrough:
                            m_log.Debug(LOG_SENDER, $"Received passthrough selection AID ..");
                            await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_9000);
                            return SelectedOperation.ReadyForInspection;

                        // Any other state gets 6F00 and the wait continues, which is why this
                        // method never returns NotApplicable.
                        default:
                            await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_6F00);
                            break;
                    }
                }
                catch (OperationCanceledException)
                {
                    // Cancellation must not be mistaken for a link loss, so it is rethrown before
                    // the general handler.
                    throw;
                }
                catch (Exception ex)
                {
                    // A link-loss exception is swallowed and the loop waits again. Any other error
                    // is logged and rethrown into the caller's loop, which then ends with
                    // FatalError.
                    if (!m_readerConnector.IsLinkLossException(ex))
                    {
                        m_log.Exception(LOG_SENDER, ex);
                        throw;
                    }
                }
            };
        }

        /// <summary>
        /// Loops until the reader allows configuration, returning ReadyForConfiguration, or
        /// NotApplicable for any state not listed. Unlike the inspection wait, it always passes
        /// true to ResetKnownReaderState and performs admin-card authentication rather than
        /// skipping it.
        /// </summary>
        private async Task<SelectedOperation> WaitForConfigurationSelectionAsync(IProgress<GenericProgress> progress, CancellationToken token)
        {
            m_log.Debug(LOG_SENDER, nameof(WaitForConfigurationSelectionAsync));
            // 0.8.3.0 hack - power cycle the reader
            ResetKnownReaderState(true);
            while (true)
            {
                try
                {
                    var readerState = await WaitForReaderStateNotificationAsync(progress, token);
                    var evaluateState = true;
                    // The inner loop lets one notification be dispatched twice. After successful
                    // authentication, the state is re-read from CurrentReaderState and run through
                    // the switch again without waiting for another notification.
                    while (evaluateState)
                    {
                        evaluateState = false;
                        switch (readerState)
                        {
                            case ReaderState.MobileSeosAdminCardOperation:
                                // An unauthenticated admin app session is exited and the
                                // connection released. The break leaves evaluateState false, so
                                // the outer loop waits for the next notification.
                                if (!IsSeosAdminCardAppAuthenticated)
                                {
                                    //This can happen when running diagnoises after an SC change
                                    await SendSeosAdminCardAppSessionExitResponseAsync();
                                    await m_readerConnector.ReleaseConnection(false);
                                    break;
                                }
                                m_log.Debug(LOG_SENDER, $"Received Operation Selector AID ..");
                                // Selects interpreted pass-through as the admin operation before
                                // returning ReadyForConfiguration.
                                await m_readerConnector.SendOperationSelectionResponse(AdminOperation.EnableInterpretedPassthrough);
                                return SelectedOperation.ReadyForConfiguration;

                            // After a reset, the session is accepted without checking
                            // IsSeosAdminCardAppAuthenticated.
                            case ReaderState.MobileSeosAdminCardOperationPostReset:
                                m_log.Debug(LOG_SENDER, $"Received Operation Selector AID ..");
                                await m_readerConnector.SendOperationSelectionResponse(AdminOperation.EnableInterpretedPassthrough);
                                return SelectedOperation.ReadyForConfiguration;

                            // Pass-through selections are acknowledged with 9000 and accepted as
                            // they are.
                            case ReaderState.BleUartPassThrough:
                            case ReaderState.NfcPassThrough:
                            case ReaderState.BleUartLegacyPassThrough:
                                m_log.Debug(LOG_SENDER, $"Received passthrough selection AID ..");
                                await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_9000);
                                return SelectedOperation.ReadyForConfiguration;

                            case ReaderState.ReadyForSerialAccess:
                                return SelectedOperation.ReadyForConfiguration;

                            case ReaderState.StandardSeosAuthentication:
                                await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_6A82);
                                break;

                            case ReaderState.MobileSeosAdminCardAuthentication:
                                // When PerformSeosProcessing returns true, the state it leaves in
                                // CurrentReaderState goes through the switch again. When it
                                // returns false, only the switch is left and the outer loop waits
                                // for a new notification.
                                if (await PerformSeosProcessing())
                                {
                                    readerState = CurrentReaderState;
                                    evaluateState = true;
                                }
                                break;
                            // Unlike the inspection wait, an unlisted state ends the wait here;
                            // the callers then answer 6A82 and release the connection.
                            default:
                                return SelectedOperation.NotApplicable;
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    // Same rule as the inspection wait: link loss repeats the wait, and anything
                    // else is logged and rethrown.
                    if (!m_readerConnector.IsLinkLossException(ex))
                    {
                        m_log.Exception(LOG_SENDER, ex);
                        throw;
                    }
                }
            };
        }

        /// <summary>
        /// Sends one hex-encoded SNMP message to the SAM. Its failures are turned into
        /// ConfigurationServiceException statuses that WriteConfigurationItemsAsync inspects to
        /// decide on a key-roll sync.
        /// </summary>
        private async Task WriteConfigurationItemAsync(String snmpMessage)
        {
            Payload payload = new Payload();
            payload.SamCommand = new SAMCommand();
            // The hex text is carried as bytes in the SAM command of a new Payload; no other
            // payload field is set.
            payload.SamCommand.SamCommandProcessSNMPMessage = snmpMessage.HexStringToByteArray();
            // The route lists the reader, then the SAM, then the reader again, and Build yields
            // the text handed to ExchangeSnmpMessage.
            String outgoingMessage = MessageBuilder.Create().WithRoute(NodeID.EnumType.Smartcard_Readerapp_Reader, NodeID.EnumType.Smartcard_Readerapp_SAM, NodeID.EnumType.Smartcard_Readerapp_Reader).Build(payload);
            try
            {
                await m_readerConnector.ExchangeSnmpMessage(outgoingMessage, false, ErrorCode.EnumType.SamRejected);
            }
            catch (SecurityException)
            {
                // A SecurityException becomes AUTHENTICATION_FAILED, the status the caller treats
                // as keys being out of step.
                throw new ConfigurationServiceException(ConfigurationServiceStatus.AUTHENTICATION_FAILED);
            } catch (Exception ex)
            {
                // The rejection is recognised only by this exact message text, so any other
                // wording falls through to the rethrow below.
                if (ex.Message == "Sam rejected the command")
                    throw new ConfigurationServiceException(ConfigurationServiceStatus.UNKNOWN);
                
                throw ex;
            }
        }

        /// <summary>
        /// Reads every OID that config returns for m_currentReaderInfo, keeps the answers as hex
        /// text in OidValue pairs, and passes them with overwrite to
        /// config.BuildReaderConfigurationItemList. Any exception, a link loss included, is
        /// swallowed here. The build step for that item may then not run, while the caller carries
        /// on with the next item.
        /// </summary>
        private async Task ReadConfigurationItemAsync(IReaderConfiguration config, Boolean overwrite)
        {
            List<OidValue> oidValues = new List<OidValue>();
            try
            {
                foreach (String oid in config.OIDsToRead(m_currentReaderInfo))
                {
                    var res = await m_readerConnector.GetConfigurationItemValue(oid, true);
                    // A null answer is left out, so the list handed to the build step can be
                    // shorter than the OID list.
                    if (res != null)
                    {
                        String capabilityValue = res.ByteArrayToHexString();
                        OidValue oidValue = new OidValue() { OID = oid, Value = capabilityValue };
                        oidValues.Add(oidValue);
                    }
                }
                config.BuildReaderConfigurationItemList( m_currentReaderInfo, oidValues, overwrite);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Opens a configuration session only to refresh reader information. It prepares the link,
        /// calls GetFeatureOIDAsync and releases the connection. It returns Complete, NotApplicable
        /// when the wait ends with an unhandled state, or FatalError after an error other than a
        /// link loss.
        /// </summary>
        public async Task<ProcessNavigation> WriteConfigurationItemsAsyncSCRead(List<String> snmpMessages, String myString, IProgress<GenericProgress> progress, CancellationToken token = default(CancellationToken))
        {
            GenericProgress gp = new GenericProgress();
            var fatalError = false;
            // Each pass is one attempt; a link-loss exception leaves fatalError false, so the loop
            // starts another wait.
            do
            {
                fatalError = false;
                gp.IsDeterministic = false;
                gp.MainTitle = AppResources.AnalyzingReaderState;
                progress?.Report(gp);
                try
                {
                    var selectedOperation = await WaitForConfigurationSelectionAsync(progress, token);
                    m_log.Info(LOG_SENDER, "Configuration selected operation = " + selectedOperation.ToString());
                    if (selectedOperation == SelectedOperation.ReadyForConfiguration)
                    {
                        // Over UART the auto-reset delay is set; otherwise system information is
                        // received from the admin card app. The public session methods prepare the
                        // link the same way before doing their work, except that
                        // WriteConfigurationItemsAsync skips the UART delay when applydcidflag is
                        // set.
                        if (m_readerConnector.IsUsingUart)
                        {
                            await m_readerConnector.SetAutoResetDelayAsync();
                        }
                        else
                        {
                            await ReceiveSystemInfoDataFromSeosAdminCardAppAsync();
                        }

                        await m_readerConnector.GetFeatureOIDAsync();
                        
                        // Released with false on every exit path of this method, as in the other
                        // session methods.
                        await m_readerConnector.ReleaseConnection(false);
                        return ProcessNavigation.Complete;
                    }
                    else
                    {
                        // For NotApplicable the reader is answered with 6A82 before the connection
                        // is released.
                        await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_6A82);
                        await m_readerConnector.ReleaseConnection(false);
                        return ProcessNavigation.NotApplicable;
                    }
                }
                catch (OperationCanceledException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    // Only a non-link-loss error sets fatalError and ends the loop; the error is
                    // logged, not rethrown.
                    if (!m_readerConnector.IsLinkLossException(ex))
                    {
                        m_log.Exception(LOG_SENDER, ex);
                        fatalError = true;
                    }
                }
            } while (!fatalError);
            // Reached only after such an error, so the connection is released before FatalError is
            // reported.
            await m_readerConnector.ReleaseConnection(false);
            return ProcessNavigation.FatalError;
        }

        /// <summary>
        /// Writes each SNMP message in order within one configuration session. It then makes sure
        /// the admin app and PACS configurations are loaded, and closes the session with timing
        /// that depends on the link. With applydcidflag true, the auto-reset delays are left out
        /// and, off UART, the session is not terminated. An authentication failure, or an UNKNOWN
        /// failure on a SAM at version 1.135 or lower, raises SnmpMessagesNotSynchronizedException
        /// at most once per instance. Other write failures go to the retry loop.
        /// </summary>
        public async Task<ProcessNavigation> WriteConfigurationItemsAsync(List<String> snmpMessages, IProgress<GenericProgress> progress, bool applydcidflag, CancellationToken token = default(CancellationToken))
        {
            GenericProgress gp = new GenericProgress();
            var fatalError = false;
            do
            {
                fatalError = false;
                gp.IsDeterministic = false;
                try
                {
                    var selectedOperation = await WaitForConfigurationSelectionAsync(progress, token);
                    m_log.Info(LOG_SENDER, "Configuration selected operation = " + selectedOperation.ToString());
                    switch (selectedOperation)
                    {
                        case SelectedOperation.ReadyForConfiguration:
                           
                            if (m_readerConnector.IsUsingUart)
                            {
                                // With applydcidflag set, the auto-reset delay is not touched when
                                // the session starts.
                                if (!applydcidflag) {
                                    await m_readerConnector.SetAutoResetDelayAsync();
                                }
                            }
                            else
                            {
                                await ReceiveSystemInfoDataFromSeosAdminCardAppAsync();
                            }

                            // The SAM version is read before any write, because the UNKNOWN status
                            // below counts as a key-roll problem only on older SAM versions.
                            var samVersionInfo = await m_readerConnector.GetSamVersionAsync(false);
                            var samVersion = samVersionInfo.Version;

                            // A null list skips all writes. The configurations are still loaded
                            // and the session closed, so the call can return Complete without
                            // writing; the same holds when CanUseSnmpMessage is false.
                            if (snmpMessages != null)
                            {
                                if (await m_readerConnector.CanUseSnmpMessage())
                                {
                                    gp.IsDeterministic = true;
                                    Boolean attemptSDIKeyRollsync = false;
                                    try
                                    {
                                        // Writes stop at the first failing message; those before
                                        // it stay written, and no progress is reported for the
                                        // failed one.
                                        for (int i = 0; i < snmpMessages.Count; i++)
                                        {
                                            await WriteConfigurationItemAsync(snmpMessages[i]);
                                            // Integer division after each write: with 3 messages
                                            // it reports 33, 66 and 100. An empty list never
                                            // enters the loop, so there is no division by zero.
                                            gp.PercentComplete = (i + 1) * 100 / snmpMessages.Count;
                                            // Indexes 2 and 3 are the Writing and Of resources, so
                                            // the second of five messages shows Writing, 2, Of, 5
                                            // in that order.
                                            gp.MainTitle = String.Format("{2} {0} {3} {1}", i + 1, snmpMessages.Count, AppResources.Writing, AppResources.Of);
                                            progress?.Report(gp);
                                        }
                                    } catch (ConfigurationServiceException ex)
                                    {
                                        //If there is an authentication failure then we've rolled past the end of the keys
                                        //  we need to sync them up and retry.
                                        if (!m_sdiKeyRollSyncRequestIssued) {
                                            // Only while no sync has been requested on this
                                            // instance can a status start one; after that, every
                                            // ConfigurationServiceException is rethrown.
                                            switch (ex.Status)
                                            {
                                                case ConfigurationServiceStatus.AUTHENTICATION_FAILED:
                                                    attemptSDIKeyRollsync = true;
                                                    break;
                                                case ConfigurationServiceStatus.UNKNOWN:
                                                    // Version compares major and then minor numerically:
                                                    // a SAM at 1.99 is below 1.135, since 99 < 135, and
                                                    // qualifies, while 1.136 does not.
                                                    if (samVersion <= new Version("1.135")) {
                                                        attemptSDIKeyRollsync = true;
                                                    }
                                                    break;
                                            }
                                        }

                                        // Any other status, or any status once the flag is set, is
                                        // rethrown into the method's retry loop.
                                        if (!attemptSDIKeyRollsync)
                                        {
                                            throw ex;
                                        }
                                    }

                                    if (attemptSDIKeyRollsync)
                                    {
                                        // The flag is set before throwing, so the retry this
                                        // exception asks for cannot trigger a second sync request.
                                        m_sdiKeyRollSyncRequestIssued = true;
                                        // Caught by this method's own handler below, which
                                        // rethrows a new instance, so the request reaches the
                                        // caller.
                                        throw new SnmpMessagesNotSynchronizedException();
                                    }
                                }
                                
                            }
                            // GetDataModelVsProtocolListR8Async runs if either configuration is
                            // missing. Each configuration is then fetched on its own only if it is
                            // still null.
                            if (m_currentReaderInfo.SeosAdminCardAppConfiguration == null || m_currentReaderInfo.SeosPACSConfiguration == null)
                            {
                                await m_readerConnector.GetDataModelVsProtocolListR8Async(true);
                            }
                            if (m_currentReaderInfo.SeosAdminCardAppConfiguration == null)
                            {
                                await m_readerConnector.GetSeosAdminCardAppConfigurationAsync(false);
                            }
                            
                            if (m_currentReaderInfo.SeosPACSConfiguration == null)
                            {
                                await m_readerConnector.GetSeosPACSConfigurationAsync(false);
                            }

                            //Commands seem to be complete
                            gp.IsDeterministic = false;
                            gp.MainTitle = AppResources.PleaseWaitUpdating;
                            progress?.Report(gp);
                            // Over UART, the next message is marked as the last, and a 1000 ms
                            // auto-reset delay is set unless applydcidflag; then 750 ms pass
                            // before the connection is released.
                            if (m_readerConnector.IsUsingUart)
                            {
                                m_readerConnector.SetNextMessageAsLast();
                                if (!applydcidflag) {
                                    await m_readerConnector.SetAutoResetDelayAsync(1000); //Artemis board doesn't need this degree of waittime
                                }
                                await Task.Delay(750);
                            }
                            else
                            {
                                // Off UART, unless applydcidflag, a 2000 ms auto-reset delay is
                                // set first and the admin app session is then terminated with
                                // true; 1750 ms pass before release in both cases.
                                if (!applydcidflag) {
                                    //This will allow the LED to flash again to indicate a successful config happened
                                    await m_readerConnector.SetAutoResetDelayAsync(2000);
                                    await TerminateSeosAdminCardAppSessionAsync(true);
                                }

                                await Task.Delay(1750);
                            }
                            await m_readerConnector.ReleaseConnection(false);
                            return ProcessNavigation.Complete;
                        case SelectedOperation.LegacyExit:
                            await m_readerConnector.ReleaseConnection(false);
                            return ProcessNavigation.Complete;
                        // NotApplicable from the wait lands here: the reader gets 6A82 and the
                        // connection is released.
                        default:
                            await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_6A82);
                            await m_readerConnector.ReleaseConnection(false);
                            return ProcessNavigation.NotApplicable;
                    }
                }
                catch (OperationCanceledException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    // A link loss anywhere in the session, writes included, restarts the whole
                    // session from the wait, so the messages are written again from the first one.
                    if (!m_readerConnector.IsLinkLossException(ex))
                    {
                        m_log.Exception(LOG_SENDER, ex);
                        fatalError = true;
                    }
                    // A sync request is passed to the caller instead of ending in FatalError, even
                    // when it was logged and fatalError set just above; the release below is then
                    // not reached.
                    if (ex is SnmpMessagesNotSynchronizedException)
                    {
                        throw new SnmpMessagesNotSynchronizedException();
                    }
                }
            } while (!fatalError);
            await m_readerConnector.ReleaseConnection(false);
            return ProcessNavigation.FatalError;
        }

        /// <summary>
        /// Writes the SNMP messages of a DCID in one configuration session: first the messages set
        /// for single OIDs (their Value), then the admin messages. The result lists the OIDs and
        /// admin messages written; when the session does not complete, the OIDs are listed as
        /// failed and nothing as written.
        /// </summary>
        public async Task<ConfigurationResult> WriteDCIDConfigurationItemsAsync(List<OidValue> oidMessages, List<String> snmpAdminMessages, IProgress<GenericProgress> progress, bool applydcidflag, CancellationToken token = default(CancellationToken))
        {
            var result = new ConfigurationResult();
            // Values of the OID messages come first, in list order, then the admin messages: OIDs
            // A and B with values va and vb plus admin message m1 give [va, vb, m1]. Both lists
            // must be non-null, since Select and Concat throw ArgumentNullException on null.
            var snmpMessages = oidMessages.Select(oid => oid.Value).Concat(snmpAdminMessages).ToList();

            // A SnmpMessagesNotSynchronizedException or a cancellation propagates out of this call
            // without a result.
            var navigation = await WriteConfigurationItemsAsync(snmpMessages, progress, applydcidflag, token);
            // All or nothing: NotApplicable and FatalError both mark every OID as failed, and the
            // admin messages then appear in neither list.
            if (navigation == ProcessNavigation.Complete)
            {
                result.ProcessedOIDs.AddRange(oidMessages.Select(oid => oid.OID));
                result.ProcessedSNMPAdminMsgs.AddRange(snmpAdminMessages);
            }
            else
            {
                result.FailedOIDs.AddRange(oidMessages.Select(oid => oid.OID));
            }
            return result;
        }

        /// <summary>
        /// Inspection session that reads the OIDs of oidsToRead one by one. The hex text of each
        /// answer is assigned to Value of the entry taken from the list, with progress reported
        /// after each read.
        /// </summary>
        public async Task<ProcessNavigation> ReadConfigurationItemsAsync(List<OidValue> oidsToRead, Boolean overwrite, IProgress<GenericProgress> progress, CancellationToken token = default(CancellationToken))
        {
            // Cleared first, so that LegacyExit can only come from a retry within this call after
            // its reads finished.
            m_configurationInspectionComplete = false;
            GenericProgress gp = new GenericProgress();
            var fatalError = false;
            do
            {
                fatalError = false;
                gp.IsDeterministic = false;
                gp.MainTitle = AppResources.AnalyzingReaderState;
                progress?.Report(gp);
                try
                {
                    // false: the wait skips admin-card authentication and does not refuse an
                    // unauthenticated admin app.
                    var selectedOperation = await WaitForInspectionSelectionAsync(false, progress, token);
                    m_log.Info(LOG_SENDER, "InspectionProcess selected operation = " + selectedOperation.ToString());
                    switch (selectedOperation)
                    {
                        case SelectedOperation.ReadyForInspection:
                            if (m_readerConnector.IsUsingUart)
                            {
                                await m_readerConnector.SetAutoResetDelayAsync();
                            }
                            else
                            {
                                await ReceiveSystemInfoDataFromSeosAdminCardAppAsync();
                            }
                            // If SNMP messages cannot be used, no OIDs are read and the session
                            // still ends with Complete.
                            if (await m_readerConnector.CanUseSnmpMessage())
                            {
                                gp.IsDeterministic = true;
                                for (int i = 0; i < oidsToRead.Count; i++)
                                {
                                    var res = await m_readerConnector.GetConfigurationItemValue(oidsToRead[i].OID, true);
                                    OidValue o = oidsToRead[i];
                                    o.Value = res.ByteArrayToHexString();
                                    // With 4 entries, progress reads 25, 50, 75 and 100; an empty
                                    // list skips the loop and its division.
                                    gp.PercentComplete = (i + 1) * 100 / oidsToRead.Count;
                                    gp.MainTitle = String.Format("{2} {0} {3} {1}", i + 1, oidsToRead.Count, AppResources.Reading, AppResources.Of);
                                    progress?.Report(gp);
                                }

                                // Each configuration is fetched only if m_currentReaderInfo does
                                // not hold it yet.
                                if (m_currentReaderInfo.SeosAdminCardAppConfiguration == null)
                                {
                                    await m_readerConnector.GetSeosAdminCardAppConfigurationAsync(false);
                                }
                                if (m_currentReaderInfo.SeosPACSConfiguration == null)
                                {
                                    await m_readerConnector.GetSeosPACSConfigurationAsync(false);
                                }
                            }
                            
                            //Commands seem to be complete
                            gp.IsDeterministic = false;
                            gp.MainTitle = AppResources.PleaseWaitFinalizing;
                            progress?.Report(gp);
                            // Set before closing, so a link loss while closing makes the retry
                            // leave through LegacyExit instead of reading again.
                            m_configurationInspectionComplete = true;
                            // Over UART, the auto-reset is cancelled and autonomous mode resumed;
                            // otherwise the admin app session is terminated.
                            if (m_readerConnector.IsUsingUart)
                            {
                                await m_readerConnector.CancelAutoResetAndResumeAutonomousModeAsync();
                            }
                            else
                            {
                                await TerminateSeosAdminCardAppSessionAsync();
                            }
                            await m_readerConnector.ReleaseConnection(false);
                            return ProcessNavigation.Complete;
                        // Reached on a retry after this call's reads completed; the wait has
                        // already exited the admin app session.
                        case SelectedOperation.LegacyExit:
                            await m_readerConnector.ReleaseConnection(false);
                            return ProcessNavigation.Complete;
                        default:
                            await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_6A82);
                            await m_readerConnector.ReleaseConnection(false);
                            return ProcessNavigation.NotApplicable;
                    }
                }
                catch (OperationCanceledException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    // Link loss restarts from the wait and reads every OID again, unless the reads
                    // had finished and the flag above was set.
                    if (!m_readerConnector.IsLinkLossException(ex))
                    {
                        m_log.Exception(LOG_SENDER, ex);
                        fatalError = true;
                    }
                }
            } while (!fatalError);
            await m_readerConnector.ReleaseConnection(false);
            return ProcessNavigation.FatalError;
        }

        /// <summary>
        /// Same session flow as the OID overload, except that each IReaderConfiguration reads its
        /// own OIDs through ReadConfigurationItemAsync with overwrite, and forcePowerCycle is
        /// passed to the wait. A failure inside one item is swallowed there, so progress still
        /// reaches 100 and the call returns Complete.
        /// </summary>
        public async Task<ProcessNavigation> ReadConfigurationItemsAsync(List<IReaderConfiguration> itemsToRead, Boolean forcePowerCycle, Boolean overwrite, IProgress<GenericProgress> progress, CancellationToken token = default(CancellationToken))
        {
            m_configurationInspectionComplete = false;
            GenericProgress gp = new GenericProgress();
            var fatalError = false;
            do
            {
                fatalError = false;
                gp.IsDeterministic = false;
                gp.MainTitle = AppResources.AnalyzingReaderState;
                progress?.Report(gp);
                try
                {
                    // forcePowerCycle true makes the wait perform rather than skip admin-card
                    // authentication and refuse an unauthenticated admin app.
                    var selectedOperation = await WaitForInspectionSelectionAsync(forcePowerCycle, progress, token);
                    m_log.Info(LOG_SENDER, "InspectionProcess selected operation = " + selectedOperation.ToString());
                    switch (selectedOperation)
                    {
                        case SelectedOperation.ReadyForInspection:
                            
                            if (m_readerConnector.IsUsingUart)
                            {
                                await m_readerConnector.SetAutoResetDelayAsync();
                            }
                            else
                            {
                                await ReceiveSystemInfoDataFromSeosAdminCardAppAsync();
                            }

                            if (await m_readerConnector.CanUseSnmpMessage())
                            {
                                gp.IsDeterministic = true;
                                for (int i = 0; i < itemsToRead.Count; i++)
                                {
                                    // Items are read in list order, and each sees
                                    // m_currentReaderInfo as left by the items before it.
                                    await ReadConfigurationItemAsync(itemsToRead[i], overwrite);
                                    gp.PercentComplete = (i + 1) * 100 / itemsToRead.Count;
                                    gp.MainTitle = String.Format("{2} {0} {3} {1}", i + 1, itemsToRead.Count, AppResources.Reading, AppResources.Of);
                                    progress?.Report(gp);
                                }

                                if (m_currentReaderInfo.SeosAdminCardAppConfiguration == null)
                                {
                                    await m_readerConnector.GetSeosAdminCardAppConfigurationAsync(false);
                                }
                                if (m_currentReaderInfo.SeosPACSConfiguration == null)
                                {
                                    await m_readerConnector.GetSeosPACSConfigurationAsync(false);
                                }
                            }

                            //Commands seem to be complete
                            gp.IsDeterministic = false;
                            gp.MainTitle = AppResources.PleaseWaitFinalizing;
                            progress?.Report(gp);
                            m_configurationInspectionComplete = true;
                            if (m_readerConnector.IsUsingUart)
                            {
                                await m_readerConnector.CancelAutoResetAndResumeAutonomousModeAsync();
                            }
                            else
                            {
                                await TerminateSeosAdminCardAppSessionAsync();
                            }
                            await m_readerConnector.ReleaseConnection(false);
                            return ProcessNavigation.Complete;
                        case SelectedOperation.LegacyExit:
                            await m_readerConnector.ReleaseConnection(false);
                            return ProcessNavigation.Complete;
                        default:
                            await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_6A82);
                            await m_readerConnector.ReleaseConnection(false);
                            return ProcessNavigation.NotApplicable;
                    }
                }
                catch (OperationCanceledException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    if (!m_readerConnector.IsLinkLossException(ex))
                    {
                        m_log.Exception(LOG_SENDER, ex);
                        fatalError = true;
                    }
                }
            } while (!fatalError);
            await m_readerConnector.ReleaseConnection(false);
            return ProcessNavigation.FatalError;
        }

        /// <summary>
        /// Inspection session that reads a fixed set of reader facts instead of caller-given OIDs.
        /// In order: SAM version, core version, BLE hardware support, the R8 data model list,
        /// central parameter data, the EV3 value and the ICE number, each requested with true.
        /// </summary>
        public async Task<ProcessNavigation> QuickReadConfigurationItemsAsync(IProgress<GenericProgress> progress, CancellationToken token = default(CancellationToken))
        {
            m_configurationInspectionComplete = false;
            GenericProgress gp = new GenericProgress();
            var fatalError = false;
            do
            {
                fatalError = false;
                gp.IsDeterministic = false;
                gp.MainTitle = AppResources.AnalyzingReaderState;
                progress?.Report(gp);
                try
                {
                    var selectedOperation = await WaitForInspectionSelectionAsync(false, progress, token);
                    m_log.Info(LOG_SENDER, "InspectionProcess selected operation = " + selectedOperation.ToString());
                    switch (selectedOperation)
                    {
                        case SelectedOperation.ReadyForInspection:
                            if (m_readerConnector.IsUsingUart)
                            {
                                await m_readerConnector.SetAutoResetDelayAsync();
                            }
                            else
                            {
                                await ReceiveSystemInfoDataFromSeosAdminCardAppAsync();
                            }
                            // These reads run only when SNMP messages can be used; otherwise the
                            // session is closed without them and still returns Complete.
                            if (await m_readerConnector.CanUseSnmpMessage())
                            {
                                gp.IsDeterministic = true;
                                await m_readerConnector.GetSamVersionAsync(true);
                                await m_readerConnector.GetCoreVersionAsync(true);
                                await m_readerConnector.HasHwBleSupport(true);                                
                                await m_readerConnector.GetDataModelVsProtocolListR8Async(true);
                                await m_readerConnector.GetCentralParameterDataAsync(true);
                                await m_readerConnector.GetEV3Value(true);
                                await m_readerConnector.GetIceNumberAsync(true);
                            }

                            //Commands seem to be complete
                            gp.IsDeterministic = false;
                            gp.MainTitle = AppResources.PleaseWaitFinalizing;
                            progress?.Report(gp);
                            // As in the other read methods, this is set before closing, so a retry
                            // after a link loss exits instead of reading again.
                            m_configurationInspectionComplete = true;

                            if (m_readerConnector.IsUsingUart)
                            {
                                await m_readerConnector.CancelAutoResetAndResumeAutonomousModeAsync();
                            }
                            else
                            {
                                await TerminateSeosAdminCardAppSessionAsync();
                            }
                            await m_readerConnector.ReleaseConnection(false);
                            return ProcessNavigation.Complete;
                        case SelectedOperation.LegacyExit:
                            await m_readerConnector.ReleaseConnection(false);
                            return ProcessNavigation.Complete;
                        default:
                            await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_6A82);
                            await m_readerConnector.ReleaseConnection(false);
                            return ProcessNavigation.NotApplicable;
                    }
                }
                catch (OperationCanceledException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    if (!m_readerConnector.IsLinkLossException(ex))
                    {
                        m_log.Exception(LOG_SENDER, ex);
                        fatalError = true;
                    }
                }
            } while (!fatalError);
            await m_readerConnector.ReleaseConnection(false);
            return ProcessNavigation.FatalError;
        }

        /// <summary>
        /// Runs the base hook first, then raises RequirePowerCycle with null args, so handlers
        /// cannot expect non-null EventArgs.
        /// </summary>
        protected override void IndicateRequirePowerCycle()
        {
            base.IndicateRequirePowerCycle();
            RequirePowerCycle?.Invoke(this, null);
        }

        /// <summary>
        /// Counterpart of the hook above: PerfomedPowerCycle is raised after the base hook, also
        /// with null args.
        /// </summary>
        protected override void HideRequirePowerCycle()
        {
            base.HideRequirePowerCycle();
            PerfomedPowerCycle?.Invoke(this, null);
        }

        /// <summary>
        /// PresentDeviceToReader is raised after the base request runs.
        /// </summary>
        protected override void RequestNFCDevicePresentationToReader()
        {
            base.RequestNFCDevicePresentationToReader();
            PresentDeviceToReader?.Invoke(this, null);
        }

        /// <summary>
        /// DevicePresentedToReader is raised after the base hook runs.
        /// </summary>
        protected override void NFCDevicePresentedToReader()
        {
            base.NFCDevicePresentedToReader();
            DevicePresentedToReader?.Invoke(this, null);
        }
    }
}
