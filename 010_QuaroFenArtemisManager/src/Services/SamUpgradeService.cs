/*
 * Drives an in-field SAM firmware upgrade of a reader reached over UART or BLE. RunAsync repeats
 * passes: each pass calls WaitForSelectionNativeSamFwAsync, which answers reader state
 * notifications until it can name a next step. In normal mode the reader's versions and engine ID
 * are gathered and then stored in the remote cache (SaveCriticalInfo) before the SAM is switched
 * into bootload mode, either by a backup plus SNMP switch message (ProcessLegacySwitch) or through
 * the admin app dispatcher (ProcessSeosAdminDispatcherBootloadModeSwitch). After the reader
 * restarts in bootload mode, RetrieveMinimumCriticalInfo reads those versions back,
 * SelectNativeFirmwareAsync picks an image, and RunAsync streams its records, keeping resume
 * indices across link-loss passes. Link-loss exceptions only restart the pass; other exceptions
 * end the run with FatalError.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using System.Threading;

using Plugin.Logging.Abstractions;
using QuaroFen.ArtemisManager.ResX;
using QuaroFen.SDI.SnmpV3;
using QuaroFen.Asn1.Messaging.Artemis.Support;
using QuaroFen.Asn1.Messaging.Artemis;
using Plugin.CommunicationChannel.Abstractions;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Extensions;
using QuaroFen.ArtemisManager.Helpers;
using QuaroFen.ArtemisManager.Interfaces;
using Plugin.SeosAdmin.Abstractions;

namespace QuaroFen.ArtemisManager.Services
{
  /// <summary>
  /// Holds upgrade state in fields that survive across reconnect passes, such as the engine ID, the
  /// switch message, the chosen image and the resume indices, so one instance has to carry a whole
  /// upgrade from normal mode through bootload mode.
  /// </summary>
  public class SamUpgradeService : ReaderBaseService, IFirmwareUpgradeService
  {
    /// <summary>
    /// Key under which the SNMP loader activation message is looked up in the dictionary returned
    /// by GetBootloadSNMPMessages.
    /// </summary>
    const string OID_ActivateSnmpLoader = "03000001";
    const string LOG_SENDER = "SamUpgradeService";

    /// <summary>
    /// Hex-encoded message built once by the static constructor and sent unchanged by
    /// PerformBackup.
    /// </summary>
    static readonly string BACKUP_INTERNAL_STORE_MESSAGE;

    /// <summary>
    /// Stays null until RetrieveMinimalInformationFromReader builds it, and
    /// CheckMinimalInformationFromReaderAvailable counts null as missing information;
    /// ProcessLegacySwitch sends it as the switch request.
    /// </summary>
    string m_switchToSamBootloadModeSnmpMessage;
    /// <summary>
    /// Set once by SelectNativeFirmwareAsync and never cleared here. While it is null, the
    /// SamBootloadMode branch first restores the engine ID and the cached version info, and
    /// FirmwareRecords cannot be read.
    /// </summary>
    SamFirmwareInfo m_selectedFwInfo;
    readonly FirmwareUpDownState _fwUpDownState;
    readonly ICacheManagementService m_cacheManagementService;
    readonly IFirmwareInfoLocalCache m_localCache;
    /// <summary>
    /// Becomes true after the first successful SaveCriticalInfo, so later passes of the same
    /// instance leave the remote cache entry as it is.
    /// </summary>
    bool m_remoteCacheUpdated;
    /// <summary>
    /// Taken from Versions.IsLinkLossResistantUpgradeSupportAvailable when the firmware image is
    /// selected; SupportResume reads it only for non-BLE links.
    /// </summary>
    bool m_supportResume;
    /// <summary>
    /// Index of the record before which a resume may start; -1 means none, so the transfer loop
    /// begins at record 0. It trails m_indexRecordLastlyProcessed by one 0xA0 command record.
    /// </summary>
    int m_indexRecordSuccessfullyProcessed;
    /// <summary>
    /// Index of the most recent record whose command byte is 0xA0; its value is moved into
    /// m_indexRecordSuccessfullyProcessed when the next such record succeeds.
    /// </summary>
    int m_indexRecordLastlyProcessed;
    /// <summary>
    /// Count of records that failed during transfer; reset whenever a new switch to bootload mode
    /// starts, and written into the per-record log line.
    /// </summary>
    int m_errorCount;

    /// <summary>
    /// Must only be read after SelectNativeFirmwareAsync has set m_selectedFwInfo; the last entry
    /// is the finalizing record, and every other entry goes through ExecuteFirmwareRecord.
    /// </summary>
    List<byte[]> FirmwareRecords
    {
      get { return m_selectedFwInfo.Records; }
    }

    /// <summary>
    /// A BLE connection is always treated as resumable; for any other link, or when no device info
    /// is known, the value chosen at firmware selection applies.
    /// </summary>
    bool SupportResume
    {
      get
      {
        if (m_readerConnector != null && m_readerConnector.DeviceContext.DeviceInfo != null &&
          m_readerConnector.DeviceContext.DeviceInfo.DeviceCommunicationType == DeviceCommunicationType.BLE)
        {
          return true;
        }
        return m_supportResume;
      }
    }

    /// <summary>
    /// Builds a SAM command with a BackupInternalStore operation and no argument, routed network →
    /// sec → network, so PerformBackup can send it as a ready-made hex message.
    /// </summary>
    static SamUpgradeService()
    {
      var backupPayload = new Payload();
      backupPayload.SamCommand = new SAMCommand();
      backupPayload.SamCommand.SamCommandBackupInternalStore = new NoArgument();
      BACKUP_INTERNAL_STORE_MESSAGE = MessageBuilder.Create().WithRoute(
        NodeID.EnumType.network, NodeID.EnumType.sec, NodeID.EnumType.network).
        Build(backupPayload);
    }

    /// <summary>
    /// Only stores the dependencies; no reader traffic happens until RunAsync is called.
    /// </summary>
    public SamUpgradeService(ILogService log, IReaderConnectorService readerConnectorService, ISeosSecureElement secureElement,
      ICacheManagementService cacheManagementService, FirmwareUpDownState firmwareUpDownState, IFirmwareInfoLocalCache localCache)
      : base(log, readerConnectorService, secureElement)
    {
      m_cacheManagementService = cacheManagementService;
      _fwUpDownState = firmwareUpDownState;
      m_localCache = localCache;
    }

    /// <summary>
    /// On UART it answers the reader's firmware info request and then acknowledges two more reader
    /// inputs with 9000, so the bootload exchange is ready before SNMP traffic or records follow.
    /// On other links it sends nothing. The result is always true.
    /// </summary>
    async Task<bool> SetupSamBootloadCommunication()
    {
      m_log.Print("SAMUpgradeService ", "SetupSamBootloadCommunication ");
      if(m_readerConnector.DeviceContext.DeviceInfo.DeviceCommunicationType == DeviceCommunicationType.Uart)
      {
      await ProvideFirmwareInfo();
      await m_readerConnector.ReceiveInputFromReader(true);
      await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_9000);
      await m_readerConnector.ReceiveInputFromReader(true);
      await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_9000);
      }

      return true;
    }

    /// <summary>
    /// Runs only while the engine ID in m_currentReaderInfo is unknown. It does two plain-text
    /// SNMPv3 exchanges in loader mode: a discovery request to learn the context engine ID, then a
    /// GetRequest for OID 03000201 whose value is itself an OID. That OID's prefix is rewritten per
    /// board revision and re-encoded as hex, and the result becomes the engine ID. An exception is
    /// thrown if no matching variable binding comes back.
    /// </summary>
    async Task<bool> PrepareCriticalInfoRetrieval()
    {
      m_log.Print("SAMUpgradeService ", "PrepareCriticalInfoRetrieval ");
      if (m_currentReaderInfo.ComputedFinalElbetoAdminEngineId == null)
      {
        m_log.Print("SAMUpgradeService ", "m_currentReaderInfo.ComputedFinalElbetoAdminEngineId " + m_currentReaderInfo.ComputedFinalElbetoAdminEngineId);

        await SetupSamBootloadCommunication();

        //initial snmp v3 message to get engineID
        var snmpV3 = new SnmpV3();
        // The discovery answer is only used for its ContextEngineID; the SnmpV3 instance is then
        // replaced so the second request carries that ID.
        var retMsg = await this.SnmpLoaderModeSnmpMessageExchange(snmpV3, SNMPUtils.BuildSnmpDiscoveryRequest(257));
        var snmpAnswer = snmpV3.AnalyseSnmpAnswer(retMsg);

        var ContextEngineID = snmpAnswer.ContextEngineID;

        //set the retrieved contextEngineID and different security parameter (doesn't matter because it is plain text)
        snmpV3 = new SnmpV3();
        // Only the context engine ID is configured; the other three settings stay null because the
        // exchange is not encrypted.
        snmpV3.SetConfiguration(null, null, Util.ByteArrayToHexString(ContextEngineID), null);

        //get type 5/8 chip specific engineID
        retMsg = await this.SnmpLoaderModeSnmpMessageExchange(snmpV3, snmpV3.buildSnmpMessage(PDUType.GetRequest, "03000201", null, ProtocolFlags.Reportable));
        var snmpAns = snmpV3.AnalyseSnmpAnswer(retMsg);

        string chipSpecificEngineId = null;
        //for type3 only single variable bind is used in answers
        foreach (var varBind in snmpAns.VarBinds)
        {
          // Bindings are compared by their hex-encoded OID, and only the first match is used
          // because of the break below.
          if (Util.ByteArrayToHexString((varBind.Oid)) == "03000201")
          {
            string dotName = SnmpV3.OIDDecode(varBind.Value);
            m_log.Debug(LOG_SENDER, "dotName:" + dotName);
            string chipInformationDotName = null;
            // Example: on Rev5, a dotName of 1.3.6.1.4.1.29240.1.1.3.5.12.7 becomes
            // 1.3.6.1.4.1.29240.1.1.3.5.15.7. Rev6 and Rev7 use the same substitution.
            // string.Replace returns the text unchanged when the prefix is not present.
            if ((m_currentReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.Rev5) || 
              (m_currentReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.Rev2))
            {
              chipInformationDotName = dotName.Replace("1.3.6.1.4.1.29240.1.1.3.5.12.", "1.3.6.1.4.1.29240.1.1.3.5.15.");
            }
            else if (m_currentReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.Rev6)
             {
               chipInformationDotName = dotName.Replace("1.3.6.1.4.1.29240.1.1.4.8.20.", "1.3.6.1.4.1.29240.1.1.3.5.21.");
             }
             else if (m_currentReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.Rev7)
             {
               chipInformationDotName = dotName.Replace("1.3.6.1.4.1.29240.1.1.4.8.20.", "1.3.6.1.4.1.29240.1.1.3.5.21.");
             }
             else if (m_currentReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.Rev8)
             {
             chipInformationDotName = dotName.Replace("1.3.6.1.4.1.29240.1.1.3.5.12.4.", "1.3.6.1.4.1.29240.1.1.3.5.30.");
             }

            // The rewritten dot name is encoded back to OID bytes and stored as hex, the form in
            // which the engine ID is later used as a cache key.
            chipSpecificEngineId = Util.ByteArrayToHexString(SnmpV3.OIDEncode(chipInformationDotName));
            break;
          }
        }
        m_log.Print("SAMUpgradeService ", "PrepareCriticalInfoRetrieval chipSpecificEngineId " + chipSpecificEngineId);

        // Reached when the answer held no binding for 03000201; the upgrade cannot go on without
        // the engine ID.
        if (chipSpecificEngineId == null)
        {
          m_log.Error(LOG_SENDER, "could not retrieve the chip specific engineId");
          throw new Exception("could not retrieve the chip specific engineId");
        }

        m_log.Debug(LOG_SENDER, "ChipSpecific engineId:" + chipSpecificEngineId);

        // Stored so later calls, and CheckMinimalInformationFromReaderAvailable, see the engine ID
        // as known and skip both SNMP exchanges.
        m_currentReaderInfo.ComputedFinalElbetoAdminEngineId = chipSpecificEngineId;
      }
      m_log.Print("SAMUpgradeService ", "PrepareCriticalInfoRetrieval return true");
      return true;
    }

    /// <summary>
    /// Writes the core, SAM and smart module version info to the remote cache under the engine ID,
    /// at most once per instance. It must run before the switch to bootload mode, because
    /// RetrieveMinimumCriticalInfo needs these entries once the reader can no longer report its
    /// versions.
    /// </summary>
    async Task<bool> SaveCriticalInfo()
    {
      m_log.Print("SAMUpgradeService ", "SaveCriticalInfo ");
      if (m_remoteCacheUpdated)
      {
        m_log.Print("SAMUpgradeService ", "SaveCriticalInfo Remote cache already updated");
        m_log.Info(LOG_SENDER, "Remote cache already updated");
      }
      else
      {
        m_log.Print("SAMUpgradeService ", "SaveCriticalInfo Saving critical information ..");
        m_log.Info(LOG_SENDER, "Saving critical information ..");
        var info = m_currentReaderInfo.FirmwareInfo;
        var encodedCoreVersionInfo = MessageBuilder.Create().WithoutRoute().Build(info.Core.CoreVersionInfo);
        var encodedSamVersionInfo = MessageBuilder.Create().WithoutRoute().Build(info.Sam.SamVersionInfo);

        // "0000" marks a reader without smart module info; RetrieveMinimumCriticalInfo reads that
        // value back as absent.
        var encodedSmartModuleVersionInfo = "0000";
        if(info.SmartModule != null)
        {
          encodedSmartModuleVersionInfo = info.SmartModule.AsHexString();
        }
        // The cache key comes from the connector, the same source RetrieveMinimumCriticalInfo
        // uses, so the write and the later read address the same entry.
        var computedFinalElbetoAdminEngineId = await m_readerConnector.GetComputedFinalElbetoAdminEngineId();
        await m_cacheManagementService.SetCache(computedFinalElbetoAdminEngineId, CacheKey.CoreAndSamAndSmartModuleVersionInfo, 
          encodedCoreVersionInfo, encodedSamVersionInfo, encodedSmartModuleVersionInfo);
        m_remoteCacheUpdated = true;
      }
      m_log.Print("SAMUpgradeService ", "SaveCriticalInfo return true");
      return true;
    }

    /// <summary>
    /// Reads the three cached entries (core, SAM, smart module) for the engine ID. Any version info
    /// already loaded must match the cache exactly, or an exception stops the upgrade. Core, Sam or
    /// SmartModule info that is still missing is then filled from the cache.
    /// </summary>
    async Task<bool> RetrieveMinimumCriticalInfo()
    {
      m_log.Print("SAMUpgradeService ", "RetrieveMinimumCriticalInfo return true");
      m_log.Info(LOG_SENDER, "Retrieving critical information ..");
      var computedFinalElbetoAdminEngineId = await m_readerConnector.GetComputedFinalElbetoAdminEngineId();
      var list = await m_cacheManagementService.GetCacheAsByteArrayList(
        computedFinalElbetoAdminEngineId, CacheKey.CoreAndSamAndSmartModuleVersionInfo);
      // Three entries are required because indexes 0, 1 and 2 are decoded below; a null list or a
      // shorter one means SaveCriticalInfo never ran for this engine ID.
      if ((list == null) || (list.Count < 3))
      {
        m_log.Error(LOG_SENDER, "Remote cache does not contain expected information. For the moment we stop");
        throw new Exception("Remote cache does not contain expected information. For the moment we stop.");
      }

      //across the apis even with resdient case we keep the encodedResidentCoreInfo to avoid any mess later
      var cachedCoreVersionInfo = MessageBuilder.Create().DecodeAny<CoreVersionInfo>(list[0]);
      var cachedSamVersionInfo = MessageBuilder.Create().DecodeAny<SamVersionInfo>(list[1]);
      var cachedSmartModuleVersionInfo = list[2];

      var currentReaderInfo = m_currentReaderInfo.FirmwareInfo;
      // MOST OF THE TIME this should do nothing because we already have loaded the version info from core and sec /////////////
      if (currentReaderInfo.Core != null)
      {
        bool invalidInfoFromCache = false;

        // No need to compare the FirmwareID as it's the same as the FW_PARAM
        if (cachedCoreVersionInfo.BoardType.Value == currentReaderInfo.Core.BoardType.Value 
          && cachedCoreVersionInfo.CoreCPUType.Value == currentReaderInfo.Core.CPUType.Value
          && Util.Compare(cachedCoreVersionInfo.Version, currentReaderInfo.Core.CoreVersionInfo.Version)
          && Util.Compare(cachedCoreVersionInfo.FirmwareId, currentReaderInfo.Core.CoreVersionInfo.FirmwareId))
        {
          invalidInfoFromCache = false;
        }
        else
        {
          invalidInfoFromCache = true;
        }

        if (invalidInfoFromCache)
        {
          m_log.Debug(LOG_SENDER, "Information mismatch with cache (core). For the moment we stop.");
          m_log.Debug(LOG_SENDER, "cache core BoardType:" + cachedCoreVersionInfo.BoardType);
          m_log.Debug(LOG_SENDER, "current core BoardType:" + currentReaderInfo.Core.BoardType);
          m_log.Debug(LOG_SENDER, "cache core CPUType:" + cachedCoreVersionInfo.CoreCPUType);
          m_log.Debug(LOG_SENDER, "current core CPUType:" + currentReaderInfo.Core.CPUType);
          m_log.Debug(LOG_SENDER, "cache core Version:" + cachedCoreVersionInfo.Version);
          m_log.Debug(LOG_SENDER, "current core Version:" + currentReaderInfo.Core.Version);
          m_log.Debug(LOG_SENDER, "cache core FirmwareId:" + cachedCoreVersionInfo.FirmwareId);
          m_log.Debug(LOG_SENDER, "current core FirmwareId:" + currentReaderInfo.Core.FirmwareId);

          m_log.Error(LOG_SENDER, "Information mismatch with cache. For the moment we stop.");
          throw new Exception("Information mismatch with cache. For the moment we stop.");
        }
      }

      // MOST OF THE TIME (if not always) this should do nothing because we already have loaded the version info from core and sec /////////////
      if (currentReaderInfo.Sam != null)
      {
        bool invalidInfoFromCache = false;

        // The SAM check compares CPU type, version and firmware ID, with the same all-or-nothing
        // rule as the core check.
        if (cachedSamVersionInfo.SamCPUType.Value == currentReaderInfo.Sam.CPUType.Value
            && Util.Compare(cachedSamVersionInfo.Version, currentReaderInfo.Sam.SamVersionInfo.Version)
            && Util.Compare(cachedSamVersionInfo.FirmwareId, currentReaderInfo.Sam.SamVersionInfo.FirmwareId))
        {
          invalidInfoFromCache = false;
        }
        else
        {
          invalidInfoFromCache = true;
        }
        if (invalidInfoFromCache)
        {
          m_log.Debug(LOG_SENDER, "Information mismatch with cache (sam). For the moment we stop.");
          m_log.Debug(LOG_SENDER, "cache sam CPUType:" + cachedSamVersionInfo.SamCPUType);
          m_log.Debug(LOG_SENDER, "current sam CPUType:" + currentReaderInfo.Sam.CPUType);
          m_log.Debug(LOG_SENDER, "cache sam Version:" + cachedSamVersionInfo.Version);
          m_log.Debug(LOG_SENDER, "current sam Version:" + currentReaderInfo.Sam.Version);
          m_log.Debug(LOG_SENDER, "cache sam FirmwareId:" + cachedSamVersionInfo.FirmwareId);
          m_log.Debug(LOG_SENDER, "current sam FirmwareId:" + currentReaderInfo.Sam.FirmwareId);

          m_log.Error(LOG_SENDER, "Information mismatch with cache. For the moment we stop.");
          throw new Exception("Information mismatch with cache. For the moment we stop.");
        }
      }
      // MOST OF THE TIME this should do nothing because we already have loaded the version info from core and sec /////////////

      if (currentReaderInfo.Core == null)
      {
        currentReaderInfo.Core = new ResidentCoreVersionInfo(cachedCoreVersionInfo);
      }
      if (currentReaderInfo.Sam == null)
      {
        currentReaderInfo.Sam = new ResidentSAMVersionInfo(cachedSamVersionInfo);
      }

      // Compares against the "0000" marker written by SaveCriticalInfo, so a reader without a
      // smart module keeps SmartModule null.
      if (currentReaderInfo.SmartModule == null && Util.ByteArrayToHexString(cachedSmartModuleVersionInfo) != "0000")
      {
        currentReaderInfo.SmartModule = cachedSmartModuleVersionInfo.Version();
      }

      m_log.Print("SAMUpgradeService ", "RetrieveMinimumCriticalInfo return true");

      return true;
    }

    /// <summary>
    /// Returns false as soon as any of six prerequisites is missing: core info, SAM info, external
    /// component support, smart module info (unless the hardware reports NotSupported), the engine
    /// ID and the switch message. Every check runs, and only the combined result is logged and
    /// returned.
    /// </summary>
    bool CheckMinimalInformationFromReaderAvailable()
    {
      m_log.Print("SAMUpgradeService ", "CheckMinimalInformationFromReaderAvailable");
      var allInfoAvailable = true;

      var info = m_currentReaderInfo.FirmwareInfo;
      if (info.Core == null)
      {
        allInfoAvailable = false;
      }

      if (info.Sam == null)
      {
        allInfoAvailable = false;
      }

      if (m_currentReaderInfo.ExternalComponentsSupport == FeatureState.NotDetermined)
      {
        allInfoAvailable = false;
      }

      if ((m_currentReaderInfo.HardwareInfo.SmartModule != FeatureState.NotSupported) && (info.SmartModule == null))
      {
        allInfoAvailable = false;
      }

      if (m_currentReaderInfo.ComputedFinalElbetoAdminEngineId == null)
      {
        allInfoAvailable = false;
      }

      if (m_switchToSamBootloadModeSnmpMessage == null)
      {
        allInfoAvailable = false;
      }
      m_log.Print("SAMUpgradeService ", "CheckMinimalInformationFromReaderAvailable allInfoAvailable " + allInfoAvailable.ToString());
      return allInfoAvailable;
    }

    /// <summary>
    /// Queries the reader through the connector and throws InvalidOperationException if core info,
    /// SAM info or the engine ID is missing. It then builds m_switchToSamBootloadModeSnmpMessage
    /// from the cached loader activation message, wrapped in a ProcessSNMPMessage SAM command
    /// routed network → sec → network.
    /// </summary>
    async Task<bool> RetrieveMinimalInformationFromReader()
    {
      m_log.Print("SAMUpgradeService ", "RetrieveMinimalInformationFromReader");
      var coreVersionInfo = await m_readerConnector.GetCoreVersionAsync(false);
      var samVersionInfo = await m_readerConnector.GetSamVersionAsync(false);
      var hasExternalComponentSupport = await m_readerConnector.HasExternalComponentsSupport();
      var hasHwSmartModuleSupport = await m_readerConnector.HasHwSmartModuleSupport();
      var computedFinalElbetoAdminEngineId = await m_readerConnector.GetComputedFinalElbetoAdminEngineId();

      if (coreVersionInfo == null)
      {
        throw new InvalidOperationException("Could not retrieve coreVersionInfo");
      }

      if (samVersionInfo == null)
      {
        throw new InvalidOperationException("Could not retrieve the samVersionInfo");
      }

      if (computedFinalElbetoAdminEngineId == null)
      {
        throw new InvalidOperationException("Could not retrieve the computedFinalEngineId");
      }

      var computedFinalElbetoAdminEngineIdValue = await m_readerConnector.GetComputedFinalElbetoAdminEngineId();
      var cacheData = await m_cacheManagementService.GetBootloadSNMPMessages(computedFinalElbetoAdminEngineIdValue);

      // The SNMP message comes from the remote cache, keyed by engine ID, not from the reader; it
      // is carried as raw bytes inside the SAM command.
      var samMsgSnmpLoader = cacheData[OID_ActivateSnmpLoader];
      var PacketInjection = new Payload();
      PacketInjection.SamCommand = new SAMCommand();
      PacketInjection.SamCommand.SamCommandProcessSNMPMessage = Util.HexStringToByteArray(samMsgSnmpLoader);
      m_switchToSamBootloadModeSnmpMessage =
        MessageBuilder.Create().WithRoute(
          NodeID.EnumType.network, NodeID.EnumType.sec, NodeID.EnumType.network).
          Build(PacketInjection);

      m_log.Print("SAMUpgradeService ", "RetrieveMinimalInformationFromReader return true");
      return true;
    }

    #region WaitForSelectionNativeSamFwAsync

    /// <summary>
    /// Result of WaitForSelectionNativeSamFwAsync, which RunAsync maps to a switch method, the
    /// record transfer, or a NotApplicable exit.
    /// </summary>
    enum NativeSamFwUpgradeSelectedOperation
    {
      ReadyForSeosAdminCardEnterSamBootloadModeOperation,
      ReadyForLegacySwitch,
      SamBootloadModeActivated,
      NotApplicable,
    }

    /// <summary>
    /// Waits for reader state notifications and answers each state until one leads to an upgrade
    /// step, then returns that step. States that only gather information, or that are refused,
    /// release the connection and wait for the next notification. Link-loss exceptions restart the
    /// wait; cancellation and other exceptions propagate to RunAsync.
    /// </summary>
    async Task<NativeSamFwUpgradeSelectedOperation> WaitForSelectionNativeSamFwAsync(IProgress<GenericProgress> progress, CancellationToken token)
    {
      m_log.Print("SAMUpgradeService ", "WaitForSelectionNativeSamFwAsync");
      m_log.Info(LOG_SENDER, "WaitForSelectionNativeSamFwAsync");
      ResetKnownReaderState(true);

      for (;;) // LOOP HERE FOREVER - BREAK IT WHEN A RESPONSE SUITS US
      {
        try
        {
          var state = await WaitForReaderStateNotificationAsync(progress, token);
          var waitForNextState = false;

          // The inner loop lets the MobileSeosAdminCardAuthentication branch dispatch again on the
          // updated CurrentReaderState without waiting for a new notification; setting
          // waitForNextState returns to waiting.
          while (!waitForNextState) 
          {
            switch (state) 
            {
            /////////////////////////////////////////////////////////////////////////////
            // PART 1  PART 1  PART 1  PART 1  PART 1  PART 1  PART 1  PART 1  PART 1  /
            /////////////////////////////////////////////////////////////////////////////
            case ReaderState.MobileSeosAdminCardOperation:

              // BREAKING PATH !
              // SAMUpgradeService responded to this. We stop here.
              if (CheckMinimalInformationFromReaderAvailable() == false)
              {
                await m_readerConnector.SendOperationSelectionResponse(AdminOperation.EnableInspection, SamBootloadAdditionalParameter.None);
                await ReceiveSystemInfoDataFromSeosAdminCardAppAsync();
                await RetrieveMinimalInformationFromReader();

                // The legacy admin path sends a global delete SAM interpreter command wrapped in a
                // CoreCommandPreR8600SamBootload routed to Core, then waits 200 ms instead of
                // closing the admin session.
                if (m_readerConnector.IsLegacySeosAdmin)
                {

                  m_log.Info(LOG_SENDER, "Send Global delete message");

                  // Sending Global delete message
                  var inter = new Payload();
                  inter.SamCommand = new SAMCommand();
                  inter.SamCommand.SamCommandInterpreter = new InterpreterCommand();
                  inter.SamCommand.SamCommandInterpreter.GlobalDelete = new InterpreterGlobalDeleteOption();

                  // With pad incremented to 1, the BitString is built from the single byte with 7
                  // (8 - pad) as its second argument.
                  int pad = 0;
                  byte[] data = new byte[1];
                  data[pad] &= (byte)0x7F;
                  ++pad;

                  inter.SamCommand.SamCommandInterpreter.GlobalDelete.Value = new org.bn.types.BitString(data,
                    8 - pad);
                  var globalDeleteMsg = QuaroFen.Asn1.Messaging.Artemis.Support.MessageBuilder.Create().WithRoute(
                               NodeID.EnumType.network, NodeID.EnumType.sec, NodeID.EnumType.network).
                               Build(inter);

                  var cab = new Payload();
                  cab.CoreCommand = new CoreCommand();
                  cab.CoreCommand.CoreCommandPreR8600SamBootload = Util.HexStringToByteArray(globalDeleteMsg);

                  var cab2 = MessageBuilder.Create().WithRoute(NodeID.EnumType.network, NodeID.EnumType.Core, NodeID.EnumType.network).Build(cab);
                  // Each exchange is preceded by reading the reader's pending input, the same
                  // pattern used before every ExchangeWithGetResponse in this class.
                  await m_readerConnector.ReceiveInputFromReader(true);
                  await m_readerConnector.ExchangeWithGetResponse(Util.HexStringToByteArray(cab2), false);

                  m_log.Info(LOG_SENDER, "Waiting for 200 ms");
                  await Task.Delay(200);
                }
                else
                {
                  // legacy seos admin card does not need that because previous message had handled it.
                  // and we don't want it to occur because the test app doesn't handle that state.
                  await this.TerminateSeosAdminCardAppSessionAsync(false);
                }
                await m_readerConnector.ReleaseConnection(false);
                waitForNextState = true; // CONTINUE LOOPING HERE !
                break;
              }

              // This is the only state from which a SAM fw upgrade can be initiated
              if (this.IsSeosAdminCardAppAuthenticated == false)
              {
                await this.SendSeosAdminCardAppSessionExitResponseAsync();
                await m_readerConnector.ReleaseConnection(false);
                waitForNextState = true; // CONTINUE LOOPING HERE !
                break;
              }

              // Requests bootload mode with all assemblies deleted; RunAsync then saves critical
              // info and finishes the switch through ProcessSeosAdminDispatcherBootloadModeSwitch.
              await m_readerConnector.SendOperationSelectionResponse(AdminOperation.EnterSamBootloadMode,
                SamBootloadAdditionalParameter.DeleteAllAssemblies);
              return NativeSamFwUpgradeSelectedOperation.ReadyForSeosAdminCardEnterSamBootloadModeOperation;

            /////////////////////////////////////////////////////////////////////////////
            // PART 2  PART 2  PART 2  PART 2  PART 2  PART 2  PART 2  PART 2  PART 2  /
            /////////////////////////////////////////////////////////////////////////////
            case ReaderState.MobileSeosAdminCardOperationPostReset:

              // After a reset, the same information check applies, but no authentication check or
              // global delete is made before the bootload request.
              if (CheckMinimalInformationFromReaderAvailable() == false)
              {
                await m_readerConnector.SendOperationSelectionResponse(AdminOperation.EnableInspection, SamBootloadAdditionalParameter.None);
                await ReceiveSystemInfoDataFromSeosAdminCardAppAsync();
                await RetrieveMinimalInformationFromReader();
                await this.TerminateSeosAdminCardAppSessionAsync(false);
                await m_readerConnector.ReleaseConnection(false);
                waitForNextState = true; // CONTINUE LOOPING HERE !
                break;
              }
              await m_readerConnector.SendOperationSelectionResponse(AdminOperation.EnterSamBootloadMode,
                SamBootloadAdditionalParameter.DeleteAllAssemblies);
              return NativeSamFwUpgradeSelectedOperation.ReadyForSeosAdminCardEnterSamBootloadModeOperation;

            /////////////////////////////////////////////////////////////////////////////
            // PART 3  PART 3  PART 3  PART 3  PART 3  PART 3  PART 3  PART 3  PART 3  /
            /////////////////////////////////////////////////////////////////////////////
            case ReaderState.BleUartPassThrough:
            case ReaderState.BleUartLegacyPassThrough:
              {
                    
                // The pass-through state is acknowledged with 9000 before any further exchange.
                await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_9000);
                    
                if (CheckMinimalInformationFromReaderAvailable() == false)
                {
                  // Autonomous mode is suspended around information retrieval and then resumed, so
                  // the reader is back in its normal state before ProcessLegacySwitch runs.
                  await m_readerConnector.SuspendAutonomousModeAsync(10000);
                  await RetrieveMinimalInformationFromReader();
                  await m_readerConnector.CancelAutoResetAndResumeAutonomousModeAsync();
                }

                return NativeSamFwUpgradeSelectedOperation.ReadyForLegacySwitch;
              }
            /////////////////////////////////////////////////////////////////////////////
            // PART 4  PART 4  PART 4  PART 4  PART 4  PART 4  PART 4  PART 4  PART 4  /
            /////////////////////////////////////////////////////////////////////////////
            case ReaderState.SamBootloadMode:
              {
                // This state is reached after the reader has restarted in bootload mode following
                // one of the switch paths.
                await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_9000);

                // In the new UI (v3.0.0) the upgrade can be started before to have verified the critical information
                if (m_selectedFwInfo == null)
                {
                  await PrepareCriticalInfoRetrieval(); // SOMETIME m_currentReaderInfo.ComputedFinalElbetoAdminEngineId is already initialized. Get it prior calling function.
                  await RetrieveMinimumCriticalInfo();
                }
                // SelectNativeFirmwareAsync does nothing once an image is chosen, so RunAsync
                // calling it again is harmless.
                await this.SelectNativeFirmwareAsync();

                return NativeSamFwUpgradeSelectedOperation.SamBootloadModeActivated;
              }
            /////////////////////////////////////////////////////////////////
            // PARTs  PART   PART   PARTs  PART  PART   PARTs  PART  PART  /
            /////////////////////////////////////////////////////////////////
            case ReaderState.StandardSeosAuthentication:
              m_log.Print("SAMUpgradeService ", "WaitForSelectionNativeSamFwAsync ReaderState.StandardSeosAuthentication refuse to acknowledge this one");
              // Plain authentication is refused with status 6A82 and the loop waits for another
              // state.
              await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_6A82);
              // CONTINUE LOOPING !
              waitForNextState = true;
              break;

            case ReaderState.MobileSeosAdminCardAuthentication:
              {
                m_log.Print("SAMUpgradeService ", "WaitForSelectionNativeSamFwAsync ReaderState.MobileSeosAdminCardAuthentication");
                // On failure the loop waits for the next notification; on success the state
                // reached after processing is dispatched at once, because this service has to
                // answer it.
                var result = await PerformSeosProcessing();
                if (!result)
                {
                  // CONTINUE LOOPING !
                  waitForNextState = true;
                  break;
                }

                m_log.Print("SAMUpgradeService ", "WaitForSelectionNativeSamFwAsync PerformSeosProcessing() == true");
                state = CurrentReaderState;
                // We don't want to get into the loop here. SAMUpgradeService must reply to this state !
              }
              break;

            default:
              // Any state not handled above is left to the caller, which answers 6A82 and returns
              // NotApplicable.
              return NativeSamFwUpgradeSelectedOperation.NotApplicable;
            } // end of switch 
          }  //   end of while
        }
        catch (OperationCanceledException)
        {
          m_log.Warning(LOG_SENDER, "Operation was cancelled ..");
          throw;
        }
        catch (Exception ex)
        {
          // A dropped link is expected while the reader resets or the device moves away, so the
          // outer loop simply waits for the next notification.
          var linkLossException = m_readerConnector.IsLinkLossException(ex);

          if (!linkLossException)
          {
            m_log.Exception(LOG_SENDER, ex);
            throw ex;
          }
          // if it is a link-loss we continue in the loop
        }
      }
    }
    #endregion
    /// <summary>
    /// Sends the prebuilt backup-internal-store message after draining pending reader input. It
    /// always returns true, so a failed exchange surfaces only as an exception.
    /// </summary>
    async Task<bool> PerformBackup()
    {
      m_log.Info(LOG_SENDER, "Perform SAM internal backup..");
      await m_readerConnector.ReceiveInputFromReader(true);
      await m_readerConnector.ExchangeWithGetResponse(Util.HexStringToByteArray(BACKUP_INTERNAL_STORE_MESSAGE), false);
      return true;
    }
    /// <summary>
    /// The same 2000 ms is used as the reader's auto-reset delay and as the local wait, so
    /// reconnecting starts only after the reader is expected to have reset.
    /// </summary>
    const int POST_LEGACY_SWITCH_TO_SAM_BOOTLOAD_SELF_RESET_DELAY_IN_MS = 2000;
    async Task<bool> ProcessLegacySwitch()
    {
      m_log.Info(LOG_SENDER, "Performing switch to bootload mode using legacy switch ..");

      m_log.Debug(LOG_SENDER, "Set autoReset after " + POST_LEGACY_SWITCH_TO_SAM_BOOTLOAD_SELF_RESET_DELAY_IN_MS.ToString() + " ms"); 
      await m_readerConnector.SetAutoResetDelayAsync(POST_LEGACY_SWITCH_TO_SAM_BOOTLOAD_SELF_RESET_DELAY_IN_MS);

      m_log.Debug(LOG_SENDER, "Send Switch-To-Snmp-Bootload-mode message");
      // The switch message is flagged as the last message, and the exchange expects
      // restartScheduled as its result, since the reader schedules a restart instead of replying
      // normally.
      m_readerConnector.SetNextMessageAsLast();
      await m_readerConnector.ExchangeSnmpMessage(m_switchToSamBootloadModeSnmpMessage, false, ErrorCode.EnumType.restartScheduled);
      m_log.Debug(LOG_SENDER, "Release connection");
      await m_readerConnector.ReleaseConnection(false);
      
      m_log.Debug(LOG_SENDER, "Wait " + POST_LEGACY_SWITCH_TO_SAM_BOOTLOAD_SELF_RESET_DELAY_IN_MS.ToString() + " ms prior attempting to reconnect");
      await Task.Delay(POST_LEGACY_SWITCH_TO_SAM_BOOTLOAD_SELF_RESET_DELAY_IN_MS);

      return true;
    }

    /// <summary>
    /// Completes the dispatcher-driven switch in two exchanges. The reader's command with INS 0x10
    /// gets a fixed six-byte answer ending in 9000, and the next command with INS DA, P1 44 (the
    /// reader announcing its reset) is acknowledged with 9000. Any other command makes it return
    /// false, and RunAsync starts a new pass.
    /// </summary>
    private async Task<bool> ProcessSeosAdminDispatcherBootloadModeSwitch()
    {
      m_log.Info(LOG_SENDER, "Performing switch to bootload mode using SeosAdmin");
      
      await this.ReceiveSystemInfoDataFromSeosAdminCardAppAsync();

      var readerResponse = await m_readerConnector.ReceiveInputFromReader(true);
      const byte nop = 0x00;
      // Indexes follow the ISO 7816 command header (CLA, INS, P1, P2), so index 1 is INS and index
      // 2 is P1.
      if (readerResponse[1] == 0x10) {  // INS byte
        var responseOne = new byte[] { nop, nop, 0xFF, 0xFF, 0x90, 0x00 };
        await m_readerConnector.SendResponse(responseOne);

        readerResponse = await m_readerConnector.ReceiveInputFromReader(true);
        if (readerResponse[1] == 0xDA && readerResponse[2] == 0x44) { // INS:DA P1:44
          m_log.Debug(LOG_SENDER, "Reader notifies mobile-app that reset is going to occur");
          await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_9000);
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Sends one SNMP message to the loader and returns the hex body of its reply. The length field
    /// is the hex length halved, written as four hex digits; for example, 60 hex characters give 30
    /// bytes, written as "001E". Both exchanges must end with status 9000, or
    /// InvalidOperationException is thrown.
    /// </summary>
    async Task<string> SnmpLoaderModeSnmpMessageExchange(SnmpV3 snmpV3, string inputSnmpMessage)
    {
      string apdu = "A0DA800000" + (inputSnmpMessage.Length / 2).ToString("X4") + inputSnmpMessage;

      if (m_readerConnector.DeviceContext.DeviceInfo.DeviceCommunicationType == DeviceCommunicationType.BLE)
      {
        // On BLE, the whole APDU is wrapped again as an octet string behind a fixed header.
        apdu = "445844000000" + ASN1Util.BuildOctectString(apdu, false);
      }

      await m_readerConnector.ReceiveInputFromReader(true);
      var initialSnmpResponse = await m_readerConnector.ExchangeWithGetResponse(Util.HexStringToByteArray(apdu), false);

      if (Util.GetUInt16(initialSnmpResponse, initialSnmpResponse.Length - 2) != 0x9000)
      {
        throw new InvalidOperationException("Invalid status on SnmpLoader initial-snmp response");
      }

      //get data
      apdu = "A0CA800000" + "FFFF"; // means get authoritative EngineId
      if (m_readerConnector.DeviceContext.DeviceInfo.DeviceCommunicationType == DeviceCommunicationType.BLE)
      {
        apdu = "445844000000" + ASN1Util.BuildOctectString(apdu, false);
      }
      await m_readerConnector.ReceiveInputFromReader(true);
      var getDataResponse = await m_readerConnector.ExchangeWithGetResponse(Util.HexStringToByteArray(apdu), false);

      if (Util.GetUInt16(getDataResponse, getDataResponse.Length - 2) != 0x9000)
      {
        throw new InvalidOperationException("Invalid status on SnmpLoader getData response");
      }
      // The transport payload offset depends on the link type; after it comes one tag byte and a
      // BER length before the reply body.
      int offset = PayloadUtils.GetPayloadOffset(m_readerConnector.DeviceContext.DeviceInfo.DeviceCommunicationType, getDataResponse);
      // "30" discard disable-bit (1-byte)
      offset++; 
      // discard length encoding (due to the getData command implementation it can only be 1, 2 or 3 bytes long)
      if (getDataResponse[offset] <= 0x7F)
      {
        offset++;
      }
      else if (getDataResponse[offset] == 0x81)
      {
        offset += 2;
      }
      else if (getDataResponse[offset] == 0x82)
      {
        offset += 3;
      }

      // The returned length leaves out the trailing two-byte status word.
      return Util.ByteArrayToHexString(getDataResponse, offset, getDataResponse.Length - offset - 2);
    }

    /// <summary>
    /// Picks the firmware image once per instance, based on board revision and link type. Rev5
    /// chooses pre- or post-R8 images from the SAM version, and defaults to post-R8 when no version
    /// is known. Rev2, and any revision not named here (Rev7 included), gets the _Zaldavel images.
    /// Rev6 always gets its BLE image, whatever the link. Rev8 gets its own images and sets
    /// m_snmploaderkeyrollingrequired.
    /// </summary>
    async Task SelectNativeFirmwareAsync()
    {
      if (m_selectedFwInfo == null)
      {
        m_supportResume = Versions.IsLinkLossResistantUpgradeSupportAvailable(m_currentReaderInfo);
        CachedSamInfo currentSamVersionInfo = null;
        // Known SAM info is saved to the local cache so a later run, when the SAM may no longer
        // report its version, can still choose the right image from the cached copy.
        if (m_currentReaderInfo != null && m_currentReaderInfo.FirmwareInfo.Sam != null)
        {
          // save in cache
          currentSamVersionInfo = new CachedSamInfo(m_currentReaderInfo.FirmwareInfo.Sam.FirmwareId,
            m_currentReaderInfo.FirmwareInfo.Sam.Version.Major, m_currentReaderInfo.FirmwareInfo.Sam.Version.Minor);
          await m_localCache.SaveSamFirmwareInfoInLocalCache(currentSamVersionInfo);
        }
        else
        {
          //Retrieve from cache
          currentSamVersionInfo = await m_localCache.GetSamFirmwareInfoFromLocalCache();
        }

        if (m_readerConnector.DeviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.Rev5)
        {
        if (currentSamVersionInfo != null)
          {
          if (Versions.IsR8OrLaterSAM(currentSamVersionInfo).Value)
            {
            if (m_readerConnector.DeviceContext.DeviceInfo.DeviceCommunicationType == DeviceCommunicationType.Uart)
              {
                m_selectedFwInfo = Firmwares.PostR8NFCSamFirmwareInfo;
              }
            else
              {
              m_selectedFwInfo = Firmwares.PostR8BLESamFirmwareInfo;
              }
            }
          else
          {
            if (m_readerConnector.DeviceContext.DeviceInfo.DeviceCommunicationType == DeviceCommunicationType.Uart)
            {
              m_selectedFwInfo = Firmwares.PreR8NFCSamFirmwareInfo;
            }
            else
            {
              m_selectedFwInfo = Firmwares.PreR8BLESamFirmwareInfo;
            }
            }
          }
          else
          {
            if (m_readerConnector.DeviceContext.DeviceInfo.DeviceCommunicationType == DeviceCommunicationType.Uart)
            {
              m_selectedFwInfo = Firmwares.PostR8NFCSamFirmwareInfo;
            }
            else
            {
              m_selectedFwInfo = Firmwares.PostR8BLESamFirmwareInfo;
            }
          }
      }
        else if (m_readerConnector.DeviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.Rev2)
      {
          if (m_readerConnector.DeviceContext.DeviceInfo.DeviceCommunicationType == DeviceCommunicationType.Uart)
          {
            m_selectedFwInfo = Firmwares.PostR8NFCSamFirmwareInfo_Zaldavel;
          }
          else
          {
            m_selectedFwInfo = Firmwares.PostR8BLESamFirmwareInfo_Zaldavel;
          }
        }
      else if (m_readerConnector.DeviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.Rev6)
        {
          m_selectedFwInfo = Firmwares.PostR8BLESamFirmwareInfo_RevF;
      }
      else if (m_readerConnector.DeviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.Rev8)
      {
        if (m_readerConnector.DeviceContext.DeviceInfo.DeviceCommunicationType == DeviceCommunicationType.Uart)
        {
          m_selectedFwInfo = Firmwares.NFCSamFirmwareInfoRevFStingray;
      }
        else
        {
          m_selectedFwInfo = Firmwares.BLESamFirmwareInfoRevFStingray;
        }

        // Without a known SAM version, key rolling is assumed to be required, so RunAsync sends
        // the key-rolling packet before the records.
        if (currentSamVersionInfo != null)
        {
            m_snmploaderkeyrollingrequired = Versions.IsSNMPLoaderKeyrollingrequired(currentSamVersionInfo).Value;
      }
        else
        {
          m_snmploaderkeyrollingrequired = true;
        }
      }
      else
      {
          if (m_readerConnector.DeviceContext.DeviceInfo.DeviceCommunicationType == DeviceCommunicationType.Uart)
          {
            m_selectedFwInfo = Firmwares.PostR8NFCSamFirmwareInfo_Zaldavel;
      }
      else
        {
          m_selectedFwInfo = Firmwares.PostR8BLESamFirmwareInfo_Zaldavel;
        }
      }
    }
  }

    /// <summary>
    /// Answers the reader's pending input with a fixed eight-byte response ending in status 9000;
    /// used only by the UART setup sequence.
    /// </summary>
    async Task<bool> ProvideFirmwareInfo()
    {
      await m_readerConnector.ReceiveInputFromReader(true);
      await m_readerConnector.SendResponse(Util.HexStringToByteArray("0002FFFF00009000"));
      return true;
    }

    /// <summary>
    /// Reads the status word at the end of a record reply. A BER length starts at offset + 8.
    /// Example with offset 0: byte 8 = 0x05 gives length 5, data from byte 9, status from bytes
    /// 12–13 (9 + 5 - 2). 0x81 takes the length from byte 9 with data from byte 10. 0x82 takes a
    /// 16-bit length from bytes 9–10 with data from byte 11. Any other first byte leaves length 0.
    /// </summary>
    ushort GetFirmwareRecordExecutionStatus(byte[] firmwareRecordExecutionReply, int firmwareRecordExecutionReplyOffset)
    {
      int length = 0;
      int ioffset = firmwareRecordExecutionReplyOffset + 7 + 1;

      if (firmwareRecordExecutionReply[ioffset] <= 127) // single length byte
      {
        length = firmwareRecordExecutionReply[ioffset];
        ioffset++;
      }
      else if (firmwareRecordExecutionReply[ioffset] == 0x81) // 2 length bytes
      {
        ioffset++;
        length = firmwareRecordExecutionReply[ioffset];
        ioffset++;
      }
      else if (firmwareRecordExecutionReply[ioffset] == 0x82) // 3 length bytes
      {
        ioffset++;
        length = Util.GetUInt16(firmwareRecordExecutionReply, ioffset);
        ioffset += 2;
      }

      return Util.GetUInt16(firmwareRecordExecutionReply, ioffset + length - 2);
    }

    const int AUTO_RESET_DELAY_IN_MILLISECONDS = 300000;

    /// <summary>
    /// Sends one record. Returns true on success or when no answer is checked, and false on
    /// recoverable failures: status 6A84, link loss, or a reply that cannot be parsed. RunAsync
    /// answers false by ending the pass and resuming later. Any other status word throws
    /// InvalidOperationException, which RunAsync treats as fatal.
    /// </summary>
    async Task<bool> ExecuteFirmwareRecord(byte[] recordData, bool checkAnswer)
    {
      try
      {
        await m_readerConnector.ReceiveInputFromReader(true);
        if (!checkAnswer)
        { // On R8.3 onward no response is provided on BLE so we don't expect one
          // Setting byte 4 to 0xFF is what tells ExchangeWithGetResponse, through its second
          // argument, that no answer is expected.
          recordData[4] = 0xFF;
        }
        var firmwareRecordExecutionReply = await m_readerConnector.ExchangeWithGetResponse(recordData, recordData[4] == 0xFF);


        if (checkAnswer)
        {
          m_log.DebugCom(LOG_SENDER, "record result ={0}", firmwareRecordExecutionReply);

          try
          {
            var firmwareRecordExecutionReplyStatus =
            GetFirmwareRecordExecutionStatus(firmwareRecordExecutionReply, 0);

            if (firmwareRecordExecutionReplyStatus != 0x9000)
            {
              // 6A84 means the loader's accumulation buffer is out of sync. On UART the core is
              // reset; on other links the next reader input gets 93 00 and the method waits for
              // the reader to disconnect. Either way false triggers a resume pass.
              if (firmwareRecordExecutionReplyStatus == 0x6A84)
              {
                if (m_readerConnector.IsUsingUart)
                {
                  m_log.Warning(LOG_SENDER, "snmp-loader internal accumulation buffer is out-of-sync, we need to reset the SAM and try again");
                  await this.ResetCore();
                  return false;
                }
                else
                {
                  await m_readerConnector.ReceiveInputFromReader(true);
                  await m_readerConnector.SendResponse(new byte[] { 0x93, 0x00 });
                  await m_readerConnector.WaitForSelfDisconnect();
                  return false;
                }
              }
              else
              {
                m_log.Error(LOG_SENDER, string.Format("Unexpected status word: 0x{0}", firmwareRecordExecutionReplyStatus.ToString("X4")));
                throw new InvalidOperationException(string.Format("Unexpected status word: 0x{0}", firmwareRecordExecutionReplyStatus.ToString("X4")));
              }
            }
          }
          catch (InvalidOperationException)
          {
            throw;
          }
          catch
          {
            return false;
          }
        }
        return true;
      }
      catch (Exception ex)
      {
        // Link-loss errors from the driver become false, so the record counts as interrupted and
        // is retried after reconnecting.
        var uselessErrorSignaledByLowLevelReaderDriver = m_readerConnector.IsLinkLossException(ex);

        if (uselessErrorSignaledByLowLevelReaderDriver)
        {
          return false;
        }
        else
        {
          m_log.Exception(LOG_SENDER, ex);
          throw ex;
        }
      }
    }

    /// <summary>
    /// Resets the core, then waits 2500 ms for the reader to restart before the next step.
    /// </summary>
    async Task<bool> ResetCore()
    {
      await m_readerConnector.PerformCoreResetAsync();
      m_log.Info(LOG_SENDER, "Waiting for reader restart");
      m_log.Info(LOG_SENDER, "Waiting for 2500 ms ..");
      await Task.Delay(2500);
      return true;
    }

    /// <summary>
    /// Sends the finalizing record. On UART it is exchanged, and when checkAnswer is set the status
    /// must be 0x6381; the core is then reset. On other links the record goes out as a response,
    /// followed by a 3 s wait for the restart, and the result of that send is returned.
    /// </summary>
    async Task<bool> ExecuteLastFirmwareRecord(byte[] recordData, bool checkAnswer)
    {
      m_log.Info(LOG_SENDER, "Executing Last firmware record .");
      await m_readerConnector.ReceiveInputFromReader(true);

      if (m_readerConnector.IsUsingUart)
      {
        if (!checkAnswer)
        { // On R8.3 onward no response is provided on BLE so we don't expect one
          recordData[4] = 0xFF;
        }
        var firmwareRecordExecutionReply = await m_readerConnector.ExchangeWithGetResponse(recordData, recordData[4] == 0xFF);
        if (firmwareRecordExecutionReply != null)
        {
          if (checkAnswer)
          {
            m_log.Info(LOG_SENDER, "record result ={0}", Util.ByteArrayToHexString(firmwareRecordExecutionReply));
            var firmwareRecordExecutionReplyStatus =
            GetFirmwareRecordExecutionStatus(firmwareRecordExecutionReply, 0);
            if (firmwareRecordExecutionReplyStatus != 0x6381)
            {
              m_log.Error(LOG_SENDER, string.Format("Unexpected status word: 0x{0}", firmwareRecordExecutionReplyStatus.ToString("X4")));
              throw new InvalidOperationException(string.Format("Unexpected status word: 0x{0}",
                firmwareRecordExecutionReplyStatus.ToString("X4")));
            }
          }
        }
        return await this.ResetCore();
      }
      else
      {
        if (await m_readerConnector.SendResponse(recordData))
        {
          m_log.Info(LOG_SENDER, "Wait for reader restart");
          m_log.Info(LOG_SENDER, "Wait 3 seconds");
          await Task.Delay(3000);
          return true;
        }
        return false;
      }
    }

    /// <summary>
    /// m_snmploaderkeyrollingrequired is set only by SelectNativeFirmwareAsync for Rev8 boards;
    /// m_properSmnpLoaderKeyLoaded is set by ExecuteSnmploaderKeyrollingRecord and stops RunAsync
    /// from sending the packet again.
    /// </summary>
    bool m_snmploaderkeyrollingrequired = false;
    bool m_properSmnpLoaderKeyLoaded = false;

    /// <summary>
    /// Prebuilt SNMP message sent unchanged by ExecuteSnmploaderKeyrollingRecord.
    /// </summary>
    const String SNMPLOADER_KEYROLLING_PACKET =
                     "308201AF0201033082000E0201000201000402030002020101048200423082003E040E2B0601040181E438010103050C0402011A020120040E2B0601040181E43801010408"
                    + "0D02040C831FB479B98019C507F7B8EC0408DD95597D3FB0D49304820150A8006F01050B1039B52B29E8589A3069B09D021AF3EF3FE178871077B4402B56BA4151561F0"
                    + "7BD6311AC780715AB705157025FF46C15DDDBA52B94F8AB9C9D4804F5330456075CCE41FF7FFB3C78620BCEBFF2071BB98DAD8ABAAEE8874B1746A60F9AD563AE338B2B"
                    + "AE9BE4035175BD46F5F00E468DC721AC0088A655E5B48FC9CB36669C9EF0CF26FA45104E7F99DFB086334E831312C363F1B8FFC0C919FC61BD4017F96C5BC8C7AEC1748"
                    + "C4891AF4E906563CF973259A3E464D4EB8097E0813717E30BE9D9D37625AFF2C9A75F61AA56CB9E88BD37A7CE6C157A8F8DEB223FBAAF137036FAD6D71642C664985FB3"
                    + "B6BECEDBC36F97FA55C92C21C0135AFFEAD04EDC1D23A52D8039FFBF76E9C7EF4DB2A628EEBBEB4B674C30F0967164565DB8CBDB1B8C6E8B1C02C43E1DD87DBF8BAC5D49"
                    + "B8C955AE0068E2412C74000B083F35D131CAEFB98F368C7457F0A14E";


  /// <summary>
  /// Wraps the key-rolling packet the same way as SnmpLoaderModeSnmpMessageExchange and sends it
  /// once. The key counts as loaded when reply byte 1 is 0xCA, or when the exchange fails with a
  /// LinkLossException carrying the E108 message. A SecurityException leaves the flag false, so
  /// RunAsync sends the packet again on its next pass. The method always returns true.
  /// </summary>
  async Task<bool> ExecuteSnmploaderKeyrollingRecord()
  {
    // Request encrypted Boot commands
    var inputSnmpMessage = SNMPLOADER_KEYROLLING_PACKET;
    string apdu = "A0DA800000" + (inputSnmpMessage.Length / 2).ToString("X4") + inputSnmpMessage;

    if (m_readerConnector.DeviceContext.DeviceInfo.DeviceCommunicationType == DeviceCommunicationType.BLE)
    {
      apdu = "445844000000" + ASN1Util.BuildOctectString(apdu, false);
    }

    try
    {
      await m_readerConnector.ReceiveInputFromReader(true);
      var encryptedBootCommands = await m_readerConnector.ExchangeWithGetResponse(Util.HexStringToByteArray(apdu), false);

      if (encryptedBootCommands[1] == 0xCA)
      {
        m_properSmnpLoaderKeyLoaded = true;
      }

    }
    catch (System.Security.SecurityException)
    {

    }
    catch (LinkLossException e)
    {
      if (e.Message == "Unexpected BLE Extension Error message : E108")
      {
        m_properSmnpLoaderKeyLoaded = true;
      }
    }
    catch (Exception ex)
    {
      throw ex;
    }

    return true;
  }

    public event EventHandler RequirePowerCycle;
    public event EventHandler PerfomedPowerCycle;

    /// <summary>
    /// The base behaviour runs first, then RequirePowerCycle is raised with null event args.
    /// </summary>
    protected override void IndicateRequirePowerCycle()
    {
      base.IndicateRequirePowerCycle();
      RequirePowerCycle?.Invoke(this, null);
    }

    /// <summary>
    /// The base behaviour runs first, then PerfomedPowerCycle is raised so listeners can clear
    /// their power-cycle prompt.
    /// </summary>
    protected override void HideRequirePowerCycle()
    {
      base.HideRequirePowerCycle();
      PerfomedPowerCycle?.Invoke(this, null);
    }

    public event EventHandler PresentDeviceToReader;
    public event EventHandler DevicePresentedToReader;

    /// <summary>
    /// The base behaviour runs first, then PresentDeviceToReader is raised.
    /// </summary>
    protected override void RequestNFCDevicePresentationToReader()
    {
      base.RequestNFCDevicePresentationToReader();
      PresentDeviceToReader?.Invoke(this, null);
    }

    /// <summary>
    /// The base behaviour runs first, then DevicePresentedToReader is raised.
    /// </summary>
    protected override void NFCDevicePresentedToReader()
    {
      base.NFCDevicePresentedToReader();
      DevicePresentedToReader?.Invoke(this, null);
    }

    /// <summary>
    /// Repeats passes until the upgrade ends. Each pass reports Connecting, waits for a selected
    /// operation and carries it out. It returns Complete after the finalizing record, NotApplicable
    /// for an unsupported reader state, and FatalError after any exception that is not a link loss.
    /// Switch passes and interrupted transfers loop back to wait for the reader again.
    /// allowIdenticalUpgrade is not read here, and cancellation propagates as
    /// OperationCanceledException.
    /// </summary>
    public async Task<ProcessNavigation> RunAsync(bool allowIdenticalUpgrade, IProgress<GenericProgress> progress, CancellationToken token = default(CancellationToken))
    {
      var gp = new GenericProgress();
      m_log.Info(LOG_SENDER, "Upgrading Sam ..");

      for (;;)
      {
        bool fatalError = false;
        try
        {
          gp.IsDeterministic = false;
          gp.MainTitle = AppResources.Connecting;
          gp.MoreInformation = string.Empty;
          progress?.Report(gp);

          var selectedOperation = await WaitForSelectionNativeSamFwAsync(progress, token);
          m_log.Info(LOG_SENDER, "NativeSamFwUpgradeSelectedOperation selected operation = " + selectedOperation);
          switch (selectedOperation)
          {
            case NativeSamFwUpgradeSelectedOperation.SamBootloadModeActivated:
              try
              {
                await this.SelectNativeFirmwareAsync();
                if (m_readerConnector.DeviceContext.DeviceInfo.DeviceCommunicationType == DeviceCommunicationType.Uart)
                {
                  // On UART the device-to-reader PDU is capped at 750 bytes for the transfer; the
                  // finally block restores the default even when an exception escapes.
                  m_readerConnector.OverrideMaxDeviceToReaderPduLength(0x02EE); // 750
                }
                await this.SetupSamBootloadCommunication();

                var firmwareRecords = this.FirmwareRecords;

                // Special case *** we need to check answer to retrieve record
                // the execution status because this is the actual detection
                // implementation to detect that a record needs to be repeated
                // that allow to resume an interrupted upgrade... if we don't
                // wait for answer we loose those abilities...
                var complete = true;

                // On BLE no record answer is expected by default; the resume logic below may force
                // answers back on.
                bool checkAnswer; // On R8.3 onward no response is provided on BLE so we don't expect one
                if (m_readerConnector.DeviceContext.DeviceInfo.DeviceCommunicationType == DeviceCommunicationType.BLE)
                {
                  checkAnswer = false;
                }
                else
                {
                  checkAnswer = true;
                }

                string hasResumeCapabilityDebugInfo;
                // Without resume support every pass restarts at record 0 with answers checked.
                // With resume support and a resume point of at least 4, the pass continues after
                // that index; any lower resume point restarts from record 0.
                if (!this.SupportResume)
                {
                  m_indexRecordSuccessfullyProcessed = -1;
                  m_indexRecordLastlyProcessed = -1;
                  hasResumeCapabilityDebugInfo = string.Empty;
                  checkAnswer = true;
                }
                else if (m_indexRecordSuccessfullyProcessed >= 4)
                {
                  hasResumeCapabilityDebugInfo = " [Can resume]";
                  m_indexRecordLastlyProcessed = m_indexRecordSuccessfullyProcessed;
                }
                else
                {
                  m_indexRecordSuccessfullyProcessed = -1;
                  m_indexRecordLastlyProcessed = -1;
                  hasResumeCapabilityDebugInfo = string.Empty;
                }

                gp.IsDeterministic = true;
                gp.MainTitle = AppResources.PerformingSAMFirmwareUpgrade;
                int remainingNumberOfBytesToTransfer = 0;

                // Counts the bytes still to send, for the progress text. The bound Count - 1
                // leaves out the final record, which ExecuteLastFirmwareRecord sends separately.
                for (var i = m_indexRecordSuccessfullyProcessed + 1; i < firmwareRecords.Count - 1; ++i)
                {
                  var record = firmwareRecords[i];
                  remainingNumberOfBytesToTransfer += record.Length;
                }

                long transferStartTime = Environment.TickCount;
                long transferedBytes = 0;

                // Key rolling runs before the first record, only when the image requires it and no
                // earlier attempt succeeded.
                if((!m_properSmnpLoaderKeyLoaded)&&(m_snmploaderkeyrollingrequired))
                {
                  await this.ExecuteSnmploaderKeyrollingRecord();
                }

                for (var i = m_indexRecordSuccessfullyProcessed + 1; i < firmwareRecords.Count - 1; ++i)
                {
                  // Record 0 erases the device, so progress shows 0 percent and an erase message.
                  if (i == 0)
                  {
                    m_log.Info(LOG_SENDER, "Erasing device, please wait...");
                    gp.PercentComplete = 0;
                    gp.MoreInformation = "Erasing device, please wait...";
                  }
                  else
                  {
                    m_log.Info(LOG_SENDER, "Process record: " + (i + 1) + " of " + firmwareRecords.Count + hasResumeCapabilityDebugInfo + " [E:" + m_errorCount + "]");
                    // Example: with 101 records, i = 49 gives (50 * 100) / 100 = 50 percent.
                    gp.PercentComplete = ((i + 1) * 100) / (firmwareRecords.Count -1);
                  gp.MoreInformation = ProgressInfoUtils.ComputeProgressInformationString(
                          transferStartTime, transferedBytes, remainingNumberOfBytesToTransfer, i, firmwareRecords.Count); 
                }
                progress?.Report(gp);

                m_log.Debug(LOG_SENDER, "firmwareRecords[{0}] = {1}", i, Util.ByteArrayToHexString(firmwareRecords[i]));
                var record = firmwareRecords[i];

                // A failed record ends the transfer loop with complete set to false, so the
                // finalizing record is skipped. The resume indices are kept, and the outer loop
                // reconnects and continues from the resume point.
                if (!await this.ExecuteFirmwareRecord(record, checkAnswer))
                {
                  complete = false;
                  m_errorCount++;

                  if (m_readerConnector.DeviceContext.DeviceInfo.DeviceCommunicationType == DeviceCommunicationType.Uart)
                  {
                    LogProgressInfo("[" + (i + 1) + "/" + firmwareRecords.Count + "] - Please reposition device in front of reader to complete operation");
                    gp.IsDeterministic = false;
                    gp.MainTitle = AppResources.ConnectionLostPleasePresentDeviceToReader;
                    gp.MoreInformation = string.Empty;                    
                    progress?.Report(gp);
                    }
                    else
                  {
                    m_log.Warning(LOG_SENDER, "Error while processing record: " + (i + 1) + " of " + firmwareRecords.Count + hasResumeCapabilityDebugInfo);
                    gp.IsDeterministic = false;
                    gp.MainTitle = AppResources.ErrorDuringProcessingPleaseWait;
                    gp.MoreInformation = string.Empty;                    
                    progress?.Report(gp);
                    }
                    break;
                  }
                // Special case ***
                var recordCommandOffset = 0;
                // Outside UART, records carry a header whose BER length starts at byte 7. Example:
                // byte 7 = 0x81 puts the command byte at index 9, and 0x05 puts it at 8. Any other
                // length form is a fatal error.
                if (m_readerConnector.DeviceContext.DeviceInfo.DeviceCommunicationType != DeviceCommunicationType.Uart)
                {
                  recordCommandOffset = 6 + 1;
                  if (record[recordCommandOffset] <= 127) recordCommandOffset++;
                  else if (record[recordCommandOffset] == 0x81) recordCommandOffset += 2;
                  else if (record[recordCommandOffset] == 0x82) recordCommandOffset += 3;
                  else
                  {
                    m_log.Error(LOG_SENDER, "Invalid SAM snmp record (" + i + ") !");
                    throw new InvalidOperationException("Invalid SAM snmp record (" + i + ") !");
                  }
                }

                // Only 0xA0 command records move the resume point, which trails the last such
                // record by one. Example: with 0xA0 records at 5, 8 and 12, after record 12
                // succeeds the resume point is 8, so an interruption at 14 resumes at record 9.
                if (record[recordCommandOffset] == 0xA0)
                {
                  m_indexRecordSuccessfullyProcessed = m_indexRecordLastlyProcessed;
                  m_indexRecordLastlyProcessed = i;
                }

                transferedBytes += record.Length;
                remainingNumberOfBytesToTransfer -= record.Length;
                }

                var sendingLastRecordAndSkipWaitingForResponse = false;
                // The skip flag is set only on BLE with a smart module version at least the
                // supported minimum; it is passed to ExecuteLastFirmwareRecord as its checkAnswer
                // argument.
                if ((m_deviceContext.DeviceInfo.DeviceCommunicationType == DeviceCommunicationType.BLE) &&
                    (m_currentReaderInfo.FirmwareInfo.SmartModule != null) &&
                    (m_currentReaderInfo.FirmwareInfo.SmartModule >=
                     Versions.MIN_SMARTMODULE_VERSION_WHICH_SUPPORTS_BLE_RESPONSE_WHILE_IN_BOOTLOAD_MODE))
                {
                  sendingLastRecordAndSkipWaitingForResponse = true;
                }


                // The finalizing record is sent only if every earlier record in this pass
                // succeeded; otherwise the pass ends and the outer loop retries.
                if (complete)
                {
                  
                  if (
                    await this.ExecuteLastFirmwareRecord(firmwareRecords[firmwareRecords.Count - 1], 
                    sendingLastRecordAndSkipWaitingForResponse))
                  {
                    gp.IsDeterministic = false;
                    gp.MainTitle = AppResources.FinalizingUpdatePleaseWait;
                    gp.MoreInformation = string.Empty;
                    progress?.Report(gp);
                    m_log.Info(LOG_SENDER, "Finalizing Update, Please Wait ..");
                    await m_readerConnector.ReleaseConnection(false);
                    // The cached SAM info is reset so the new firmware version is read from the
                    // reader next time.
                    m_currentReaderInfo.ResetCachedSamInfo();
                    return ProcessNavigation.Complete;
                  }
                }
              }
              finally
              {
                if (m_readerConnector.DeviceContext.DeviceInfo.DeviceCommunicationType == DeviceCommunicationType.Uart)
                {
                  m_readerConnector.ResetMaxDeviceToReaderPduLength();
                }
              }
              break;
            case NativeSamFwUpgradeSelectedOperation.ReadyForLegacySwitch:

              // The legacy path saves critical info and resets the resume point and error count,
              // because the new bootload session restarts from record 0. It then backs up, sends
              // the switch, and leaves the next pass to find the reader in bootload mode.
              await SaveCriticalInfo();

              m_indexRecordSuccessfullyProcessed = -1;
              m_errorCount = 0;

              gp.IsDeterministic = false;
              gp.MainTitle = AppResources.UpdateInitiatedWaitingToConnectBack;
              gp.MoreInformation = string.Empty;
              progress?.Report(gp);

              LogProgressInfo("Performing data backup.. please wait ..");
              if (!await this.PerformBackup())
              {
                m_log.Error(LOG_SENDER, "Error while performing data backup..");
                // continue starts a new pass at once, without the link-loss handling below.
                continue;
              }

              LogProgressInfo("Switching to Sam bootload mode..");
              if (!await this.ProcessLegacySwitch())
              {
                m_log.Error(LOG_SENDER, "Error while switching to Sam bootload mode..");
                continue;
              }
              break;

            case NativeSamFwUpgradeSelectedOperation.ReadyForSeosAdminCardEnterSamBootloadModeOperation:

              // The dispatcher path does the same save and reset as the legacy path, but the
              // switch is finished by the admin app exchange, followed by a 500 ms pause.
              await SaveCriticalInfo();
              m_indexRecordSuccessfullyProcessed = -1;
              m_errorCount = 0;

              gp.IsDeterministic = false;
              gp.MainTitle = AppResources.InitiatingUpdateWaitingToConnectBack;
              gp.MoreInformation = string.Empty;
              progress?.Report(gp);

              if (await this.ProcessSeosAdminDispatcherBootloadModeSwitch())
              {
                m_log.Info(LOG_SENDER, "Waiting for 500 ms ..");
                await Task.Delay(500);
              }
              else
              {
                continue;
              }
              break;

            default:
              // An unsupported reader state is refused with 6A82 and the connection is released
              // before returning.
              await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_6A82);
              await m_readerConnector.ReleaseConnection(false);
              return ProcessNavigation.NotApplicable;
          }
        }
        catch (OperationCanceledException)
        {
          m_log.Warning(LOG_SENDER, "Operation was cancelled ..");
          throw;
        }
        catch (Exception ex)
        {
          // A link loss only ends this pass; any other error sets fatalError, which breaks the
          // loop, releases the connection and returns FatalError.
          var linkLossException = m_readerConnector.IsLinkLossException(ex);

          if (!linkLossException)
          {
            m_log.Exception(LOG_SENDER, ex);
            fatalError = true;
          }
          // if it is a link-loss we continue in the loop
        }

        if (fatalError)
        {
          break;
        }
      }
      await m_readerConnector.ReleaseConnection(false);
      return ProcessNavigation.FatalError;
    }
  }
}
