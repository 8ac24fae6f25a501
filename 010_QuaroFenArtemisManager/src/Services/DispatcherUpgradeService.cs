/*
 * Drives a reader's dispatcher firmware upgrade over a repeated cycle of connect, wait for reader
 * state, and act. WaitForSelectionAsync turns reader state notifications into an operation. Before
 * streaming can begin, the core has to be put into bootload mode, either through the SeosAdmin
 * card app or by sending a prebuilt SNMP message over the legacy pass-through. Once bootload mode
 * is reported, RunAsync sends the firmware records one by one and finishes with the activation
 * record, which makes the reader restart. The resume index, the activation flag and the cached
 * switch message are kept across the retries that RunAsync makes after link loss. Completion is
 * recognised on the next connection, when activation is done and the reader reports a state that
 * needs no further action.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using QuaroFen.ArtemisManager.Interfaces;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Helpers;
using Plugin.Logging.Abstractions;
using Plugin.SeosAdmin.Abstractions;
using Plugin.CommunicationChannel.Abstractions;
using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.Asn1.Messaging.Artemis.Support;

namespace QuaroFen.ArtemisManager.Services
{
    public class DispatcherUpgradeService : ReaderBaseService, IFirmwareUpgradeService
    {
        /// <summary>
        /// Built message that asks the core to enter bootload mode. It stays null until
        /// RetrieveMinimalInformation runs, and CheckMinimalInformationAvailable treats null as
        /// missing information.
        /// </summary>
        private string m_switchToCoreBootloadModeSnmpMessage;
        /// <summary>
        /// Once set to true, this flag stays true for the life of the service, so minimal
        /// information is gathered only once.
        /// </summary>
        private bool m_minimalInspectionPerformed;
        private readonly ICacheManagementService m_cacheManagementService;

        /// <summary>
        /// Outcome of WaitForSelectionAsync; RunAsync switches on it to pick the next step.
        /// </summary>
        private enum SelectedOperation
        {
            ReadyForSeosAdminCardOperation = 0,
            ReadyForLegacySwitch,
            CoreBootloadModeActivated,
            NotApplicable
        }

        private const string LOG_SENDER = nameof(DispatcherUpgradeService);

        public event EventHandler RequirePowerCycle;
        public event EventHandler PerfomedPowerCycle;
        public event EventHandler PresentDeviceToReader;
        public event EventHandler DevicePresentedToReader;

        private readonly IHostDeviceInfoService m_mobDeviceService;
        /// <summary>
        /// Set after the activation record has been sent. While it is set, WaitForSelectionAsync
        /// returns NotApplicable, and RunAsync reads NotApplicable together with this flag as a
        /// finished upgrade.
        /// </summary>
        private bool m_activationDone;

        /// <summary>
        /// Resume state. m_indexRecordSuccessfullyProcessed is the index of the last acknowledged
        /// record, with -1 meaning none, and it survives the retry loop in RunAsync. m_errorCount
        /// is only logged, and it is reset when a bootload mode switch starts.
        /// </summary>
        private bool m_supportResume;
        private int m_indexRecordSuccessfullyProcessed;
        private int m_errorCount;

        /// <summary>
        /// A BLE connection always counts as resumable. Any other transport uses the version-based
        /// flag.
        /// </summary>
        private bool SupportResume
        {
            get
            {
                var di = m_readerConnector?.DeviceContext.DeviceInfo;
                if (di != null && di.DeviceCommunicationType == DeviceCommunicationType.BLE)
                    return true;
                return m_supportResume;
            }
        }

        public DispatcherUpgradeService(ILogService logService, IReaderConnectorService readerConnectorService, ISeosSecureElement secureElement, ICacheManagementService cacheManagementService, IHostDeviceInfoService mobDeviceInfoService)
            : base (logService, readerConnectorService, secureElement)
        {
            m_cacheManagementService = cacheManagementService;
            m_mobDeviceService = mobDeviceInfoService;
        }

        /// <summary>
        /// Returns the cached result if there is one. Otherwise the information counts as complete
        /// only when the switch message and both the core and SAM version info are present, and at
        /// that point the resume capability is computed and the result is latched. This method
        /// never builds the message itself.
        /// </summary>
        private bool CheckMinimalInformationAvailable()
        {
            if (m_minimalInspectionPerformed)
                return true;
            ResidentCoreVersionInfo coreVersInfo = m_currentReaderInfo.FirmwareInfo.Core;
            ResidentSAMVersionInfo samVersInfo = m_currentReaderInfo.FirmwareInfo.Sam;
            if (m_switchToCoreBootloadModeSnmpMessage != null && coreVersInfo != null && samVersInfo != null)
            {
                m_supportResume = Versions.IsLinkLossResistantUpgradeSupportAvailable(m_currentReaderInfo);
                m_minimalInspectionPerformed = true;
            }
            return m_minimalInspectionPerformed;
        }

        /// <summary>
        /// Builds the switch message from the cached bootload SNMP messages for the computed engine
        /// id, using the entry under one fixed key. The hex string is turned into bytes, wrapped as
        /// a SAM SNMP command, and routed to the core endpoint. The method always returns true and
        /// lets any failure propagate.
        /// </summary>
        private async Task<bool> RetrieveMinimalInformation()
        {
            m_supportResume = Versions.IsLinkLossResistantUpgradeSupportAvailable(m_currentReaderInfo);
            var computeElbetoAdminEngineId = await m_readerConnector.GetComputedFinalElbetoAdminEngineId();
            var bootLdSnmpMessages = await m_cacheManagementService.GetBootloadSNMPMessages(computeElbetoAdminEngineId);
            var coreBootloadModeMessage = bootLdSnmpMessages["0301070157"];
            Payload finalSnmpMess = new Payload();
            finalSnmpMess.SamCommand = new SAMCommand();
            finalSnmpMess.SamCommand.SamCommandProcessSNMPMessage = Util.HexStringToByteArray(coreBootloadModeMessage);
            m_switchToCoreBootloadModeSnmpMessage = MessageBuilder.Create().WithRoute(NodeID.EnumType.endpoint, NodeID.EnumType.Core, NodeID.EnumType._default).Build(finalSnmpMess);
            m_minimalInspectionPerformed = true;
            return true;
        }


        /// <summary>
        /// The outer loop waits for each new reader state. The inner loop handles that state and
        /// can re-dispatch on the updated CurrentReaderState without waiting for another
        /// notification. Link-loss exceptions restart the wait, cancellation is rethrown as is, and
        /// any other exception is logged and rethrown.
        /// </summary>
        private async Task<SelectedOperation> WaitForSelectionAsync(IProgress<GenericProgress> progress, CancellationToken token)
        {
            m_log.Debug(LOG_SENDER, nameof(WaitForSelectionAsync));
            ResetKnownReaderState(true);
            do
            {
                try
                {
                    var newState = await WaitForReaderStateNotificationAsync(progress, token);
                    bool waitForNextState = false;
                    while (!waitForNextState)
                    {
                        // Checked on every pass, so after activation any state, including ones the
                        // switch handles, ends the selection as NotApplicable.
                        if (m_activationDone)
                            return SelectedOperation.NotApplicable;
                        switch (newState)
                        {
                            case ReaderState.MobileSeosAdminCardOperation:
                                // When information is missing, inspection is enabled, system info
                                // is read, and the switch message is built. The session is then
                                // ended, through the legacy switch or a normal termination, and
                                // the connection is released. The next connection then finds the
                                // information available and can request bootload mode.
                                if (!CheckMinimalInformationAvailable())
                                {
                                    //For first upgrade (3.x.x ==> 4.x.x) we need to enable the inspection to retrieve missing info
                                    await m_readerConnector.SendOperationSelectionResponse(AdminOperation.EnableInspection);
                                    await ReceiveSystemInfoDataFromSeosAdminCardAppAsync();
                                    await RetrieveMinimalInformation();

                                    if (m_readerConnector.IsLegacySeosAdmin)
                                        await m_readerConnector.SwitchToCoreBootloadModeUsingLegacySeosAdmin();
                                    else
                                        await TerminateSeosAdminCardAppSessionAsync(false);
                                    await m_readerConnector.ReleaseConnection();
                                    waitForNextState = true;
                                    break;
                                }
                                // An unauthenticated card app session gets an exit response, and
                                // the service waits for the next state instead of requesting
                                // bootload mode.
                                if (!IsSeosAdminCardAppAuthenticated)
                                {
                                    await SendSeosAdminCardAppSessionExitResponseAsync();
                                    await m_readerConnector.ReleaseConnection();
                                    waitForNextState = true;
                                    break;
                                }
                                await m_readerConnector.SendOperationSelectionResponse(AdminOperation.EnterCoreBootloadMode);
                                return SelectedOperation.ReadyForSeosAdminCardOperation;
                            // Same flow as the first-connection case. Here missing information
                            // always ends with a normal session termination, even when the
                            // SeosAdmin is legacy.
                            case ReaderState.MobileSeosAdminCardOperationPostReset:
                                if (!CheckMinimalInformationAvailable())
                                {
                                    //For subsequently upgrade (3.x.x ==> 4.x.x)
                                    await m_readerConnector.SendOperationSelectionResponse(AdminOperation.EnableInspection);
                                    await ReceiveSystemInfoDataFromSeosAdminCardAppAsync();
                                    await RetrieveMinimalInformation();

                                    await TerminateSeosAdminCardAppSessionAsync(false);
                                    await m_readerConnector.ReleaseConnection();
                                    waitForNextState = true;
                                    break;
                                }
                                await m_readerConnector.SendOperationSelectionResponse(AdminOperation.EnterCoreBootloadMode);
                                return SelectedOperation.ReadyForSeosAdminCardOperation;
                            // Pass-through states are acknowledged with 9000. The switch message
                            // must exist before ProcessLegacySwitch sends it, so it is built here
                            // if needed.
                            case ReaderState.BleUartPassThrough:
                            case ReaderState.BleUartLegacyPassThrough:
                                if (m_activationDone)
                                    return SelectedOperation.NotApplicable;
                                await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_9000);
                                if(!CheckMinimalInformationAvailable())
                                {
                                    await RetrieveMinimalInformation();
                                }
                                return SelectedOperation.ReadyForLegacySwitch;
                            // The core already reports bootload mode, so the state is acknowledged
                            // and record streaming can begin.
                            case ReaderState.NfcCoreBootloadMode:
                            case ReaderState.BleCoreBootloadMode:
                                await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_9000);
                                return SelectedOperation.CoreBootloadModeActivated;
                            // Standard Seos authentication is refused with status 6A82, and the
                            // service keeps waiting for a state it can use.
                            case ReaderState.StandardSeosAuthentication:
                                await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_6A82);
                                waitForNextState = true;
                                break;
                            // If Seos processing succeeds, the loop re-dispatches on the state it
                            // produced. If it fails, the service waits for the next notification.
                            case ReaderState.MobileSeosAdminCardAuthentication:
                                if (!await PerformSeosProcessing())
                                {
                                    waitForNextState = true;
                                    break;
                                }
                                newState = CurrentReaderState;
                                break;
                            default:
                                {
                                    return SelectedOperation.NotApplicable;
                                }
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    // Link loss while waiting is not an error here; the outer do loop simply waits
                    // for the next state.
                    if (m_readerConnector.IsLinkLossException(ex))
                    {
                        continue;
                    }
                    m_log.Exception(LOG_SENDER, ex);
                    throw ex;
                }
            }
            while (true);
        }

        /// <summary>
        /// Sends the prebuilt switch message, after marking it as the last message of the exchange.
        /// The message must already have been built, and the method always returns true.
        /// </summary>
        private async Task<bool> ProcessLegacySwitch()
        {
            m_log.Info(LOG_SENDER, "Switching to bootload mode using legacy switch ..");
            m_readerConnector.SetNextMessageAsLast();
            await m_readerConnector.ExchangeSnmpMessage(m_switchToCoreBootloadModeSnmpMessage);
            return true;
        }


        /// <summary>
        /// Bootload switch through the SeosAdmin card app. After system info, the method expects an
        /// info request at byte index 1, answers it, and then expects a set-host-command-set
        /// bootloader request. It returns true only when both requests arrive in that order and
        /// false for any other input.
        /// </summary>
        private async Task<bool> ProcessSeosAdminDispatcherBootloadModeSwitch()
        {
            m_log.Info(LOG_SENDER, "Switching to bootload mode using SeosAdmin ..");
            await ReceiveSystemInfoDataFromSeosAdminCardAppAsync();
            var inputFromReader = await m_readerConnector.ReceiveInputFromReader(true);
            if (inputFromReader[1] == 0x10) //INfo = 0x10
            {
                var is7Bytes = new byte[] { 0, 0, 0xFF, 0xFF, 0x90, 0x00 };//Intentionally send 4 bytes + 2 SW
                await m_readerConnector.SendResponse(is7Bytes);
                inputFromReader = await m_readerConnector.ReceiveInputFromReader(true);
                if (inputFromReader[1] == 0xDA && inputFromReader[2] == 0x44) //DA = SetHostCommandSet, 44 = BootloaderUpgrade
                {
                    m_log.Info(LOG_SENDER, "Reader notfiies mobile-app that reset is going to occur");
                    await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_9000);
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Picks the record set by core board revision and transport: any non-USB connection gets
        /// the BLE set, and USB gets the NFC set. RunAsync treats the last record of each set as
        /// the activation record.
        /// </summary>
        private List<byte[]> FirmwareRecords
        {
            get
            {
                if (m_currentReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.one)
                {
                    if (m_readerConnector.DeviceContext.DeviceInfo.DeviceCommunicationType != DeviceCommunicationType.USB)
                        return Firmwares.BLEDispatcherFirmwareInfo_Zaldavel.Records; //Zaldavel always support BLE
                    else
                        return Firmwares.NFCDispatcherFirmwareInfo_Zaldavel.Records; //Zaldavel always support NFC
                }
                else
                {
                    if (m_readerConnector.DeviceContext.DeviceInfo.DeviceCommunicationType != DeviceCommunicationType.USB)
                        return Firmwares.BLEDispatcherFirmwareInfo.Records;
                    else
                        return Firmwares.NFCDispatcherFirmwareInfo.Records;
                }
            }
        }

        /// <summary>
        /// Decodes a reply and accepts it only if it is a response holding a core response with an
        /// empty value. A decode failure is logged and counted as a failed status instead of being
        /// thrown.
        /// </summary>
        private bool GetFirmwareRecordExecutionStatus(byte[]firmwareRecordExecutionReply, int firmwareRecordExecutionReplyOffset, int firmwareRecordExecutionReplyLength)
        {
            try
            {
                var resp = MessageBuilder.Create().DecodeAny<Payload>(firmwareRecordExecutionReply, firmwareRecordExecutionReplyOffset, firmwareRecordExecutionReplyLength);
                if (!resp.isResponseSelected())
                    return false;
                bool isCoreResponseSelected = resp.Response.isCoreResponseSelected();
                if (!isCoreResponseSelected)
                    return false;
                if (resp.Response.CoreResponse.Value.Length != 0)
                    return false;
            }
            catch (Exception ex)
            {
                m_log.Exception(LOG_SENDER, ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Waits for the reader's next input before sending each record. On USB the record is sent
        /// as the response. Otherwise byte 4 of the record is set to 0xFF in place, which changes
        /// the shared record array, before the exchange with get-response. Link loss returns false
        /// so that RunAsync can retry and resume; other errors are rethrown.
        /// </summary>
        private async Task<bool> ExecuteFirmwareRecord(byte [] recordData)
        {
            try
            {
                await m_readerConnector.ReceiveInputFromReader(true);
                if (m_readerConnector.DeviceContext.DeviceInfo.DeviceCommunicationType == DeviceCommunicationType.USB)
                {
                    await m_readerConnector.SendResponse(recordData);
                }
                else
                {
                    recordData[4] = 0xFF;
                    await m_readerConnector.ExchangeWithGetResponse(recordData, true);
                }
            }
            catch (Exception ex)
            {
                if (m_readerConnector.IsLinkLossException(ex))
                    return false;
                m_log.Exception(LOG_SENDER, ex);
                throw ex;                
            }
            return true;
        }

        /// <summary>
        /// Sends the activation record without the get-response flag and marks activation done. It
        /// then waits for the reader to disconnect itself, releases the link, waits 10 s on iOS and
        /// macOS while the core reboots, and reconnects. Any exception is logged and reported as
        /// false.
        /// </summary>
        private async Task<bool> ExecuteLastFirmwareRecord(byte[] recordData)
        {
            try
            {
                await m_readerConnector.ReceiveInputFromReader(true);
                if (m_readerConnector.DeviceContext.DeviceInfo.DeviceCommunicationType == DeviceCommunicationType.USB)
                {
                    await m_readerConnector.SendResponse(recordData);
                }
                else
                {   
                    await m_readerConnector.ExchangeWithGetResponse(recordData, false);
                }
                await Task.Delay(50);
                m_activationDone = true;
                await m_readerConnector.WaitForSelfDisconnect();
                await m_readerConnector.ReleaseConnection();  //To cause Core Activation take affect

                if (m_mobDeviceService.OSType == DeviceOSType.iOS  || m_mobDeviceService.OSType == DeviceOSType.macOS)
                {
                    // For iOS allow Core to Self reboot.  
                    m_log.Info(LOG_SENDER, "Waiting for 10 seconds to connect back ..");
                    await Task.Delay(10000);
                }
                await m_readerConnector.EstablishConnection();
            }
            catch (Exception ex)
            {
                m_log.Exception(LOG_SENDER, ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Each of these overrides keeps the base behaviour first and then raises the matching
        /// public event with null event arguments.
        /// </summary>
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

        protected override void RequestNFCDevicePresentationToReader()
        {
            base.RequestNFCDevicePresentationToReader();
            PresentDeviceToReader?.Invoke(this, null);
        }

        protected override void NFCDevicePresentedToReader()
        {
            base.NFCDevicePresentedToReader();
            DevicePresentedToReader?.Invoke(this, null);
        }


        /// <summary>
        /// Repeats the select-and-act cycle until the upgrade completes, the selection is not
        /// applicable, or a non-link-loss error occurs. Link loss re-enters the loop, and the
        /// resume state carries over. Cancellation is rethrown after a warning.
        /// </summary>
        public async Task<ProcessNavigation> RunAsync(bool allowIdenticalUpgrade, IProgress<GenericProgress> progress, CancellationToken token = default(CancellationToken))
        {
            GenericProgress gp = new GenericProgress();
            m_log.Info(LOG_SENDER, "Start to upgrade dispatcher ..");
            bool fatalError;
            do
            {
                fatalError = false;
                try
                {
                    gp.IsDeterministic = false;
                    gp.MainTitle = ResX.AppResources.Connecting;
                    gp.MoreInformation = string.Empty;
                    progress?.Report(gp);
                    var selectedOp = await WaitForSelectionAsync(progress, token);
                    m_log.Info(LOG_SENDER, "SelectedOperation: {0}", selectedOp);
                    switch (selectedOp)
                    {
                        case SelectedOperation.CoreBootloadModeActivated:
                            // The flag is cleared before streaming, so WaitForSelectionAsync does
                            // not treat a stale activation as done on this pass.
                            m_activationDone = false;
                            var firmwareRecords = FirmwareRecords;// Support both BLE (preferred) and NFC (Non-Preferred)
                            bool complete = true;
                            string hasResumeCapabilityDebugInfo;
                            // Resuming needs at least 7 acknowledged records, and the restart
                            // point is then moved back three records. For example, a last success
                            // at index 10 becomes 7, so sending resumes at index 8. Below 6, or
                            // without resume support, streaming restarts at index 0.
                            if (!SupportResume)
                            {
                                m_indexRecordSuccessfullyProcessed = -1;
                                hasResumeCapabilityDebugInfo = string.Empty;
                            }
                            else
                            {
                                if (m_indexRecordSuccessfullyProcessed >= 6)
                                {
                                    hasResumeCapabilityDebugInfo = " [Can resume]";
                                    m_indexRecordSuccessfullyProcessed -= 3; //Securing 2 full blocks to reduce risk of link-loss
                                }
                                else
                                {
                                    hasResumeCapabilityDebugInfo = string.Empty;
                                    m_indexRecordSuccessfullyProcessed = -1;
                                }
                            }
                            gp.IsDeterministic = true;
                            gp.MainTitle = ResX.AppResources.PerformingFirmwareUpgrade;
                            int remainingNumberOfBytesToTransfer = 0;
                            // Counts the bytes still to send across all records except the final
                            // activation record.
                            for (int j = m_indexRecordSuccessfullyProcessed + 1; j < firmwareRecords.Count - 1; j++)
                            {
                                byte[] rec = firmwareRecords[j];
                                remainingNumberOfBytesToTransfer+= rec.Length;
                            }
                            long transferStartTime = Environment.TickCount;
                            long transferedBytes = 0;
                            for (int i = m_indexRecordSuccessfullyProcessed + 1; i < firmwareRecords.Count - 1; i++)
                            {
                                m_log.Info(LOG_SENDER, "Processing record: " + (i + 1) + " of " + firmwareRecords.Count + hasResumeCapabilityDebugInfo + " [E:" + m_errorCount + "]");
                                // The activation record is excluded from the percentage. For
                                // example, with 21 records and i = 9, the result is 10 * 100 / 20
                                // = 50.
                                gp.PercentComplete = (i + 1) * 100 / (firmwareRecords.Count - 1); //Last record is just Activate record
                                gp.MoreInformation = ProgressInfoUtils.ComputeProgressInformationString(transferStartTime, transferedBytes, remainingNumberOfBytesToTransfer, i, firmwareRecords.Count);
                                progress?.Report(gp);
                                // On a failed record the pass is marked incomplete and the error
                                // is counted. The message shown depends on the transport, and the
                                // loop stops. RunAsync then waits for the reader again, keeping
                                // the resume index.
                                if (!await ExecuteFirmwareRecord(firmwareRecords[i]))
                                {
                                    complete = false;
                                    ++m_errorCount;
                                    if (m_readerConnector.DeviceContext.DeviceInfo.DeviceCommunicationType == DeviceCommunicationType.USB)
                                    {
                                        m_log.Warning(LOG_SENDER, "[" + (i + 1) + "/" + firmwareRecords.Count + "] - Please reposition device in front of reader to complete operation");
                                        gp.IsDeterministic = false;
                                        gp.MainTitle = ResX.AppResources.ConnectionLostPleasePresentDeviceToReader;
                                        gp.MoreInformation = string.Empty; //Clear the sent data
                                        progress?.Report(gp);
                                    }
                                    else
                                    {
                                        m_log.Warning(LOG_SENDER, "Error while processing record: " + (i + 1) + " of " + firmwareRecords.Count + hasResumeCapabilityDebugInfo);
                                        gp.IsDeterministic = false;
                                        gp.MainTitle = ResX.AppResources.ErrorDuringProcessingPleaseWait;
                                        progress?.Report(gp);
                                    }
                                    break;
                                }
                                // Recorded after each acknowledged record, so a later pass can
                                // resume from it.
                                m_indexRecordSuccessfullyProcessed = i;
                                if(SupportResume)
                                {
                                    if (m_indexRecordSuccessfullyProcessed >= 6)
                                        hasResumeCapabilityDebugInfo = " [Can resume]";
                                    else
                                        hasResumeCapabilityDebugInfo = string.Empty;
                                }
                                transferedBytes += firmwareRecords[i].Length;
                                remainingNumberOfBytesToTransfer -= firmwareRecords[i].Length;
                            }
                            // The activation record is sent only after every data record in this
                            // pass has been acknowledged.
                            if (complete)
                            {
                                gp.IsDeterministic = false;
                                gp.MainTitle = ResX.AppResources.FinalizingUpdatePleaseWait;
                                gp.MoreInformation = string.Empty; //Clear the sent data
                                progress?.Report(gp);
                                await ExecuteLastFirmwareRecord(firmwareRecords[firmwareRecords.Count - 1]);
                            }
                            break;
                        // A new bootload switch invalidates any earlier partial transfer, so the
                        // resume index and the error count are reset.
                        case SelectedOperation.ReadyForLegacySwitch:
                            m_indexRecordSuccessfullyProcessed = -1;
                            m_errorCount = 0;
                            if (await ProcessLegacySwitch())
                            {
                                m_log.Info(LOG_SENDER, "Waiting until self-disconnect occurs ..");
                                gp.IsDeterministic = false;
                                gp.MainTitle = ResX.AppResources.UpdateInitiatedWaitingToConnectBack;
                                gp.MoreInformation = string.Empty; //Clear the sent data
                                progress?.Report(gp);
                                // Switching to bootload mode makes the reader drop the link, so
                                // the service waits for that before reconnecting.
                                await m_readerConnector.WaitForSelfDisconnect();
                                m_log.Info(LOG_SENDER, "Waiting until connect occurs ...");
                                await m_readerConnector.EstablishConnection();
                            }
                            break;
                        // The wait before reconnecting depends on transport and on resume support:
                        // USB waits a fixed time, and other transports wait for a self-disconnect.
                        case SelectedOperation.ReadyForSeosAdminCardOperation:
                            m_indexRecordSuccessfullyProcessed = -1;
                            m_errorCount = 0;
                            if (await ProcessSeosAdminDispatcherBootloadModeSwitch())
                            {
                                gp.IsDeterministic = false;
                                gp.MainTitle = ResX.AppResources.UpdateInitiatedWaitingToConnectBack;
                                gp.MoreInformation = string.Empty; //Clear the sent data
                                progress?.Report(gp);

                                await Task.Delay(50);
                                if (!SupportResume)
                                {
                                    if (m_readerConnector.DeviceContext.DeviceInfo.DeviceCommunicationType == DeviceCommunicationType.USB)
                                    {
                                        await Task.Delay(500); // Old firmware (for v22) doesnt work with self-disconnect.
                                    }
                                    else
                                    {
                                        await m_readerConnector.WaitForSelfDisconnect();
                                    }
                                }
                                else
                                {
                                    if (m_readerConnector.DeviceContext.DeviceInfo.DeviceCommunicationType == DeviceCommunicationType.USB)
                                    {
                                        // As for v23 no self-disconnect for legacy discovery mode, we'll wait for at least 7.5s
                                        var st = Environment.TickCount;
                                        // Polls in 1 ms steps until 7500 ms have passed since st,
                                        // logging the remaining time on each pass.
                                        while (true)
                                        {
                                            await Task.Delay(1);
                                            int rdt = 7500 - (Environment.TickCount - st);
                                            if (rdt <= 0)
                                                break;
                                            m_log.Debug(LOG_SENDER, "Erasing : wait " + rdt.ToString() + " ms");
                                        }
                                        m_log.Info(LOG_SENDER, "Erasing : complete");
                                    }
                                    else
                                    {
                                        await m_readerConnector.WaitForSelfDisconnect();
                                    }
                                }
                                await m_readerConnector.EstablishConnection();
                            }
                            break;
                        default:
                            // The reader came back after activation, so the upgrade is finished.
                            // The reader is refused with 6A82, the link is released, and the
                            // cached core info is reset so that the new version is read next time.
                            if(selectedOp == SelectedOperation.NotApplicable && m_activationDone)
                            {
                                //Even if android has not reset, we still need to wait until LL connection is dropped
                                m_activationDone = false;
                                HideNeedPhysicalReset();
                                m_log.Info(LOG_SENDER, "Dispatcher updated !");
                                await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_6A82);
                                await m_readerConnector.ReleaseConnection();
                                m_currentReaderInfo.ResetCachedCoreInfo();
                                return ProcessNavigation.Complete;
                            }
                            // No applicable operation: the reader is refused with 6A82, the link
                            // is released, and the run ends without an upgrade.
                            await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_6A82);
                            await m_readerConnector.ReleaseConnection();
                            return ProcessNavigation.NotApplicable;
                    }

                }
                catch (OperationCanceledException)
                {
                    m_log.Warning(LOG_SENDER, "Operation was cancelled ...");
                    throw;
                }
                catch (Exception ex)
                {
                    // A link-loss exception leaves fatalError false, so the loop runs again. Any
                    // other exception ends the loop with FatalError after the connection is
                    // released.
                    if (m_readerConnector.IsLinkLossException(ex))
                    {
                        //OK -> Proceed with retry
                    }
                    else
                    {
                        m_log.Exception(LOG_SENDER, ex);
                        fatalError = true;
                    }
                }            
            }
            while (!fatalError);
            await m_readerConnector.ReleaseConnection();
            return ProcessNavigation.FatalError;
        }
    }
}
