/*
 * Runs a reader inspection when the view activates, shows its progress through bindable
 * properties, and then works out whether the current user may upgrade the reader's firmware.
 * StartInspectionAsync refreshes the Seos admin service and runs the inspection service. It then
 * writes the outcome into the ReaderInfo shared through the device context: upgrade state,
 * authorization, whether a firmware update is needed and whether the reader can be configured.
 * DetermineIfAuthorized gets the reader's SNMP, mobile-access and Seos admin configuration types
 * from the analysis service and stores each one on ReaderInfo. It then compares the user's
 * endpoint references with the personalized Seos admin endpoint. Results are reported by closing
 * the popup and sending an InspectionResult through the messenger under the token supplied at
 * construction.
 */
using QuaroFen.ArtemisManager.Interfaces;
using QuaroFen.ArtemisManager.Mvvm;
using System;
using QuaroFen.ArtemisManager.Portable.Results;
using QuaroFen.ArtemisManager.Helpers;
using QuaroFen;
using System.Threading;
using Plugin.Logging.Abstractions;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Portable.Helpers;
using GalaSoft.MvvmLight.Messaging;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using System.Threading.Tasks;
using System.Security.Cryptography;
using CommonServiceLocator;
using System.Diagnostics.CodeAnalysis;
using QuaroFen.ArtemisManager.Portable.Models;

namespace QuaroFen.ArtemisManager.Portable.ViewModel
{
    public class InspectionViewModel : BaseViewModel
    {
        private readonly DeviceContext _deviceContext;
        private readonly ILogService _logService;

        private readonly INavigator _navService;
        private readonly IInspectionService _inspectionService;
        private readonly ICacheManagementService _cacheManagementService;
        private readonly UserAuthenticationInfo _userInfo;

        private readonly AppState _appState;
        private readonly IMessenger _messenger;
        private readonly IAppSettingsService _appSettings;
        private readonly ISeosAdminService _seosAdminService;
        private readonly IAuthorizationAnalysisService _authAnalysisService;
        /// <summary>
        /// Created in the constructor, so Progress&lt;T&gt; runs its callback on the
        /// synchronization context captured there, usually the UI thread when the view model is
        /// built on it.
        /// </summary>
        private readonly Progress<GenericProgress> _progress;
        private string _operationProgressInfo;
        /// <summary>
        /// Passed to every Messenger.Send, so only recipients registered with the same token
        /// receive the inspection result.
        /// </summary>
        private readonly string _messageToken;

        public string OperationInProgressInfo
        {
            get { return _operationProgressInfo; }
            set { Set(() => OperationInProgressInfo, ref _operationProgressInfo, value); }
        }

        private double _itemReadProgress;
        /// <summary>
        /// Holds a fraction from 0 to 1, not a percentage. It changes only when a deterministic
        /// progress report arrives.
        /// </summary>
        public double ItemReadProgress
        {
            get { return _itemReadProgress; }
            set { Set(() => ItemReadProgress, ref _itemReadProgress, value); }
        }

        private bool _isItemReadProgressDeterministic;
        public bool IsItemReadProgressDeterministic
        {
            get { return _isItemReadProgressDeterministic; }
            set { Set(() => IsItemReadProgressDeterministic, ref _isItemReadProgressDeterministic, value); }
        }

        public InspectionViewModel(
            IAppSettingsService appSettings,
            ISeosAdminService seosAdminService,
            AppState appState,
            UserAuthenticationInfo userInfo,
            ILogService logService, 
            IInspectionService inspectionService, 
            ICacheManagementService cacheManagementService,
            IAuthorizationAnalysisService authAnalysisService, 
            INavigator navService, 
            IMessenger messenger, 
            string messageToken 
            )
        {
            _appSettings = appSettings;
            _deviceContext = inspectionService.DeviceContext;
            _appState = appState;
            _logService = logService;
            _navService = navService;
            _inspectionService = inspectionService;
            _messenger = messenger;
            _messageToken = messageToken;
            _cacheManagementService = cacheManagementService;
            _seosAdminService = seosAdminService;
            _authAnalysisService = authAnalysisService;

            _userInfo = userInfo;

            // Each report replaces the title. Deterministic reports also switch the bar to
            // determinate mode and convert the percentage to a fraction.
            _progress = new Progress<GenericProgress>(args =>
            {
                OperationInProgressInfo = args.MainTitle;
                if (args.IsDeterministic)
                {
                    IsItemReadProgressDeterministic = true;
                    // For example, PercentComplete 45 gives 0.45.
                    ItemReadProgress = args.PercentComplete/ 100.0;
                }
                else
                {
                    // ItemReadProgress is left at its last value, so a later deterministic report
                    // continues from it.
                    IsItemReadProgressDeterministic = false;
                }
            });
        }

        /// <summary>
        /// Because this is async void, callers cannot await the inspection; its outcome is known
        /// only through the messenger. A refresh is forced only when ReaderInfo already holds a
        /// computed engine id.
        /// </summary>
        public override async void OnActivate()
        {
            base.OnActivate();

            var forceRefresh = _deviceContext.ReaderInfo.ComputedFinalElbetoAdminEngineId != null;
            await StartInspectionAsync(forceRefresh);
        }

        /// <summary>
        /// Besides returning the decision, this writes the SNMP, mobile-access, Seos admin and
        /// upgrade-authorization results onto ReaderInfo. The SNMP and Seos admin types must be
        /// worked out before the upgrade authorization mode, which depends on them.
        /// </summary>
        public async Task<bool> DetermineIfAuthorized()
        {
            var info = _deviceContext.ReaderInfo;
            var fwInfo = UpgradeManager.GetFirmwareReleaseInfo(info);
            var snmpConfigType = info.SNMPConfigurationType = _authAnalysisService.DetermineSNMPConfiguration(info.ICENumber);

            var mobAccessConfigType = info.MobAccessConfigurationType = await _authAnalysisService.DetermineMobAccessConfigurationAsync(info.SeosPACSConfiguration, _appState.SeosAdminInfo?.IssuedKeys);
            var seosAdminConfigType = info.SeosAdminConfigurationType = await _authAnalysisService.DetermineSeosAdminConfigurationAsync(info.SeosAdminCardAppConfiguration, _appState.SeosAdminInfo?.IssuedKeys);
            var authMode = info.UpgradeAuthorization = _authAnalysisService.DetermineUpgradeAuthorizationMode(fwInfo, snmpConfigType, seosAdminConfigType);

            // Evaluation mode, or no SNMP configuration, allows the upgrade without any endpoint
            // check. Unsolicited refuses it outright.
            if (authMode == UpgradeAuthorization.EvaluationModeOrNoSNMPConfigSet)
                return true;
            if (authMode == UpgradeAuthorization.Unsolicited)
                return false;

            // In the remaining modes, a missing Seos admin info or an endpoint that is not
            // personalized means no authorization.
            if (_appState.SeosAdminInfo == null || !_appState.SeosAdminInfo.EndpointInfo.IsPersonalized)
                return false;
            var hasMatch = false;

            // For R7 firmware with mutual-authentication SNMP, the reader's ICE number must appear
            // among the user's references for this device's endpoint id. Otherwise any one of the
            // card app's soft key references must match.
            if (fwInfo != null && fwInfo.IsR7 && snmpConfigType == SNMPConfigurationType.MutualAuthentication)
            {
                var match = _userInfo.References.FindAll(ei => ei.Reference == info.ICENumber);
                if (match != null && match.Find(e => e.EndpointId == _appState.SeosAdminInfo.EndpointInfo.EndpointId) != null)
                    hasMatch = true;
            }
            else
            {
                // The loop stops at the first reference with a matching endpoint. An empty
                // reference list leaves hasMatch false.
                foreach (var keyRef in info.SeosAdminCardAppConfiguration.SoftKeyReferences)
                {
                    var match = _userInfo.References.FindAll(ei => ei.Reference == keyRef);
                    if (match != null && match.Find(e => e.EndpointId == _appState.SeosAdminInfo.EndpointInfo.EndpointId) != null)
                    {
                        hasMatch = true;
                        break;
                    }
                }
            }

            return hasMatch;
        }

        public async Task StartInspectionAsync(bool refreshing)
        {
            // The state flags are reset so a repeat run starts clean. IsBusy is cleared in the
            // finally block on every exit.
            IsBusy = true;
            IsDone = false;
            IsErrored = false;
            IsCancelled = false;

            try
            {
                await _seosAdminService.RefreshAsync(refreshing);
                // No cancellation token is passed. An OperationCanceledException thrown from
                // inside the service is still reported as a failure to connect with the reader.
                var navId = await _inspectionService.RunAsync(_progress, CancellationToken.None);

                // Any navigation result other than Complete counts as a failed inspection.
                if(navId != ProcessNavigation.Complete)
                {
                    IsErrored = true;

                    await _navService.PopPopupAsync(forceHide: true);
                    _messenger.Send(InspectionResult.FailedToInspect, _messageToken);
                    return;
                }
                if (navId == ProcessNavigation.Complete)
                {
                    IsDone = true;

                    var info = _deviceContext.ReaderInfo;
                    // While the reader is upgrading, authorization and the native-upgrade check
                    // are skipped. Only the bootload SNMP messages for the computed engine id are
                    // cached, and the upgrading flag is copied to ReaderInfo.
                    if (_inspectionService.IsUpgrading)
                    {
                        await _cacheManagementService.CacheBootloadSNMPMessages(info.ComputedFinalElbetoAdminEngineId);

                        info.IsUpgrading = _inspectionService.IsUpgrading;

                        await _navService.PopPopupAsync(forceHide: true);
                        _messenger.Send(InspectionResult.Success, _messageToken);
                        return;
                    }

                    info.UserAllowedToUpgrade = await DetermineIfAuthorized();

                    // The four settings allow an upgrade to an identical version of the SAM, core,
                    // smart module or Nordic firmware, and for Nordic also a downgrade.
                    var hasNativeUpgrade = _inspectionService.HasNativeFwUpgrade(
                        _appSettings.AllowIdenticalSamFwVersionUpgrade,
                        _appSettings.AllowIdenticalCoreFwVersionUpgrade,
                        _appSettings.AllowIdenticalSmartModuleFwVersionUpgrade,
                        _appSettings.AllowIdenticalNordicFwVersionUpgradeOrDowngrade);
                    // Bootload SNMP messages are cached only when a native firmware upgrade is
                    // needed.
                    if (hasNativeUpgrade)
                    {
                        await _cacheManagementService.CacheBootloadSNMPMessages(info.ComputedFinalElbetoAdminEngineId);
                    }

                    info.RequiresFirmwareUpdate = hasNativeUpgrade;
                    info.CanBeConfigured = _inspectionService.CanConfigure;

                    await _navService.PopPopupAsync(forceHide: true);
                    _messenger.Send(InspectionResult.Success, _messageToken);
                }
            }
            catch (OperationCanceledException)
            {
                IsCancelled = true;

                await _navService.PopPopupAsync(forceHide: true);
                _messenger.Send(InspectionResult.FailedToConnectWithReader, _messageToken);
                return;
            }
            catch (Exception e)
            {
                // The error result is sent before the exception is logged.
                IsErrored = true;

                await _navService.PopPopupAsync(forceHide: true);
                _messenger.Send(InspectionResult.UnhandledError, _messageToken);
                _logService.Exception(nameof(InspectionViewModel), e);
                return;
            }
            finally
            {
                // Runs after the early returns as well, so the view never stays busy.
                IsBusy = false;
            }
        }
    }
}
