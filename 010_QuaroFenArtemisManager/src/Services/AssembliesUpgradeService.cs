/*
 * Loads .NET assemblies onto a reader's SAM in stages, and each public step returns a
 * ProcessNavigation that tells the caller which step to run next. A step waits for a reader state
 * notification through its WaitForSelection method and answers with an ISO 7816 status word. It
 * then refreshes reader data with ObtainSystemInformation, builds an asset list and streams it
 * record by record through LoadAssemblies. The usual order is base assemblies, Seos admin card app
 * pre-provisioning, final base assembly, then additional assemblies. Loaded assemblies, card API
 * flags and cached SNMP messages persist in the instance across steps. Link loss makes a step wait
 * for the reader again; any other exception ends it with FatalError.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.Asn1.Messaging.Artemis.Support;
using QuaroFen.ArtemisManager.Configuration;
using QuaroFen.ArtemisManager.Helpers;
using QuaroFen.ArtemisManager.Interfaces;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.ResX;
using Plugin.CommunicationChannel.Abstractions;
using Plugin.Logging.Abstractions;
using Plugin.SeosAdmin.Abstractions;

namespace QuaroFen.ArtemisManager.Services
{
    /// <summary>
    /// Reader access, the state notification wait and the Seos admin card session helpers come from
    /// ReaderBaseService. Each of the five public steps calls ReleaseConnection on every path that
    /// returns, including FatalError, so the next step always starts from a released link.
    /// </summary>
    public class AssembliesUpgradeService : ReaderBaseService, IAssemblyUpgradeService
    {
        /// <summary>
        /// Sender tag passed with every log line written by this service.
        /// </summary>
        private const string LOG_SENDER = "AssembliesUpgradeService";
        /// <summary>
        /// Hex-encoded configuration item identifiers. This one is read with
        /// GetConfigurationItemValue and, when its content changes, rewritten through SNMP set
        /// messages in CheckAndAdjustSeosAidsOrderedList.
        /// </summary>
        private const string SEOS_AIDS_ORDERED_LIST_OID = "030107020206";
        /// <summary>
        /// The two SIO identifiers are only probed with GetConfigurationItemKcv in
        /// ObtainSystemInformation. Whether that call returns or throws is what sets the matching
        /// card edge flag.
        /// </summary>
        private const string DESFIRE_SIO_CONFIGURATION_OID = "0301070140";
        private const string MIFARE_SIO_CONFIGURATION_OID = "0301070122";
        /// <summary>
        /// Read in ObtainSystemInformation. Bits 0b1100 of its first byte decide the Seos API flag
        /// on boards other than revision E.
        /// </summary>
        private const string CARD_API_FLAGS_OID = "0301070127";
        /// <summary>
        /// 300000 ms, passed to SuspendAutonomousModeAsync in every ready branch whenever the link
        /// is UART.
        /// </summary>
        private const int AUTO_RESET_DELAY_IN_MILLISECONDS = (5 * 60 * 1000); // 5 minutes

        /// <summary>
        /// Protocol byte values as they appear at the start of each entry of the data model vs
        /// protocol table. AdjustDataModelVsProtocolTable adds entries under the ApduOverBle and
        /// both ISO 14443 values, and GetAssembliesFromDataModelVsProtocolTable checks the 14443A
        /// and both Pico values.
        /// </summary>
        private const byte ApduOverBleProtocol = 0x15;
        private const byte Iso14443AProtocol = 0x02;
        private const byte Iso14443BProtocol = 0x03;
        private const byte Pico15693Protocol = 0x04;
        private const byte Pico14443BProtocol = 0x05;
        private const byte Iso14443Alevel3Protocol = 0x0C;
        /// <summary>
        /// All seven modulation values share one switch case in AdjustDataModelVsProtocolTable.
        /// There, entries with these protocol bytes are dropped on M5 boards that report no LF
        /// support.
        /// </summary>
        private const byte FskModulation = 0x09;
        private const byte AskModulation = 0x0A;
        private const byte PskModulation = 0x0B;
        private const byte FskRawModulation = 0x17;
        private const byte AskRawModulation = 0x18;
        private const byte QuadrakeyModulation = 0x10;
        private const byte HitagModulation = 0x16;

        /// <summary>
        /// Prebuilt SNMP set messages for the data model vs protocol table write. When non-null
        /// they are sent as they are instead of being generated again, so they only match the table
        /// they were built for. They are set back to null after a successful write or after a key
        /// roll sync.
        /// </summary>
        private List<string> m_cachedUpdatedDataModelVsProtocolSnmpMessages = null;
        /// <summary>
        /// Prebuilt SNMP set messages for the adjusted Seos AID list, reused in the same way.
        /// CheckAndAdjustSeosAidsOrderedList clears them once the list is in place, and a key roll
        /// sync also clears them.
        /// </summary>
        private List<string> m_cachedAdjustedSeosAidsOrderedListSnmpMessages = null;
        /// <summary>
        /// Names of assemblies to keep resident. This field is filled only by
        /// LoadBaseAssembliesAsync on FlexD core boards and is read by the revision E loading paths
        /// and by the BLE node filter in the finalize and additional steps.
        /// </summary>
        private List<string> residentAssembliesListFromRemoteCache = null;

        private ILogService Log { get; }
        /// <summary>
        /// Assemblies confirmed present during this instance's lifetime, either by loading them or
        /// by IsAssemblyLoaded. LoadAssemblies skips these without asking the reader again, so a
        /// later step does not resend an asset an earlier step already placed.
        /// </summary>
        private List<AssetAssemblyInfo> m_loadedAssemblies;

        /// <summary>
        /// Card API flags read by GetAssembliesFromDataModelVsProtocolTable to add API hivecodes.
        /// After construction, ObtainSystemInformation only ever sets the Desfire, Mifare and Seos
        /// flags to true, so once set they stay set for the instance.
        /// </summary>
        private bool m_shouldLoadPicopassApi;
        private bool m_shouldLoadSeosApi;
        private bool m_shouldLoadMifareApi;
        private bool m_shouldLoadDesfireApi;
        private bool m_shouldLoadPcscApi;
        /// <summary>
        /// Recomputed on every ObtainSystemInformation call, true only when the KCV read of the
        /// matching SIO configuration item does not throw. They gate extra card edge hivecodes for
        /// 14443A entries with file ids 0 and 4.
        /// </summary>
        private bool m_shouldLoadDesfireCardEdge = false;
        private bool m_shouldLoadMifareCardEdge = false;

        /// <summary>
        /// SNMP engine handed to the reader connector for building configuration set messages and
        /// for the key roll sync request.
        /// </summary>
        private readonly ISNMPEngineService m_microService;
        private readonly ICacheManagementService m_cacheManagementService;
        /// <summary>
        /// Set once the first key roll sync request succeeds and never cleared after construction.
        /// So a SecurityException triggers at most one sync per instance, and a later one is
        /// rethrown.
        /// </summary>
        private bool m_sdiKeyRollSyncRequestIssued = false;
        /// <summary>
        /// Its IsDowngradeFirmware value is passed, along with the core board info, to every
        /// Firmwares asset lookup in this class.
        /// </summary>
        private readonly FirmwareUpDownState _fwUpDownState;

        /// <summary>
        /// Stores the collaborators and starts with every card flag false, both SNMP message caches
        /// null and an empty loaded set. The first ObtainSystemInformation and the first
        /// configuration write therefore begin fresh.
        /// </summary>
        public AssembliesUpgradeService(
            ILogService log,
            IReaderConnectorService readerConnectorService,
            ISeosSecureElement secureElement,
            ISNMPEngineService microService,
            ICacheManagementService cacheManagementService,
            FirmwareUpDownState firmwareUpDownState
            ) :
            base(log, readerConnectorService, secureElement)
        {
            m_microService = microService;
            m_cacheManagementService = cacheManagementService;
            m_cachedUpdatedDataModelVsProtocolSnmpMessages = null;
            m_cachedAdjustedSeosAidsOrderedListSnmpMessages = null;
            m_sdiKeyRollSyncRequestIssued = false;
            m_shouldLoadDesfireCardEdge =
            m_shouldLoadMifareCardEdge =
            m_shouldLoadSeosApi =
            m_shouldLoadPicopassApi =
            m_shouldLoadMifareApi =
            m_shouldLoadDesfireApi =
            m_shouldLoadPcscApi = false;
            _fwUpDownState = firmwareUpDownState;

            Log = log;
            m_loadedAssemblies = new List<AssetAssemblyInfo>();
        }

        //=======================  Steps & Navigation  =====================

        #region Steps

        private enum BaseAssembliesLoadingSelectedOperation
        {
            /// <summary>
            /// Result of WaitForSelectionBaseAssembliesAsync. Pass-through states map to
            /// ReadyForBaseAssembliesLoading, an admin card session maps to
            /// SeosAdminCardAlreadyActive, SAM bootload mode maps to SamBootloadModeStillActivated,
            /// and any other state maps to NotApplicable.
            /// </summary>
            ReadyForBaseAssembliesLoading,
            SamBootloadModeStillActivated,
            SeosAdminCardAlreadyActive,
            NotApplicable,
        }

        private enum AdditionalAssembliesLoadingSelectedOperation
        {
            /// <summary>
            /// Result of WaitForSelectionAdditionalAssembliesAsync. A BLE UART or NFC pass-through
            /// state gives ReadyForDotNetAppAdministrationOperationViaPassthrough, and a state the
            /// wait does not handle gives NotApplicable.
            /// </summary>
            ReadyForDotNetAppAdministrationOperationViaPassthrough,
            ReadyForAdditionalAssemblyLoading,
            NotApplicable,
        }

        private enum SeosAdminCardAppPreProvisioningSelectedOperation
        {
            /// <summary>
            /// Result of WaitForSelectionSeosAdminCardAppPreProvisioningAsync. Unlike the base wait
            /// it has no SAM bootload case, so that state falls to NotApplicable.
            /// </summary>
            ReadyForSeosAdminCardAppPreProvisioning,
            SeosAdminCardAlreadyActive,
            NotApplicable,
        }

        private enum FinalBaseAssemblyLoadingSelectedOperation
        {
            /// <summary>
            /// Result of WaitForSelectionSeosAdminCardAppAssemblyLoadingAsync. An active admin card
            /// session here means the earlier steps are done, so it maps to OperationComplete.
            /// </summary>
            ReadyForSeosAdminCardAppAssemblyLoading,
            OperationComplete,
            NotApplicable,
        }

        /// <summary>
        /// Raised after the base class handling, with this as sender and null event arguments, so
        /// handlers must not read the arguments.
        /// </summary>
        public event EventHandler RequirePowerCycle;
        public event EventHandler PerfomedPowerCycle;

        protected override void IndicateRequirePowerCycle()
        {
            // Base handling runs first, so subscribers see the base class state already updated
            // when the event fires.
            base.IndicateRequirePowerCycle();

            RequirePowerCycle?.Invoke(this, null);
        }
        protected override void HideRequirePowerCycle()
        {
            // Signals that the power cycle asked for earlier has been seen, mirroring
            // RequirePowerCycle.
            base.HideRequirePowerCycle();
            PerfomedPowerCycle?.Invoke(this, null);
        }

        public event EventHandler PresentDeviceToReader;
        public event EventHandler DevicePresentedToReader;

        protected override void RequestNFCDevicePresentationToReader()
        {
            // Base handling runs before PresentDeviceToReader is raised so the UI prompt follows
            // the base state change.
            base.RequestNFCDevicePresentationToReader();

            PresentDeviceToReader?.Invoke(this, null);
        }

        protected override void NFCDevicePresentedToReader()
        {
            // Raised after base handling once the NFC device is at the reader, pairing with
            // PresentDeviceToReader.
            base.NFCDevicePresentedToReader();

            DevicePresentedToReader?.Invoke(this, null);
        }
        #endregion

        //=======================  Navigation ======================    
        #region "Public Commands"

        public async Task<ProcessNavigation> LoadBaseAssembliesAsync(
            IProgress<GenericProgress> progress,
            CancellationToken token = default
            )
        {
            // The reader must reach the ready state twice. The first ready pass gathers system
            // data, releases the link, clears the version info cache and marks assembly loading as
            // Ongoing, then loops back to wait. The second pass loads the assets. For example,
            // notification 1 is NfcPassThrough, so the cache is prepared and the loop repeats.
            // Notification 2 is NfcPassThrough again, so the assets load and the result is
            // SeosAdminCardAppPreProvisioning.
            Log.Info(LOG_SENDER, "Loading Base Assemblies");

            var gp = new GenericProgress();
            // Lives outside the retry loop, so a link loss after the first ready pass does not
            // repeat the cache preparation.
            var hasPreparedCriticalCacheInformation = false;

            // Only FlexD core boards read the resident assembly list here. Other boards leave the
            // field untouched.
            if (m_readerConnector.DeviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardType.Value == CoreBoardType.EnumType.FlexD)
            {
                residentAssembliesListFromRemoteCache = await getResidentAssembliesFromRemoteCache();
            }

            // Loops until a case returns or a non link loss exception sets fatalError. A link loss
            // exception leaves fatalError false and restarts the wait for a new notification.
            do
            {
                bool fatalError = false;
                try
                {
                    gp.IsDeterministic = false;
                    gp.MainTitle = AppResources.Connecting;
                    gp.MoreInformation = string.Empty;
                    progress?.Report(gp);

                    // Blocks until the reader reports a state this step acts on. Standard Seos and
                    // admin card authentication states are answered inside the wait and do not
                    // come back here.
                    var selectedOperation = await WaitForSelectionBaseAssembliesAsync(progress, token);
                    Log.Info(LOG_SENDER, "BaseAssembliesLoadingSelectedOperation selected operation = " + selectedOperation.ToString());

                    switch (selectedOperation)
                    {
                        // An admin card session already running means the base assemblies are in
                        // place, so the flow skips ahead to additional assemblies.
                        case BaseAssembliesLoadingSelectedOperation.SeosAdminCardAlreadyActive:
                            await m_readerConnector.ReleaseConnection();
                            return ProcessNavigation.AdditionalAssembliesLoading;
                        case BaseAssembliesLoadingSelectedOperation.SamBootloadModeStillActivated:
                            // We want to go back to native firmware upgrade !!! 
                            await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_6A82);
                            await m_readerConnector.ReleaseConnection();
                            return ProcessNavigation.BackToNativeSamFwUpgrade;
                        case BaseAssembliesLoadingSelectedOperation.ReadyForBaseAssembliesLoading:
                            // 9000 is the ISO 7816 success status word and accepts the
                            // pass-through session before any data is exchanged.
                            await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_9000);
                            if (m_readerConnector.IsUsingUart)
                            {
                                // Keeps a UART reader out of autonomous mode for up to five
                                // minutes while records are exchanged.
                                await m_readerConnector.SuspendAutonomousModeAsync(AUTO_RESET_DELAY_IN_MILLISECONDS);
                            }
                            gp.IsDeterministic = false;
                            gp.MainTitle = AppResources.InspectingReadersState;
                            gp.MoreInformation = string.Empty;
                            progress?.Report(gp);
                            // Refreshes versions, board info, hardware features, card flags and
                            // the data model table that ComputeBaseAssemblies and later steps
                            // read.
                            await ObtainSystemInformation();
                            if (!hasPreparedCriticalCacheInformation)
                            {
                                // The connection is released before the cache writes, and the
                                // break below only leaves the switch. The do loop then waits for
                                // the reader to come back in pass-through mode before anything is
                                // loaded.
                                await m_readerConnector.ReleaseConnection();

                                var finalEngineId = await m_readerConnector.GetComputedFinalElbetoAdminEngineId();
                                // Drops the cached version info so it is read again after the new
                                // assemblies are in place, and records Ongoing.
                                // FinalizeBaseAssembliesAsync or LoadAdditionalAssembliesAsync
                                // deletes that status on completion.
                                await m_cacheManagementService.DeleteCache(finalEngineId, CacheKey.CoreAndSamAndSmartModuleVersionInfo);
                                await m_cacheManagementService.SetCache(finalEngineId, CacheKey.AssembliesLoadingStatus, new string[] { "Ongoing" });

                                hasPreparedCriticalCacheInformation = true;
                                break;
                            }                            
                            // NFC links are capped at a 128 byte PDU in the device to reader
                            // direction for the rest of the session.
                            if (m_readerConnector.DeviceContext.DeviceInfo.DeviceCommunicationType == DeviceCommunicationType.NFC) { m_readerConnector.OverrideMaxDeviceToReaderPduLength(128); }                            
                            // Revision E boards load nothing in this step. They go straight to
                            // additional assemblies, where the resident list decides what is
                            // loaded.
                            if (m_readerConnector.DeviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.E)
                            {
                                await m_readerConnector.ReleaseConnection();
                                return ProcessNavigation.AdditionalAssembliesLoading;
                            }
                            // The list is sorted and already includes every dependency resolved by
                            // GetRequiredAssembliesFromName.
                            List<AssetAssemblyInfo> assembliesToBeLoaded = ComputeBaseAssemblies();
                            // A false result means a record was not acknowledged or the list check
                            // failed. The exception thrown here is not a link loss, so the step
                            // ends with FatalError.
                            if (!await LoadAssemblies(assembliesToBeLoaded, progress))
                            {
                                Log.Error(LOG_SENDER, "error during loading");
                                throw new InvalidOperationException("error during loading");
                            }

                            Log.Info(LOG_SENDER, "All Base assemblies loaded");
                            await m_readerConnector.ReleaseConnection();
                            return ProcessNavigation.SeosAdminCardAppPreProvisioning;
                        default:
                            await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_6A82);
                            await m_readerConnector.ReleaseConnection();
                            return ProcessNavigation.NotApplicable;
                    }
                }

                catch (Exception ex)
                {
                    // Link loss errors are expected while the reader resets or reconnects and are
                    // retried silently. Anything else is logged and ends the loop.
                    if (!m_readerConnector.IsLinkLossException(ex))
                    {
                        Log.Exception(LOG_SENDER, ex);
                        fatalError = true;
                    }
                }
                if (fatalError)
                {
                    break;
                }
            }
            while (true);
            // Reached only after a fatal error. The link is released here because the failing
            // branch may have thrown before its own release.
            await m_readerConnector.ReleaseConnection();
            return ProcessNavigation.FatalError;

        }

        private async Task<List<string>> getResidentAssembliesFromRemoteCache()
        {
            // Returns the remotely cached resident assembly names when the cache holds more than
            // 15 entries. If it holds 15 or fewer, or the read throws, the static EAT list is
            // used. For example, 16 cached entries are used as they are, while 15 fall back to
            // Constants.Assets.EAT_STATIC_ASSEMBLIES_LIST.
            try
            {
                if ((await m_cacheManagementService.GetCacheAsHexStringList(m_currentReaderInfo.ComputedFinalElbetoAdminEngineId, CacheKey.ResidentAssembliesList)).Count > 15)
                {
                    return await m_cacheManagementService.GetCacheAsHexStringList(
                    m_currentReaderInfo.ComputedFinalElbetoAdminEngineId, CacheKey.ResidentAssembliesList);
                }
            }
            catch (Exception ex)
            {
                // A failing cache read is logged at info level only, since the static list is an
                // accepted fallback.
                Log.Info(LOG_SENDER, ex.Message);
            }
            return Constants.Assets.EAT_STATIC_ASSEMBLIES_LIST;
        }

        public async Task<ProcessNavigation> PreProvisionSeosAdminAppAsync(
            IProgress<GenericProgress> progress,
            CancellationToken token = default
            )
        {
            // On M5 core boards this step removes the Seos admin card AID from the ordered AID
            // list and rewrites the data model vs protocol table through SNMP. Other boards only
            // accept the session and move on. In both cases the next step is
            // SeosAdminCardAssemblyLoading, unless the reader shows an admin card session already
            // running.
            Log.Info(LOG_SENDER, "Pre-Configure SeosAdmincard app");

            var gp = new GenericProgress();

            do
            {
                bool fatalError = false;
                try
                {
                    gp.IsDeterministic = false;
                    gp.MainTitle = AppResources.Connecting;
                    gp.MoreInformation = string.Empty;
                    progress?.Report(gp);
                    var selectedOperation = await WaitForSelectionSeosAdminCardAppPreProvisioningAsync(progress, token);
                    Log.Info(LOG_SENDER, "SeosAdminCardAppProvisioningSelectedOperation selected operation = " + selectedOperation.ToString());

                    switch (selectedOperation)
                    {
                        case SeosAdminCardAppPreProvisioningSelectedOperation.ReadyForSeosAdminCardAppPreProvisioning:
                            {
                                gp.IsDeterministic = false;
                                gp.MainTitle = AppResources.AdjustingConfiguration;
                                gp.MoreInformation = string.Empty;
                                progress?.Report(gp);
                                await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_9000);
                                // The table and AID adjustments run only on M5 core boards. Other
                                // boards skip straight to the release below.
                                if (m_readerConnector.DeviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.M5)
                                {
                                    if (m_readerConnector.IsUsingUart)
                                    {
                                        await m_readerConnector.SuspendAutonomousModeAsync(AUTO_RESET_DELAY_IN_MILLISECONDS);
                                    }
                                    // Cleared before the refresh so that no earlier table stays in
                                    // reader info. It is set again only after the write below
                                    // succeeds.
                                    m_currentReaderInfo.DataModelVsProtocolTable_R8 = null;
                                    await ObtainSystemInformation();
                                    Byte[] currentDatalistBytes = await m_readerConnector.GetDataModelVsProtocolListR8Async(false);
                                    // The adjusted table is computed once, outside the retry loop,
                                    // so a retry after a key roll sync sends the same bytes with
                                    // freshly built messages.
                                    byte[] updatedDataModelVsProtocolTable = AdjustDataModelVsProtocolTable(currentDatalistBytes);
                                    bool succeed = false;
                                    // Retry loop for the two configuration writes. A successful
                                    // pass, or a pass whose key roll sync request returns false,
                                    // sets succeed and ends the loop. A successful sync request
                                    // makes it run the writes again.
                                    do
                                    {
                                        bool attemptSDIKeyRollsync = false;

                                        try
                                        {
                                            // The AID list is adjusted before the table write. A
                                            // failure in either throws a plain Exception, which
                                            // the outer catch treats as fatal unless it counts as
                                            // link loss.
                                            if (!await CheckAndAdjustSeosAidsOrderedList())
                                            {
                                                Log.Error(LOG_SENDER, "Failed to update the SeosAidsOrderedList");
                                                throw new Exception("Failed to update the SeosAidsOrderedList");
                                            }

                                            if (!await WriteUpdatedDataModelVsProtocolTable(updatedDataModelVsProtocolTable))
                                            {
                                                Log.Error(LOG_SENDER, "Failed to update the DataModelvsProtocol");
                                                throw new Exception("Failed to update the DataModelvsProtocol table");
                                            }
                                            // Reader info now holds the written table, and
                                            // GetAssembliesFromDataModelVsProtocolTable later
                                            // reads it to choose assemblies.
                                            m_currentReaderInfo.DataModelVsProtocolTable_R8 = updatedDataModelVsProtocolTable;
                                            Log.Info(LOG_SENDER, "DataModel vs Protocol table updated");
                                            // The cached table messages have served their write,
                                            // so they are cleared so a later write builds new
                                            // ones.
                                            m_cachedUpdatedDataModelVsProtocolSnmpMessages = null;
                                        }
                                        catch (System.Security.SecurityException ex)
                                        {
                                            Log.Error(LOG_SENDER, "Got the security exception !");
                                            Log.Exception(LOG_SENDER, ex);
                                            // Only the first SecurityException of the instance
                                            // leads to a sync attempt. Once a sync request has
                                            // succeeded, the exception is rethrown to the outer
                                            // catch.
                                            if (m_sdiKeyRollSyncRequestIssued == false)
                                            {
                                                attemptSDIKeyRollsync = true;
                                            }
                                            else
                                            {
                                                throw ex;
                                            }
                                        }
                                        if (attemptSDIKeyRollsync)
                                        {
                                            Log.Warning(LOG_SENDER, "Potentinal SDI and Reader SNMP syncrhornization issue !");
                                            // When the sync request succeeds, both message caches
                                            // are dropped so the retry regenerates them instead of
                                            // resending the old ones. When it returns false, the
                                            // code falls through to succeed = true and the step
                                            // continues without a retry.
                                            if (await m_readerConnector.IssueSDIKeyRollSyncRequest(m_microService))
                                            {
                                                m_sdiKeyRollSyncRequestIssued = true;
                                                m_cachedUpdatedDataModelVsProtocolSnmpMessages = null;
                                                m_cachedAdjustedSeosAidsOrderedListSnmpMessages = null;
                                                // Inside a do-while, continue jumps to the loop
                                                // condition. Since succeed is still false, the
                                                // writes run again.
                                                continue;
                                            }
                                        }
                                        succeed = true;
                                    } while (!succeed);
                                }
                                // Non-M5 boards reach this release right after sending 9000.
                                await m_readerConnector.ReleaseConnection();
                                return ProcessNavigation.SeosAdminCardAssemblyLoading;
                            }
                        case SeosAdminCardAppPreProvisioningSelectedOperation.SeosAdminCardAlreadyActive:
                            // An admin card session already running means this step has nothing to
                            // do, so the flow moves to additional assemblies.
                            await m_readerConnector.ReleaseConnection();
                            return ProcessNavigation.AdditionalAssembliesLoading;

                        default:
                            await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_6A82);
                            await m_readerConnector.ReleaseConnection();
                            return ProcessNavigation.NotApplicable;
                    }
                }
                catch (Exception ex)
                {
                    if (!m_readerConnector.IsLinkLossException(ex))
                    {
                        Log.Exception(LOG_SENDER, ex);
                        fatalError = true;
                    }
                }
                if (fatalError)
                {
                    break;
                }
            }
            while (true);
            await m_readerConnector.ReleaseConnection();
            return ProcessNavigation.FatalError;

        }

        public async Task<ProcessNavigation> FinalizeBaseAssembliesAsync(
            IProgress<GenericProgress> progress,
            CancellationToken token = default
            )
        {
            // Accepts the pass-through session and loads the Seos admin card app asset, then the
            // board-specific additional assets. It then finishes the session with a core reset on
            // UART or a closing exchange on other links, and removes the Ongoing loading status.
            // An admin card session already running instead routes to additional assemblies.
            Log.Info(LOG_SENDER, "Loading Final Base Assembly ..");

            var gp = new GenericProgress();

            do
            {
                bool fatalError = false;
                try
                {
                    gp.IsDeterministic = false;
                    gp.MainTitle = AppResources.Connecting;
                    gp.MoreInformation = string.Empty;
                    progress?.Report(gp);

                    var selectedOperation = await WaitForSelectionSeosAdminCardAppAssemblyLoadingAsync(progress, token);
                    Log.Info(LOG_SENDER, "FinalBaseAssemblyLoadingSelectedOperation selected operation = " + selectedOperation.ToString());

                    switch (selectedOperation)
                    {
                        case FinalBaseAssemblyLoadingSelectedOperation.ReadyForSeosAdminCardAppAssemblyLoading:
                            await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_9000);
                            if (m_readerConnector.IsUsingUart)
                            {
                                await m_readerConnector.SuspendAutonomousModeAsync(AUTO_RESET_DELAY_IN_MILLISECONDS);
                            }
                            // Refreshes reader info so ComputeAdditionalAssemblies sees the
                            // hardware features and the table written by the pre-provisioning
                            // step.
                            await ObtainSystemInformation();

                            // If an equal asset was already recorded in m_loadedAssemblies during
                            // this instance, LoadAssemblies skips it. Otherwise it first asks the
                            // reader with IsAssemblyLoaded.
                            List<AssetAssemblyInfo> assembliesToBeLoaded = ComputeFinalBaseAssemblies();
                            if (!await LoadAssemblies(assembliesToBeLoaded, progress))
                            {
                                throw new InvalidOperationException("error during loading");
                            }

                            Log.Info(LOG_SENDER, "final base assembly loaded");

                            List<AssetAssemblyInfo> assembliesToBeLoaded2 = null;

                            // Revision E boards load the resident list instead of the
                            // hardware-derived set.
                            if (m_currentReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.E)
                            {
                                assembliesToBeLoaded2 = LoadResidentAssembliesForEAT();
                                // The first check compares "DESFireLynxCredentials"
                                // case-sensitively, while the others compare lowercased names. The
                                // LF and prox assets are removed only when all three checks hold.
                                // For example, a list with DESFireLynxCredentials and
                                // BlackboardApp, plus a resident cache containing
                                // quarofen.blenodeimplementation, drops
                                // quarofen.lfnodeimplementation, quarofen.lfnodeinterface and
                                // proxapp.
                                if (Array.Exists(assembliesToBeLoaded2.ToArray(),element=>element.AssemblyName == "DESFireLynxCredentials"))
                                {   
                                    if (Array.Exists(assembliesToBeLoaded2.ToArray(),element=>element.AssemblyName.ToLower() =="blackboardapp"))
                                    {
                                        if (Array.Exists(residentAssembliesListFromRemoteCache.ToArray(),element=>element.ToLower() =="quarofen.blenodeimplementation"))
                                        {
                                            assembliesToBeLoaded2.RemoveAll(s => s.AssemblyName.ToLower() =="quarofen.lfnodeimplementation");
                                            assembliesToBeLoaded2.RemoveAll(s => s.AssemblyName.ToLower() =="quarofen.lfnodeinterface");
                                            assembliesToBeLoaded2.RemoveAll(s => s.AssemblyName.ToLower() =="proxapp");                                        
                                        }                                    
                                    }
                                }   
                            }
                            else
                            {
                                // Other boards derive the set from hardware features,
                                // configuration items and the data model vs protocol table.
                                assembliesToBeLoaded2 = ComputeAdditionalAssemblies();
                            }

                            if (!await LoadAssemblies(assembliesToBeLoaded2, progress))
                            {
                                throw new InvalidOperationException("error during loading");
                            }
                            // Ends the loading session. A UART link gets a core reset, and any
                            // other link reads one more input from the reader and answers with the
                            // fixed two-byte response.
                            if (m_readerConnector.IsUsingUart)
                            {
                                await m_readerConnector.PerformCoreResetAsync();
                            }
                            else
                            {
                                await m_readerConnector.ReceiveInputFromReader();
                                await m_readerConnector.SendResponse(new byte[] { 0x94, 0 });
                            }

                            Log.Info(LOG_SENDER, "All assemblies loaded");
                            await m_readerConnector.ReleaseConnection();

                            // Clears the Ongoing status that LoadBaseAssembliesAsync wrote, using
                            // the same computed engine id as the cache key.
                            var finalEngineId = await m_readerConnector.GetComputedFinalElbetoAdminEngineId();
                            await m_cacheManagementService.DeleteCache(finalEngineId, CacheKey.AssembliesLoadingStatus);
                            return ProcessNavigation.Complete;

                        case FinalBaseAssemblyLoadingSelectedOperation.OperationComplete:
                            // The reader already runs the admin card app, so the base stage is
                            // complete and the flow continues with additional assemblies.
                            Log.Info(LOG_SENDER, "Sam base assemblies loaded, SeosAdminCardApp present and configured !");
                            await m_readerConnector.ReleaseConnection();
                            return ProcessNavigation.AdditionalAssembliesLoading;

                        default:
                            await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_6A82);
                            await m_readerConnector.ReleaseConnection();
                            return ProcessNavigation.NotApplicable;
                    }
                }
                catch (Exception ex)
                {
                    if (!m_readerConnector.IsLinkLossException(ex))
                    {
                        Log.Exception(LOG_SENDER, ex);
                        fatalError = true;
                    }
                }
                if (fatalError)
                {
                    break;
                }
            }
            while (true);
            await m_readerConnector.ReleaseConnection();
            return ProcessNavigation.FatalError;
        }

        public async Task<ProcessNavigation> LoadAdditionalAssembliesAsync(
            List<string> additionalAssemblies,
            bool loadOnlySpecifiedAssemblies,
            bool waitForBLEExtension,
            IProgress<GenericProgress> progress,
            CancellationToken token = default
            )
        {
            // Three list choices are possible. With loadOnlySpecifiedAssemblies, only the named
            // assets and their dependencies are loaded and no system data is read. Otherwise
            // revision E boards load the resident list merged with the names and other boards load
            // the hardware-derived set merged with the names. Success ends with Complete and
            // removes the Ongoing loading status.
            Log.Info(LOG_SENDER, "Loading Additional assemblies ..");

            var gp = new GenericProgress();

            do
            {
                bool fatalError = false;
                try
                {
                    gp.IsDeterministic = false;
                    gp.MainTitle = AppResources.Connecting;
                    gp.MoreInformation = string.Empty;
                    progress?.Report(gp);
                    // waitForBLEExtension is forwarded so the wait can hold for a BLE extension
                    // message after it asks for native pass-through.
                    var selectedOperation = await WaitForSelectionAdditionalAssembliesAsync(waitForBLEExtension, progress, token);
                    Log.Info(LOG_SENDER, "AdditionalAssembliesLoadingSelectedOperation selected operation = " + selectedOperation.ToString());

                    switch (selectedOperation)
                    {
                        case AdditionalAssembliesLoadingSelectedOperation.ReadyForDotNetAppAdministrationOperationViaPassthrough:
                            await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_9000);
                            if (m_readerConnector.IsUsingUart)
                            {
                                await m_readerConnector.SuspendAutonomousModeAsync(AUTO_RESET_DELAY_IN_MILLISECONDS);
                            }

                            List<AssetAssemblyInfo> assembliesToBeLoaded = null;

                            // System data is read only on this path, because the specified-only
                            // path needs no hardware features.
                            if (!loadOnlySpecifiedAssemblies)
                            {                                
                                await ObtainSystemInformation();
                                if(m_currentReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.E)
                                {
                                    // The caller's additionalAssemblies list is extended in place
                                    // with the resident names before lookup. The filter below
                                    // matches the one in FinalizeBaseAssembliesAsync.
                                    assembliesToBeLoaded = LoadResidentAssembliesForEAT(additionalAssemblies);
                                    if (Array.Exists(assembliesToBeLoaded.ToArray(),element=>element.AssemblyName == "DESFireLynxCredentials"))
                                    {   
                                       if (Array.Exists(assembliesToBeLoaded.ToArray(),element=>element.AssemblyName.ToLower() =="blackboardapp"))
                                       {
                                          if (Array.Exists(residentAssembliesListFromRemoteCache.ToArray(),element=>element.ToLower() =="quarofen.blenodeimplementation"))
                                          {
                                             assembliesToBeLoaded.RemoveAll(s => s.AssemblyName.ToLower() =="quarofen.lfnodeimplementation");
                                             assembliesToBeLoaded.RemoveAll(s => s.AssemblyName.ToLower() =="quarofen.lfnodeinterface");
                                             assembliesToBeLoaded.RemoveAll(s => s.AssemblyName.ToLower() =="proxapp");
                                          }
                                       }
                                    }                                    
                                }                                                                
                                else
                                {
                                    // The hardware-derived names are likewise appended to the
                                    // caller's list.
                                    assembliesToBeLoaded = ComputeAdditionalAssemblies(additionalAssemblies);
                                }
                            }
                            else
                            {
                                // Only the named assets and their dependencies. An unknown name
                                // throws "Missing asset", which ends the step as fatal.
                                assembliesToBeLoaded = GetRequiredAssembliesFromName(additionalAssemblies);
                            }
                            if (!await LoadAssemblies(assembliesToBeLoaded, progress))
                            {
                                throw new InvalidOperationException("error during loading");
                            }
                            // Same session ending as in FinalizeBaseAssembliesAsync: a core reset
                            // on UART, otherwise one more reader input answered with the fixed
                            // two-byte response.
                            if (m_readerConnector.IsUsingUart)
                            {
                                await m_readerConnector.PerformCoreResetAsync();
                            }
                            else
                            {
                                await m_readerConnector.ReceiveInputFromReader();
                                await m_readerConnector.SendResponse(new byte[] { 0x94, 0 });
                            }
                            Log.Info(LOG_SENDER, "All Assemblies loaded");
                            await m_readerConnector.ReleaseConnection();
                            // Removes the Ongoing status set during base loading.
                            var finalEngineId = await m_readerConnector.GetComputedFinalElbetoAdminEngineId();
                            await m_cacheManagementService.DeleteCache(finalEngineId, CacheKey.AssembliesLoadingStatus);
                            return ProcessNavigation.Complete;

                        default:
                            await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_6A82);
                            await m_readerConnector.ReleaseConnection();
                            return ProcessNavigation.NotApplicable;
                    }
                }
                catch (Exception ex)
                {
                    if (!m_readerConnector.IsLinkLossException(ex))
                    {
                        Log.Exception(LOG_SENDER, ex);
                        fatalError = true;
                    }
                }
                if (fatalError)
                {
                    break;
                }
            }
            while (true);
            await m_readerConnector.ReleaseConnection();
            return ProcessNavigation.FatalError;
        }

        public async Task<ProcessNavigation> LoadALLSignoAssembliesAsync(
            List<string> additionalAssemblies,
            bool waitForBLEExtension,
            IProgress<GenericProgress> progress,
            CancellationToken token = default
            )
        {
            // Loads exactly the named assets through GetRequiredSignoAssembliesFromName, which
            // resolves no dependencies, and skips system information. Unlike
            // LoadAdditionalAssembliesAsync it leaves the cached loading status untouched.
            Log.Info(LOG_SENDER, "Loading All Signo assemblies ..");

            var gp = new GenericProgress();

            do
            {
                bool fatalError = false;
                try
                {
                    gp.IsDeterministic = false;
                    gp.MainTitle = AppResources.Connecting;
                    gp.MoreInformation = string.Empty;
                    progress?.Report(gp);
                    var selectedOperation = await WaitForSelectionAdditionalAssembliesAsync(waitForBLEExtension, progress, token);
                    Log.Info(LOG_SENDER, "LoadALLSignoAssembliesAsync selected operation = " + selectedOperation.ToString());

                    switch (selectedOperation)
                    {
                        case AdditionalAssembliesLoadingSelectedOperation.ReadyForDotNetAppAdministrationOperationViaPassthrough:
                            await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_9000);
                            if (m_readerConnector.IsUsingUart)
                            {
                                await m_readerConnector.SuspendAutonomousModeAsync(AUTO_RESET_DELAY_IN_MILLISECONDS);
                            }

                            List<AssetAssemblyInfo> assembliesToBeLoaded = null;

                            // No dependency resolution and no duplicate filtering. Each name must
                            // resolve to an asset or the lookup throws.
                            assembliesToBeLoaded = GetRequiredSignoAssembliesFromName(additionalAssemblies);
                            
                            if (!await LoadAssemblies(assembliesToBeLoaded, progress))
                            {
                                throw new InvalidOperationException("error during loading");
                            }
                            // Ends the session the same way as the other loading steps.
                            if (m_readerConnector.IsUsingUart)
                            {
                                await m_readerConnector.PerformCoreResetAsync();
                            }
                            else
                            {
                                await m_readerConnector.ReceiveInputFromReader();
                                await m_readerConnector.SendResponse(new byte[] { 0x94, 0 });
                            }
                            Log.Info(LOG_SENDER, "All Assemblies loaded");
                            await m_readerConnector.ReleaseConnection();
                            return ProcessNavigation.Complete;

                        default:
                            await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_6A82);
                            await m_readerConnector.ReleaseConnection();
                            return ProcessNavigation.NotApplicable;
                    }
                }
                catch (Exception ex)
                {
                    if (!m_readerConnector.IsLinkLossException(ex))
                    {
                        Log.Exception(LOG_SENDER, ex);
                        fatalError = true;
                    }
                }
                if (fatalError)
                {
                    break;
                }
            }
            while (true);
            await m_readerConnector.ReleaseConnection();
            return ProcessNavigation.FatalError;
        }

        #endregion
        //=======================  Steps Operations  =======================
        #region "Private Step Operations"

        private async Task<BaseAssembliesLoadingSelectedOperation> WaitForSelectionBaseAssembliesAsync(IProgress<GenericProgress> progress, CancellationToken token)
        {
            // Answers authentication states that do not belong to this step with 6A82 and keeps
            // waiting. It returns the step outcome for any other state. Link loss during the wait
            // is swallowed and the wait restarts, and any other exception is rethrown to the
            // calling step.
            Log.Info(LOG_SENDER, "WaitForSelectionBaseAssembliesAsync");

            // Forgets the previously known reader state, so a state reported before this call is
            // not taken as the new notification.
            ResetKnownReaderState();
            do
            {
                try
                {
                    ReaderState currentReaderState = await WaitForReaderStateNotificationAsync(progress, token);
                    switch (currentReaderState)
                    {
                        // A standard Seos authentication is declined, and the loop waits for the
                        // next notification.
                        case ReaderState.StandardSeosAuthentication:
                            await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_6A82);
                            break;
                        case ReaderState.MobileSeosAdminCardAuthentication:
                            // The admin card authentication is skipped rather than processed, so
                            // no admin card session is opened during base loading.
                            SkipSeosProcessing();
                            await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_6A82);
                            break;
                        case ReaderState.MobileSeosAdminCardOperation:
                            // The running admin card session is ended first, so the reader is left
                            // without an open session when the step releases the link.
                            await SendSeosAdminCardAppSessionExitResponseAsync();
                            return BaseAssembliesLoadingSelectedOperation.SeosAdminCardAlreadyActive;

                        case ReaderState.MobileSeosAdminCardOperationPostReset:
                            await SendSeosAdminCardAppSessionExitResponseAsync();
                            return BaseAssembliesLoadingSelectedOperation.SeosAdminCardAlreadyActive;

                        // Both pass-through kinds count as ready, because the rest of the step
                        // only sends records over m_readerConnector.
                        case ReaderState.BleUartPassThrough:
                        case ReaderState.NfcPassThrough:
                            return BaseAssembliesLoadingSelectedOperation.ReadyForBaseAssembliesLoading;

                        case ReaderState.SamBootloadMode:
                            return BaseAssembliesLoadingSelectedOperation.SamBootloadModeStillActivated;
                        default:
                            return BaseAssembliesLoadingSelectedOperation.NotApplicable;
                    }
                }
                catch (Exception ex)
                {
                    // Only link loss is absorbed here. Other errors reach the step's own catch,
                    // which marks them fatal.
                    if (!m_readerConnector.IsLinkLossException(ex))
                    {
                        Log.Exception(LOG_SENDER, ex);
                        throw ex;
                    }
                }
            }
            while (true);
        }

        private async Task<SeosAdminCardAppPreProvisioningSelectedOperation> WaitForSelectionSeosAdminCardAppPreProvisioningAsync(IProgress<GenericProgress> progress, CancellationToken token)
        {
            // Same handling as WaitForSelectionBaseAssembliesAsync, except that SAM bootload mode
            // is not a case here and so maps to NotApplicable.
            Log.Info(LOG_SENDER, "WaitForSelectionSeosAdminCardAppPreProvisioningAsync");

            ResetKnownReaderState();
            do
            {
                try
                {
                    ReaderState currentReaderState = await WaitForReaderStateNotificationAsync(progress, token);
                    switch (currentReaderState)
                    {
                        case ReaderState.StandardSeosAuthentication:
                            await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_6A82);
                            break;
                        case ReaderState.MobileSeosAdminCardAuthentication:
                            SkipSeosProcessing();
                            await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_6A82);
                            break;
                        case ReaderState.MobileSeosAdminCardOperation:
                            await SendSeosAdminCardAppSessionExitResponseAsync();
                            return SeosAdminCardAppPreProvisioningSelectedOperation.SeosAdminCardAlreadyActive;

                        case ReaderState.MobileSeosAdminCardOperationPostReset:
                            await SendSeosAdminCardAppSessionExitResponseAsync();
                            return SeosAdminCardAppPreProvisioningSelectedOperation.SeosAdminCardAlreadyActive;
                        case ReaderState.BleUartPassThrough:
                        case ReaderState.NfcPassThrough:
                            return SeosAdminCardAppPreProvisioningSelectedOperation.ReadyForSeosAdminCardAppPreProvisioning;

                        default:
                            return SeosAdminCardAppPreProvisioningSelectedOperation.NotApplicable;
                    }
                }
                catch (Exception ex)
                {
                    if (!m_readerConnector.IsLinkLossException(ex))
                    {
                        Log.Exception(LOG_SENDER, ex);
                        throw ex;
                    }
                }
            }
            while (true);
        }

        private async Task<FinalBaseAssemblyLoadingSelectedOperation> WaitForSelectionSeosAdminCardAppAssemblyLoadingAsync(IProgress<GenericProgress> progress, CancellationToken token)
        {
            // Same handling as the other waits. An admin card session already running means the
            // final base assembly is present, so it yields OperationComplete.
            Log.Info(LOG_SENDER, "WaitForSelectionSeosAdminCardAppAssemblyLoadingAsync");

            ResetKnownReaderState();
            do
            {
                try
                {
                    ReaderState currentReaderState = await WaitForReaderStateNotificationAsync(progress, token);
                    switch (currentReaderState)
                    {
                        case ReaderState.StandardSeosAuthentication:
                            await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_6A82);
                            break;
                        case ReaderState.MobileSeosAdminCardAuthentication:
                            SkipSeosProcessing();
                            await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_6A82);
                            break;
                        case ReaderState.MobileSeosAdminCardOperation:
                            await SendSeosAdminCardAppSessionExitResponseAsync();
                            return FinalBaseAssemblyLoadingSelectedOperation.OperationComplete;

                        case ReaderState.MobileSeosAdminCardOperationPostReset:
                            await SendSeosAdminCardAppSessionExitResponseAsync();
                            return FinalBaseAssemblyLoadingSelectedOperation.OperationComplete;

                        case ReaderState.BleUartPassThrough:
                        case ReaderState.NfcPassThrough:
                            return FinalBaseAssemblyLoadingSelectedOperation.ReadyForSeosAdminCardAppAssemblyLoading;

                        default:
                            return FinalBaseAssemblyLoadingSelectedOperation.NotApplicable;
                    }
                }
                catch (Exception ex)
                {
                    if (!m_readerConnector.IsLinkLossException(ex))
                    {
                        Log.Exception(LOG_SENDER, ex);
                        throw ex;
                    }
                }
            }
            while (true);
        }

        private async Task<AdditionalAssembliesLoadingSelectedOperation> WaitForSelectionAdditionalAssembliesAsync(bool waitForBLExtension, IProgress<GenericProgress> progress, CancellationToken token)
        {
            // Unlike the other waits, this one opens the way to pass-through itself. An admin card
            // authentication is processed, and an authenticated admin card session is asked for
            // native pass-through. The loop then returns ready once the reader reports a
            // pass-through state.
            Log.Info(LOG_SENDER, "WaitForSelectionAdditionalAssembliesAsync");

            ResetKnownReaderState(true);
            do
            {
                try
                {
                    ReaderState currentReaderState = await WaitForReaderStateNotificationAsync(progress, token);
                    bool dispatchAgain;
                    // The inner loop reruns the switch on CurrentReaderState without awaiting a
                    // new notification, which only the authentication case requests.
                    do
                    {
                        dispatchAgain = false;
                        switch (currentReaderState)
                        {
                            case ReaderState.MobileSeosAdminCardOperation:
                                // An unauthenticated admin card session is closed and the link
                                // released. The break then returns to waiting for a fresh
                                // notification.
                                if (!IsSeosAdminCardAppAuthenticated)
                                {
                                    await SendSeosAdminCardAppSessionExitResponseAsync();
                                    await m_readerConnector.ReleaseConnection();
                                    break;
                                }
                                // Asks the reader to enter native pass-through. The next
                                // notification is then expected to be BleUartPassThrough or
                                // NfcPassThrough, which returns ready.
                                await m_readerConnector.SendOperationSelectionResponse(AdminOperation.EnableNativePassthrough, SamBootloadAdditionalParameter.None);
                                if (waitForBLExtension)
                                {
                                    await WaitForBleExtensionMessageAsync();
                                }
                                // On BLE the link is released after the request, so the
                                // pass-through notification comes on a new connection.
                                if (m_readerConnector.DeviceContext.DeviceInfo.DeviceCommunicationType == DeviceCommunicationType.BLE)
                                {
                                    await m_readerConnector.ReleaseConnection();
                                }
                                break;
                            case ReaderState.MobileSeosAdminCardOperationPostReset:
                                // After a reset the session is asked for pass-through without the
                                // authentication check used for MobileSeosAdminCardOperation.
                                await m_readerConnector.SendOperationSelectionResponse(AdminOperation.EnableNativePassthrough, SamBootloadAdditionalParameter.None);
                                if (waitForBLExtension)
                                {
                                    await WaitForBleExtensionMessageAsync();
                                }
                                if (m_readerConnector.DeviceContext.DeviceInfo.DeviceCommunicationType == DeviceCommunicationType.BLE)
                                {
                                    await m_readerConnector.ReleaseConnection();
                                }
                                break;
                            case ReaderState.BleUartPassThrough:
                            case ReaderState.NfcPassThrough:
                                return AdditionalAssembliesLoadingSelectedOperation.ReadyForDotNetAppAdministrationOperationViaPassthrough;

                            case ReaderState.StandardSeosAuthentication:
                                await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_6A82);
                                break;

                            case ReaderState.MobileSeosAdminCardAuthentication:
                                // When PerformSeosProcessing returns false, the break leaves the
                                // inner loop and the outer loop waits for a new notification.
                                if (await PerformSeosProcessing())
                                {
                                    // the state reached by the Seos processing is handled without waiting for a new notification
                                    currentReaderState = CurrentReaderState;
                                    dispatchAgain = true;
                                }
                                break;

                            default:
                                // Any state without a case here, including SAM bootload mode, ends
                                // the wait with NotApplicable.
                                return AdditionalAssembliesLoadingSelectedOperation.NotApplicable;
                        }
                    }
                    while (dispatchAgain);
                }
                catch (Exception ex)
                {
                    if (!m_readerConnector.IsLinkLossException(ex))
                    {
                        Log.Exception(LOG_SENDER, ex);
                        throw ex;
                    }
                }
            }
            while (true);
        }


        private byte[] AdjustDataModelVsProtocolTable(byte[] initialDataModelVsProtocolTable)
        {
            // Each table entry is [protocol byte][count byte], followed by count data models of a
            // 4-byte hivecode plus 5 extra bytes. The method parses the table, drops LF modulation
            // entries on M5 boards without LF and adds the BLE, 14443A and 14443B data models
            // described below. It then serializes the result in the same layout. The byte indexing
            // and Array.Copy throw if an entry runs past the end of the table.
            List<ProtocolEntry> finalProtocols = new List<ProtocolEntry>();
            int tabPosition = 0;
            // A null table is treated as empty. The result then contains only the entries this
            // method adds, such as a 14443B entry.
            if (initialDataModelVsProtocolTable == null)
            {
                Log.Warning(LOG_SENDER, "Error: DataModelVsProtocol table is null !!");
                initialDataModelVsProtocolTable = new byte[] { };
            }
            while (tabPosition < initialDataModelVsProtocolTable.Length)
            {
                ProtocolEntry currentEntry = new ProtocolEntry();
                currentEntry.protocol = initialDataModelVsProtocolTable[tabPosition++];
                // One byte holds the count, so an entry lists at most 255 data models.
                byte nbDatamodels = initialDataModelVsProtocolTable[tabPosition++];
                for (int i = 0; i < nbDatamodels; i++)
                {
                    DataModelEntry newEntry = new DataModelEntry();
                    UInt32 hivecode = Util.GetUInt32(initialDataModelVsProtocolTable, tabPosition);
                    newEntry.hivecode = hivecode;
                    tabPosition += 4;
                    // The 5 extra bytes are kept unchanged.
                    // GetAssembliesFromDataModelVsProtocolTable reads the fourth of them as the
                    // file id.
                    var info = new byte[5];
                    Array.Copy(initialDataModelVsProtocolTable, tabPosition, info, 0, info.Length);
                    newEntry.extraInfo = info;
                    tabPosition += info.Length;
                    currentEntry.datamodels.Add(newEntry);
                }

                switch (currentEntry.protocol)
                {
                    case FskModulation:
                    case AskModulation:
                    case PskModulation:
                    case QuadrakeyModulation:
                    case HitagModulation:
                    case FskRawModulation:
                    case AskRawModulation:
                        {
                            // Both conditions must hold for the entry to be dropped: the hardware
                            // reports LF as not supported and the core board type is M5.
                            if (m_currentReaderInfo.HardwareInfo.LF == FeatureState.NotSupported && m_currentReaderInfo.HardwareInfo.CoreBoardInfo.BoardType.Value == CoreBoardType.EnumType.M5)
                            {
                                break;
                            }
                            finalProtocols.Add(currentEntry);
                        }
                        break;
                    default:
                        {
                            finalProtocols.Add(currentEntry);
                        }
                        break;
                }
            }

            bool fb = false;
            foreach (ProtocolEntry prot in finalProtocols)
            {
                if (prot.protocol == ApduOverBleProtocol)
                {
                    fb = true;
                    break;
                }
            }
            // The ApduOverBle entry and its data model are added only when the device talks to the
            // reader over BLE. The entry is inserted at index 0 when missing, so it becomes the
            // first entry of the table.
            if (m_deviceContext.DeviceInfo.DeviceCommunicationType == DeviceCommunicationType.BLE)
            {
                if (fb == false)
                {
                    ProtocolEntry protEnt = new ProtocolEntry();
                    protEnt.protocol = ApduOverBleProtocol;
                    finalProtocols.Insert(0, protEnt);
                }
                fb = false;
                foreach (ProtocolEntry prot in finalProtocols)
                {
                    if (prot.protocol == ApduOverBleProtocol && prot.HasDatamodel(2243138236u))
                    {
                        fb = true;
                        break;
                    }
                }
                if (!fb)
                {
                    foreach (ProtocolEntry prot in finalProtocols)
                    {
                        if (prot.protocol == ApduOverBleProtocol)
                        {
                            // Appended to the end of the first ApduOverBle entry, with extra bytes
                            // 0,0,7,7,8, which gives file id 7.
                            prot.datamodels.Add(new DataModelEntry(2243138236u, new byte[] { 0, 0, 7, 7, 8 }));
                            break;
                        }
                    }
                }
            }
            // Adds the DESFire_UID_CSN data model, file id 0, to the first 14443A entry when none
            // of them has it. It is inserted just before the earliest of hivecodes 2243138236,
            // 2270514240 and 10, or appended if none is present. With no 14443A entry nothing is
            // added.
            bool fa = false;
            foreach (ProtocolEntry prot in finalProtocols)
            {
                if (prot.protocol == Iso14443AProtocol && prot.HasDatamodel(1283979105u))
                {
                    fa = true;
                    break;
                }
            }
            if (!fa)
            {
                foreach (ProtocolEntry prot in finalProtocols)
                {
                    if (prot.protocol == Iso14443AProtocol)
                    {
                        DataModelEntry DESFire_UID_CSN = new DataModelEntry(1283979105u, new byte[] { 0, 0, 7, 0, 8 });
                        // Starts at Count, meaning append. For example, data models [X, 10, Y]
                        // give index 1 for hivecode 10, so the new entry lands at 1 and the list
                        // becomes [X, DESFire_UID_CSN, 10, Y].
                        int desFireOrder = prot.datamodels.Count;

                        if (prot.HasDatamodel(2243138236u))
                        {
                            int indMobileDiffusion = prot.GetDataModelIndex(2243138236u);
                            if (indMobileDiffusion < desFireOrder)
                            {
                                desFireOrder = indMobileDiffusion;
                            }
                        }
                        if (prot.HasDatamodel(2270514240u))
                        {
                            int indOMApi = prot.GetDataModelIndex(2270514240u);
                            if (indOMApi < desFireOrder)
                            {
                                desFireOrder = indOMApi;
                            }
                        }
                        if (prot.HasDatamodel(10u))
                        {
                            int indElbetoProx = prot.GetDataModelIndex(10u);
                            if (indElbetoProx < desFireOrder)
                            {
                                desFireOrder = indElbetoProx;
                            }
                        }
                        if (desFireOrder < prot.datamodels.Count)
                        {
                            prot.datamodels.Insert(desFireOrder, DESFire_UID_CSN);
                        }
                        else
                        {
                            prot.datamodels.Add(DESFire_UID_CSN);
                        }
                        break;
                    }
                }
            }
            // The same insertion for Mobile_Diffusion, placed before 2270514240 or 10. Continuing
            // the example, [X, DESFire_UID_CSN, 10, Y] finds 10 at index 2 and becomes [X,
            // DESFire_UID_CSN, Mobile_Diffusion, 10, Y].
            bool fc = false;
            foreach (ProtocolEntry prot in finalProtocols)
            {
                if (prot.protocol == Iso14443AProtocol && prot.HasDatamodel(2243138236u))
                {
                    fc = true;
                    break;
                }
            }
            if (!fc)
            {
                foreach (ProtocolEntry prot in finalProtocols)
                {
                    if (prot.protocol == Iso14443AProtocol)
                    {
                        DataModelEntry Mobile_Diffusion = new DataModelEntry(2243138236u, new byte[] { 0, 0, 7, 7, 8 });
                        int mobileDiffusionOrder = prot.datamodels.Count;

                        if (prot.HasDatamodel(2270514240u))
                        {
                            int indOMApi = prot.GetDataModelIndex(2270514240u);
                            if (indOMApi < mobileDiffusionOrder)
                            {
                                mobileDiffusionOrder = indOMApi;
                            }
                        }
                        if (prot.HasDatamodel(10u))
                        {
                            int indElbetoProx = prot.GetDataModelIndex(10u);
                            if (indElbetoProx < mobileDiffusionOrder)
                            {
                                mobileDiffusionOrder = indElbetoProx;
                            }
                        }
                        if (mobileDiffusionOrder < prot.datamodels.Count)
                        {
                            prot.datamodels.Insert(mobileDiffusionOrder, Mobile_Diffusion);
                        }
                        else
                        {
                            prot.datamodels.Add(Mobile_Diffusion);
                        }
                        break;
                    }
                }
            }

            // A missing 14443B entry is appended, so the DESFire data model below always has a
            // 14443B entry to join.
            bool fe = false;
            foreach (ProtocolEntry prot in finalProtocols)
            {
                if (prot.protocol == Iso14443BProtocol)
                {
                    fe = true;
                    break;
                }
            }
            if (!fe)
            {
                ProtocolEntry Iso14443BprotocolEntry = new ProtocolEntry();
                Iso14443BprotocolEntry.protocol = Iso14443BProtocol;
                finalProtocols.Add(Iso14443BprotocolEntry);
            }
            bool ff = false;
            foreach (ProtocolEntry prot in finalProtocols)
            {
                if (prot.protocol == Iso14443BProtocol && prot.HasDatamodel(1283979105u))
                {
                    ff = true;
                    break;
                }
            }
            if (!ff)
            {
                foreach (ProtocolEntry prot in finalProtocols)
                {
                    if (prot.protocol == Iso14443BProtocol)
                    {
                        // Extra bytes 0,0,7,4,8 give file id 4. Unlike the 14443A case, only
                        // hivecode 2270514240 moves the insertion point.
                        DataModelEntry desfireUidCSN = new DataModelEntry(1283979105u, new byte[] { 0, 0, 7, 4, 8 });
                        int desFireOrder = prot.datamodels.Count;

                        if (prot.HasDatamodel(2270514240u))
                        {
                            int indElbetoProx = prot.GetDataModelIndex(2270514240u);
                            if (indElbetoProx < desFireOrder)
                            {
                                desFireOrder = indElbetoProx;
                            }
                        }
                        if (desFireOrder < prot.datamodels.Count)
                        {
                            prot.datamodels.Insert(desFireOrder, desfireUidCSN);
                        }
                        else
                        {
                            prot.datamodels.Add(desfireUidCSN);
                        }
                        break;
                    }
                }
            }

            // The hivecode is written most significant byte first. For example, hivecode 10
            // becomes 00 00 00 0A, followed by its 5 extra bytes.
            List<byte> adjustedTable = new List<byte>();
            foreach (ProtocolEntry prot in finalProtocols)
            {
                adjustedTable.Add(prot.protocol);
                // The count is cast to a byte, so a list longer than 255 data models would wrap.
                adjustedTable.Add((byte)prot.datamodels.Count);
                foreach (DataModelEntry datamodel in prot.datamodels)
                {
                    adjustedTable.Add((byte)((datamodel.hivecode & 0xFF000000) >> 24));
                    adjustedTable.Add((byte)((datamodel.hivecode & 0x00FF0000) >> 16));
                    adjustedTable.Add((byte)((datamodel.hivecode & 0x0000FF00) >> 8));
                    adjustedTable.Add((byte)(datamodel.hivecode & 0x000000FF));
                    foreach (byte a in datamodel.extraInfo)
                    {
                        adjustedTable.Add(a);
                    }
                }
            }
            return adjustedTable.ToArray();
        }

        private async Task<bool> CheckAndAdjustSeosAidsOrderedList()
        {
            // Each list entry is [rfu0][rfu1][aid length], followed by that many AID bytes. For
            // example, 00 01 04 A0 00 00 04 parses to rfu0 0, rfu1 1 and aid "A0000004", and
            // position moves by 3 + 4 = 7. A null value leaves the entry list empty.
            byte[] currentAidsList = await m_readerConnector.GetConfigurationItemValue(SEOS_AIDS_ORDERED_LIST_OID, true, true);
            List<SeosAidEntry> aidEntries = new List<SeosAidEntry>();
            if (currentAidsList != null)
            {
                int position = 0;
                while (position < currentAidsList.Length)
                {
                    SeosAidEntry aidEntry = new SeosAidEntry();
                    aidEntry.rfu0 = currentAidsList[position];
                    aidEntry.rfu1 = currentAidsList[position + 1];
                    int aidLength = currentAidsList[position + 2];
                    aidEntry.aid = Util.ByteArrayToHexString(currentAidsList, position + 3, aidLength);
                    aidEntries.Add(aidEntry);
                    position += 3 + aidLength;
                }
            }
            // Find returns the first match only, so a second copy of the admin card AID would stay
            // in the list.
            SeosAidEntry adminCardEntry = aidEntries.Find(entry => entry.aid == Constants.AID.HEX_MOBILE_SEOS_ADMIN_CARD);
            if (adminCardEntry != null)
            {
                aidEntries.Remove(adminCardEntry);
            }
            string adjustedAidsList = string.Empty;
            foreach (SeosAidEntry aidEntry in aidEntries)
            {
                // Rebuilding through SeosAidEntry.ToString yields the same hex layout as the read
                // value, so the comparison below only differs when an entry was removed.
                adjustedAidsList += aidEntry.ToString();
            }
            // SNMP messages are sent only when the rebuilt list differs from the current one. An
            // unchanged list still returns true and clears the message cache.
            if (Util.ByteArrayToHexString(currentAidsList) != adjustedAidsList)
            {
                List<OidValue> oidValueList = new List<OidValue>()
                {
                    new OidValue()
                    {
                        OID = SEOS_AIDS_ORDERED_LIST_OID,
                        Value = adjustedAidsList
                    }
                };

                // Messages cached by an earlier failed attempt are reused. After a key roll sync
                // the cache is null, so new ones are generated.
                if (m_cachedAdjustedSeosAidsOrderedListSnmpMessages == null)
                {
                    m_cachedAdjustedSeosAidsOrderedListSnmpMessages = await m_readerConnector.GetConfigurationItemSetMessages(m_microService, oidValueList);
                }
                if (await m_readerConnector.SendConfigurationItemSnmpMessages(oidValueList, m_cachedAdjustedSeosAidsOrderedListSnmpMessages, false))
                {
                    Log.Info(LOG_SENDER, "Seos AIDs ordered list updated");
                }
                else
                {
                    Log.Error(LOG_SENDER, "Error while updating Seos AIDs ordered list");
                    // On failure the cached messages are kept for the next attempt, and the caller
                    // turns false into an exception.
                    return false;
                }
            }
            m_cachedAdjustedSeosAidsOrderedListSnmpMessages = null;
            return true;
        }

        private async Task<bool> LoadAssemblies(List<AssetAssemblyInfo> assembliesToLoad, IProgress<GenericProgress> progress)
        {
            // Removes each handled asset from assembliesToLoad, which is the caller's list. A true
            // result means that list has been emptied. On a failed record it returns false at
            // once, and the asset is not added to m_loadedAssemblies.
            Log.Info(LOG_SENDER, $"Entering LoadAssemblies with {assembliesToLoad.Count} assemblies to load");

            // Iterates over a copy because entries are removed from assembliesToLoad inside the
            // loop.
            List<AssetAssemblyInfo> demuxedAssembliesToLoad = new List<AssetAssemblyInfo>(assembliesToLoad.ToArray());
            var gp = new GenericProgress();

            foreach (var assembly in demuxedAssembliesToLoad)
            {
                // Known assets are skipped without any reader exchange. Equality is whatever
                // AssetAssemblyInfo defines.
                if (m_loadedAssemblies.Contains(assembly))
                {
                    Log.Debug(LOG_SENDER, $"{assembly.AssemblyName} is known to have already been loaded");
                    assembliesToLoad.Remove(assembly);
                    continue;
                }
                var nameToDisplay = assembly.AssemblyName;
                // The prefix is stripped only for display and logs. For example,
                // "QuaroFen.LfNodeImplementation" is shown as "LfNodeImplementation".
                if (nameToDisplay.ToLowerInvariant().StartsWith("quarofen."))
                {
                    nameToDisplay = nameToDisplay.Remove(0, "quarofen.".Length);
                }
                gp.MainTitle = string.Format(AppResources.CheckingAssemblies);
                gp.IsDeterministic = false;
                gp.MoreInformation = string.Empty;
                progress?.Report(gp);
                // Asking the reader first avoids resending an asset already present from an
                // earlier session. The reply is remembered in m_loadedAssemblies.
                if (await IsAssemblyLoaded(assembly))
                {
                    Log.Info(LOG_SENDER, $"{assembly.AssemblyName} has already loaded (just figured it out)");
                    m_loadedAssemblies.Add(assembly);
                    assembliesToLoad.Remove(assembly);
                    continue;
                }
                Log.Info(LOG_SENDER, $"Loading {nameToDisplay}");
                gp.MainTitle = string.Format(AppResources.LoadingAssemblies);
                gp.IsDeterministic = true;
                // Records are hex strings, so length / 2 is their byte count. For example, records
                // "0A0B" and "0C0D0E" give totalChars 2 + 3 = 5.
                int totalChars = 0;
                for (int i = 0; i < assembly.LoadingOperationRecords.Count; i++)
                {
                    totalChars += assembly.LoadingOperationRecords[i].Length / 2;
                }
                long startTick = Environment.TickCount;
                long accumulatedSent = 0;
                for (int i = 0; i < assembly.LoadingOperationRecords.Count; i++)
                {
                    LogProgressInfo("Loading " + nameToDisplay + " : " + (i + 1) + "/" + assembly.LoadingOperationRecords.Count);
                    // Integer percentage of records started. For example, 4 records report 25, 50,
                    // 75 and 100.
                    gp.PercentComplete = (((i + 1) * 100) / assembly.LoadingOperationRecords.Count);
                    // accumulatedSent grows and totalChars shrinks by each record's byte count, so
                    // the helper receives bytes sent and bytes remaining. With the 5-byte example,
                    // after the first record it gets 2 sent and 3 remaining.
                    gp.MoreInformation = ProgressInfoUtils.ComputeProgressInformationString(startTick, accumulatedSent, totalChars, i, assembly.LoadingOperationRecords.Count);

                    var loadingRecord = assembly.LoadingOperationRecords[i];
                    progress?.Report(gp);

                    if (!await SendAssemblyRecord(loadingRecord))
                    {
                        Log.Error(LOG_SENDER, $"Error when Loading {nameToDisplay} : {i + 1}/{assembly.LoadingOperationRecords.Count}");
                        return false;
                    }
                    accumulatedSent += (assembly.LoadingOperationRecords[i].Length / 2);
                    totalChars -= (assembly.LoadingOperationRecords[i].Length / 2);
                }
                m_loadedAssemblies.Add(assembly);
                assembliesToLoad.Remove(assembly);
            }

            // After the loop every asset has either been skipped or loaded and removed. A
            // non-empty list is reported as an error.
            if (assembliesToLoad.Count != 0)
            {
                Log.Error(LOG_SENDER, "Illogical: some remaining assemblies when it should not !");
                return false;
            }
            return true;
        }

        private async Task<bool> WriteUpdatedDataModelVsProtocolTable(byte[] newDataModelVsProtocolTable)
        {

            // The whole table is sent as one hex value under configuration item "030107015F".
            List<OidValue> oidValueList = new List<OidValue>()
            {
                new OidValue()
                {
                    OID = "030107015F",
                    Value = Util.ByteArrayToHexString(newDataModelVsProtocolTable)

                }
            };

            // The messages are generated only when the cache is null. The cached ones are valid
            // only for the same table bytes.
            if (m_cachedUpdatedDataModelVsProtocolSnmpMessages == null)
            {
                m_cachedUpdatedDataModelVsProtocolSnmpMessages = await m_readerConnector.GetConfigurationItemSetMessages(m_microService, oidValueList);
            }
            else
            {
                Log.Debug(LOG_SENDER, "Use cached version of UpdateddataModelVsProtocolSnmpMessages");
            }
            return await m_readerConnector.SendConfigurationItemSnmpMessages(oidValueList, m_cachedUpdatedDataModelVsProtocolSnmpMessages, false);
        }

        private async Task<bool> SendAssemblyRecord(string rec)
        {
            // Takes the reader's pending input before each exchange, so request and reply stay
            // paired.
            await m_readerConnector.ReceiveInputFromReader();

            var response = await m_readerConnector.ExchangeWithGetResponse(Util.HexStringToByteArray(rec));
            int index = PayloadUtils.GetPayloadOffset(m_readerConnector.DeviceContext.DeviceInfo.DeviceCommunicationType, response);
            // The payload starts at an offset that depends on the link type. A record counts as
            // accepted only when the reply is a SamResponse2 acknowledge.
            Payload responsePayload = MessageBuilder.Create().DecodeAny<Payload>(response, index, response.Length - index);
            if (responsePayload.isResponseSelected()
                    && responsePayload.Response.isSamResponse2Selected()
                    && responsePayload.Response.SamResponse2.isResponseAcknowledgeSelected())
            {
                return true;
            }
            return false;
        }

        private async Task<bool> IsAssemblyLoaded(AssetAssemblyInfo assembly)
        {
            // Builds a GetAssemblyInfo interpreter command for the asset's hivecode and routes it
            // between the DotNetAdministration and MobileSeosGravityModule nodes.
            Payload getAssemblyInfoPayload = new Payload();
            getAssemblyInfoPayload.SamCommand = new SAMCommand();
            getAssemblyInfoPayload.SamCommand.SamCommandInterpreter = new InterpreterCommand();
            // HiveCode is parsed as hexadecimal. For example, "0000000A" gives 10, and a string
            // that is not hex makes uint.Parse throw a FormatException.
            getAssemblyInfoPayload.SamCommand.SamCommandInterpreter.GetAssemblyInfo = uint.Parse(assembly.HiveCode, System.Globalization.NumberStyles.HexNumber);
            byte[] getAssemblyInfoMessage = Util.HexStringToByteArray(MessageBuilder.Create().WithRoute(NodeID.EnumType.DotNetAdministration, NodeID.EnumType.MobileSeosGravityModule, NodeID.EnumType.DotNetAdministration).Build(getAssemblyInfoPayload));

            await m_readerConnector.ReceiveInputFromReader();
            try
            {
                var response = await m_readerConnector.ExchangeWithGetResponse(getAssemblyInfoMessage);
                int index = PayloadUtils.GetPayloadOffset(m_readerConnector.DeviceContext.DeviceInfo.DeviceCommunicationType, response);
                Payload responsePayload = MessageBuilder.Create().DecodeAny<Payload>(response, index, response.Length - index);
                // Any reply other than an assembly info, such as an error response, means the
                // asset is treated as absent and will be loaded.
                if (responsePayload.isResponseSelected()
                        && responsePayload.Response.isSamResponse2Selected()
                        && responsePayload.Response.SamResponse2.isResponseInterpreterSelected()
                        && responsePayload.Response.SamResponse2.ResponseInterpreter.isAssemblyInfoSelected())
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Link loss is rethrown so the step's loop restarts. Other exceptions are
                // absorbed, and the method reports the asset as not loaded.
                if (m_readerConnector.IsLinkLossException(ex))
                {
                    throw ex;
                }
            }
            return false;
        }

        private static void AddAssemblyIfNotPresent(List<string> assemblies, string asm)
        {
            // Ordinal, case-sensitive check, so names that differ only in letter case are both
            // kept.
            if (!assemblies.Contains(asm))
            {
                assemblies.Add(asm);
            }
        }

        public bool Is_FW_Lessthan_8604()
        {
            if (DeviceContext.ReaderInfo.FirmwareInfo.Sam != null && DeviceContext.ReaderInfo.FirmwareInfo.Core != null)
            {
                var tmpCoreVersion = DeviceContext.ReaderInfo.FirmwareInfo.Core.Version;
                var tmpSamVersion = DeviceContext.ReaderInfo.FirmwareInfo.Sam.Version;
                System.Version sam = QuaroFen.ArtemisManager.Helpers.Versions.SAM_8_6_0_4;
                System.Version core = QuaroFen.ArtemisManager.Helpers.Versions.CORE_8_6_0_4;
                if (tmpSamVersion <= sam || tmpCoreVersion <= core)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        private List<AssetAssemblyInfo> ComputeBaseAssemblies()
        {
            // The card edge asset depends on the board: seoslite on M5 and seos otherwise. The
            // admin card app is always included, and the dependency lookup at the end adds
            // whatever these require.
            List<string> assemblies = new List<string>();

            if (DeviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.M5)
            {
                assemblies.Add("quarofen.artemis.reader.cardedge.seoslite");
            }
            else
            {
                assemblies.Add("quarofen.artemis.reader.cardedge.seos");
            }
            assemblies.Add("seosadmincardapp");
            // The BLE node is added when BLE hardware is present and either configuration item
            // "030107030A04" holds more than one byte or the current link is BLE.
            // AddAssemblyIfNotPresent keeps it single when both hold.
            if (m_currentReaderInfo.HardwareInfo.BLE == FeatureState.HasSupport)
            {
                var d = m_currentReaderInfo.GetConfigurationItem("030107030A04");
                if (d != null && (d.Length > 1))
                {
                    AddAssemblyIfNotPresent(assemblies, "quarofen.blenodeimplementation");
                }
                if (m_deviceContext.DeviceInfo.DeviceCommunicationType == DeviceCommunicationType.BLE)
                {
                    AddAssemblyIfNotPresent(assemblies, "quarofen.blenodeimplementation");
                }
            }
            return GetRequiredAssembliesFromName(assemblies);
        }

        private List<AssetAssemblyInfo> ComputeFinalBaseAssemblies()
        {
            // Only the admin card app and its dependencies.
            List<string> assemblies = new List<string>();
            assemblies.Add("seosadmincardapp");
            return GetRequiredAssembliesFromName(assemblies);
        }

        private List<AssetAssemblyInfo> ComputeAdditionalAssemblies(List<string> additionalAssemblies = null)
        {
            // Appends names to the caller's list when one is given, so the caller sees the
            // additions. Each feature reported as HasSupport adds its node. The OEM pinger is
            // always added, and the data model table adds its own assets before dependency lookup.
            if (additionalAssemblies == null)
            {
                additionalAssemblies = new List<string>();
            }
            // Any non-zero byte in this configuration item adds the output node. An all-zero or
            // null value adds nothing.
            var d = m_currentReaderInfo.GetConfigurationItem("030107012A");
            if (d != null)
            {
                for (int i = 0; i < d.Length; i++)
                {
                    if (d[i] != 0)
                    {
                        AddAssemblyIfNotPresent(additionalAssemblies, "quarofen.outputnodeimplementation");
                        break;
                    }
                }
            }
            if (m_currentReaderInfo.HardwareInfo.LF == FeatureState.HasSupport)
            {
                AddAssemblyIfNotPresent(additionalAssemblies, "quarofen.lfnodeimplementation");
            }
            if (m_currentReaderInfo.HardwareInfo.Keypad == FeatureState.HasSupport)
            {
                AddAssemblyIfNotPresent(additionalAssemblies, "quarofen.keypadnodeimplementation");
            }
            if (m_currentReaderInfo.HardwareInfo.OSDP == FeatureState.HasSupport)
            {
                var osdpConfigurationValue = m_currentReaderInfo.GetConfigurationItem("0301070151");
                // OSDP needs hardware support and a configuration value that parses with IsEnabled
                // set. A value that fails to parse is ignored and adds nothing.
                if(osdpConfigurationValue!=null && osdpConfigurationValue.Length >=1)
                {
                    try{
                        var isOsdpEnabled = new OSDPConfiguration.Properties(osdpConfigurationValue.ToHex());
                        if(isOsdpEnabled.IsEnabled) {
                            AddAssemblyIfNotPresent(additionalAssemblies, "quarofen.osdpnodeimplementation");
                        }
                    }
                    catch {}                
                }                
            }
            if (m_currentReaderInfo.HardwareInfo.LCD == FeatureState.HasSupport)
            {
                AddAssemblyIfNotPresent(additionalAssemblies, "quarofen.lcdnodeimplementation");
            }
            if (m_currentReaderInfo.HardwareInfo.MagStripe == FeatureState.HasSupport)
            {
                AddAssemblyIfNotPresent(additionalAssemblies, "quarofen.magstripenodeimplementation");
            }
            if (m_currentReaderInfo.HardwareInfo.Bio == FeatureState.HasSupport)
            {
                AddAssemblyIfNotPresent(additionalAssemblies, "quarofen.bionodeimplementation");
            }
            if (m_currentReaderInfo.HardwareInfo.Contact == FeatureState.HasSupport)
            {
                AddAssemblyIfNotPresent(additionalAssemblies, "quarofen.contactnodeimplementation");
            }
            if (m_currentReaderInfo.HardwareInfo.UHF == FeatureState.HasSupport)
            {
                AddAssemblyIfNotPresent(additionalAssemblies, "quarofen.uhfnodeimplementation");
            }
            AddAssemblyIfNotPresent(additionalAssemblies, "quarofen.oempingerimplementation");
            if (m_currentReaderInfo.HardwareInfo.Lm3532 == FeatureState.HasSupport)
            {
                AddAssemblyIfNotPresent(additionalAssemblies, "quarofen.lm3532nodeimplementation");
            }
            if (m_currentReaderInfo.HardwareInfo.Sound == FeatureState.HasSupport)
            {
                AddAssemblyIfNotPresent(additionalAssemblies, "quarofen.soundnodeimplementation");
            }

            // Adds assets chosen by data model hivecodes and card flags, so
            // ObtainSystemInformation must have run for the flags and the table to be current.
            foreach (AssetAssemblyInfo assembly in GetAssembliesFromDataModelVsProtocolTable())
            {
                AddAssemblyIfNotPresent(additionalAssemblies, assembly.AssemblyName);
            }
            return GetRequiredAssembliesFromName(additionalAssemblies);
        }


        private List<AssetAssemblyInfo> LoadResidentAssembliesForEAT(List<string> additionalAssemblies = null)
        {
            // Merges the resident names into the caller's list, or into a new one, skipping
            // duplicates, then resolves dependencies. residentAssembliesListFromRemoteCache is
            // read directly, so it has to have been filled by LoadBaseAssembliesAsync.
            if (additionalAssemblies == null)
            {
                additionalAssemblies = new List<string>();
            }
            foreach (var resAsmb in residentAssembliesListFromRemoteCache)
            {
                AddAssemblyIfNotPresent(additionalAssemblies, resAsmb);
            }
            return GetRequiredAssembliesFromName(additionalAssemblies);
        }

        private List<AssetAssemblyInfo> GetRequiredAssembliesFromName(IEnumerable<string> assemblyNames, List<AssetAssemblyInfo> initialAssemblySet = null)
        {
            // Resolves each name and, recursively, its dependencies into one list. An asset
            // already in the list is not expanded again, which ends the recursion on shared or
            // circular dependencies. An unknown name throws "Missing asset".
            List<AssetAssemblyInfo> neededAssemblies = new List<AssetAssemblyInfo>();
            if (initialAssemblySet != null)
            {
                // The recursive call copies the list it was given and returns the extended copy,
                // which replaces neededAssemblies in the caller.
                neededAssemblies.AddRange(initialAssemblySet.ToArray());
            }
            foreach (string assemblyName in assemblyNames)
            {
                AssetAssemblyInfo assembly = Firmwares.LookupAssetAssemblyFromName(assemblyName, m_currentReaderInfo.HardwareInfo.CoreBoardInfo, _fwUpDownState.IsDowngradeFirmware);
                if (assembly == null)
                {
                    Log.Error(LOG_SENDER, "Missing asset : " + assemblyName);
                    throw new Exception("Missing asset : " + assemblyName);
                }
                if (!neededAssemblies.Contains(assembly))
                {
                    neededAssemblies.Add(assembly);
                    List<string> dependencyList = new List<string>();
                    foreach (String dependencyString in assembly.DependsOnList)
                    {
                        // Only the text before the first comma is used as the dependency name. For
                        // example, "quarofen.lfnodeinterface, 1.0" resolves to
                        // "quarofen.lfnodeinterface".
                        string[] parts = dependencyString.Split(new char[] { ',' });
                        string dep = parts[0];
                        dependencyList.Add(dep);
                    }
                    neededAssemblies = GetRequiredAssembliesFromName(dependencyList, neededAssemblies);
                }
            }
            // Sorted at every recursion level by AssetAssemblyInfo's own comparison, which sets
            // the order LoadAssemblies sends them in.
            neededAssemblies.Sort();
            return neededAssemblies;
        }

        private List<AssetAssemblyInfo> GetRequiredSignoAssembliesFromName(IEnumerable<string> assemblyNames, List<AssetAssemblyInfo> initialAssemblySet = null)
        {
            // Looks up each name and sorts the result without expanding dependencies. A repeated
            // name appears twice.
            List<AssetAssemblyInfo> neededAssemblies = new List<AssetAssemblyInfo>();
            foreach (string assemblyName in assemblyNames)
            {
                AssetAssemblyInfo assembly = Firmwares.LookupAssetAssemblyFromName(assemblyName, m_currentReaderInfo.HardwareInfo.CoreBoardInfo, _fwUpDownState.IsDowngradeFirmware);
                if (assembly == null)
                {
                    Log.Error(LOG_SENDER, "Missing asset : " + assemblyName);
                    throw new Exception("Missing asset : " + assemblyName);
                }

                neededAssemblies.Add(assembly);
            }
            neededAssemblies.Sort();
            return neededAssemblies;
        }

        private List<AssetAssemblyInfo> GetAssembliesFromDataModelVsProtocolTable()
        {
            // Collects hivecodes in insertion order and then maps each to an asset. The card API
            // flags go first, followed by every table data model whose hivecode is above 0xff,
            // plus extra card edge or library hivecodes depending on protocol, hivecode, file id
            // and board. Hivecodes without an asset are dropped.
            byte[] dataModelVsProtocolTable = m_currentReaderInfo.DataModelVsProtocolTable_R8;
            if (dataModelVsProtocolTable == null)
            {
                Log.Warning(LOG_SENDER, "Error: DataModelVsProtocol table is null !!");
                dataModelVsProtocolTable = new byte[] { };
            }
            List<UInt32> newDatamodelHives = new List<uint>();
            // The Desfire API hivecode depends on the board: 1684351891 on revision E and
            // 3494520855 otherwise.
            if (m_shouldLoadDesfireApi)
            {
                if (DeviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.E)
                {
                    if (!newDatamodelHives.Contains(1684351891u))
                    {
                        newDatamodelHives.Add(1684351891u);
                    }
                }
                else
                {
                    if (!newDatamodelHives.Contains(3494520855u))
                    {
                        newDatamodelHives.Add(3494520855u);
                    }
                }
            }
            if (m_shouldLoadMifareApi)
            {
                if (!newDatamodelHives.Contains(2808669720u))
                {
                    newDatamodelHives.Add(2808669720u);
                }
            }
            if (m_shouldLoadPicopassApi)
            {
                if (!newDatamodelHives.Contains(2075381520u))
                {
                    newDatamodelHives.Add(2075381520u);
                }
            }
            if (m_shouldLoadSeosApi)
            {
                if (!newDatamodelHives.Contains(1598462460u))
                {
                    newDatamodelHives.Add(1598462460u);
                }
            }
            if (m_shouldLoadPcscApi)
            {
                if (!newDatamodelHives.Contains(3396547092u))
                {
                    newDatamodelHives.Add(3396547092u);
                }
            }
            // Same entry layout as in AdjustDataModelVsProtocolTable. The 5 extra bytes are read
            // here as two reserved bytes, a length, the file id and the SIO byte.
            int tmpTablePosition = 0;
            while (tmpTablePosition < dataModelVsProtocolTable.Length)
            {
                byte protocol = dataModelVsProtocolTable[tmpTablePosition++];
                byte nbDataModels = dataModelVsProtocolTable[tmpTablePosition++];
                for (int i = 0; i < nbDataModels; i++)
                {
                    UInt32 hivecode = Util.GetUInt32(dataModelVsProtocolTable, tmpTablePosition);
                    tmpTablePosition += 4; // platform
                    tmpTablePosition += 2; // reserved
                    tmpTablePosition += 1; // length
                    // The file id is the fourth extra byte. For example, extra bytes 0,0,7,4,8
                    // give file id 4.
                    byte fileId = dataModelVsProtocolTable[tmpTablePosition++];
                    tmpTablePosition += 1; // sio
                    if (hivecode > 0xff) //exclude ISO-7816 datamodels
                    {
                        if (!newDatamodelHives.Contains(hivecode))
                        {
                            newDatamodelHives.Add(hivecode);
                        }
                        // Only 14443A entries with hivecode 1283979105 add extra hivecodes by file
                        // id. For example, file id 1 on an M5 board adds 2791723760, and on other
                        // boards 2558542528.
                        if (protocol == Iso14443AProtocol && hivecode == 1283979105u)
                        {
                            switch (fileId)
                            {
                                // File ids 0 and 4 add the DESFire card edge only when its SIO KCV
                                // read succeeded, and the Mifare card edge only when that one did.
                                case 0:
                                    if (m_shouldLoadDesfireCardEdge)
                                    {
                                        if (DeviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.M5)
                                        {
                                            if (!newDatamodelHives.Contains(2791723760u))
                                            {
                                                newDatamodelHives.Add(2791723760u);
                                            }
                                        }
                                        else
                                        {
                                            if (!newDatamodelHives.Contains(2558542528u))
                                            {
                                                newDatamodelHives.Add(2558542528u);
                                            }
                                        }
                                    }
                                    if (m_shouldLoadMifareCardEdge && (!newDatamodelHives.Contains(1796388795u)))
                                    {
                                        newDatamodelHives.Add(1796388795u);
                                    }
                                    break;
                                // File id 1 adds the DESFire card edge hivecode even when
                                // m_shouldLoadDesfireCardEdge is false.
                                case 1:
                                    if (DeviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.M5)
                                    {
                                        if (!newDatamodelHives.Contains(2791723760u))
                                        {
                                            newDatamodelHives.Add(2791723760u);
                                        }
                                    }
                                    else if (!newDatamodelHives.Contains(2558542528u))
                                    {
                                        newDatamodelHives.Add(2558542528u);
                                    }
                                    break;
                                case 2:
                                    if (!newDatamodelHives.Contains(1796388795u))
                                    {
                                        newDatamodelHives.Add(1796388795u);
                                    }
                                    break;
                                case 4:
                                    if (m_shouldLoadDesfireCardEdge)
                                    {
                                        if (DeviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.M5)
                                        {
                                            if (!newDatamodelHives.Contains(2791723760u))
                                            {
                                                newDatamodelHives.Add(2791723760u);
                                            }
                                        }
                                        else if (!newDatamodelHives.Contains(2558542528u))
                                        {
                                            newDatamodelHives.Add(2558542528u);
                                        }
                                    }
                                    if (m_shouldLoadMifareCardEdge && (!newDatamodelHives.Contains(1796388795u)))
                                    {
                                        newDatamodelHives.Add(1796388795u);
                                    }
                                    break;
                                case 6:
                                    // File id 6 only logs a warning and adds nothing.
                                    Log.Warning(LOG_SENDER, "DataModel has MifarePlus Card support but we are not loading the library ..");
                                    break;
                                case 7:
                                    if (DeviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.M5)
                                    {
                                        if (!newDatamodelHives.Contains(578518809u))
                                        {
                                            newDatamodelHives.Add(578518809u);
                                        }
                                    }
                                    else if (!newDatamodelHives.Contains(2320814002u))
                                    {
                                        newDatamodelHives.Add(2320814002u);
                                    }
                                    break;
                            }
                        }      
                        // Both Pico protocols with hivecode 1283979105 and file id 0 or 3 add
                        // 3829917831.
                        if (protocol == Pico15693Protocol || protocol == Pico14443BProtocol)
                        {
                            switch (hivecode)
                            {
                                case 1283979105u:
                                    switch (fileId)
                                    {
                                        case 0:
                                            if (!newDatamodelHives.Contains(3829917831u))
                                            {
                                                newDatamodelHives.Add(3829917831u);
                                            }
                                            break;
                                        case 3:
                                            if (!newDatamodelHives.Contains(3829917831u))
                                            {
                                                newDatamodelHives.Add(3829917831u);
                                            }
                                            break;
                                    }
                                    break;
                            }
                        }

                    }
                }
            }
            List<AssetAssemblyInfo> filteredAssemblies = new List<AssetAssemblyInfo>();
            foreach (uint newDatamodel in newDatamodelHives)
            {
                // Hivecodes with no asset for this board are left out, and two hivecodes that
                // resolve to the same asset keep one copy.
                AssetAssemblyInfo newAssembly = Firmwares.LookupAssetAssemblyFromEncodedName(newDatamodel, m_currentReaderInfo.HardwareInfo.CoreBoardInfo, _fwUpDownState.IsDowngradeFirmware);
                if (newAssembly != null && !filteredAssemblies.Contains(newAssembly))
                {
                    filteredAssemblies.Add(newAssembly);
                }
            }
            return filteredAssemblies;
        }




        private async Task<bool> ObtainSystemInformation()
        {
            // Each connector query refreshes reader info that later code reads through
            // m_currentReaderInfo and DeviceContext. The order matters where a result depends on
            // board info, such as the board revision check below and the OSDP and BLE reads at the
            // end.
            await m_readerConnector.GetMediaOutputAsync();
            await m_readerConnector.GetComputedFinalElbetoAdminEngineId();
            await m_readerConnector.GetCoreVersionAsync(false);
            await m_readerConnector.GetCoreBoardInfoAsync();
            await m_readerConnector.GetSamVersionAsync(false);
            await m_readerConnector.GetIceNumberAsync(true);

            // The card edge flags follow whether each KCV read throws. Any exception counts as
            // absent, including a link loss, which is not rethrown here.
            try
            {
                await m_readerConnector.GetConfigurationItemKcv(DESFIRE_SIO_CONFIGURATION_OID, false);
                m_shouldLoadDesfireCardEdge = true;
            }
            catch
            {
                m_shouldLoadDesfireCardEdge = false;
            }
            try
            {
                await m_readerConnector.GetConfigurationItemKcv(MIFARE_SIO_CONFIGURATION_OID, false);
                m_shouldLoadMifareCardEdge = true;

            }
            catch { m_shouldLoadMifareCardEdge = false; }

            // Read even on revision E boards, where the value is not used.
            var configItemValue = await m_readerConnector.GetConfigurationItemValue(CARD_API_FLAGS_OID, true, true);

            // Revision E forces the Desfire and Mifare APIs. Other boards enable the Seos API when
            // the value has at least 2 bytes and bit 2 or 3 of the first byte is set. For example,
            // first byte 0x04 gives 0x04 & 0x0C = 4, which enables it, while 0x03 gives 0, which
            // does not.
            if (DeviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.E)
            {
                m_shouldLoadDesfireApi = true;
                m_shouldLoadMifareApi = true;
            }
            else if (configItemValue != null && configItemValue.Length>=2 && (configItemValue[0] & (0b1100)) != 0)
            {
                m_shouldLoadSeosApi=true;
            }

            // Each call refreshes a hardware feature state that ComputeAdditionalAssemblies and
            // ComputeBaseAssemblies test against FeatureState.HasSupport.
            await m_readerConnector.HasExternalComponentsSupport();
            await m_readerConnector.HasHwLfSupport();
            await m_readerConnector.HasHwKeypadSupport();
            await m_readerConnector.HasHwUhfSupport();
            await m_readerConnector.HasHwOemPingerSupport();
            await m_readerConnector.HasHwSmartModuleSupport();
            await m_readerConnector.HasHwBleSupport(false);
            await m_readerConnector.HasHwOsdpSupport();
            await m_readerConnector.HasHwSideCarSupport();
            await m_readerConnector.HasHwMagSupport();
            await m_readerConnector.HasHwLcdSupport();
            await m_readerConnector.HasHwBioSupport();
            await m_readerConnector.HasHwContactSupport();
            await m_readerConnector.HasHwLm3532Support();
            await m_readerConnector.HasHwSoundSupport();
            await m_readerConnector.GetDataModelVsProtocolListR8Async(false);

            // These reads use feature states filled by the calls just above, so they must stay
            // after them.
            if (m_currentReaderInfo.HardwareInfo.OSDP == FeatureState.HasSupport)
            {
                await m_readerConnector.GetOsdpConfigurationAsync();
            }
            if (m_currentReaderInfo.HardwareInfo.BLE == FeatureState.HasSupport)
            {
                await m_readerConnector.GetDeviceNameBleAsync();
            }
            // Every path that completes returns true. Failures surface as exceptions from the
            // awaited calls.
            return true;
        }
        #endregion

        /// <summary>
        /// One data model in a table entry: a hivecode and its 5 extra bytes. The parameterless
        /// constructor leaves extraInfo null, and the parse loop assigns it right after.
        /// </summary>
        private class DataModelEntry
        {
            public uint hivecode;
            public byte[] extraInfo;

            public DataModelEntry()
            {
            }

            public DataModelEntry(uint hivecode, byte[] extraInfo)
            {
                this.hivecode = hivecode;
                this.extraInfo = extraInfo;
            }
        }

        /// <summary>
        /// One protocol with its ordered data models. The order of the list is the order written
        /// back to the reader.
        /// </summary>
        private class ProtocolEntry
        {
            public byte protocol;
            public List<DataModelEntry> datamodels;

            public ProtocolEntry()
            {
                datamodels = new List<DataModelEntry>();
            }

            public bool HasDatamodel(uint hivecode)
            {
                return GetDataModelIndex(hivecode) != -1;
            }

            /// <summary>
            /// Returns the index of the first data model with this hivecode, or -1 if none matches.
            /// HasDatamodel is built on this test.
            /// </summary>
            public int GetDataModelIndex(uint hivecode)
            {
                for (int i = 0; i < datamodels.Count; i++)
                {
                    if (datamodels[i].hivecode == hivecode)
                    {
                        return i;
                    }
                }
                return -1;
            }
        }

        /// <summary>
        /// One entry of the Seos AID ordered list. The two reserved bytes are kept so the list can
        /// be rewritten unchanged apart from removed entries.
        /// </summary>
        private class SeosAidEntry
        {
            public byte rfu0;
            public byte rfu1;
            public string aid;

            public override string ToString()
            {
                // Rebuilds the wire form with the length recomputed from the hex AID. For example,
                // rfu0 0, rfu1 1 and aid "A0000004" give "0001" + "04" + "A0000004".
                return rfu0.ToString("X2") + rfu1.ToString("X2") + (aid.Length / 2).ToString("X2") + aid;
            }
        }
    }
}
