/*
 * Runs a SNMP loader firmware upgrade by sending a list of firmware records to the reader one at a
 * time. The last record is held back and is sent only if every earlier record succeeded. On NFC
 * the service uses a separate record set and a larger PDU limit, and the finally block restores
 * that limit. Resume state lives in the inherited fields m_indexRecordSuccessfullyProcessed and
 * m_indexRecordLastlyProcessed, which advance at checkpoint records so a later call can skip work
 * already done. SetupSamBootloadCommunication must complete before any record is sent.
 */
using QuaroFen.Asn1.Leaf.Model;
using QuaroFen.ArtemisManager.Helpers;
using QuaroFen.ArtemisManager.Helpers.Firmwares;
using QuaroFen.ArtemisManager.Interfaces;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.ResX;
using Plugin.CommunicationChannel.Abstractions;
using Plugin.Logging.Abstractions;
using Plugin.SeosAdmin.Abstractions;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using static QuaroFen.ArtemisManager.Helpers.Versions;

namespace QuaroFen.ArtemisManager.Services
{
    /// <summary>
    /// Adapts the inherited SAM upgrade flow to the SNMP loader image; the constructor only passes
    /// its services to the base class.
    /// </summary>
    public class SnmploaderUpgradeService : SamUpgradeService
    {

        public SnmploaderUpgradeService(ILogService log
            , IReaderConnectorService readerConnectorService
            , ISeosSecureElement secureElement
            , ICacheManagementService cacheManagementService
            , FirmwareUpDownState firmwareUpDownState
            , IFirmwareInfoLocalCache localCache
            , ICache assetCacheService)
            : base(log
                  , readerConnectorService
                  , secureElement
                  , cacheManagementService
                  , firmwareUpDownState
                  , localCache
                  , assetCacheService
                  )
        {
        }

        /// <summary>
        /// Returns Complete only when every record, including the last one, is accepted; a failed
        /// record ends the run with FatalError, and an invalid record header throws.
        /// </summary>
        public async override Task<ProcessNavigation> RunAsync(bool allowIdenticalUpgrade, IProgress<GenericProgress> progress, CancellationToken token = default)
        {
            // Starts as FatalError so that a broken loop, a skipped final step or a failed last
            // record all return failure; there is no catch, so exceptions reach the caller.
            var processNavigation = ProcessNavigation.FatalError;
            var progressInfo = new GenericProgress();
            m_log.Info(nameof(SamUpgradeService), "Upgrading Snmploader ..");
            try
            {
                List<byte[]> firmwareRecords;
                string resumeString = null;
                bool checkAnswer = false;
                // Becomes true only after bootload setup finishes, and any failed record clears
                // it; it gates sending the last record.
                bool sanityCheck = false;

                firmwareRecords = BLESnmploaderFirmwareInfo.Records;
                m_log.Info(nameof(SamUpgradeService), "Available Bootloader version is :{0}.{1}", BLESnmploaderFirmwareInfo.FirmwareVersion.Major, BLESnmploaderFirmwareInfo.FirmwareVersion.Minor);

                if (m_readerConnector.DeviceContext.DeviceInfo.DeviceCommunicationType == DeviceCommunicationType.NFC)
                {
                    firmwareRecords = NFCSnmploaderFirmwareInfo.Records;
                    m_log.Info(nameof(SamUpgradeService), "NFC So  OverrideMaxDeviceToReaderPduLength"); ;
                    // This override applies only on NFC, and the finally block resets it under the
                    // same NFC check.
                    m_readerConnector.OverrideMaxDeviceToReaderPduLength(750);
                }

                m_log.Info(nameof(SamUpgradeService), "Calling SetupSamBootloadCommunication");
                await SetupSamBootloadCommunication();

                m_log.Info(nameof(SamUpgradeService), "After SetupSamBootloadCommunication");
                sanityCheck = true;

                // Non-BLE transports check every record's answer; BLE skips that check unless
                // resume is unsupported, which turns it back on below.
                if (m_readerConnector.DeviceContext.DeviceInfo.DeviceCommunicationType != DeviceCommunicationType.BLE)
                {
                    m_log.Info(nameof(SamUpgradeService), "checkAnswer true");
                    checkAnswer = true;
                }

                if (SupportResume)
                {
                    m_log.Info(nameof(SamUpgradeService), "Snmploader :: SupportResume = True  ");
                    // A confirmed index below 4 counts as too little progress to resume, so both
                    // indices drop to -1 and the run starts again at record 0, the erase step.
                    if (m_indexRecordSuccessfullyProcessed < 4)
                    {
                        m_log.Info(nameof(SamUpgradeService), "Snmploader :: Resetting Index");
                        m_indexRecordSuccessfullyProcessed = -1;
                        m_indexRecordLastlyProcessed = -1;
                        resumeString = string.Empty;
                    }
                    else
                    {
                        m_log.Info(nameof(SamUpgradeService), "Snmploader :: m_indexRecordSuccessfullyProcessed " + m_indexRecordSuccessfullyProcessed);
                        resumeString = " [Can resume]";
                        // Rewinds the last-processed index to the confirmed one, so the next
                        // checkpoint shifts from a consistent pair.
                        m_indexRecordLastlyProcessed = m_indexRecordSuccessfullyProcessed;
                    }
                }
                else
                {
                    m_log.Info(nameof(SamUpgradeService), "Snmploader :: SupportResume = false  ");
                    checkAnswer = true;

                    m_indexRecordSuccessfullyProcessed = -1;
                    m_indexRecordLastlyProcessed = -1;
                    resumeString = string.Empty;
                }

                //Progress Indication
                progressInfo.IsDeterministic = true;
                progressInfo.MainTitle = AppResources.PerformingSNMPLoaderFirmwareUpgrade;

                int remainingNumberOfBytesToTransfer = 0;
                // This is 0 after a reset; a confirmed index of 5 makes the run start at record 6.
                int nextIndexRecordToExecute = m_indexRecordSuccessfullyProcessed + 1;
                // The Count - 1 bound leaves out the last record, which is sent after the loop, so
                // its bytes are not part of the remaining total.
                for (int i = nextIndexRecordToExecute; i < firmwareRecords.Count - 1; i++)
                {
                    var recordToRemove = firmwareRecords[i];
                    remainingNumberOfBytesToTransfer += recordToRemove.Length;
                }

                //param to log the Time which took the Firmware Update
                long startTick = Environment.TickCount;
                long gonnaTransferredDataLong = 0;
                m_log.Info(nameof(SamUpgradeService), "Snmploader :: remainingNumberOfBytesToTransfer for UI");
                for (int record = nextIndexRecordToExecute; record < firmwareRecords.Count - 1; record++)
                {
                    if (record != 0)
                    {
                        m_log.Info(nameof(SamUpgradeService), $"Process record: {record + 1} of {firmwareRecords.Count}{resumeString} [E:{m_errorCount}]");

                        // For example, with 11 records and record 4 this gives 5 * 100 / 10 = 50
                        // percent, using integer division.
                        progressInfo.PercentComplete = (record + 1) * 100 / (firmwareRecords.Count - 1);
                        progressInfo.MoreInformation = ProgressInfoUtils.ComputeProgressInformationString(startTick, gonnaTransferredDataLong, remainingNumberOfBytesToTransfer, record, firmwareRecords.Count);
                    }
                    else
                    {
                        // Record 0 is shown as an erase step with no percentage; a resumed run
                        // never reaches this branch.
                        m_log.Info(nameof(SamUpgradeService), "Erasing device, please wait...");
                        progressInfo.PercentComplete = 0;
                        progressInfo.MoreInformation = "Erasing device, please wait...";
                    }

                    progress?.Report(progressInfo);

                    var firmwareRecord = firmwareRecords[record];
                    m_log.Debug(nameof(SamUpgradeService), "firmwareRecords[{0}] = {1}", record, Util.ByteArrayToHexString(firmwareRecord));

                    m_log.Info(nameof(SamUpgradeService), "Snmploader :: Executing FirmwareRecord " + record);

                    /// <summary>
                    /// The answer is checked only when checkAnswer is set, as chosen by transport
                    /// and resume support above.
                    /// </summary>
                    bool result = await ExecuteFirmwareRecord(firmwareRecord, checkAnswer);

                    // Validate result
                    if (!result)
                    {
                        m_log.Info(nameof(SamUpgradeService), "Snmploader :: ExecuteFirmwareRecord failed");
                        sanityCheck = false;
                        // m_errorCount is not reset in this method, so the E: value in the log
                        // keeps counting across calls.
                        m_errorCount = m_errorCount + 1;

                        // Both branches stop the loop and leave the indices at the last
                        // checkpoint; they differ only in what the user is told.
                        if (m_readerConnector.DeviceContext.DeviceInfo.DeviceCommunicationType != DeviceCommunicationType.NFC)
                        {
                            m_log.Warning(nameof(SamUpgradeService),
                                $"Error while processing record: {record + 1} of {firmwareRecords.Count}{resumeString}");
                            progressInfo.IsDeterministic = false;
                            progressInfo.MainTitle = AppResources.ErrorDuringProcessingPleaseWait;
                            progressInfo.MoreInformation = string.Empty;
                            progress?.Report(progressInfo);

                            break;
                        }
                        else
                        {
                            LogProgressInfo("[" + (record + 1) + "/" + firmwareRecords.Count + "] - Please reposition device in front of reader to complete operation");

                            progressInfo.IsDeterministic = false;
                            progressInfo.MainTitle = AppResources.ConnectionLostPleasePresentDeviceToReader;
                            progressInfo.MoreInformation = string.Empty;
                            progress?.Report(progressInfo);

                            break;
                        }
                    }

                    /// <summary>
                    /// Finds the byte that decides whether this record is a checkpoint; on NFC that
                    /// is the first byte.
                    /// </summary>
                    int offset;
                    if (m_readerConnector.DeviceContext.DeviceInfo.DeviceCommunicationType == DeviceCommunicationType.NFC)
                    {
                        offset = 0;
                    }
                    else
                    {
                        // Other transports read a length byte at index 7. High bit clear means a
                        // one-byte length and gives offset 8; 0x81 gives offset 9 and 0x82 gives
                        // offset 10, as in BER length forms. Any other value is rejected.
                        offset = 6;
                        offset++;
                        if ((firmwareRecord[offset] & 0x80) != 0x80)
                        {
                            offset++;
                        }
                        else if (firmwareRecord[offset] == 0x81)
                        {
                            offset += 2;
                        }
                        else if (firmwareRecord[offset] == 0x82)
                        {
                            offset += 3;
                        }
                        else
                        {
                            m_log.Error(nameof(SamUpgradeService), "Invalid SAM snmp record (" + record + ") !");
                            // The exception leaves the method, but the finally block still runs
                            // and the checkpoint indices stay as they were.
                            throw new InvalidOperationException("Invalid SAM snmp record (" + record + ") !");
                        }
                    }

                    m_log.Info(nameof(SamUpgradeService), "SAM :: record[offset] " + firmwareRecord[offset] +
                            " for m_indexRecordSuccessfullyProcessed and m_indexRecordLastlyProcessed  is " + (m_indexRecordLastlyProcessed));

                    /// <summary>
                    /// At a checkpoint record the confirmed index moves to the previous checkpoint.
                    /// With checkpoints at 3 and then 7, the indices become confirmed 3 and last 7,
                    /// so a resume restarts after 3.
                    /// </summary>
                    if (firmwareRecord[offset] == 0xA0)
                    {
                        m_indexRecordSuccessfullyProcessed = m_indexRecordLastlyProcessed;
                        m_indexRecordLastlyProcessed = record;
                    }

                    /// <summary>
                    /// Moves this record's bytes from remaining to transferred so the next progress
                    /// text uses current totals.
                    /// </summary>
                    gonnaTransferredDataLong += firmwareRecord.Length;
                    remainingNumberOfBytesToTransfer -= firmwareRecord.Length;
                }

                bool checkLastAnswer = false;
                // The last record's answer is checked only on BLE with a known smart module
                // version at or above the minimum; a null version leaves the check off.
                if (m_deviceContext.DeviceInfo.DeviceCommunicationType == DeviceCommunicationType.BLE
                    && m_currentReaderInfo.FirmwareInfo.SmartModule != null
                    && m_currentReaderInfo.FirmwareInfo.SmartModule >= MIN_SMARTMODULE_VERSION_WHICH_SUPPORTS_BLE_RESPONSE_WHILE_IN_BOOTLOAD_MODE)
                {
                    checkLastAnswer = true;
                }

                // Skipped when any record failed, or when setup threw, so the last record is never
                // sent after an incomplete transfer.
                if (sanityCheck)
                {
                    byte[] lastFirmwareRecord = firmwareRecords[firmwareRecords.Count - 1];
                    bool lastResult = await ExecuteLastFirmwareRecord(lastFirmwareRecord, checkLastAnswer);

                    if (lastResult)
                    {
                        // Finalize the update
                        progressInfo.IsDeterministic = false;
                        progressInfo.MainTitle = AppResources.FinalizingUpdatePleaseWait;
                        progressInfo.MoreInformation = string.Empty;
                        progress?.Report(progressInfo);

                        m_log.Info(nameof(SamUpgradeService), "Finalizing Update, Please Wait ..");

                        // The connection is released only after the last record is accepted,
                        // before cached SAM data is cleared.
                        await m_readerConnector.ReleaseConnection(false);

                        //Reset SAM Card Info as now it is running with new firmware
                        m_currentReaderInfo.ResetCachedSamInfo();

                        // Records the loader version taken from the BLE firmware info, whichever
                        // transport was used.
                        m_currentReaderInfo.snmpLoaderInfo = new SnmpLoaderInfo(BLESnmploaderFirmwareInfo.BootloaderVersion);

                        processNavigation = ProcessNavigation.Complete;
                    }
                }
            }
            finally
            {
                // Mirrors the NFC-only override made at the start, so it also runs after a failure
                // or an exception.
                if (m_readerConnector.DeviceContext.DeviceInfo.DeviceCommunicationType == DeviceCommunicationType.NFC)
                {
                    m_readerConnector.ResetMaxDeviceToReaderPduLength();
                }
            }
            // Returns FatalError unless the final record succeeded and the finalize steps
            // completed.
            return processNavigation;
        }
    }
}
