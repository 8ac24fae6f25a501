/*
 * Drives a reader's smart module firmware upgrade through a Seos admin card session. RunAsync
 * loops, and on each pass WaitForSelectionAsync waits for reader state notifications and picks the
 * next step: a one-off inspection, a record upload over SAM or UART passthrough, or the final
 * bootload. The upload paths send the selected firmware file one record at a time through
 * ExecuteFirstFirmwareRecord and ExecuteFirmwareRecord, and check each decoded reply. The instance
 * fields carry progress across passes, so a later pass can resume at the saved record index. They
 * also record whether the upload finished and whether the final transfer reply failed, which
 * changes what the next selection returns.
 */
using QuaroFen.ArtemisManager.Helpers;
using QuaroFen.ArtemisManager.Interfaces;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.ResX;
using QuaroFen.SDI;
using Plugin.CommunicationChannel.Abstractions;
using Plugin.Logging.Abstractions;
using Plugin.SeosAdmin.Abstractions;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace QuaroFen.ArtemisManager.Services
{
    /// <summary>
    /// Implements IFirmwareUpgradeService on top of ReaderBaseService, which supplies
    /// m_readerConnector, m_currentReaderInfo, m_deviceContext and the Seos session helpers used
    /// here. One instance keeps its upgrade state in fields between passes of RunAsync's loop.
    /// </summary>
    public class SmartModuleUpgradeService : ReaderBaseService, IFirmwareUpgradeService
    {
        private const string LOG_SENDER = "SmartModuleUpgradeService";

        /// <summary>
        /// Set by RetrieveMinimalInformation, and cleared after a failed final transfer so the next
        /// selection inspects the reader again.
        /// </summary>
        private bool m_minimalInspectionPerformed;
        /// <summary>
        /// Index of the next firmware record to send. It survives failed passes, so the UART path
        /// and the resumable SAM file carry on from here instead of restarting at record 0.
        /// </summary>
        private int m_recordIndex;
        /// <summary>
        /// Running count of failed record exchanges, shown only in the "[E:n]" part of the progress
        /// log lines.
        /// </summary>
        private int m_errorCount;
        /// <summary>
        /// True after the bootload step got an unexpected reply or an exception. While it is set,
        /// WaitForSelectionAsync treats the upload as not done and re-checks the installed smart
        /// module version.
        /// </summary>
        private bool m_finalResponsedErrored;
        /// <summary>
        /// Set once every record has been sent. It moves the next selection from upload to
        /// bootload.
        /// </summary>
        private bool m_smartModuleFwUploaded;
        /// <summary>
        /// Set just before native passthrough is requested. A later BleUartPassThrough state counts
        /// only when this is true, and otherwise gives NotApplicable.
        /// </summary>
        private bool m_bleUartPassThroughRequestEmitted;
        /// <summary>
        /// Firmware file chosen by the active upload path. FirmwareRecords and SupportResume read
        /// it, so it must be set before either is used.
        /// </summary>
        private SmartModuleFirmwareInfo m_selectedSmartModuleFwFile;

        /// <summary>
        /// Result of WaitForSelectionAsync that tells RunAsync which branch of its switch to run.
        /// </summary>
        private enum SelectedOperation
        {
            ReadyForSeosAdminCardUploadOperationViaSam = 0,
            ReadyForSeosAdminCardUploadOperationViaUart,
            ReadyForSeosAdminCardBootloadOperation,
            Complete,
            NotApplicable
        }

        /// <summary>
        /// True only for the two new-write-API files. RunAsync uses it to decide whether the SAM
        /// path may resume at m_recordIndex or must restart at record 0.
        /// </summary>
        private bool SupportResume
        {
            get
            {
                return m_selectedSmartModuleFwFile == Firmwares.NewWriteAPIViaSamModuleFirmwareInfo ||
                    m_selectedSmartModuleFwFile == Firmwares.NewWriteAPIViaUartModuleFirmwareInfo;
            }
        }

        public SmartModuleUpgradeService(ILogService logService, IReaderConnectorService readerConnectorService, ISeosSecureElement secureElement)
            : base(logService, readerConnectorService, secureElement)
        {
            // Nothing to do
        }

        /// <summary>
        /// Reports whether inspection can be skipped. After RetrieveMinimalInformation has run it
        /// returns true outright. Before that, it returns true only when the reader info already
        /// holds all four values checked below, and it leaves the flag unset in that case.
        /// </summary>
        private bool CheckMinimalInformationAvailable()
        {
            if (!m_minimalInspectionPerformed)
            {
                // Any undetermined feature state or missing firmware version means the caller must
                // run an EnableInspection round first.
                if (m_currentReaderInfo.ExternalComponentsSupport == FeatureState.NotDetermined ||
                    m_currentReaderInfo.HardwareInfo.SmartModule == FeatureState.NotDetermined ||
                    m_currentReaderInfo.FirmwareInfo.SmartModule == null ||
                    m_currentReaderInfo.FirmwareInfo.Nordic == null)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return m_minimalInspectionPerformed;
            }
        }

        /// <summary>
        /// Queries the connector for external component, smart module and BLE hardware support,
        /// then marks inspection as done. Results are not read here; this method always returns
        /// true.
        /// </summary>
        private async Task<bool> RetrieveMinimalInformation()
        {
            await m_readerConnector.HasExternalComponentsSupport();
            await m_readerConnector.HasHwSmartModuleSupport();
            await m_readerConnector.HasHwBleSupport(false);
            m_minimalInspectionPerformed = true;
            return true;
        }


        /// <summary>
        /// Waits for reader state notifications until one maps to a SelectedOperation. States that
        /// need no action (link loss, a failed Seos step, an inspection round, a passthrough
        /// request, a rejected authentication) break out of the switch, and the endless loop waits
        /// for the next notification.
        /// </summary>
        private async Task<SelectedOperation> WaitForSelectionAsync(IProgress<GenericProgress> progress, CancellationToken token)
        {
            m_log.Info(LOG_SENDER, "WaitForSelectionAsync");
            // Clears the known reader state first, so a notification left from an earlier pass is
            // not taken as the current one.
            ResetKnownReaderState(true);

            // Waiting for some smart module update if any available
            while (true)
            {
                try
                {
                    // Blocks until the reader reports a state; cancellation through token surfaces
                    // as OperationCanceledException, which is rethrown below.
                    var readerState = await WaitForReaderStateNotificationAsync(progress, token);
                    bool seosProcessingFailed = false;
                    // Authentication may take several steps, so Seos processing repeats while the
                    // state stays MobileSeosAdminCardAuthentication. CurrentReaderState is read
                    // after each step to see where it ended.
                    while (readerState == ReaderState.MobileSeosAdminCardAuthentication)
                    {
                        if (!await PerformSeosProcessing())
                        {
                            seosProcessingFailed = true;
                            break;
                        }
                        readerState = CurrentReaderState;
                    }
                    // A failed authentication step drops this notification and goes back to
                    // waiting instead of acting on a half-finished session.
                    if (seosProcessingFailed)
                    {
                        continue;
                    }
                    // Cases that return end the wait, and cases that break loop back for the next
                    // notification.
                    switch (readerState)
                    {
                        // Upload is still needed when nothing was uploaded yet or the final
                        // transfer failed. Once an upload has succeeded and no error was seen, the
                        // code below the block asks for bootload instead.
                        case ReaderState.MobileSeosAdminCardOperation:
                            if (!m_smartModuleFwUploaded||m_finalResponsedErrored)
                            {
                                // Inspection uses its own session. It ends here, and the
                                // connection is released so the reader can present again with full
                                // information.
                                if (!CheckMinimalInformationAvailable())
                                {
                                    await m_readerConnector.SendOperationSelectionResponse(AdminOperation.EnableInspection);
                                    await ReceiveSystemInfoDataFromSeosAdminCardAppAsync();
                                    await RetrieveMinimalInformation();
                                    // Readers that need a power cycle to authorize the upgrade and
                                    // use the legacy Seos admin get a global-delete message
                                    // instead of a normal session end.
                                    if (m_currentReaderInfo.UpgradeAuthorization == UpgradeAuthorization.RequiresPowerCycle &&
                                        m_readerConnector.IsLegacySeosAdmin)
                                    {
                                        m_log.Info(LOG_SENDER, "Send Global delete message");
                                        // Builds an interpreter GlobalDelete SAM command whose
                                        // value is a one-byte BitString.
                                        QuaroFen.Asn1.Messaging.Artemis.Payload p = new QuaroFen.Asn1.Messaging.Artemis.Payload();
                                        p.SamCommand = new QuaroFen.Asn1.Messaging.Artemis.SAMCommand();
                                        p.SamCommand.SamCommandInterpreter = new QuaroFen.Asn1.Messaging.Artemis.InterpreterCommand();
                                        p.SamCommand.SamCommandInterpreter.GlobalDelete = new QuaroFen.Asn1.Messaging.Artemis.InterpreterGlobalDeleteOption();
                        
                                        // The buffer is one zero byte with its top bit cleared.
                                        // lastBitLength goes from 0 to 1, so the BitString is
                                        // built with 1 * 8 - 1 = 7 bits.
                                        var lastBitLength = 0;
                                        byte[] globalDelete = new byte[1];
                        
                                        globalDelete[globalDelete.Length - 1] &= 0x7f;
                                        lastBitLength++;
                        
                                        p.SamCommand.SamCommandInterpreter.GlobalDelete.Value = new org.bn.types.BitString(globalDelete, 1 * 8 - lastBitLength);
                                        // The SAM command is encoded as a hex PDU routed sam →
                                        // Core → sam. It is then wrapped as the raw bytes of a
                                        // CoreCommandPreR8600SamBootload in a second message
                                        // routed through the controller.
                                        var pduForLegacySeosAdmin = QuaroFen.Asn1.Messaging.Artemis.Support.MessageBuilder.Create().WithRoute(
                                            QuaroFen.Asn1.Messaging.Artemis.NodeID.EnumType.sam,
                                            QuaroFen.Asn1.Messaging.Artemis.NodeID.EnumType.Core,
                                            QuaroFen.Asn1.Messaging.Artemis.NodeID.EnumType.sam).Build(p);
                        
                                        QuaroFen.Asn1.Messaging.Artemis.Payload p2 = new QuaroFen.Asn1.Messaging.Artemis.Payload();
                                        p2.CoreCommand = new QuaroFen.Asn1.Messaging.Artemis.CoreCommand();
                                        p2.CoreCommand.CoreCommandPreR8600SamBootload = Util.HexStringToByteArray(pduForLegacySeosAdmin);
                                        var message = QuaroFen.Asn1.Messaging.Artemis.Support.MessageBuilder.Create().WithRoute(
                                            QuaroFen.Asn1.Messaging.Artemis.NodeID.EnumType.sam,
                                            QuaroFen.Asn1.Messaging.Artemis.NodeID.EnumType.controller,
                                            QuaroFen.Asn1.Messaging.Artemis.NodeID.EnumType.sam).Build(p2);
                        
                                        // Reads pending reader input before the exchange, the same
                                        // order used before every record exchange in this class.
                                        await m_readerConnector.ReceiveInputFromReader();
                                        await m_readerConnector.ExchangeWithGetResponse(Util.HexStringToByteArray(message), false);
                        
                                        m_log.Info(LOG_SENDER, "Waiting for 200 ms");
                                        // Waits 200 ms after the global delete before the
                                        // connection is released.
                                        await Task.Delay(200);
                                    }
                                    else
                                    {
                                        // All other readers end the admin card app session in the
                                        // usual way.
                                        await TerminateSeosAdminCardAppSessionAsync(false);
                                    }
                                    await m_readerConnector.ReleaseConnection();
                                    // After a failed final transfer, a fresh inspection that
                                    // reports the smart module already at the new SAM firmware
                                    // version counts as success, so the upgrade ends as Complete.
                                    if (m_finalResponsedErrored && m_currentReaderInfo.FirmwareInfo.SmartModule==Firmwares.NewWriteAPIViaSamModuleFirmwareInfo.FirmwareVersion)
                                    {
                                        return SelectedOperation.Complete;
                                    }
                                    break;
                                }

                                // An unauthenticated admin app gets a session exit, and the loop
                                // waits for the next presentation.
                                if (!IsSeosAdminCardAppAuthenticated)
                                {
                                    await SendSeosAdminCardAppSessionExitResponseAsync();
                                    await m_readerConnector.ReleaseConnection();
                                }
                                else
                                {
                                    // A serial link with Nordic firmware at or above the
                                    // new-write-API minimum uploads over native BLE UART
                                    // passthrough. The flag is set first so the BleUartPassThrough
                                    // state that follows is accepted. Everything else uploads
                                    // through interpreted passthrough via the SAM.
                                    if (m_deviceContext.DeviceInfo.DeviceCommunicationType == DeviceCommunicationType.Serial &&
                                        m_currentReaderInfo.FirmwareInfo.Nordic >= Versions.MIN_FW_VERSION_NORDIC_WITH_NEW_WRITE_API)
                                    {
                                        m_bleUartPassThroughRequestEmitted = true;
                                        await m_readerConnector.SendOperationSelectionResponse(AdminOperation.EnableNativePassthrough);
                                        await WaitForBleExtensionMessageAsync();
                                        await m_readerConnector.ReleaseConnection();
                                    }
                                    else
                                    {
                                        await m_readerConnector.SendOperationSelectionResponse(AdminOperation.EnableInterpretedPassthrough);
                                        return SelectedOperation.ReadyForSeosAdminCardUploadOperationViaSam;
                                    }
                                }
                                // Native passthrough ends this notification only after the BLE
                                // extension message arrives and the connection is released. The
                                // upload itself starts on the BleUartPassThrough state.
                                break;
                            }
                            // Reached only when the upload has finished and no final error is
                            // recorded, which is when the module is asked to bootload.
                            if (!IsSeosAdminCardAppAuthenticated)
                            {
                                await SendSeosAdminCardAppSessionExitResponseAsync();
                                await m_readerConnector.ReleaseConnection();
                                break;
                            }
                            if (!m_finalResponsedErrored)
                            {
                                await m_readerConnector.SendOperationSelectionResponse(AdminOperation.EnterModuleBootloadMode);
                            }
                            return SelectedOperation.ReadyForSeosAdminCardBootloadOperation;

                        // Matches the MobileSeosAdminCardOperation case, but without an
                        // authentication check or the legacy global-delete branch; inspection
                        // always ends with a normal session termination.
                        case ReaderState.MobileSeosAdminCardOperationPostReset:
                            if (! m_smartModuleFwUploaded || m_finalResponsedErrored)
                            {
                                if (!CheckMinimalInformationAvailable())
                                {
                                    await m_readerConnector.SendOperationSelectionResponse(AdminOperation.EnableInspection);
                                    await ReceiveSystemInfoDataFromSeosAdminCardAppAsync();
                                    await RetrieveMinimalInformation();
                                    await TerminateSeosAdminCardAppSessionAsync(false);
                                    await m_readerConnector.ReleaseConnection();
                                    if (m_finalResponsedErrored && m_currentReaderInfo.FirmwareInfo.SmartModule == Firmwares.NewWriteAPIViaSamModuleFirmwareInfo.FirmwareVersion)
                                    {
                                        return SelectedOperation.Complete;
                                    }
                                    break;
                                }
                                // The same serial and Nordic version test as above chooses native
                                // UART passthrough or interpreted SAM passthrough.
                                if (m_deviceContext.DeviceInfo.DeviceCommunicationType == DeviceCommunicationType.Serial &&
                                        m_currentReaderInfo.FirmwareInfo.Nordic >= Versions.MIN_FW_VERSION_NORDIC_WITH_NEW_WRITE_API)
                                {
                                    m_bleUartPassThroughRequestEmitted = true;
                                    await m_readerConnector.SendOperationSelectionResponse(AdminOperation.EnableNativePassthrough);
                                    await WaitForBleExtensionMessageAsync();
                                    await m_readerConnector.ReleaseConnection();
                                }
                                else
                                {
                                    await m_readerConnector.SendOperationSelectionResponse(AdminOperation.EnableInterpretedPassthrough);
                                    return SelectedOperation.ReadyForSeosAdminCardUploadOperationViaSam;
                                }
                            }
                            else
                            {
                                if (!m_finalResponsedErrored)
                                {
                                    await m_readerConnector.SendOperationSelectionResponse(AdminOperation.EnterModuleBootloadMode);
                                }
                                return SelectedOperation.ReadyForSeosAdminCardBootloadOperation;
                            }
                            break;

                        // The passthrough AID selection that follows a native passthrough request.
                        case ReaderState.BleUartPassThrough:
                            // A passthrough state that this service did not request is returned as
                            // NotApplicable.
                            if (!m_bleUartPassThroughRequestEmitted)
                            {
                                return SelectedOperation.NotApplicable;
                            }
                            // Once the upload is done, selection is refused with 6A82 so the
                            // reader goes on to the bootload session. Otherwise 9000 accepts it
                            // and the UART upload starts.
                            if (m_smartModuleFwUploaded)
                            {
                                m_log.Warning(LOG_SENDER, "Received passthrough selection AID .. let's not acknowledge it");
                                await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_6A82);
                            }
                            else
                            {
                                m_log.Info(LOG_SENDER, "Received passthrough selection AID ..");
                                await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_9000);
                                return SelectedOperation.ReadyForSeosAdminCardUploadOperationViaUart;
                            }
                            break;


                        // Plain Seos authentication is answered with 6A82, and waiting continues.
                        case ReaderState.StandardSeosAuthentication:
                            await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_6A82);
                            break;

                        // Any other state ends the wait with NotApplicable, which RunAsync answers
                        // with 6A82 and ends as NotApplicable.
                        default:
                            return SelectedOperation.NotApplicable;
                    }
                }
                catch (OperationCanceledException)
                {
                    // Cancellation is passed up unchanged so RunAsync can log it and stop.
                    throw;
                }
                catch (Exception e)
                {
                    // A lost link sends the loop back to wait for the reader to reconnect. Any
                    // other exception is logged and thrown to RunAsync, which treats it as fatal.
                    if (m_readerConnector.IsLinkLossException(e))
                    {
                        continue;
                    }
                    m_log.Exception(LOG_SENDER, e);
                    throw e;
                }
            }
        }

        /// <summary>
        /// Records of the selected file, in send order. It needs m_selectedSmartModuleFwFile to be
        /// set.
        /// </summary>
        private List<byte[]> FirmwareRecords
        {
            get
            {
                return m_selectedSmartModuleFwFile.Records;
            }
        }


        /// <summary>
        /// Decodes the reply payload from offset for length bytes. It returns true only when the
        /// payload is a Response holding a BleModuleResponse with InitWrite selected. A decode
        /// exception is logged and read as failure.
        /// </summary>
        private bool GetFirstFirmwareRecordExecutionStatus(byte[] firmwareRecordExecutionReply, int firmwareRecordExecutionReplyOffset, int firmwareRecordExecutionReplyLength)
        {
            try
            {
                var r = QuaroFen.Asn1.Messaging.Artemis.Support.MessageBuilder.Create().DecodeAny<QuaroFen.Asn1.Messaging.Artemis.Payload>(firmwareRecordExecutionReply, firmwareRecordExecutionReplyOffset, firmwareRecordExecutionReplyLength);
                if (!r.isResponseSelected() || !r.Response.isBleModuleResponseSelected() || !r.Response.BleModuleResponse.isBleModuleResponseInitWriteSelected())
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                m_log.Exception(LOG_SENDER, e);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends the first record, which opens the write, and checks for the InitWrite reply. A
        /// lost link returns false so the caller counts an error and retries. Other exceptions are
        /// logged and rethrown.
        /// </summary>
        private async Task<bool> ExecuteFirstFirmwareRecord(byte[] recordData)
        {
            m_log.Info(LOG_SENDER, "Executing first firmware record ..");
            try
            {
                await m_readerConnector.ReceiveInputFromReader();
                var firmwareRecordExecutionReply = await m_readerConnector.ExchangeWithGetResponse(recordData,false);
                m_log.Info(LOG_SENDER, "core response = " + Util.ByteArrayToHexString(firmwareRecordExecutionReply));
                // The payload start depends on the communication type. For example, a 20-byte
                // reply with offset 4 is decoded from byte 4 for 16 bytes.
                var firmwareRecordExecutionReplyOffset = Helpers.PayloadUtils.GetPayloadOffset(m_readerConnector.DeviceContext.DeviceInfo.DeviceCommunicationType, firmwareRecordExecutionReply);
                return GetFirstFirmwareRecordExecutionStatus(firmwareRecordExecutionReply, firmwareRecordExecutionReplyOffset, firmwareRecordExecutionReply.Length - firmwareRecordExecutionReplyOffset);
            }
            catch (Exception e)
            {
                if (m_readerConnector.IsLinkLossException(e))
                {
                    return false;
                }
                m_log.Exception(LOG_SENDER, e);
                throw e;
            }
        }

        /// <summary>
        /// Like the first-record check, but the reply must carry BleModuleResponse NordicWrite. On
        /// a mismatch, the payload bytes are logged as a warning.
        /// </summary>
        private bool GetFirmwareRecordExecutionStatus(byte[] firmwareRecordExecutionReply, int firmwareRecordExecutionReplyOffset, int firmwareRecordExecutionReplyLength)
        {
            try
            {
                var r = QuaroFen.Asn1.Messaging.Artemis.Support.MessageBuilder.Create().DecodeAny<QuaroFen.Asn1.Messaging.Artemis.Payload>(firmwareRecordExecutionReply, firmwareRecordExecutionReplyOffset, firmwareRecordExecutionReplyLength);
                if (!r.isResponseSelected() || !r.Response.isBleModuleResponseSelected() || !r.Response.BleModuleResponse.isBleModuleResponseNordicWriteSelected())
                {
                    m_log.Warning(LOG_SENDER, "Firmware Record Execution Response " + Util.ByteArrayToHexString(firmwareRecordExecutionReply, firmwareRecordExecutionReplyOffset, firmwareRecordExecutionReplyLength));
                    return false;
                }
            }
            catch (Exception e)
            {
                m_log.Exception(LOG_SENDER, e);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends one data record and checks for the NordicWrite reply. A lost link gives false, and
        /// other errors are logged and rethrown.
        /// </summary>
        private async Task<bool> ExecuteFirmwareRecord(byte[] recordData, bool isLast)
        {
            try
            {
                await m_readerConnector.ReceiveInputFromReader();
                // When isLast is set, the connector is told the next message ends the transfer.
                // Only the SAM path ever passes true.
                if (isLast)
                {
                    m_readerConnector.SetNextMessageAsLast();
                }
                var firmwareRecordExecutionReply = await m_readerConnector.ExchangeWithGetResponse(recordData,false);
                m_log.Debug(LOG_SENDER, "core response = " + Util.ByteArrayToHexString(firmwareRecordExecutionReply));
                var firmwareRecordExecutionReplyOffset = Helpers.PayloadUtils.GetPayloadOffset(m_readerConnector.DeviceContext.DeviceInfo.DeviceCommunicationType, firmwareRecordExecutionReply);
                return GetFirmwareRecordExecutionStatus(firmwareRecordExecutionReply, firmwareRecordExecutionReplyOffset, firmwareRecordExecutionReply.Length - firmwareRecordExecutionReplyOffset);
            }
            catch (Exception e)
            {
                if (m_readerConnector.IsLinkLossException(e))
                {
                    return false;
                }
                m_log.Exception(LOG_SENDER, e);
                throw e;
            }
        }

        /// <summary>
        /// Raised with null event args when the base class reports that the reader needs a power
        /// cycle.
        /// </summary>
        public event EventHandler RequirePowerCycle;

        public event EventHandler PerfomedPowerCycle;

        /// <summary>
        /// Calls the base behaviour first, then raises RequirePowerCycle for subscribers.
        /// </summary>
        protected override void IndicateRequirePowerCycle()
        {
            base.IndicateRequirePowerCycle();
            RequirePowerCycle?.Invoke(this, null);
        }
        /// <summary>
        /// After the base handling, PerfomedPowerCycle is raised when the power-cycle prompt is
        /// withdrawn.
        /// </summary>
        protected override void HideRequirePowerCycle()
        {
            base.HideRequirePowerCycle();
            PerfomedPowerCycle?.Invoke(this, null);
        }

        /// <summary>
        /// Raised when the user must present the NFC device to the reader, and answered by
        /// DevicePresentedToReader once it is presented.
        /// </summary>
        public event EventHandler PresentDeviceToReader;

        public event EventHandler DevicePresentedToReader;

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
        /// Returns Complete when no upgrade is needed, the module already holds the target, or the
        /// upgrade finishes. It returns NotApplicable for an unsupported selection and FatalError
        /// after a non-link-loss exception. Failed record passes and failed final transfers loop
        /// back into WaitForSelectionAsync instead of returning.
        /// </summary>
        public async Task<ProcessNavigation> RunAsync(bool allowIdenticalUpgrade, IProgress<GenericProgress> progress, CancellationToken token = default(CancellationToken))
        {
            // The target version is that of the new-write-API SAM file. allowIdenticalUpgrade is
            // handed on to the reader info's own check.
            if (!m_currentReaderInfo.ShouldPerformSmartModuleUpgrade(allowIdenticalUpgrade, Firmwares.NewWriteAPIViaSamModuleFirmwareInfo.FirmwareVersion))
            {
                return ProcessNavigation.Complete;
            }

            // The Nordic version is needed later to pick a file and a transport, so without it the
            // upgrade is skipped as Complete.
            if (m_currentReaderInfo.FirmwareInfo.Nordic == null)
            {
                m_log.Warning(LOG_SENDER, "BLE Firmware version not available, so skipping the update ..");
                return ProcessNavigation.Complete;
            }

            m_log.Info(LOG_SENDER, "Upgrading SmartModule ..");

            GenericProgress gProgress = new GenericProgress();
            // Reset once per run. After that, only completed records advance it, which is what
            // lets later passes resume.
            m_recordIndex = 0;
            // Each pass shows an indeterminate Connecting progress and then acts on one selection.
            // A break out of the switch starts the next pass.
            while (true)
            {
                bool fatalError = false;
                try
                {
                    gProgress.IsDeterministic = false;
                    gProgress.MainTitle = AppResources.Connecting;
                    gProgress.MoreInformation = string.Empty;
                    progress?.Report(gProgress);
                    var todo = await WaitForSelectionAsync(progress, token);
                    m_log.Info(LOG_SENDER, "selectedOperation: " + todo);
                    switch (todo)
                    {
                        case SelectedOperation.Complete:
                            return ProcessNavigation.Complete;
                        case SelectedOperation.ReadyForSeosAdminCardUploadOperationViaUart:
                            {
                                m_log.Info(LOG_SENDER, "Ready for SeosAdminCard upload operation via Uart..");
                                // UART uploads always use this file, which supports resuming, so
                                // m_recordIndex is not reset here.
                                m_selectedSmartModuleFwFile = Firmwares.NewWriteAPIViaUartModuleFirmwareInfo;

                                gProgress.IsDeterministic = true;
                                gProgress.MainTitle = AppResources.PerformingFirmwareUpgrade;
                                // Autonomous mode is suspended for the whole transfer. Every
                                // failure path below tries to resume it again.
                                await m_readerConnector.SuspendAutonomousModeAsync();
                                if (m_recordIndex == 0)
                                {
                                    // Record 0 is sent under an auto-reset delay of 15 * 1000,
                                    // i.e. 15000.
                                    await m_readerConnector.SetAutoResetDelayAsync(15 * 1000);

                                    m_log.Info(LOG_SENDER, "Process record: 1 of " + FirmwareRecords.Count + " [E:" + m_errorCount + "]");
                                    if (!await ExecuteFirstFirmwareRecord(FirmwareRecords[m_recordIndex]))
                                    {
                                        m_errorCount++;
                                        m_log.Warning(LOG_SENDER, "Error while processing record: 1 of " + FirmwareRecords.Count);
                                        try
                                        {
                                            await m_readerConnector.CancelAutoResetAndResumeAutonomousModeAsync();
                                            // Either way the loop restarts and waits for a new
                                            // selection. m_recordIndex stays 0, so record 0 is
                                            // sent again.
                                            continue;
                                        }
                                        catch
                                        {
                                            m_log.Warning(LOG_SENDER, "Error during CancelAutoResetAndResumeAutonomousModeAsync");
                                            continue;
                                        }
                                    }
                                    m_recordIndex++;
                                }

                                // The delay scales with the file size. For example, 200 records
                                // give 200 * 3 * 1000 = 600000.
                                await m_readerConnector.SetAutoResetDelayAsync(FirmwareRecords.Count * 3 * 1000);
                                // Bytes still to send from m_recordIndex onward feed the rate and
                                // time estimate. For example, records of 100, 200 and 50 bytes
                                // with m_recordIndex 1 give 250.
                                int remainingNumberOfBytesToTransfer = 0;
                                for (var ki = m_recordIndex; ki < FirmwareRecords.Count; ki++)
                                {
                                    var record = FirmwareRecords[ki];
                                    remainingNumberOfBytesToTransfer += (int)record.Length;
                                }

                                long transferStartTime = Environment.TickCount;
                                long transferedBytes = 0;
                                bool recordFailed = false;
                                // The loop starts at the resume point, and m_recordIndex advances
                                // in step with index, so a failure leaves it pointing at the
                                // record to retry.
                                for (var index = m_recordIndex; index < FirmwareRecords.Count; index++)
                                {
                                    m_log.Info(LOG_SENDER, "Process record: " + (index + 1) + " of " + FirmwareRecords.Count + " [E:" + m_errorCount + "]");
                                    // Integer percent of records reached. With 7 records, index 0
                                    // shows 14 and index 6 shows 100.
                                    gProgress.PercentComplete = (index + 1) * 100 / FirmwareRecords.Count;
                                    gProgress.MoreInformation = ProgressInfoUtils.ComputeProgressInformationString(transferStartTime, transferedBytes, remainingNumberOfBytesToTransfer, index, FirmwareRecords.Count);
                                    progress?.Report(gProgress);
                                    var record = FirmwareRecords[index];

                                    // Every UART record is sent with isLast false.
                                    if (!await ExecuteFirmwareRecord(record,false))
                                    {
                                        m_errorCount++;
                                        m_log.Warning(LOG_SENDER, "Error while processing record: " + (index + 1) + " of " + FirmwareRecords.Count);
                                        recordFailed = true;
                                        try
                                        {
                                            await m_readerConnector.CancelAutoResetAndResumeAutonomousModeAsync();
                                            break;
                                        }
                                        catch
                                        {
                                            m_log.Warning(LOG_SENDER, "Error during CancelAutoResetAndResumeAutonomousModeAsync");
                                            break;
                                        }
                                    }
                                    m_recordIndex++;
                                    transferedBytes += record.Length;
                                    remainingNumberOfBytesToTransfer -= (int)record.Length;
                                }
                                // This break leaves the switch, not the while loop, so the next
                                // pass waits for a new selection and resumes at m_recordIndex.
                                if (recordFailed)
                                {
                                    break;
                                }

                                // Marks the upload done before the core reset, so the next
                                // MobileSeosAdminCardOperation selection leads to bootload.
                                m_smartModuleFwUploaded = true;
                                await m_readerConnector.PerformCoreResetAsync();
                                await m_readerConnector.ReleaseConnection();

                                break;
                            }
                        case SelectedOperation.ReadyForSeosAdminCardUploadOperationViaSam:
                            {
                                m_log.Info(LOG_SENDER, "Ready for SeosAdminCard upload operation via Sam..");
                                // Refreshes system info, so the Nordic version test below uses
                                // current data.
                                await ReceiveSystemInfoDataFromSeosAdminCardAppAsync();

                                // Nordic firmware below the new-write-API minimum gets the old-API
                                // file. That file cannot resume, so each pass restarts at record
                                // 0.
                                if (m_currentReaderInfo.FirmwareInfo.Nordic < Versions.MIN_FW_VERSION_NORDIC_WITH_NEW_WRITE_API)
                                {
                                    m_selectedSmartModuleFwFile = Firmwares.OldWriteAPIViaSamModuleFirmwareInfo;
                                }
                                else
                                {
                                    m_selectedSmartModuleFwFile = Firmwares.NewWriteAPIViaSamModuleFirmwareInfo;
                                }

                                if (!SupportResume)
                                {
                                    m_recordIndex = 0;
                                }

                                gProgress.IsDeterministic = true;
                                gProgress.MainTitle = AppResources.PerformingFirmwareUpgrade;

                                if (m_recordIndex == 0)
                                {
                                    m_log.Info(LOG_SENDER, "Process record: 1 of " + FirmwareRecords.Count + " [E:" + m_errorCount + "]");
                                    if (!await ExecuteFirstFirmwareRecord(FirmwareRecords[m_recordIndex]))
                                    {
                                        m_errorCount++;
                                        m_log.Warning(LOG_SENDER, "Error while processing record: 1 of " + FirmwareRecords.Count);
                                        // Returns to selection with m_recordIndex unchanged at 0,
                                        // so the first record is sent again next time.
                                        continue;
                                    }
                                    m_recordIndex++;
                                }

                                int remainingNumberOfBytesToTransfer = 0;
                                for (var ki = m_recordIndex; ki < FirmwareRecords.Count; ki++)
                                {
                                    var record = FirmwareRecords[ki];
                                    remainingNumberOfBytesToTransfer += (int)record.Length;
                                }

                                long transferStartTime = Environment.TickCount;
                                long transferedBytes = 0;
                                bool recordFailed = false;
                                for (var index = m_recordIndex; index < FirmwareRecords.Count; index++)
                                {
                                    m_log.Info(LOG_SENDER, "Process record: " + (index + 1) + " of " + FirmwareRecords.Count + " [E:" + m_errorCount + "]");
                                    gProgress.PercentComplete = (index + 1) * 100 / FirmwareRecords.Count;
                                    gProgress.MoreInformation = ProgressInfoUtils.ComputeProgressInformationString(transferStartTime, transferedBytes, remainingNumberOfBytesToTransfer, index, FirmwareRecords.Count);
                                    progress?.Report(gProgress);
                                    var record = FirmwareRecords[index];

                                    // Only the record at Count - 1 is flagged as last. On a
                                    // single-record file, this loop sends nothing, because record
                                    // 0 went through ExecuteFirstFirmwareRecord.
                                    if (!await ExecuteFirmwareRecord(record,index == FirmwareRecords.Count - 1))
                                    {
                                        m_errorCount++;
                                        m_log.Warning(LOG_SENDER, "Error while processing record: " + (index + 1) + " of " + FirmwareRecords.Count);
                                        recordFailed = true;
                                        break;
                                    }
                                    m_recordIndex++;
                                    transferedBytes += record.Length;
                                    remainingNumberOfBytesToTransfer -= (int)record.Length;
                                }
                                // Leaves the switch and retries through a new selection; resume
                                // applies only when SupportResume is true.
                                if (recordFailed)
                                {
                                    break;
                                }

                                // Unlike the UART path, no core reset is requested here, only a
                                // connection release.
                                await m_readerConnector.ReleaseConnection();
                                m_log.Debug(LOG_SENDER, "Loaded SmartModule firmware ..");
                                m_smartModuleFwUploaded = true;
                                break;
                            }
                        case SelectedOperation.ReadyForSeosAdminCardBootloadOperation:
                            {
                                m_log.Info(LOG_SENDER, "Ready for SeosAdminCard bootload operation..");
                                // We assume the upgrade succeeds
                                m_currentReaderInfo.ResetCachedSmartModuleInfo();
                                // Serial links read the transfer result from the reader. Other
                                // links only wait a fixed time and report Complete.
                                m_log.Info(LOG_SENDER, "Wait for transfer from Nordic to SmartModule...");
                                try
                                {
                                    gProgress.IsDeterministic = false;
                                    gProgress.MainTitle = AppResources.FinalizingTheUpdatePleaseWait;
                                    gProgress.MoreInformation = string.Empty;
                                    progress?.Report(gProgress);

                                    if (m_readerConnector.DeviceContext.DeviceInfo.DeviceCommunicationType == DeviceCommunicationType.Serial)
                                    {
                                        var transferStartTime = Environment.TickCount;
                                        m_log.Info(LOG_SENDER, "Waiting for 5 seconds !");
                                        // The reply is read only after a fixed 5000 ms wait.
                                        await Task.Delay(5000);
                                        var replyRespBleModuleResponseNordicTransfer = await m_readerConnector.ReceiveInputFromReader();
                                        // Success is judged only by two fixed byte values at
                                        // indexes 1 and 2 of the received input.
                                        if (replyRespBleModuleResponseNordicTransfer[1] == 0xda && replyRespBleModuleResponseNordicTransfer[2] == 0x78)
                                        {
                                            m_log.Info(LOG_SENDER, "Transfer took " + (Environment.TickCount - transferStartTime) + " ms");
                                            await m_readerConnector.ReleaseConnection();
                                            m_log.Info(LOG_SENDER, "Waiting for 1 seconds !");
                                            await Task.Delay(1000);
                                            return ProcessNavigation.Complete;
                                        }
                                        else
                                        {
                                            m_log.Error(LOG_SENDER, "FWUPGRADE - error while waiting for transfer completion");
                                            // The failure flag makes the next selection go back
                                            // through the upload branch. There, a fresh inspection
                                            // either finds the target version and ends the run as
                                            // Complete, or leads to a new upload.
                                            m_finalResponsedErrored = true;
                                            m_minimalInspectionPerformed = false; // To force reload of all smart module information, alike to the firmware installed
                                        }
                                    }
                                    else
                                    {
                                        // Without a reply to check, a fixed 20-second wait stands
                                        // in for the transfer, and the upgrade is reported
                                        // Complete.
                                        m_log.Info(LOG_SENDER, "Waiting for 20 seconds !");
                                        await Task.Delay(20 * 1000);
                                        return ProcessNavigation.Complete;
                                    }
                                }
                                catch (Exception e)
                                {
                                    // Exceptions while finalizing get the same recovery as a bad
                                    // reply: they are logged and the run retries instead of
                                    // failing outright.
                                    m_finalResponsedErrored = true;
                                    m_minimalInspectionPerformed = false; // To force reload of all smart module information, alike to the firmware installed
                                    m_log.Error(LOG_SENDER, "Error while waiting for transfer completion");
                                    m_log.Exception(LOG_SENDER, e);
                                }
                                // Releases the connection on the failure paths before looping back
                                // to selection.
                                await m_readerConnector.ReleaseConnection();

                                break;
                            }
                        // Covers NotApplicable: the reader is answered with 6A82, the connection
                        // is released, and the run ends.
                        default:
                            await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_6A82);
                            await m_readerConnector.ReleaseConnection();
                            return ProcessNavigation.NotApplicable;
                    }
                }
                catch (OperationCanceledException)
                {
                    m_log.Warning(LOG_SENDER, "Operation was cancelled !");
                    throw;
                }
                catch (Exception e)
                {
                    // A lost link just starts another pass. Any other exception is logged and ends
                    // the loop.
                    if (!m_readerConnector.IsLinkLossException(e))
                    {
                        m_log.Exception(LOG_SENDER, e);
                        fatalError = true;
                    }
                }
                if (fatalError)
                {
                    break;
                }
            }
            // Reached only when fatalError broke the loop.
            await m_readerConnector.ReleaseConnection();
            return ProcessNavigation.FatalError;
        }
    }
}
