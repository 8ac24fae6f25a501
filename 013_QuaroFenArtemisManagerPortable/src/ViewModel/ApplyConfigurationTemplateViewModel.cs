/*
 * Applies a configuration template to the connected reader and reports the outcome through
 * bindable state. Initialize must store the template before activation, because OnActivate
 * immediately runs ApplyAsync, which reads it. The flow checks network and service reachability
 * and builds reader configurations from the template. It then loads missing assemblies on board
 * revision _5, reads the current configuration, and merges items into one per OID. Items the board
 * cannot take are rejected, and only changed items are encrypted into SNMP messages, with
 * mobile-key messages added before writing. A single Progress<GenericProgress> and the services'
 * power-cycle events drive the progress and busy properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Logging.Abstractions;
using Akavache;
using Acr.UserDialogs;

using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Configuration;
using QuaroFen.ArtemisManager.Exceptions;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Interfaces;
using QuaroFen.ArtemisManager.Exceptions.Artemis;
using static QuaroFen.ArtemisManager.Configuration.SeosConfiguration;

using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Portable.Exceptions;

using static QuaroFen.ArtemisManager.Portable.Exceptions.ErrorUtils;
using QuaroFen.ArtemisManager.Portable.Interfaces;

namespace QuaroFen.ArtemisManager.Portable.ViewModel
{
    /// <summary>
    /// The IsBusy, IsDone, IsErrored, IsCancelled, IsWrongConfiguration, IsWrongConfigurationMetal
    /// and IsWrongLEDColorConfiguration flags are inherited from BaseViewModel. Both ApplyAsync
    /// overloads communicate through them rather than through return values.
    /// </summary>
    public class ApplyConfigurationTemplateViewModel: BaseViewModel
    {
        /// <summary>
        /// Taken from the configuration service rather than injected, so the ReaderInfo read here
        /// is the one that service's read and write calls work on.
        /// </summary>
        readonly DeviceContext _deviceContext;
        readonly AppState _appState;
        readonly UserAuthenticationInfo _userInfo;
        readonly ICache _cacheService;
        readonly ISNMPEngineService _microService;
        readonly IReportingService _reportingService;
        readonly IConfigurationService _cfgService;
        readonly INavigator _navigationService;
        readonly IAssemblyUpgradeService _assemblyUpgradeService;
        readonly IUserDialogs _dialogService;
        readonly IConnectivityService _connectivityService;
        readonly ILogService _logService;
        /// <summary>
        /// Built once in the constructor and passed to every long-running service call, so assembly
        /// loading, reading and writing all report through the same handler. Progress&lt;T&gt;
        /// posts to the synchronization context captured when it was constructed.
        /// </summary>
        readonly Progress<GenericProgress> _progress;

        /// <summary>
        /// Set true by either service's RequirePowerCycle event and cleared by PerfomedPowerCycle.
        /// The finally block of the apply loop also clears it when a pass ends.
        /// </summary>
        bool _requiresPowerCycle;
        public bool RequiresPowerCycle
        {
            get { return _requiresPowerCycle; }
            set { Set(() => RequiresPowerCycle, ref _requiresPowerCycle, value); }
        }

        string _operationProgressInfo;
        public string OperationInProgressInfo
        {
            get { return _operationProgressInfo; }
            set { Set(() => OperationInProgressInfo, ref _operationProgressInfo, value); }
        }

        string _operationErrorInfo;
        public string OperationErrorInfo
        {
            get { return _operationErrorInfo; }
            set { Set(() => OperationErrorInfo, ref _operationErrorInfo, value); }
        }

        ConfigurationTemplateInfo _templateInfo;
        AsyncRelayCommand _closeCommand;
        /// <summary>
        /// Created lazily on first access and reused afterwards; it pops the popup, passing true.
        /// </summary>
        public AsyncRelayCommand CloseCommand => _closeCommand ?? (_closeCommand = new AsyncRelayCommand(() => _navigationService.PopPopupAsync(true)));

        /// <summary>
        /// A fraction from 0 to 1, not a percentage; it is only updated while progress is
        /// deterministic.
        /// </summary>
        double _itemReadProgress;
        public double ItemReadProgress
        {
            get { return _itemReadProgress; }
            set { Set(() => ItemReadProgress, ref _itemReadProgress, value); }
        }

        bool _isItemReadProgressDeterministic;
        public bool IsItemReadProgressDeterministic
        {
            get { return _isItemReadProgressDeterministic; }
            set { Set(() => IsItemReadProgressDeterministic, ref _isItemReadProgressDeterministic, value); }
        }

        public ApplyConfigurationTemplateViewModel(
                AppState appState,
                UserAuthenticationInfo userInfo,
                ICache cacheService, 
                ISNMPEngineService microService,
                IReportingService reportingService,
                IConfigurationService cfgService,
                IAssemblyUpgradeService assemblyUpgradeService,
                ILogService logService,
                INavigator navigationService,
                IUserDialogs dialogService,
                IConnectivityService connectivityService)
        {
            // Read before the field assignments because the device context belongs to the
            // configuration service.
            _deviceContext = cfgService.DeviceContext;
            _appState = appState;
            _userInfo = userInfo;
            _cacheService = cacheService;
            _microService = microService;
            _reportingService = reportingService;
            _cfgService = cfgService;
            _navigationService = navigationService;
            _logService = logService;
            _assemblyUpgradeService = assemblyUpgradeService;
            _dialogService = dialogService;
            _connectivityService = connectivityService;
            // A power-cycle request drops IsBusy so the view can prompt for it, and completion
            // restores IsBusy. The same pair of handlers is attached to both the assembly upgrade
            // service and the configuration service.
            _assemblyUpgradeService.RequirePowerCycle += (sender, e) => { RequiresPowerCycle = true; IsBusy = false; };
            _assemblyUpgradeService.PerfomedPowerCycle += (sender, e) => { RequiresPowerCycle = false; IsBusy = true; };
            _cfgService.RequirePowerCycle += (sender, e) => { RequiresPowerCycle = true; IsBusy = false; };
            _cfgService.PerfomedPowerCycle += (sender, e) => { RequiresPowerCycle = false; IsBusy = true; };
            _progress = new Progress<GenericProgress>(args =>
            {
                OperationInProgressInfo = args.MainTitle;
                if (args.IsDeterministic)
                {
                    IsItemReadProgressDeterministic = true;
                    // The cast comes before the division, so a PercentComplete of 45 becomes 0.45.
                    ItemReadProgress = ((double)args.PercentComplete)/100;
                }
                else
                {
                    // Indeterminate reports leave ItemReadProgress at its last deterministic
                    // value.
                    IsItemReadProgressDeterministic = false;
                }
            });
        }
        /// <summary>
        /// Must run before OnActivate; otherwise ApplyAsync dereferences a null template.
        /// </summary>
        public void Initialize(ConfigurationTemplateInfo templateInfo)
        {
            _templateInfo = templateInfo;
        }

        /// <summary>
        /// The apply flow starts as soon as the view activates, and the caller of OnActivate does
        /// not wait for it.
        /// </summary>
        public async override void OnActivate()
        {
            base.OnActivate();
            await ApplyAsync();
        }

        /// <summary>
        /// A template without key references always passes. Otherwise it needs admin info with a
        /// non-empty endpoint id, and every key reference must appear among the user's references
        /// for that endpoint. For example, keys [A, B] against user references holding only A for
        /// that endpoint return false.
        /// </summary>
        public bool IsAllowedToApplyMobAccessTemplate(ELBETOMobileAccessConfiguration mobAccessConfiguration)
        {
            //do not validate if this template does not have Mobile Keys included
            if (mobAccessConfiguration.KeyReferences == null || mobAccessConfiguration.KeyReferences.Count == 0)
                return true;

            if (_appState.SeosAdminInfo == null)
                return false;

            if (string.IsNullOrEmpty(_appState.SeosAdminInfo.EndpointInfo.EndpointId))
                return false;

            // Only references tied to the current admin endpoint count; matching references
            // registered under other endpoints are ignored.
            var filteredRefs = _userInfo.References.FindAll(r => r.EndpointId == _appState.SeosAdminInfo.EndpointInfo.EndpointId);

            foreach (var keyRef in mobAccessConfiguration.KeyReferences)
            {
                // The first key reference with no matching user reference ends the check with
                // false.
                if (filteredRefs.Find(a => a.Reference == keyRef) == null)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Produces the SNMP messages for mobile keys. It refreshes the PACS configuration, drops
        /// its soft config sets, and either encrypts the first remaining configuration value (no
        /// keys) or fetches a soft configuration for the keys. Then it refreshes the admin card
        /// application configuration and, when no key already has a soft set there, fetches an
        /// admin configuration. Both Seos configurations are set to null once used, which forces
        /// ApplyAsync to read them again before re-saving.
        /// </summary>
        public async Task<List<string>> BuildMobileAccessConfiguration(ELBETOMobileAccessConfiguration mobAccessConfiguration)
        {
            var snmpMessages = new List<string>();
            var readerInfo = _deviceContext.ReaderInfo;

            //---------------------------------------------------------------------------------
            await readerInfo.SeosPACSConfiguration.UpdateSeosReaderConfigurationAsync(_appState.SeosAdminInfo?.IssuedKeys, _cacheService, _microService);
            // configSetRef is the reader configuration's own list, so the removals below change
            // the reader's stored configuration, not a copy.
            var configSetRef = readerInfo.SeosPACSConfiguration.SeosConfigSet;

            //---------------------------------------------------------------------------------
            var removedConfigSetList = new List<ConfigSet>();
            foreach (var set in configSetRef)
            {
                if (set.IsSoft)
                    removedConfigSetList.Add(set);
            }
            // Removal happens in a second loop because removing from a List while enumerating it
            // with foreach throws InvalidOperationException.
            foreach (var removedSet in removedConfigSetList)
                configSetRef.Remove(removedSet);

            //---------------------------------------------------------------------------------
            var RdrConfigs = readerInfo.SeosPACSConfiguration.BuildReaderConfigurationItemList(readerInfo);

            //---------------------------------------------------------------------------------
            if (mobAccessConfiguration.KeyReferences == null || mobAccessConfiguration.KeyReferences.Count == 0)
            {
              
                // Only the first item built from the remaining config sets is sent.
                var emptyConfig = RdrConfigs[0].Value;
                if (string.IsNullOrEmpty(emptyConfig))
                    emptyConfig = "00"; //Merged is a valid fallback !

                // Board revision _6 gets its own endpoint; _5 and any other revision keep the
                // default value. The same selection is repeated wherever an endpoint is needed in
                // this class.
                string endPointId = "2B0601040181E438010104080F";
                if (readerInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType._5)
                    endPointId = "2B0601040181E438010104080F";
                else if (readerInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType._6)
                    endPointId = "2B0601040181E4380101040814";

                // With no keys, a single OID carrying the first configuration value (or the
                // fallback) is encrypted.
                var resultEmpty = await _microService.EncryptConfigurationAsync(
                        readerInfo.ComputedFinalElbetoAdminEngineId,
                        endPointId,
                        new List<OidValue>
                        {
                            new OidValue {OID = "030107020205", Value = emptyConfig},
                        });

                snmpMessages.AddRange(resultEmpty);
            }
            else
            {
                var loadASECatalogSnmpEndpoint = "2B0601040181E438010104080F";
                if (readerInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType._5)
                    loadASECatalogSnmpEndpoint = "2B0601040181E438010104080F";
                else if (readerInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType._6)
                    loadASECatalogSnmpEndpoint = "2B0601040181E4380101040814";

                // With keys, the service builds the soft configuration from the first
                // configuration value and the template's key references.
                var result = await _microService.FetchSeosSoftConfigurationAsync(
                        readerInfo.ComputedFinalElbetoAdminEngineId,
                        loadASECatalogSnmpEndpoint,
                        RdrConfigs[0].Value,
                        mobAccessConfiguration.KeyReferences);

                // The PACS configuration is set to null right after this, so the next re-save in
                // ApplyAsync must read it again.
                snmpMessages.AddRange(result);
            }

            //---------------------------------------------------------------------------------
            readerInfo.SeosPACSConfiguration = null;

            //---------------------------------------------------------------------------------
            await readerInfo.SeosAdminCardAppConfiguration.UpdateSeosReaderConfigurationAsync( _appState.SeosAdminInfo?.IssuedKeys, _cacheService, _microService);
            // configSetRef now points at the freshly refreshed admin card application sets, not
            // the PACS sets used above.
            configSetRef = readerInfo.SeosAdminCardAppConfiguration.SeosConfigSet;

            //---------------------------------------------------------------------------------
            var requiresAge = true;
            // requiresAge stays true only when none of the template's keys already has a soft set
            // in the admin card application; the first match ends the scan.
            if (mobAccessConfiguration.KeyReferences != null && mobAccessConfiguration.KeyReferences.Count > 0)
            {
                foreach (var reference in mobAccessConfiguration.KeyReferences)
                {
                    if (configSetRef.Find(cset => cset.IsSoft && cset.ReferenceName == reference) != null)
                    {
                        requiresAge = false;
                        break;
                    }
                }
                
                if (requiresAge)
                {
                    // A MOB reference is preferred and an Elite one is the fallback. If neither
                    // exists, refForConfig stays null and is passed on unchanged.
                    var refForConfig = mobAccessConfiguration.KeyReferences.Find(keyRef => keyRef.IsMOB());
                    if (refForConfig == null)
                    {
                        refForConfig = mobAccessConfiguration.KeyReferences.Find(keyRef => keyRef.IsElite());
                    }

                    string endPointId = "2B0601040181E438010104080F";

                    if (readerInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType._5)
                        endPointId = "2B0601040181E438010104080F";
                    else if (readerInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType._6)
                        endPointId = "2B0601040181E4380101040814";

                    var resultAdmin = await _microService.FetchSeosAdminConfigurationAsync(
                                            _deviceContext.ReaderInfo.ComputedFinalElbetoAdminEngineId,
                                            endPointId,
                                            string.Empty,
                                            refForConfig);

                    // Clearing the admin configuration makes the re-save step read it again. This
                    // only happens when an admin configuration was fetched.
                    readerInfo.SeosAdminCardAppConfiguration = null;
                    snmpMessages.AddRange(resultAdmin);
                }
            }

            // PACS messages come first and any admin messages follow, which is the order they are
            // written in.
            return snmpMessages;
        }

        /// <summary>
        /// The reachability checks alert and return with IsErrored set but leave IsBusy untouched.
        /// After them, the flags are reset, the template is turned into reader configurations and
        /// the overload applies them. Only a pass that ends with no error, cancel or
        /// wrong-configuration flag, including the LED flag, is reported as applied.
        /// </summary>
        public async Task ApplyAsync()
        {
            //validate the connectivity to the network, then to the micro service
            var isNetworkAvail = await _connectivityService.IsNetworkAvailable();

            if (!isNetworkAvail)
            {
                IsErrored = true;
                await _dialogService.AlertAsync("There does not seem to be an internet connection !");
                return;
            }

            var isMicroAvailable = await _connectivityService.IsMicroServiceReachable();
            if (!isMicroAvailable)
            {
                IsErrored = true;
                await _dialogService.AlertAsync("Problem connecting to Nordway Servers !");
                return;
            }

            // The flags are reset here so the IsErrored check below only reflects failures from
            // building the configurations.
            IsBusy = true;
            IsDone = false;
            IsErrored = false;
            IsWrongConfiguration = false;
            IsWrongConfigurationMetal = false;

            //create reader configuration objects , do not proceed if this task was not completed
            List<IReaderConfiguration> rdrConfigurations = null;
            try
            {
                rdrConfigurations = _templateInfo.BuildReaderConfiguration();
            }
            catch (NetworkNotAvailableException)
            {
                IsErrored = true;
                await _dialogService.AlertAsync("There does not seem to be an internet connection !", "Error", "OK");
            }
            catch (MicroServiceNotReachableException)
            {
                IsErrored = true;
                await _dialogService.AlertAsync("Problem connecting to Nordway Servers", "Error", "OK");
            }

            // Exceptions other than the two caught above propagate out of this method with IsBusy
            // still true.
            if (IsErrored == true)
            {
                IsBusy = false;
                return;
            }

            await ApplyAsync(rdrConfigurations);

            // The overload signals its outcome only through the flags, so success is taken to be
            // the absence of every failure flag.
            if (!IsCancelled && !IsErrored && !IsWrongConfiguration && !IsWrongConfigurationMetal)
            {
                if (!this.IsWrongLEDColorConfiguration)
                {
                    _logService.Info(nameof(ApplyConfigurationTemplateViewModel), "Configuration successfully applied ..");

                    OperationInProgressInfo = "Finalizing, Please wait ..";

                    var appliedTemplate = new AppliedTemplateInfo
                    {
                        Template = _templateInfo,
                        ReaderInfo = _deviceContext.ReaderInfo,
                        TechnicianInfo = _userInfo,
                        SeosAdminInfo = _appState.SeosAdminInfo
                    };

                    // The report is sent before IsDone is set, so a failing report leaves IsDone
                    // false.
                    await _reportingService.SendTemplateAppliedEvent(appliedTemplate);

                    IsDone = true;
                }
            }
            else if (IsWrongConfiguration == true && IsWrongLEDColorConfiguration == true)
            {
                // Both flags can be set together when the LED item precedes a later item that
                // marks the configuration wrong. Only the LED flag is cleared here;
                // IsWrongConfiguration stays set for the view.
                IsWrongLEDColorConfiguration = false;
            }
        }

        /// <summary>
        /// The loop normally runs a single pass and ends at the break. Only an SNMP synchronization
        /// failure during the write continues it, restarting from the flag reset with a fresh read,
        /// rebuild and encryption. Every return inside the try still runs the finally block.
        /// </summary>
        public async Task ApplyAsync(List<IReaderConfiguration> rdrConfigurations)
        {
            var rdrInfo = _deviceContext.ReaderInfo;

            while (true)
            {
                IsBusy = true;
                IsDone = false;
                IsErrored = false;
                IsCancelled = false;
                IsWrongConfiguration = false;
                IsWrongConfigurationMetal = false;

                //read reader configuration
                try
                {
                    //---------------------------------------------------------------------------------
                    //load pre-requisite assemblies if any
                    var assmCfg = rdrConfigurations.FindAll(cfg => cfg.RequiredAssemblies != null);
                    // Assembly loading applies only to board revision _5, and only when at least
                    // one configuration declares required assemblies.
                    if (rdrInfo.HardwareInfo.CoreBoardInfo != null &&
                        rdrInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType._5 &&
                        assmCfg.Count > 0)
                    {
                        var reqAssmLst = new List<string>();

                        foreach (var cfg in assmCfg)
                        {
                            foreach (var reqAssm in cfg.RequiredAssemblies)
                            {
                                // Names are compared case-insensitively. An assembly required by
                                // two configurations is added once per configuration.
                                if (rdrInfo.ResidentAssemblies.Find(res => (res.Name.ToLower() == reqAssm.ToLower())) == null)
                                    reqAssmLst.Add(reqAssm);
                            }
                        }

                        if (reqAssmLst.Count > 0)
                        {
                            // Runs without a cancellation token, reporting through the shared
                            // progress handler.
                            var npResult = await _assemblyUpgradeService.LoadAdditionalAssembliesAsync(reqAssmLst,
                                                                               true, /*autoUpgrade*/
                                                                               false, /*useExPolicy*/
                                                                               _progress,
                                                                               CancellationToken.None);

                            // A Cancel result ends the pass as an error before anything is read or
                            // written; the finally block then clears IsBusy.
                            if (npResult == ProcessNavigation.Cancel)
                            {
                                OperationInProgressInfo = "Error while applying template !";
                                IsDone = false;
                                IsWrongConfiguration = false;
                                IsWrongConfigurationMetal = false;
                                IsErrored = true;
                                IsWrongLEDColorConfiguration = false;
                                return;
                            }
                        }
                    }

                    //---------------------------------------------------------------------------------
                    //before we apply any configuration, save the current configuration
                    List<IReaderConfiguration> toBeRead = rdrConfigurations.FindAll(cfg => (!cfg.SkipReading));
                    // The read also runs when no configuration needs reading but either Seos
                    // configuration is missing, for example after BuildMobileAccessConfiguration
                    // cleared one.
                    if (toBeRead.Count > 0 || (rdrInfo.SeosPACSConfiguration == null || rdrInfo.SeosAdminCardAppConfiguration == null))
                    {
                        await _cfgService.ReadConfigurationItemsAsync(
                                        toBeRead,
                                        false,
                                        false,
                                        _progress,
                                        CancellationToken.None);
                    }

                    //---------------------------------------------------------------------------------
                    //now we may need to apply the template ..
                    var cfgItemLst = new List<IReaderConfigurationItem>();

                    // If the template contains more than one configuration of either type, the
                    // last one seen wins.
                    ELBETOMobileAccessConfiguration mobAccessConfiguration = null;
                    HostProtocolConfiguration  hpConnection = null;

                    foreach (var rdrConfig in rdrConfigurations)
                    {
                        if (rdrConfig is ELBETOMobileAccessConfiguration)
                            mobAccessConfiguration = (ELBETOMobileAccessConfiguration)rdrConfig;

                        if (rdrConfig is HostProtocolConfiguration)
                            hpConnection = (HostProtocolConfiguration)rdrConfig;

                        // Configurations that build no items (null) add nothing but can still
                        // supply the mobile access or host protocol configuration.
                        var cfgItems = rdrConfig.BuildReaderConfigurationItemList(rdrInfo);
                        if (cfgItems != null)
                            cfgItemLst.AddRange(cfgItems);
                    }

                    // The authorization check runs after the reads but before any encryption or
                    // write, so a rejected template changes nothing on the reader.
                    if (mobAccessConfiguration != null && IsAllowedToApplyMobAccessTemplate(mobAccessConfiguration) == false)
                    {
                        IsErrored = true;
                        await _dialogService.AlertAsync("You are not authorized to apply this template !", "Error", "OK");
                        return;
                    }

                    //---------------------------------------------------------------------------------
                    //isolated configuration operation
                    var newCfgItemLst = (from i in cfgItemLst group i by i.OID into g select g.First()).ToList();

                    // newCfgItemLst, built just above, keeps the first item for each OID in order
                    // of first appearance. For example, [X=01, Y=02, X=03] becomes [X=01, Y=02].
                    var oldNewCfgItemLst = new List<OidValue>();
                    foreach (var item in newCfgItemLst)
                    {
                        oldNewCfgItemLst.Add(new OidValue
                        {
                            OID = item.OID,
                            Value = item.Value
                        });
                    }

                    // One OID is rejected on revision _6 and another on revision _5; either ends
                    // the pass immediately with its own flag.
                    foreach (var cfgItem in oldNewCfgItemLst)
                    {
                        if (cfgItem.OID == "0301070151"
                            && rdrInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType._6)
                        {
                            IsWrongConfiguration = true;
                            IsDone = false;
                            return;
                        }

                        if (cfgItem.OID == "030107030F"
                            && rdrInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType._5)
                        {
                            IsWrongConfigurationMetal = true;
                            IsDone = false;
                            return;
                        }

                        if (cfgItem.OID == "030107010A" &&
                            rdrInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType._6)
                        {
                            // The colour is read from characters 2 and 3 of the hex value and
                            // parsed as hex; a value shorter than four characters throws.
                            var newLedColorValue = (LedColor)byte.Parse(cfgItem.Value.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);

                            // Only these two LED colours leave the flag clear; any other value
                            // sets it and blocks the write step below. For example, a value whose
                            // third and fourth characters are "0A" parses to 10. The flag is not
                            // reset at the start of a pass, so it keeps its earlier value unless
                            // this OID appears.
                            if (newLedColorValue == LedColor.ByInputLevelPolarization ||
                                    newLedColorValue == LedColor.OverriddenByReaderStatus)
                            {
                                this.IsWrongLEDColorConfiguration = false;
                            }
                            else
                            {
                                this.IsWrongLEDColorConfiguration = true;
                            }
                        }
                    }

                    // The list is reused to hold only the items whose values differ from the
                    // reader's.
                    oldNewCfgItemLst.Clear();

                    //Skip previously applied configurations ..
                    foreach (var cfgItem in newCfgItemLst)
                    {
                        // Items whose stored bytes, as a hex string, exactly equal the template
                        // value are skipped; the string comparison is case-sensitive.
                        if (rdrInfo.ConfigurationItems.ContainsKey(cfgItem.OID))
                        {
                            if (rdrInfo.ConfigurationItems[cfgItem.OID].Value.ByteArrayToHexString() == cfgItem.Value)
                                continue;

                            // A changed OID's cached entry is removed so the reader's collection
                            // no longer holds the old value for an item about to be written.
                            rdrInfo.ConfigurationItems.Remove(cfgItem.OID);
                        }

                        oldNewCfgItemLst.Add(new OidValue
                        {
                            OID = cfgItem.OID,
                            Value = cfgItem.Value
                        });
                    }

                    // Setting either wrong-configuration flag returns above, so both are false
                    // here and the block runs exactly when the LED flag is false.
                    if ((IsWrongConfiguration == false ||
                        IsWrongConfigurationMetal == false ||
                        (IsWrongConfiguration == false && IsWrongConfigurationMetal == false)) &&
                        IsWrongLEDColorConfiguration == false)
                    {
                        OperationInProgressInfo = "Preparing the configuration messages ..";
                        IsItemReadProgressDeterministic = false;
                        var snmpMessages = new List<string>();

                        string endPointId = "2B0601040181E438010104080F";

                        if (rdrInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType._5)
                            endPointId = "2B0601040181E438010104080F";
                        else if (rdrInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType._6)
                            endPointId = "2B0601040181E4380101040814";

                        // When every item already matches, encryption is skipped and snmpMessages
                        // stays empty, though mobile-key messages may still be added.
                        if (oldNewCfgItemLst?.Count > 0)
                        {
                            try
                            {
                                var result = await _microService.EncryptConfigurationAsync(rdrInfo.ComputedFinalElbetoAdminEngineId, 
                                                                                           endPointId,
                                                                                           oldNewCfgItemLst);
                                // The encrypted result replaces the empty list instead of being
                                // appended to it.
                                snmpMessages = result;
                            }
                            catch (NetworkNotAvailableException)
                            {
                                IsErrored = true;
                                await _dialogService.AlertAsync("There does not seem to be an internet connection !", "Error", "OK");
                            }
                            catch (MicroServiceNotReachableException)
                            {
                                IsErrored = true;
                                await _dialogService.AlertAsync("Problem connecting to Nordway Servers", "Error", "OK");
                            }
                            catch (MicroServiceException ex)
                            {
                                IsErrored = true;
                                OperationErrorInfo = ex.Status.GetDescription();
                                _logService.Exception(nameof(ApplyConfigurationTemplateViewModel), ex);
                            }

                            // Errors from encryption are handled here, so they never reach the
                            // outer MicroServiceException catch.
                            if (IsErrored)
                                return;
                        }

                        //---------------------------------------------------------------------------------
                        //load mobile keys
                        if (mobAccessConfiguration != null)
                        {
                            // Mobile-key messages go after the configuration messages and are
                            // written in that order.
                            snmpMessages.AddRange(await BuildMobileAccessConfiguration(mobAccessConfiguration));
                        }

                        //---------------------------------------------------------------------------------
                        //apply configuration
                        if (snmpMessages != null && snmpMessages.Count > 0)
                        {
                            // Nothing is written when there are no messages, for example when
                            // every item already matched and there are no mobile keys.
                            OperationInProgressInfo = "Applying the configuration messages ..";
                            try
                            {
                                await _cfgService.WriteConfigurationItemsAsync(snmpMessages,
                                                                               _progress, false,
                                                                               CancellationToken.None);
                            }
                            catch (SnmpMessagesNotSynchronizedException)
                            {
                                // Continuing runs the finally block first, then restarts the loop,
                                // which sets IsBusy again.
                                _logService.Error(nameof(ApplyConfigurationTemplateViewModel), $"Encountered SnmpEndpoint synchronization exception ..");
                                //start the whole operation over
                                continue;
                            }
                        }

                        //---------------------------------------------------------------------------------
                        //resave the current configuration
                        if (mobAccessConfiguration != null)
                        {
                            // BuildMobileAccessConfiguration always clears the PACS configuration
                            // and sometimes the admin one, so a fresh read is needed before both
                            // are refreshed.
                            if(rdrInfo.SeosPACSConfiguration == null || rdrInfo.SeosAdminCardAppConfiguration == null)
                            {
                                await _cfgService.ReadConfigurationItemsAsync(
                                                        toBeRead,
                                                        false,
                                                        false,
                                                        _progress,
                                                        CancellationToken.None);
                            }

                            await rdrInfo.SeosPACSConfiguration.UpdateSeosReaderConfigurationAsync(_appState.SeosAdminInfo?.IssuedKeys, _cacheService, _microService);
                            await rdrInfo.SeosAdminCardAppConfiguration.UpdateSeosReaderConfigurationAsync( _appState.SeosAdminInfo?.IssuedKeys, _cacheService, _microService);
                        }

                        // Copy host / OSDP Connection config from UI to reader's collection ..
                        if (hpConnection != null)
                        {
                            // Only the reader's cached copy is updated here; the encoded
                            // properties are hex-decoded into bytes.
                            rdrInfo.OSDPInfo.Configuration = hpConnection.OSDPConfiguration.Props.Encode().HexToBytes();
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                    // IsCancelled makes the parameterless ApplyAsync skip reporting the template
                    // as applied.
                    IsCancelled = true;
                }
                catch (MicroServiceException ex)
                {
                    // Catches service failures outside the encryption step, such as the mobile-key
                    // fetches. Two statuses get a specific alert; any other status is only logged.
                    OperationInProgressInfo = "Error while applying template !";
                    IsDone = false;
                    IsWrongConfiguration = false;
                    IsWrongConfigurationMetal = false;
                    IsErrored = true;

                    _logService.Exception(nameof(ApplyConfigurationTemplateViewModel), ex);
                    _logService.Error(nameof(ApplyConfigurationTemplateViewModel), $"Fatal Error !");

                    if (ex != null && ex.Status == MicroServiceStatus.SDI_INVALID_RESPONSE_ERROR)
                        await _dialogService.AlertAsync("Mobile Key could not be loaded to the reader. 1 or more Mobile ID credentials must be ordered from Nordway Labs before a Mobile Key can be loaded. Please try again after a Mobile ID has been ordered and received.", "Fatal Error", "OK");
                    else if(ex != null && ex.Status == MicroServiceStatus.ENDPOINT_INTERNAL_ERROR)
                        await _dialogService.AlertAsync("Issues at Nordway Servers, please try again !", "Error", "OK");
                }
                finally
                {
                    // Runs on every exit from the try, including returns and the continue.
                    RequiresPowerCycle = false;
                    IsBusy = false;
                }

                // Every pass that does not continue ends here, so the loop never repeats on its
                // own.
                break;
            }
        }
    }
}
