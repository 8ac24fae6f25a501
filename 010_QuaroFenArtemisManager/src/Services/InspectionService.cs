/*
 * Inspects a connected reader and records what it finds. It waits for the reader to announce its
 * state, turns that state into an inspection path, then either reads hardware, firmware and
 * configuration details into the shared reader info and local caches, or records that the reader
 * sits in a firmware-upgrade mode. QuickInspectionAsync and RunAsync both call Reset first, loop
 * on WaitForDiscoverySelectionAsync, and repeat the whole sequence after a link-loss exception;
 * any other exception ends the run with FatalError. The flags set during a run drive IsUpgrading,
 * CanInspect, CanConfigure and HasAssembliesUpgrade, and HasNativeFwUpgrade compares the reader's
 * versions with the bundled firmware images for each board revision. Assembly enumeration walks
 * the SAM interpreter's slot table one segment request at a time and keeps the persistent-memory
 * result that IsFreeSpaceAvailableFwUpgrade later reads.
 */
using QuaroFen.ArtemisManager.Helpers;
using QuaroFen.ArtemisManager.Interfaces;
using QuaroFen.ArtemisManager.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Plugin.CommunicationChannel.Abstractions;
using Plugin.Logging.Abstractions;
using QuaroFen.ArtemisManager.ResX;
using QuaroFen.Asn1.ConfigurationItems;
using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.Asn1.Messaging.Artemis.Support;
using Plugin.SeosAdmin.Abstractions;
using Plugin.AppInsights.Abstractions;

namespace QuaroFen.ArtemisManager.Services
{
    /// <summary>
    /// Builds on ReaderBaseService, which supplies m_readerConnector, m_currentReaderInfo,
    /// m_deviceContext, m_log and the reader-state waiting helpers used throughout this class.
    /// </summary>
    public class InspectionService : ReaderBaseService, IInspectionService
    {
        /// <summary>
        /// Passed to SuspendAutonomousModeAsync, in milliseconds, when the reader is reached over
        /// UART. On R8-or-later SAMs the run ends it with
        /// CancelAutoResetAndResumeAutonomousModeAsync after reading.
        /// </summary>
        public const int AUTO_RESET_DELAY_IN_MILLISECONDS = 120000; //2 minutes should be enough in fw upgrade mode.

        /// <summary>
        /// Raised by the RequestNFCDevicePresentationToReader override after the base call, with
        /// this as sender and null args. RunAsync triggers it after every link-loss exception so
        /// the user can present the device again.
        /// </summary>
        public event EventHandler PresentDeviceToReader;
        /// <summary>
        /// Raised by the NFCDevicePresentedToReader override after the base handling, again with
        /// null event args.
        /// </summary>
        public event EventHandler DevicePresentedToReader;
        
        /// <summary>
        /// Denominator of the free-space percentage in IsFreeSpaceAvailableFwUpgrade. With 122880,
        /// the 3% threshold is 3686.4, so LinearFreeMem must exceed that value for the check to
        /// pass.
        /// </summary>
        public const long TOTAL_CONTAINER_LINEAR_MEMORY = 122880;

        /// <summary>
        /// Sent unchanged through ExchangeWithGetResponse by GetPersistentInfoAsync, while the
        /// other SAM requests in this class are built at run time with MessageBuilder.
        /// </summary>
        private static readonly byte[] GET_INTERPRETER_PERSISTENT_INFO =
            new byte[] { 0x44, 0x0A, 0x44, 0x00, 0x00, 0x00, 0xA0, 0x04, 0xB9, 0x02, 0x8A, 0x00 };
        //104A380104A0065D050A010044  02 00050. 0044.SIZE.CC.CC.04.B9 HC0 HC1 HC2 HC3 02.A6.23 
        public static readonly byte[] SWITCH_BLE_CONFIG_ASN1_PROTOCOL =
             new byte[] { 0xE5 };

        /// <summary>
        /// Template for segment-info requests. GetSegmentDetailsAsync overwrites its GetSegmentInfo
        /// value before each build. Because the field is static, every InspectionService instance
        /// shares this one object.
        /// </summary>
        private static readonly Payload SEGMENT_PAYLOAD = new Payload
        {
            SamCommand = new SAMCommand
            {
                SamCommandInterpreter = new InterpreterCommand()
            }
        };

        /// <summary>
        /// Outcome of WaitForDiscoverySelectionAsync, mapped from the ReaderState the reader
        /// announces. QuickInspectionAsync and RunAsync switch on it to choose between reading the
        /// reader and recording an upgrade mode.
        /// </summary>
        enum InspectionSelectedOperation
        {
            ReadyForDiscovery,
            NotApplicable,
            LegacyExit,
            IsInSamNativeFwUpgradeMode,
            IsInCoreNativeFwUpgradeMode,
            IsInNRFBLESpecialFwUpgradeMode,
            ReadyForSCPRead
        }

        /// <summary>
        /// Set once a run has finished reading the reader. While it is true, a further
        /// operation-selector state makes the wait send the session-exit response and return
        /// LegacyExit instead of starting discovery again.
        /// </summary>
        bool m_discoveryComplete;

        /// <summary>
        /// The four m_isUpgrading flags feed IsUpgrading. They are set from the selected operation,
        /// from pass-through states, or from a non-empty assemblies-loading cache, and Reset clears
        /// them.
        /// </summary>
        bool m_isUpgradingSamNativeFw;
        bool m_isUpgradingSamAssemblies;
        bool m_isUpgradingCoreNativeFw;
        bool m_isUpgradingNRFNativeFw;

        /// <summary>
        /// Availability results written by HasNativeFwUpgrade. m_hasAssembliesUpgradeAvailable is
        /// also set by the pass-through and SAM-bootload states and by
        /// CheckAssembliesLoadingOngoing.
        /// </summary>
        bool m_hasSamUpgradeAvailable;
        bool m_hasAssembliesUpgradeAvailable;
        bool m_hasCoreUpgradeAvailable;
        bool m_hasNordicRF51UpgradeAvailable;
        bool m_hasNordicRF52UpgradeAvailable;
        bool m_hasSmartModuleUpgradeAvailable;

        /// <summary>
        /// Written only by RunAsync, from CanUseSnmpMessage on SAM-bearing CPUs. It gates the
        /// configuration-item reads in that method and the result of CanConfigure.
        /// </summary>
        bool m_canUseSnmpMessage;
        const string LOG_SENDER = "InspectionService";

        readonly ICacheManagementService m_cacheManagementService;
        readonly IAppInsights m_appInsights;
        /// <summary>
        /// Kept apart from the base class's m_readerConnector. In this class, only GetNordicVersion
        /// uses this field.
        /// </summary>
        readonly IReaderConnectorService readerConnectorService;

        /// <summary>
        /// Assigned only by EnumerateAssembliesAvailable and read by IsFreeSpaceAvailableFwUpgrade,
        /// so the free-space check depends on an earlier enumeration.
        /// </summary>
        InterpreterPersistentMemoryInfo persistentInfo;
        /// <summary>
        /// Receives the core, board, SAM and smart-module version records read during a run.
        /// </summary>
        readonly IFirmwareInfoLocalCache m_localCache;
        ILogService Log { get; }

        public InspectionService(
            ILogService logService, 
            IReaderConnectorService readerConnectorService, 
            ISeosSecureElement secureElement,
            ICacheManagementService cacheManagementService,
            IAppInsights appInsights,
            IFirmwareInfoLocalCache credentialCache)
            :base(logService, readerConnectorService, secureElement)
        {
            m_appInsights = appInsights;
            m_cacheManagementService = cacheManagementService;
            this.readerConnectorService = readerConnectorService;
            m_localCache = credentialCache;
            Log = logService;
            // Starts the instance with every progress and availability flag cleared, the same
            // state each run begins with.
            Reset();
        }

        /// <summary>
        /// Clears the progress and availability flags before each run.
        /// m_canUseSnmpMessage is not cleared, so it can carry over from an earlier run.
        /// </summary>
        void Reset()
        {
            m_discoveryComplete = false;
            m_isUpgradingCoreNativeFw = false;
            m_isUpgradingSamAssemblies = false;
            m_isUpgradingSamNativeFw = false;
            m_isUpgradingNRFNativeFw = false;

            m_hasAssembliesUpgradeAvailable = false;
            m_hasCoreUpgradeAvailable = false;
            m_hasSamUpgradeAvailable = false;
            m_hasNordicRF51UpgradeAvailable = false;
            m_hasNordicRF52UpgradeAvailable = false;
            m_hasSmartModuleUpgradeAvailable = false;

        }

        /// <summary>
        /// Lets the base class do its handling first, then notifies subscribers through
        /// PresentDeviceToReader.
        /// </summary>
        protected override void RequestNFCDevicePresentationToReader()
        {
            base.RequestNFCDevicePresentationToReader();
            PresentDeviceToReader?.Invoke(this, null);
        }

        /// <summary>
        /// Lets the base class do its handling first, then notifies subscribers through
        /// DevicePresentedToReader.
        /// </summary>
        protected override void NFCDevicePresentedToReader()
        {
            base.NFCDevicePresentedToReader();
            DevicePresentedToReader?.Invoke(this, null);
        }
        /// <summary>
        /// Loops over reader-state notifications. States that are not a selection get a status-word
        /// reply and the wait continues; selection states return the matching operation.
        /// Cancellation is rethrown, link-loss exceptions keep the loop waiting, and any other
        /// exception is logged and rethrown to the caller's retry loop.
        /// </summary>
        private async Task<InspectionSelectedOperation> WaitForDiscoverySelectionAsync(IProgress<GenericProgress> progress, CancellationToken token)
        {

            m_log.Print(" InspectionService WaitForDiscoverySelectionAsync ", "token " + token.ToString());
        
            m_log.Debug(LOG_SENDER, nameof(WaitForDiscoverySelectionAsync));

            // Runs once before the loop, not on each new notification, so state learned between
            // notifications inside this call is kept.
            ResetKnownReaderState();

            while (true)
            {
                try
                {
                    // Blocks until the next state arrives; the token is passed through, so
                    // cancellation surfaces here as OperationCanceledException.
                    var readerState = await WaitForReaderStateNotificationAsync(progress, token);
                    m_log.Print(" InspectionService WaitForDiscoverySelectionAsync ", "readerState " + readerState.ToString());
                    switch (readerState)
                    {
                        // Answered with 6A82. The break leaves only the switch, so the while loop
                        // goes on to wait for the next state.
                        case ReaderState.StandardSeosAuthentication:
                            {
                                await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_6A82);
                                break;
                            }

                        case ReaderState.MobileSeosAdminCardAuthentication:
                            {
                                // Tells the base to skip Seos processing before the same 6A82
                                // reply; waiting then continues.
                                SkipSeosProcessing();
                                await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_6A82);
                                break;
                            }

                        case ReaderState.MobileSeosAdminCardOperation:
                            {
                                m_log.Debug(LOG_SENDER, "Received Operation Selector AID ..");

                                // Stops a second discovery once one has finished in this run, for
                                // example when the reader selects again after a link-loss retry.
                                if (m_discoveryComplete)
                                {
                                    await SendSeosAdminCardAppSessionExitResponseAsync();
                                    return InspectionSelectedOperation.LegacyExit;
                                }
                                //We will ignore the reset parameter sent by the old AP. Whether we ask for one or not, is now a V1 matter.
                                //We will ignore the SAM upgrade parameter identical sam baloader CRC.
                                await m_readerConnector.SendOperationSelectionResponse(AdminOperation.EnableInspection, SamBootloadAdditionalParameter.None);
                                // Returns only after the EnableInspection selection response has
                                // been sent, so the reader is already in inspection mode when
                                // discovery starts.
                                return InspectionSelectedOperation.ReadyForDiscovery;
                            }

                        // Handled exactly like MobileSeosAdminCardOperation: the same completion
                        // check, the same response and the same result.
                        case ReaderState.MobileSeosAdminCardOperationPostReset:
                            {
                                m_log.Debug(LOG_SENDER, "Received Operation Selector AID ..");

                                if (m_discoveryComplete)
                                {
                                    await SendSeosAdminCardAppSessionExitResponseAsync();
                                    return InspectionSelectedOperation.LegacyExit;
                                }
                                //We will ignore the reset parameter sent by the old AP. Whether we ask for one or not, is now a V1 matter.
                                //We will ignore the SAM upgrade parameter identical sam baloader CRC.
                                await m_readerConnector.SendOperationSelectionResponse(AdminOperation.EnableInspection, SamBootloadAdditionalParameter.None);
                                return InspectionSelectedOperation.ReadyForDiscovery;
                            }

                        // Legacy pass-through gets 9000 and goes to discovery without touching any
                        // upgrade flag.
                        case ReaderState.BleUartLegacyPassThrough:
                            {
                                m_log.Debug(LOG_SENDER, "Received passthrough selection AID ..");
                                await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_9000);
                                return InspectionSelectedOperation.ReadyForDiscovery;
                            }

                        // Both pass-through states mark an assemblies upgrade as in progress and
                        // available, so after the run IsUpgrading is true and CanInspect and
                        // CanConfigure are false.
                        case ReaderState.BleUartPassThrough:
                        case ReaderState.NfcPassThrough:
                            {
                                m_log.Debug(LOG_SENDER, "Received passthrough selection AID ..");
                                m_isUpgradingSamAssemblies = true;
                                m_hasAssembliesUpgradeAvailable = true;
                                await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_9000);                               
                                return InspectionSelectedOperation.ReadyForDiscovery;
                            }

                        // Sends no reply here; the run method answers with 6A82 and sets
                        // m_isUpgradingSamNativeFw after this result comes back.
                        case ReaderState.SamBootloadMode:
                            {
                                m_hasAssembliesUpgradeAvailable = true;
                                return InspectionSelectedOperation.IsInSamNativeFwUpgradeMode;
                            }

                        // Goes straight to discovery with no reply sent.
                        case ReaderState.ReadyForSerialAccess:
                            return InspectionSelectedOperation.ReadyForDiscovery;                         

                        // NFC and BLE core bootload states both map to the core upgrade mode; the
                        // run method sends the reply.
                        case ReaderState.NfcCoreBootloadMode:
                        case ReaderState.BleCoreBootloadMode:
                            {
                                return InspectionSelectedOperation.IsInCoreNativeFwUpgradeMode;
                            }
                        case ReaderState.BLEExtInBleSpecilMode:
                            {
                                return InspectionSelectedOperation.IsInNRFBLESpecialFwUpgradeMode;
                            }
                        // Any unlisted state is answered with 6F00 and ignored, and the loop keeps
                        // waiting.
                        default:
                            {
                                await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_6F00);
                                continue;
                            }
                    }
                }
                catch (OperationCanceledException)
                {
                    m_log.Print(" InspectionService WaitForDiscoverySelectionAsync ", "catch OperationCanceledException ");
                    // Lets cancellation leave the method without logging it as a failure.
                    throw;
                }
                catch (Exception e)
                {
                    m_log.Print(" InspectionService WaitForDiscoverySelectionAsync ", "catch Exception ");

                    // A link-loss exception loops back to wait for the next state. Anything else
                    // is logged and rethrown.
                    if (!m_readerConnector.IsLinkLossException(e))
                    {
                        m_log.Print(" InspectionService WaitForDiscoverySelectionAsync ", "catch if Exception ");
                        m_log.Exception(LOG_SENDER, e);
                        throw e;
                    }
                    continue;
                }
            }
        }

        /// <summary>
        /// True exactly when IsUpgrading is false; no other state is consulted.
        /// </summary>
        public bool CanInspect
        {
            get
            {
                if (IsUpgrading)
                {
                    return false;
                }
                return true;
            }
            }

        /// <summary>
        /// Needs no upgrade in progress, a non-legacy reader, and SNMP support as last read by
        /// RunAsync. QuickInspectionAsync never updates m_canUseSnmpMessage.
        /// </summary>
        public bool CanConfigure
        {
            get
            {
                if (IsUpgrading)
                {
                    return false;
                }
                if(m_readerConnector.IsLegacyReader)
                {
                    return false;
                }
                return m_canUseSnmpMessage;
            }
        }

        /// <summary>
        /// True while any of the four upgrade-in-progress flags is set.
        /// </summary>
        public bool IsUpgrading
        {
            get
            {
                return m_isUpgradingCoreNativeFw || m_isUpgradingSamNativeFw || m_isUpgradingSamAssemblies || m_isUpgradingNRFNativeFw;
            }
        }

        /// <summary>
        /// Reports m_hasAssembliesUpgradeAvailable as it stands after the last run.
        /// </summary>
        public bool HasAssembliesUpgrade
        {
            get
            {               
                return m_hasAssembliesUpgradeAvailable;
            }
        }

        /// <summary>
        /// Runs the same per-board version checks as HasNativeFwUpgrade, but with every
        /// allow-identical argument false and without writing the availability fields. RunAsync
        /// reads it only for telemetry. It yields false when board info is missing, the firmware
        /// download has not completed, or the board revision is not listed.
        /// </summary>
        bool HasNonOverridenNativeFwUpgradeAvailable
        {
            get
            {
                bool dispatcherUpgrade = false;
                bool samUpgrade =false;
                bool smartModuleUpgrade = false;
                bool nordicRF51Upgrade = false ;
                bool nordicRF52Upgrade = false;
                bool ret = false;

                // Checks CoreBoardInfo for null first, so this property can be read safely even
                // when inspection stopped before board info was read.
                if (m_currentReaderInfo.HardwareInfo.CoreBoardInfo != null && m_deviceContext.IsFWDownloadDone)
                {
                    var boardRev = m_currentReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev;

                    // The NFC standard board is the only revision where all five components
                    // (dispatcher, smart module, SAM, nRF51 and nRF52) are compared.
                    if (boardRev.Value == CoreBoardRev.EnumType.IDS_R8_ARTEMIS_BOARD_REV_NFC_STD)
                    {

                        dispatcherUpgrade = m_currentReaderInfo.ShouldPerformDispatcherUpgrade(
                             false,
                             Firmwares.NFCDispatcherFirmwareInfo.FirmwareVersion,
                             m_deviceContext.DeviceInfo.DeviceCommunicationType);

                        smartModuleUpgrade = m_currentReaderInfo.ShouldPerformSmartModuleUpgrade(
                            false,
                            Firmwares.NewWriteAPIViaSamModuleFirmwareInfo.FirmwareVersion);

                        samUpgrade = m_currentReaderInfo.ShouldPerformSAMUpgrade(
                             false,
                             Firmwares.PostR8NFCSamFirmwareInfo.FirmwareVersion,
                             m_deviceContext.DeviceInfo.DeviceCommunicationType);

                        nordicRF51Upgrade = m_currentReaderInfo.ShouldPerformNordicRF51Upgrade(
                             false,
                             Firmwares.NRF51FirmwareInfo.FirmwareVersion,
                             m_deviceContext.DeviceInfo.DeviceCommunicationType);

                        nordicRF52Upgrade = m_currentReaderInfo.ShouldPerformNordicRF52Upgrade(
                            false,
                            Firmwares.NRF52FirmwareInfo.FirmwareVersion,
                            m_deviceContext.DeviceInfo.DeviceCommunicationType);

                        ret = dispatcherUpgrade || smartModuleUpgrade || samUpgrade || nordicRF51Upgrade || nordicRF52Upgrade;
                    }
                    else if (boardRev.Value == CoreBoardRev.EnumType.IDS_R8_ARTEMIS_BOARD_REV_BLE_STD)
                    {
                        samUpgrade = m_currentReaderInfo.ShouldPerformSAMUpgrade(
                             false,
                             Firmwares.PostR8BLESamFirmwareInfo_RevF.FirmwareVersion,
                             m_deviceContext.DeviceInfo.DeviceCommunicationType);

                        nordicRF51Upgrade = m_currentReaderInfo.ShouldPerformNordicRF51Upgrade(
                             false,
                             Firmwares.NRF51FirmwareInfo_RevF.FirmwareVersion,
                             m_deviceContext.DeviceInfo.DeviceCommunicationType);
                        ret = samUpgrade || nordicRF51Upgrade;
                    }
                    else if (boardRev.Value == CoreBoardRev.EnumType.IDS_R8_ARTEMIS_BOARD_REV_BLE_EUREKA)
                    {
                        samUpgrade = m_currentReaderInfo.ShouldPerformSAMUpgrade(
                             false,
                             Firmwares.PostR8BLESamFirmwareInfo_RevF_Eureka.FirmwareVersion,
                             m_deviceContext.DeviceInfo.DeviceCommunicationType);

                        nordicRF51Upgrade = m_currentReaderInfo.ShouldPerformNordicRF51Upgrade(
                             false,
                             Firmwares.NRF51FirmwareInfo_RevF_Eureka.FirmwareVersion,
                             m_deviceContext.DeviceInfo.DeviceCommunicationType);
                        ret = samUpgrade || nordicRF51Upgrade;
                    }
                    else if (boardRev.Value == CoreBoardRev.EnumType.IDS_R8_ARTEMIS_BOARD_REV_BLE_STINGRAY)
                    {
                        samUpgrade = m_currentReaderInfo.ShouldPerformSAMUpgrade(
                             false,
                              Firmwares.BLESamFirmwareInfoRevFStingray.FirmwareVersion,
                             m_deviceContext.DeviceInfo.DeviceCommunicationType);

                        nordicRF52Upgrade = m_currentReaderInfo.ShouldPerformNordicRF51Upgrade(
                             false,
                             Firmwares.NRF52CoreGeckoKeypadFirmwareInfo_RevFStingray.FirmwareVersion,
                             m_deviceContext.DeviceInfo.DeviceCommunicationType);
                        ret = samUpgrade || nordicRF52Upgrade;
                    }
                    else if (boardRev.Value == CoreBoardRev.EnumType.IDS_R8_ARTEMIS_BOARD_REV_NFC_EUREKA || boardRev.Value == CoreBoardRev.EnumType.IDS_R8_ARTEMIS_BOARD_REV_NFC_GARDEN || boardRev.Value == CoreBoardRev.EnumType.IDS_R8_ARTEMIS_BOARD_REV_NFC_QUARK || boardRev.Value == CoreBoardRev.EnumType.IDS_R8_ARTEMIS_BOARD_REV_NFC_STANDALONE)
                    {
                        samUpgrade = m_currentReaderInfo.ShouldPerformSAMUpgrade(
                             false,
                        Firmwares.PostR8NFCSamFirmwareInfo_Zaldavel.FirmwareVersion,
                             m_deviceContext.DeviceInfo.DeviceCommunicationType);

                        dispatcherUpgrade = m_currentReaderInfo.ShouldPerformDispatcherUpgrade(
                             false,
                         Firmwares.NFCDispatcherFirmwareInfo_Zaldavel.FirmwareVersion,
                             m_deviceContext.DeviceInfo.DeviceCommunicationType);
                        ret = samUpgrade || dispatcherUpgrade;
                    }
                }
                return ret;
            }
        }

        /// <summary>
        /// Each allow flag is passed to the matching ShouldPerform check, which lets an identical
        /// version count as upgradable. The results are stored in the m_has fields and ORed into
        /// the return value. It returns false whenever the firmware download has not completed.
        /// </summary>
        public bool HasNativeFwUpgrade(bool allowIdenticalSamUpgrade, bool allowIdenticalDispatcherUpgrade, bool allowIdenticalSmartModuleUpgrade, bool allowIdenticalNordicUpgrade)
        {
            bool ret = false;
            if (m_deviceContext.IsFWDownloadDone)
            {
                // An upgrade already in progress short-circuits to true, but only after the
                // download check, so that check wins.
                if (IsUpgrading)
                {
                    return true;
                }

                // Unlike HasNonOverridenNativeFwUpgradeAvailable, this reads CoreBoardInfo without
                // a null test, so it expects board info from a completed inspection.
                var boardRev = m_currentReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev;

                if (boardRev.Value == CoreBoardRev.EnumType.IDS_R8_ARTEMIS_BOARD_REV_NFC_STD)
                {
                    // The dispatcher result is stored as the core upgrade flag; HasNativeFwUpgrade
                    // uses dispatcher and core to mean the same thing here.
                    m_hasCoreUpgradeAvailable = m_currentReaderInfo.ShouldPerformDispatcherUpgrade(allowIdenticalDispatcherUpgrade, Firmwares.NFCDispatcherFirmwareInfo.FirmwareVersion, m_deviceContext.DeviceInfo.DeviceCommunicationType);              
                    m_hasSmartModuleUpgradeAvailable = m_currentReaderInfo.ShouldPerformSmartModuleUpgrade(allowIdenticalSmartModuleUpgrade, Firmwares.NewWriteAPIViaSamModuleFirmwareInfo.FirmwareVersion);
                    m_hasSamUpgradeAvailable = m_currentReaderInfo.ShouldPerformSAMUpgrade(allowIdenticalSamUpgrade, Firmwares.PostR8NFCSamFirmwareInfo.FirmwareVersion, m_deviceContext.DeviceInfo.DeviceCommunicationType);                
                    m_hasNordicRF51UpgradeAvailable = m_currentReaderInfo.ShouldPerformNordicRF51Upgrade(allowIdenticalNordicUpgrade, Firmwares.NRF51FirmwareInfo.FirmwareVersion, m_deviceContext.DeviceInfo.DeviceCommunicationType);
                    m_hasNordicRF52UpgradeAvailable = m_currentReaderInfo.ShouldPerformNordicRF52Upgrade(allowIdenticalNordicUpgrade, Firmwares.NRF52FirmwareInfo.FirmwareVersion, m_deviceContext.DeviceInfo.DeviceCommunicationType);

                    ret = m_hasCoreUpgradeAvailable || m_hasSmartModuleUpgradeAvailable || m_hasSamUpgradeAvailable || m_hasNordicRF51UpgradeAvailable || m_hasNordicRF52UpgradeAvailable;
                }
                else if (boardRev.Value == CoreBoardRev.EnumType.IDS_R8_ARTEMIS_BOARD_REV_BLE_STD)
                {               
                    // For this board only the SAM and nRF51 fields are rewritten. The other fields
                    // keep their earlier values but do not count toward the return value.
                    m_hasSamUpgradeAvailable = m_currentReaderInfo.ShouldPerformSAMUpgrade(allowIdenticalSamUpgrade, Firmwares.PostR8BLESamFirmwareInfo_RevF.FirmwareVersion, m_deviceContext.DeviceInfo.DeviceCommunicationType);                  
                    m_hasNordicRF51UpgradeAvailable = m_currentReaderInfo.ShouldPerformNordicRF51Upgrade(allowIdenticalNordicUpgrade, Firmwares.NRF51FirmwareInfo_RevF.FirmwareVersion, m_deviceContext.DeviceInfo.DeviceCommunicationType);               
                    ret = m_hasSamUpgradeAvailable || m_hasNordicRF51UpgradeAvailable;
                }
                else if (boardRev.Value == CoreBoardRev.EnumType.IDS_R8_ARTEMIS_BOARD_REV_BLE_EUREKA)
                {
                    m_hasSamUpgradeAvailable = m_currentReaderInfo.ShouldPerformSAMUpgrade(allowIdenticalSamUpgrade, Firmwares.PostR8BLESamFirmwareInfo_RevF_Eureka.FirmwareVersion, m_deviceContext.DeviceInfo.DeviceCommunicationType);
                    m_hasNordicRF51UpgradeAvailable = m_currentReaderInfo.ShouldPerformNordicRF51Upgrade(allowIdenticalNordicUpgrade, Firmwares.NRF51FirmwareInfo_RevF_Eureka.FirmwareVersion, m_deviceContext.DeviceInfo.DeviceCommunicationType);
                    ret = m_hasSamUpgradeAvailable || m_hasNordicRF51UpgradeAvailable;
                }
                else if (boardRev.Value == CoreBoardRev.EnumType.IDS_R8_ARTEMIS_BOARD_REV_BLE_STINGRAY)
                {
                    m_hasSamUpgradeAvailable = m_currentReaderInfo.ShouldPerformSAMUpgrade(allowIdenticalSamUpgrade, Firmwares.BLESamFirmwareInfoRevFStingray.FirmwareVersion, m_deviceContext.DeviceInfo.DeviceCommunicationType);
                    m_hasNordicRF52UpgradeAvailable = m_currentReaderInfo.ShouldPerformNordicRF51Upgrade(allowIdenticalNordicUpgrade, Firmwares.NRF52CoreGeckoKeypadFirmwareInfo_RevFStingray.FirmwareVersion, m_deviceContext.DeviceInfo.DeviceCommunicationType);
                    ret = m_hasSamUpgradeAvailable || m_hasNordicRF52UpgradeAvailable;
                }
                else if (boardRev.Value == CoreBoardRev.EnumType.IDS_R8_ARTEMIS_BOARD_REV_NFC_EUREKA || boardRev.Value == CoreBoardRev.EnumType.IDS_R8_ARTEMIS_BOARD_REV_NFC_GARDEN || boardRev.Value == CoreBoardRev.EnumType.IDS_R8_ARTEMIS_BOARD_REV_NFC_QUARK || boardRev.Value == CoreBoardRev.EnumType.IDS_R8_ARTEMIS_BOARD_REV_NFC_STANDALONE)
                {
                    // Zaldavel dispatcher and SAM images. The return value is their OR, for
                    // example a newer SAM image alone makes it true.
                    m_hasCoreUpgradeAvailable = m_currentReaderInfo.ShouldPerformDispatcherUpgrade(allowIdenticalDispatcherUpgrade, Firmwares.NFCDispatcherFirmwareInfo_Zaldavel.FirmwareVersion, m_deviceContext.DeviceInfo.DeviceCommunicationType);                
                    m_hasSamUpgradeAvailable = m_currentReaderInfo.ShouldPerformSAMUpgrade(allowIdenticalSamUpgrade, Firmwares.PostR8NFCSamFirmwareInfo_Zaldavel.FirmwareVersion, m_deviceContext.DeviceInfo.DeviceCommunicationType);
                    ret = m_hasCoreUpgradeAvailable || m_hasSamUpgradeAvailable;
                }
            }
            return ret;
        }


        /// <summary>
        /// Compares LinearFreeMem from the last enumeration with TOTAL_CONTAINER_LINEAR_MEMORY. Any
        /// exception raised while computing the percentage is caught and yields false.
        /// </summary>
        public bool IsFreeSpaceAvailableFwUpgrade()
        {

            try
            {
                // Worked example: LinearFreeMem 6144 gives 6144 / 122880 × 100 = 5, which is true;
                // 2048 gives about 1.67, which is false.
                double freeSpacePercentage = ((((double)persistentInfo.LinearFreeMem) / TOTAL_CONTAINER_LINEAR_MEMORY) * 100);

                if (freeSpacePercentage > 3)
                {
                    // LinearFreeMem is more than 3% of RAM size assigned for assemblies
                    return true;
                }

                // LinearFreeMem is 3% or less of RAM size assigned for assemblies
                return false;

            }
            catch(Exception ex)
            {

            }
            return false;
        }

        /// <summary>
        /// Skipped when the engine id is null. Otherwise a non-empty cached list under
        /// AssembliesLoadingStatus for that id marks an assemblies upgrade as in progress and
        /// available.
        /// </summary>
        private async Task CheckAssembliesLoadingOngoing()
        {
            if (m_currentReaderInfo.ComputedFinalElbetoAdminEngineId != null)
            {
                var originResidentAssemblies = await m_cacheManagementService.GetCacheAsHexStringList(m_currentReaderInfo.ComputedFinalElbetoAdminEngineId, CacheKey.AssembliesLoadingStatus);
                if (originResidentAssemblies.Count > 0)
                {
                    m_isUpgradingSamAssemblies = true;
                    m_hasAssembliesUpgradeAvailable = true;
                }  
            }
        }   
        
        /// <summary>
        /// Updates the shared GenericProgress in place and reports that same object. A null
        /// progress sink only skips the report.
        /// </summary>
        private static void UpgradeProgress(IProgress<GenericProgress> progress, GenericProgress gp, int percentage)
        {
            gp.PercentComplete = percentage;
            progress?.Report(gp);
        }

        /// <summary>
        /// PayloadUtils chooses how many leading transport bytes to drop for the current
        /// communication type. The rest is hex-encoded after twelve zero characters before
        /// decoding. Example: a 20-byte reply with offset 4 yields 12 + 32 = 44 characters.
        /// </summary>
        private string BuildArtemisMessage(byte[] message)
        {
            var offset = PayloadUtils.GetPayloadOffset(m_readerConnector.DeviceContext.DeviceInfo.DeviceCommunicationType, message);
            return "000000000000" + Util.ByteArrayToHexString(message, offset, message.Length - offset);
        }

        /// <summary>
        /// Every request helper follows the same order: await ReceiveInputFromReader, then
        /// ExchangeWithGetResponse, then decode through BuildArtemisMessage. A reply without the
        /// expected SamResponse2 parts throws, and the run treats that as fatal unless the
        /// connector classes it as link loss.
        /// </summary>
        private async Task<InterpreterPersistentMemoryInfo> GetPersistentInfoAsync()
        {
            await m_readerConnector.ReceiveInputFromReader();

            byte[] response = await m_readerConnector.ExchangeWithGetResponse(GET_INTERPRETER_PERSISTENT_INFO);

            return MessageBuilder.Create().Decode<Payload>(BuildArtemisMessage(response)).Response.SamResponse2.ResponseInterpreter.PersistentMemoryInfo;
        }

        /// <summary>
        /// Routed through DisplaySam, Mobile and DisplaySam. Only Response is null-checked, so a
        /// missing response gives null, but a response without SamResponse2 throws.
        /// </summary>
        private async Task<PersistentStoreInfo> GetPersistentStoreInfoAsync()
        {
            var payload = new Payload
            {
                SamCommand = new SAMCommand
                {
                    SamCommandGetPersistentStoreInfo = new NoArgument()
                }
            };

            var artemisMsg = MessageBuilder.Create()
                .WithRoute(NodeID.EnumType.DisplaySam, NodeID.EnumType.Mobile,
                    NodeID.EnumType.DisplaySam)
                .Build(payload);

            await m_readerConnector.ReceiveInputFromReader();

            byte[] response = await m_readerConnector.ExchangeWithGetResponse(Util.HexStringToByteArray(artemisMsg));
            var readerinfo = MessageBuilder.Create().Decode<Payload>(BuildArtemisMessage(response));
            return readerinfo.Response?.SamResponse2.ResponsePersistentStoreInfo;
        }

        /// <summary>
        /// Writes the slot index into the shared SEGMENT_PAYLOAD and then builds from it, so the
        /// build must follow the assignment within the same call.
        /// </summary>
        private async Task<InterpreterSegmentInfo> GetSegmentDetailsAsync(int segNumber)
        {
            SEGMENT_PAYLOAD.SamCommand.SamCommandInterpreter.GetSegmentInfo = segNumber;

            var artemisMsg = MessageBuilder.Create()
                .WithRoute(NodeID.EnumType.DisplaySam, NodeID.EnumType.Mobile,
                    NodeID.EnumType.DisplaySam)
                    .Build(SEGMENT_PAYLOAD);

            await m_readerConnector.ReceiveInputFromReader();

            byte[] response = await m_readerConnector.ExchangeWithGetResponse(Util.HexStringToByteArray(artemisMsg));

            return MessageBuilder.Create().Decode<Payload>(BuildArtemisMessage(response)).Response.SamResponse2.ResponseInterpreter.SegmentInfo;
        }

        /// <summary>
        /// Asks the interpreter for one assembly's details by hive code and wraps the decoded
        /// AssemblyInfo in a ResidentAssemblyInfo.
        /// </summary>
        private async Task<ResidentAssemblyInfo> GetResidentAssemblyInfoFromHivecode(uint hiveCode)
        {
            var payload = new Payload
            {
                SamCommand = new SAMCommand
                {
                    SamCommandInterpreter = new InterpreterCommand
                    {
                        GetAssemblyInfo = hiveCode
                    }
                }
            };

            var artemisMsg = MessageBuilder.Create()
                        .WithRoute(NodeID.EnumType.DisplaySam, NodeID.EnumType.Mobile,
                            NodeID.EnumType.DisplaySam)
                            .Build(payload);

            await m_readerConnector.ReceiveInputFromReader();

            byte[] response = await m_readerConnector.ExchangeWithGetResponse(Util.HexStringToByteArray(artemisMsg));

            return new ResidentAssemblyInfo(MessageBuilder.Create().Decode<Payload>(BuildArtemisMessage(response))
                                            .Response.SamResponse2.ResponseInterpreter.AssemblyInfo);
        }

        /// <summary>
        /// Lower-cases the name with the invariant culture, so any casing matches. Names on the
        /// list are counted during enumeration but not added to ResidentAssemblies.
        /// </summary>
        private bool IsKnownInterface(string assemblyName)
        {
            string assemblyNameLowerCase = assemblyName.ToLowerInvariant();

            switch (assemblyNameLowerCase)
            {
                case "quarofen.uhfnodeinterface":
                case "quarofen.lfnodeinterface":
                case "quarofen.osdpnodeinterface":
                case "quarofen.soundnodeinterface":
                case "quarofen.outputnodeinterface":
                case "quarofen.lcdnodeinterface":
                case "quarofen.keypadnodeinterface":
                case "quarofen.bionodeinterface":
                case "quarofen.magstripenodeinterface":
                case "quarofen.contactnodeinterface":
                case "quarofen.blenodeinterface":
                case "quarofen.lm3532nodeinterface":
                case "quarofen.oempingerinterface":
                    return true;
            }

            return false;
        }


        /// <summary>
        /// Replaces ResidentAssemblies with an empty list before any early return, so legacy or
        /// SAM-less readers end with an empty list rather than null. Slot progress is spread
        /// between startProgress and endProgress.
        /// </summary>
        private async Task EnumerateAssembliesAvailable(IProgress<GenericProgress> progress, GenericProgress gp, int startProgress, int endProgress)
        {
            m_currentReaderInfo.ResidentAssemblies = new List<ResidentAssemblyInfo>();

            if(m_readerConnector.IsLegacyReader)
            {
                return;
            }

            if(m_currentReaderInfo.FirmwareInfo.Sam == null)
            {
                return;
            }

            if(m_readerConnector.IsUsingUart)
            {
                // Over UART, sets a 10000 ms auto-reset delay before the slot walk.
                await m_readerConnector.SetAutoResetDelayAsync(10000);
            }

            // The two post-increments move the range start. With 80 and 99, it reports 80, then
            // 81, and the loop then spreads from 82 up to 99.
            UpgradeProgress(progress, gp, startProgress++);
            persistentInfo = await GetPersistentInfoAsync();
            UpgradeProgress(progress, gp, startProgress++);

            if (persistentInfo.AllocatedSlotNumber > 0)
            {
                int allocatedSlots = 0;
                // Progress step for each visited segment. Example: 80–99 with 17 allocated slots
                // gives (99 − 82) / 17 = 1.0.
                float increment = (((float)(endProgress - startProgress)) / ((float)persistentInfo.AllocatedSlotNumber));
                float incrementSum = 0.0F;

               

                // The loop walks the slot table from index 0 and stops early once the count of
                // assembly slots found reaches AllocatedSlotNumber, or at the last slot of
                // TotalSlotNumber. Free slots in between are not counted.
                for(var segNumber = 0; segNumber < persistentInfo.TotalSlotNumber; segNumber ++)
                {
                    // Marks the final slot of the table so the walk ends there even if fewer
                    // assemblies than AllocatedSlotNumber were found.
                    bool lastRequest = segNumber == (persistentInfo.TotalSlotNumber - 1);

                    // This test runs before the request, so the slot after the last counted
                    // assembly is still fetched. With AllocatedSlotNumber 2 and assemblies in
                    // slots 0 and 1, slot 2 is requested and then the loop breaks.
                    if (allocatedSlots == persistentInfo.AllocatedSlotNumber)
                    {
                        lastRequest = true;
                    }

                    var segmentInfo = await GetSegmentDetailsAsync(segNumber);           
                    if (segmentInfo.Type == 1) //Type 1 == segment of asm type
                    {
                        // Looks up the bundled asset by hive code. Unknown assemblies, and known
                        // ones that are not listed interfaces, get a full info request and are
                        // recorded with the asset attached, which may be null.
                        var assetInfo = Firmwares.LookupAssetAssemblyFromEncodedName((uint)segmentInfo.HiveCode, m_currentReaderInfo.HardwareInfo.CoreBoardInfo, false);
                        if (assetInfo == null || !IsKnownInterface(assetInfo.AssemblyName))
                        {
                            var assemblyInfo = await GetResidentAssemblyInfoFromHivecode((uint)segmentInfo.HiveCode);

                            assemblyInfo.AssociatedAsset = assetInfo;
                            m_currentReaderInfo.ResidentAssemblies.Add(assemblyInfo);
                        }

                        // Counted whether or not it was added to ResidentAssemblies, because the
                        // count is matched against AllocatedSlotNumber.
                        ++allocatedSlots;
                    }

                    incrementSum += increment;
                    // Casting to int truncates, so a step of 0.5 advances the reported percentage
                    // only every second segment.
                    UpgradeProgress(progress, gp, (int)(startProgress + incrementSum));

                    if(lastRequest)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// A shorter inspection that reads the SAM version, BLE support and core version and caches
        /// the core version. It returns NordicFwUpgrade when the core firmware is older than the
        /// Stingray nRF52 image version. It leaves m_canUseSnmpMessage, assemblies and
        /// configuration items untouched.
        /// </summary>
        public async Task<ProcessNavigation> QuickInspectionAsync(IProgress<GenericProgress> progress, CancellationToken token = default)
        {         
            m_log.Print(" InspectionService RunAsync ", "RunAsync ");

            Reset();

            GenericProgress gp = new GenericProgress();

            bool fatalError = false;

            // Each pass restarts from the connecting stage. Only a non-link-loss exception sets
            // fatalError and ends the loop.
            do
            {
                fatalError = false;
                try
                {
                    gp.IsDeterministic = false;
                    gp.MainTitle = AppResources.Connecting;
                    gp.MoreInformation = string.Empty;
                    progress?.Report(gp);

                    //Wait until reader reveals itself.
                    //All operations until InspectionSelectedOperation.ReadyForDiscovery have been executed.
                    var op = await WaitForDiscoverySelectionAsync(progress, token);

                    m_log.Info(LOG_SENDER, "Selected operation = " + op.ToString());
                 
                    switch (op)
                    {                     
                        case InspectionSelectedOperation.ReadyForDiscovery:
                            {
                                gp.IsDeterministic = true;
                                gp.MainTitle = AppResources.InspectingReadersState;

                                // Over UART it suspends autonomous mode with the long delay;
                                // otherwise it reads system info through the Seos admin card app
                                // session.
                                if (m_readerConnector.IsUsingUart)
                                {
                                    //Next operation will trigger auto reset, while reader is still connected to admin...
                                    await m_readerConnector.SuspendAutonomousModeAsync(AUTO_RESET_DELAY_IN_MILLISECONDS);
                                }
                                else
                                {
                                    await ReceiveSystemInfoDataFromSeosAdminCardAppAsync();
                                }

                                //Read status including core info... 10% completed
                                UpgradeProgress(progress, gp, 10);
                                await m_readerConnector.GetSamVersionAsync(true);//Get the SAM from the reader for doing provisioning

                                await m_readerConnector.HasHwBleSupport(true);

                                //Save the cache the reader info from reader
                                var coreVersionInfo = await m_readerConnector.GetCoreVersionAsync(true);//Get the Core Info from the reader for doing provisioning

                                // Caches only the firmware id and major and minor version of the
                                // core.
                                await m_localCache.SaveCoreFirmwareInfoInLocalCache(new CachedCoreInfo(coreVersionInfo.FirmwareId, coreVersionInfo.Version.Major, coreVersionInfo.Version.Minor));

                                UpgradeProgress(progress, gp, 100);

                                // Set before finalization, so a link loss after this point makes
                                // the retried wait return LegacyExit on the next operation
                                // selector instead of reading again.
                                m_discoveryComplete = true;

                                gp.IsDeterministic = false;
                                gp.MainTitle = AppResources.FinalizingInspection;
                                progress?.Report(gp);

                                
                                // UART readers resume autonomous mode only when the SAM is R8 or
                                // later; others just log a warning. Non-UART readers end the admin
                                // card session.
                                if (m_readerConnector.IsUsingUart)
                                {
                                    if (Versions.IsR8OrLaterSAM(new CachedSamInfo(m_currentReaderInfo.FirmwareInfo.Sam.FirmwareId,
                                                   m_currentReaderInfo.FirmwareInfo.Sam.Version.Major,
                                                   m_currentReaderInfo.FirmwareInfo.Sam.Version.Minor)) == true)
                                    {
                                        await m_readerConnector.CancelAutoResetAndResumeAutonomousModeAsync();
                                    }
                                    else
                                    {
                                        m_log.Warning(LOG_SENDER, "R7 reader so not doing resume autonomus mode");
                                    }
                                }
                                else
                                {
                                    await TerminateSeosAdminCardAppSessionAsync();
                                }

                                await m_readerConnector.ReleaseConnection();

                                // Compares the core version read during this pass with the
                                // Stingray nRF52 image version and routes older cores to the
                                // Nordic upgrade step.
                                if (m_readerConnector.DeviceContext.ReaderInfo.FirmwareInfo.Core.Version < Firmwares.NRF52CoreGeckoKeypadFirmwareInfo_RevFStingray.FirmwareVersion)
                                {
                                    return ProcessNavigation.NordicFwUpgrade;
                                }

                                return ProcessNavigation.Complete;
                            }
                        // Discovery already happened in this run, so only the connection is
                        // released.
                        case InspectionSelectedOperation.LegacyExit:
                            {
                                await m_readerConnector.ReleaseConnection();
                                return ProcessNavigation.Complete;
                            }

                        // Recording the mode makes IsUpgrading true. The reader gets 6A82 and the
                        // run still reports Complete.
                        case InspectionSelectedOperation.IsInSamNativeFwUpgradeMode:
                            {
                                m_isUpgradingSamNativeFw = true;

                                await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_6A82);
                                await m_readerConnector.ReleaseConnection();

                                return ProcessNavigation.Complete;
                            }

                        case InspectionSelectedOperation.IsInCoreNativeFwUpgradeMode:
                            {
                                m_isUpgradingCoreNativeFw = true;

                                await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_6A82);
                                await m_readerConnector.ReleaseConnection();

                                return ProcessNavigation.Complete;
                            }

                        case InspectionSelectedOperation.IsInNRFBLESpecialFwUpgradeMode:
                            {
                                m_isUpgradingNRFNativeFw = true;

                                await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_6A82);
                                await m_readerConnector.ReleaseConnection();

                                return ProcessNavigation.Complete;
                            }
                        // Any other operation value gets 6A82 and yields NotApplicable.
                        default:
                            {
                                await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_6A82);

                                await m_readerConnector.ReleaseConnection();

                                return ProcessNavigation.NotApplicable;
                            }
                    }
                }
                catch (OperationCanceledException)
                {
                    // Cancellation leaves without releasing the connection.
                    throw;
                }
                catch (Exception e)
                {
                    // Unlike RunAsync, a link loss here retries without raising
                    // PresentDeviceToReader.
                    if (!m_readerConnector.IsLinkLossException(e))
                    {
                        m_log.Exception(LOG_SENDER, e);
                        fatalError = true;
                    }
                }
            }
            while (!fatalError);

            // Reached only after a non-link-loss failure; the connection is released before
            // reporting FatalError.
            await m_readerConnector.ReleaseConnection();
            return ProcessNavigation.FatalError;
        }

        /// <summary>
        /// Full inspection: besides the core and SAM versions, it probes hardware features, reads
        /// SNMP configuration items and enumerates assemblies. Its duration and the resulting
        /// upgrade state go to telemetry in the finally block, which also runs on cancellation.
        /// </summary>
        public async Task<ProcessNavigation> RunAsync(IProgress<GenericProgress> progress, CancellationToken token = default)
        {
            m_log.Print(" InspectionService RunAsync ", "RunAsync ");
            Reset();      

            // The handle is passed back to StopTrackTime in the finally block.
            object discoveryTrackHandle = m_appInsights.StartTrackTime("Discovery");

            try
            {
                GenericProgress gp = new GenericProgress();

                bool fatalError = false;

                do
                {
                    fatalError = false;
                    try
                    {
                        gp.IsDeterministic = false;
                        gp.MainTitle = AppResources.Connecting;
                        gp.MoreInformation = string.Empty;
                        progress?.Report(gp);

                        //Wait until reader reveals itself.
                        //All operations until InspectionSelectedOperation.ReadyForDiscovery have been executed.
                        var op = await WaitForDiscoverySelectionAsync(progress, token);

                        m_log.Info(LOG_SENDER, "Selected operation = " + op.ToString());

                        switch (op)
                        {
                            case InspectionSelectedOperation.ReadyForDiscovery:
                                {
                                    gp.IsDeterministic = true;
                                    gp.MainTitle = AppResources.InspectingReadersState;

                                    if (m_readerConnector.IsUsingUart)
                                    {
                                        //Next operation will trigger auto reset, while reader is still connected to admin...
                                        await m_readerConnector.SuspendAutonomousModeAsync(AUTO_RESET_DELAY_IN_MILLISECONDS);
                                    }
                                    else
                                    {
                                        await ReceiveSystemInfoDataFromSeosAdminCardAppAsync();
                                    }

                                    //Read status including core info... 10% completed
                                    UpgradeProgress(progress, gp, 10);

                                    // Three configuration items are read before any version query;
                                    // the boolean arguments are passed as given.
                                    await m_readerConnector.GetConfigurationItemValue("030107020205", true, true);
                                    await m_readerConnector.GetConfigurationItemValue("030107015F", true, true);
                                    await m_readerConnector.GetConfigurationItemValue("030107020206", true, true);

                                    //Get the Core Info from the reader for doing provisioning
                                    var coreVersionInfo =   await m_readerConnector.GetCoreVersionAsync();
                                    // Board info is read right after the core version and cached
                                    // together with it below.
                                    var coreBoardInfo = await m_readerConnector.GetCoreBoardInfoAsync();

                                    await m_localCache.SaveCoreBoardInfoInLocalCache(new CachedCoreBoardInfo(
                                                                                                             coreBoardInfo.BoardRev.Value, 
                                                                                                             coreBoardInfo.BoardType.Value));

                                    await m_localCache.SaveCoreFirmwareInfoInLocalCache(new CachedCoreInfo(
                                                                                            coreVersionInfo.FirmwareId, 
                                                                                            coreVersionInfo.Version.Major, 
                                                                                            coreVersionInfo.Version.Minor));


                                    UpgradeProgress(progress, gp, 12);

                                    // Only these three CPU types query the SAM. Any other CPU
                                    // skips straight to 100%, leaving m_canUseSnmpMessage, the
                                    // persistent store info and ResidentAssemblies as they were.
                                    if (coreVersionInfo.CPUType.Value == CoreCPUType.EnumType.IDS_R8_ARTEMIS_SAM_SAMA5 || coreVersionInfo.CPUType.Value == CoreCPUType.EnumType.IDS_R8_ARTEMIS_CPU_IMX233 || coreVersionInfo.CPUType.Value == CoreCPUType.EnumType.IDS_R8_ARTEMIS_SAM_5L)
                                    {
                                        var residentSAMVersionInfo = await m_readerConnector.GetSamVersionAsync();

                                        // Hardware probing and SAM caching apply only to SAMA5 and
                                        // 5L. IMX233 goes on directly to the engine id and SNMP
                                        // steps.
                                        if(coreVersionInfo.CPUType.Value == CoreCPUType.EnumType.IDS_R8_ARTEMIS_SAM_SAMA5 || coreVersionInfo.CPUType.Value == CoreCPUType.EnumType.IDS_R8_ARTEMIS_SAM_5L)
                                        {
                                            await m_localCache.SaveResidentSAMVersionInfoInLocalCache(residentSAMVersionInfo);
                                            // FirmwareId comes from the returned SAM version,
                                            // while major and minor are read from
                                            // m_currentReaderInfo's SAM info.
                                            await m_localCache.SaveSamFirmwareInfoInLocalCache(new CachedSamInfo(residentSAMVersionInfo.FirmwareId,
                                                                                    m_currentReaderInfo.FirmwareInfo.Sam.Version.Major,
                                                                                    m_currentReaderInfo.FirmwareInfo.Sam.Version.Minor));
                                            // Only 5L readers fetch feature OIDs, property
                                            // versions, central parameters, serial number,
                                            // device-management UUID and the EV3 value.
                                            if (coreVersionInfo.CPUType.Value == CoreCPUType.EnumType.IDS_R8_ARTEMIS_SAM_5L)
                                            {
                                                await m_readerConnector.GetFeatureOIDAsync();
                                                await m_readerConnector.GetPropertyVersionListValue();
                                                await m_readerConnector.GetCentralParameterDataAsync();
                                                await m_readerConnector.GetProductSerialNumberAsync(true);
                                                await m_readerConnector.GetDeviceManagementUUID(true);
                                                await m_readerConnector.GetEV3Value(true);
                                            }
                                            UpgradeProgress(progress, gp, 14);

                                            bool hasExternalComponentsSupport = await m_readerConnector.HasExternalComponentsSupport();

                                            UpgradeProgress(progress, gp, 15);

                                            bool hasHwSmartModuleSupport = false;

                                            // A 5L with external components is marked as
                                            // OSDP-capable directly. Every other case probes the
                                            // smart module, and probes OSDP for BLE boards or when
                                            // a smart module is present.
                                            if (hasExternalComponentsSupport && coreVersionInfo.CPUType.Value == CoreCPUType.EnumType.IDS_R8_ARTEMIS_SAM_5L)
                                            {
                                                m_deviceContext.ReaderInfo.HardwareInfo.OSDP = FeatureState.HasSupport;
                                            }
                                            else
                                            {
                                                hasHwSmartModuleSupport = await m_readerConnector.HasHwSmartModuleSupport();
                                                if (m_deviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardType.Value == CoreBoardType.EnumType.IDS_R8_ARTEMIS_BOARD_TYPE_BLE)
                                                {
                                                    await m_readerConnector.HasHwOsdpSupport();
                                                }
                                                if (hasHwSmartModuleSupport)
                                                {
                                                    await m_readerConnector.HasHwOsdpSupport();
                                                    // Caches the smart-module major and minor version
                                                    // taken from the device context's firmware info.
                                                    await m_localCache.SaveSmartModuleFirmwareInfoInLocalCache(new CachedSmartModuleInfo(m_deviceContext.ReaderInfo.FirmwareInfo.SmartModule.Major, m_deviceContext.ReaderInfo.FirmwareInfo.SmartModule.Minor));
                                                }
                                            }
                                            UpgradeProgress(progress, gp, 16);

                                            await m_readerConnector.HasHwLfSupport();                                            

                                            UpgradeProgress(progress, gp, 18);

                                            // The OEM pinger is probed only on BLE boards that
                                            // also report external-component support.
                                            if (coreBoardInfo.BoardType.Value == CoreBoardType.EnumType.IDS_R8_ARTEMIS_BOARD_TYPE_BLE)
                                            {

                                            if (hasExternalComponentsSupport)
                                            {
                                                await m_readerConnector.HasHwOemPingerSupport();
                                            }
                                            }
                                            UpgradeProgress(progress, gp, 20);

                                            // NFC boards probe keypad, UHF and side-car. Contact,
                                            // magstripe, biometric and LCD are probed only with a
                                            // side-car, while LM3532 and sound are probed for
                                            // every NFC board.
                                            if (coreVersionInfo.BoardType.Value == CoreBoardType.EnumType.IDS_R8_ARTEMIS_BOARD_TYPE_NFC)
                                            {
                                                await m_readerConnector.HasHwKeypadSupport();

                                                UpgradeProgress(progress, gp, 22);

                                                await m_readerConnector.HasHwUhfSupport();

                                                UpgradeProgress(progress, gp, 24);

                                                var hasSideCar = await m_readerConnector.HasHwSideCarSupport();

                                                UpgradeProgress(progress, gp, 26);

                                                if (hasSideCar)
                                                {
                                                    await m_readerConnector.HasHwContactSupport();

                                            UpgradeProgress(progress, gp, 28);

                                                    await m_readerConnector.HasHwMagSupport();

                                                    UpgradeProgress(progress, gp, 30);

                                            await m_readerConnector.HasHwBioSupport();

                                            UpgradeProgress(progress, gp, 32);

                                            await m_readerConnector.HasHwLcdSupport();

                                            UpgradeProgress(progress, gp, 34);
                                        }
                                         
                                        await m_readerConnector.HasHwLm3532Support();

                                                await m_readerConnector.HasHwSoundSupport();

                                            }
                                            // BLE support is probed again only with external
                                            // components, passing false where QuickInspectionAsync
                                            // passes true.
                                            if (hasExternalComponentsSupport)
                                            {
                                                await m_readerConnector.HasHwBleSupport(false);

                                            UpgradeProgress(progress, gp, 36);
                                            }
                                        }

                                        //Get from Enumerate SDS
                                        await m_readerConnector.GetComputedFinalElbetoAdminEngineId();

                                        // By here every SAM-bearing CPU has fetched the computed
                                        // admin engine id, which later keys the assembly caches.
                                        UpgradeProgress(progress, gp, 40);

                                        // This is the only place m_canUseSnmpMessage is written,
                                        // and it decides whether the configuration block below
                                        // runs.
                                        m_canUseSnmpMessage = await m_readerConnector.CanUseSnmpMessage();

                                        //Get ICE number from EAF
                                        //It is necessary to get it before getting the other config items because of a reduced memory space issue in the SAM 
                                        await m_readerConnector.GetIceNumberAsync(true);

                                        // Reads the data-model list, keyset KCVs, the Seos report
                                        // item and several configurations, reporting 45% to 75%
                                        // along the way.
                                        if (m_canUseSnmpMessage)
                                        {
                                            await m_readerConnector.GetDataModelVsProtocolListR8Async();

                                            UpgradeProgress(progress, gp, 45);

                                            //0104 kvc
                                            var picopassBook0PageKeyRefKCV = await m_readerConnector.GetConfigurationItemKcv("0104");
                                            //0100 kvc
                                            var picopassBook1PageSecuritySettingsKCV = await m_readerConnector.GetConfigurationItemKcv("0100");
                                            // Both KCVs must be present and must match the same
                                            // version's pair to set V1 or V2. A mixed or unknown
                                            // pair leaves standardKeysetVersion as it was.
                                            if (picopassBook0PageKeyRefKCV != null && picopassBook1PageSecuritySettingsKCV != null)
                                            {
                                                if (Util.Compare(picopassBook1PageSecuritySettingsKCV, Constants.KCV.STD_V1_KEYSET_KCV_for_0100) && Util.Compare(picopassBook0PageKeyRefKCV, Constants.KCV.STD_V1_KEYSET_KCV_for_0104))
                                                {
                                                    m_currentReaderInfo.standardKeysetVersion = StandardKeysetVersion.V1;
                                                }
                                                else if (Util.Compare(picopassBook1PageSecuritySettingsKCV, Constants.KCV.STD_V2_KEYSET_KCV_for_0100) && Util.Compare(picopassBook0PageKeyRefKCV, Constants.KCV.STD_V2_KEYSET_KCV_for_0104))
                                                {
                                                    m_currentReaderInfo.standardKeysetVersion = StandardKeysetVersion.V2;
                                                }
                                            }

                                            
                                            // Yes only when the returned bytes equal the start of
                                            // SEOS_VISUAL_END_REPORT over their own length. No
                                            // when they differ or nothing came back.
                                            var seosAVReport = await m_readerConnector.GetConfigurationItemKcv("030107020203");
                                            if (seosAVReport != null)
                                            {
                                                bool areEqual = Util.Compare(seosAVReport, 0, Constants.KCV.SEOS_VISUAL_END_REPORT, 0, seosAVReport.Length);
                                                m_currentReaderInfo.IsSeosAVDistinct = areEqual ? MultiStateBoolean.Yes : MultiStateBoolean.No;
                                            }
                                            else
                                            {
                                                m_currentReaderInfo.IsSeosAVDistinct = MultiStateBoolean.No;
                                            }

                                            UpgradeProgress(progress, gp, 50);

                                            UpgradeProgress(progress, gp, 55);

                                            await m_readerConnector.GetSeosAdminCardAppConfigurationAsync(true);

                                            UpgradeProgress(progress, gp, 60);

                                            await m_readerConnector.GetSeosPACSConfigurationAsync(true);

                                            UpgradeProgress(progress, gp, 65);

                                            await m_readerConnector.GetMediaOutputAsync();

                                            UpgradeProgress(progress, gp, 70);

                                            await m_readerConnector.GetOsdpConfigurationAsync();

                                            UpgradeProgress(progress, gp, 75);
                                        }

                                        // Read for every SAM-bearing CPU whether or not SNMP is
                                        // available; the value can be null when the reply has no
                                        // Response.
                                        m_currentReaderInfo.persistentStoreInfo = await GetPersistentStoreInfoAsync();

                                        // Only SAMA5 readers enumerate assemblies and evaluate
                                        // OSDP assembly presence and loading state.
                                        if (coreVersionInfo.CPUType.Value == CoreCPUType.EnumType.IDS_R8_ARTEMIS_SAM_SAMA5)
                                        {
                                            // If the reader is BLE and USB then assemblies won't be loaded and there won't be an adminEngineId. Therefore delete the ResidentAssembliesListCache from cache
                                            if (m_deviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardType.Value == CoreBoardType.EnumType.IDS_R8_ARTEMIS_BOARD_TYPE_BLE && m_deviceContext.DeviceInfo.DeviceCommunicationType == DeviceCommunicationType.USB)
                                            {
                                                await m_cacheManagementService.DeleteCache(m_currentReaderInfo.ComputedFinalElbetoAdminEngineId, CacheKey.ResidentAssembliesList);
                                            }

                                            //Enumerate assemblies 80...99 (19 progresses) - EAF SDS
                                            await EnumerateAssembliesAvailable(progress, gp, 80, 99);

                                            // osdpnodeimplementation is not in the
                                            // IsKnownInterface list, so when resident it stays in
                                            // ResidentAssemblies and is found here by a
                                            // case-insensitive match.
                                            m_currentReaderInfo.OSDPInfo.IsAssemblyPresent = m_currentReaderInfo.ResidentAssemblies.Find(asm => asm.Name.ToLowerInvariant() == "quarofen.osdpnodeimplementation".ToLowerInvariant()) != null ? MultiStateBoolean.Yes : MultiStateBoolean.No;
                                            
                                            // Only applies for USB readers
                                            if (m_deviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardType.Value == CoreBoardType.EnumType.IDS_R8_ARTEMIS_BOARD_TYPE_BLE)
                                            {
                                                // For BLE boards the assemblies-loading cache is
                                                // checked first, which can mark an assemblies
                                                // upgrade as in progress before the run ends.
                                                await CheckAssembliesLoadingOngoing();
                                                if(m_deviceContext.DeviceInfo.DeviceCommunicationType == DeviceCommunicationType.USB && m_currentReaderInfo.ResidentAssemblies.Count > 0)
                                                {                                                    
                                                    // Called without await, so the run continues to
                                                    // finalization while the cache write proceeds.
                                                    saveResidentAssembliesInCache();
                                                }
                                            }
                                        }
                                    }

                                    UpgradeProgress(progress, gp, 100);

                                    // From here a link-loss retry within this run returns
                                    // LegacyExit on the next operation selector.
                                    m_discoveryComplete = true;

                                    gp.IsDeterministic = false;
                                    gp.MainTitle = AppResources.FinalizingInspection;
                                    progress?.Report(gp);

                                    if (m_readerConnector.IsUsingUart)
                                    {                                       
                                        if (Versions.IsR8OrLaterSAM(new CachedSamInfo(m_currentReaderInfo.FirmwareInfo.Sam.FirmwareId, m_currentReaderInfo.FirmwareInfo.Sam.Version.Major, m_currentReaderInfo.FirmwareInfo.Sam.Version.Minor)) == true)
                                        {
                                            await m_readerConnector.CancelAutoResetAndResumeAutonomousModeAsync();
                                        }
                                        else
                                        {
                                            m_log.Warning(LOG_SENDER, "R7 reader so not doing resume autonomus mode");
                                }
                                    }
                                    else
                            {
                                        await TerminateSeosAdminCardAppSessionAsync();
                                    }

                                await m_readerConnector.ReleaseConnection();

                                    return ProcessNavigation.Complete;
                                }

                            // Reads feature OIDs and returns Complete without calling
                            // ReleaseConnection.
                            case InspectionSelectedOperation.ReadyForSCPRead:
                                {
                                    await m_readerConnector.GetFeatureOIDAsync();
                                    return ProcessNavigation.Complete;
                                }

                            case InspectionSelectedOperation.LegacyExit:
                                {
                                    await m_readerConnector.ReleaseConnection();
                                    return ProcessNavigation.Complete;
                                }

                            case InspectionSelectedOperation.IsInSamNativeFwUpgradeMode:
                                {
                                    m_isUpgradingSamNativeFw = true;

                                    // The SAM bootload state also set
                                    // m_hasAssembliesUpgradeAvailable during the wait, so both
                                    // flags are true after this branch.
                                    await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_6A82);
                                    await m_readerConnector.ReleaseConnection();

                                    return ProcessNavigation.Complete;
                                }

                            case InspectionSelectedOperation.IsInCoreNativeFwUpgradeMode:
                                {
                                    m_isUpgradingCoreNativeFw = true;

                                    await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_6A82);
                                    await m_readerConnector.ReleaseConnection();

                                    return ProcessNavigation.Complete;
                                }

                            case InspectionSelectedOperation.IsInNRFBLESpecialFwUpgradeMode:
                                {
                                    m_isUpgradingNRFNativeFw = true;

                                    await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_6A82);
                                    await m_readerConnector.ReleaseConnection();

                                    return ProcessNavigation.Complete;
                                }

                            default:
                                {
                                    // Any other operation value gets 6A82 and yields
                                    // NotApplicable.
                                    await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_6A82);

                                    await m_readerConnector.ReleaseConnection();

                                    return ProcessNavigation.NotApplicable;
                                }
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        // Cancellation propagates; the finally block still records telemetry.
                        throw;
                    }
                    catch (Exception e)
                    {
                        // Link loss asks the user to present the device again and repeats the
                        // loop. Any other error ends it as fatal.
                        if (!m_readerConnector.IsLinkLossException(e))
                        {
                            m_log.Exception(LOG_SENDER, e);
                            fatalError = true;
                        }
                        else
                        {
                            RequestNFCDevicePresentationToReader();
                        }
                    }
                }
                while (!fatalError);

                // Reached only after a fatal error; the connection is released before returning.
                await m_readerConnector.ReleaseConnection();
                return ProcessNavigation.FatalError;
            }
            finally
            {
                // Telemetry always records the upgrade state. The assembly-upgrade, native-upgrade
                // and assembly-count entries are added only when no upgrade is in progress, with
                // -1 standing for a missing reader info or assembly list.
                var dict = new Dictionary<string, string>();

                dict.Add("Is Upgrading", IsUpgrading.ToString());

                if(!IsUpgrading)
                {
                    dict.Add("Has Assemblies Upgrade", HasAssembliesUpgrade.ToString());
                    // Evaluated here, after the run, against the board and firmware info it read;
                    // when board info is missing it reports False.
                    dict.Add("Has Non-Overriden Native-Fw Upgrade", HasNonOverridenNativeFwUpgradeAvailable.ToString());
                    if(!(m_isUpgradingSamNativeFw || m_isUpgradingCoreNativeFw|| m_isUpgradingNRFNativeFw))
                    dict.Add("Number Of Resident Assemblies", "" + (m_currentReaderInfo?.ResidentAssemblies?.Count ?? -1));
                }

                // Closes the timing that began with StartTrackTime("Discovery"), attaching the
                // collected properties.
                m_appInsights.StopTrackTime(discoveryTrackHandle, dict, LOG_SENDER);
            }
        }

        /// <summary>
        /// Copies each resident assembly name in list order into an array stored under
        /// ResidentAssembliesList for the current engine id. It does nothing when the id is null,
        /// and any exception is caught here because callers do not await it.
        /// </summary>
        private async void saveResidentAssembliesInCache()
        {
            try
            {
                if (m_currentReaderInfo.ComputedFinalElbetoAdminEngineId != null)
                {
                    string[] assemblyNames = new string[] { };
                    var residentsAssemblies = new List<string>();
                    for (int i = 0; i < m_currentReaderInfo.ResidentAssemblies.Count; i++)
                    {
                        var assemblyName = m_currentReaderInfo.ResidentAssemblies[i].Name;
                        residentsAssemblies.Add(assemblyName);
                    }
                    assemblyNames = residentsAssemblies.ToArray();
                    await m_cacheManagementService.SetCache(m_currentReaderInfo.ComputedFinalElbetoAdminEngineId, CacheKey.ResidentAssembliesList, assemblyNames);
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Opens a connection with the true argument, sends the BLE node get-version-2 command to
        /// the BLE module's I2C address, releases it and reconnects with the default argument. It
        /// returns true whenever no call throws.
        /// </summary>
        public async Task<bool> GetNordicVersion()
        {
            await readerConnectorService.EstablishConnection(true);
            await readerConnectorService.ResumeUpgrade_BLENodeGetVersion2Command(Asn1.Messaging.Artemis.ModuleI2CAddress.EnumType.IDS_R8_ARTEMIS_MODULE_I2C_ADDRESS__MODULE_BLE);
            await readerConnectorService.ReleaseConnection();
            await readerConnectorService.EstablishConnection();
            return true;
        }
    } 
}
