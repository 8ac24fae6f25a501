/*
 * Drives a popup where the user enters a configuration ID, which is turned into device commands by
 * the distributed device management service, written to the connected reader and reported back.
 * Clicking apply picks a user name from the reader's core board revision and requests an encrypted
 * command URL. It then polls that URL until the server stops reporting a remaining wait or ten
 * attempts pass. A completed response is split into OID writes and admin messages, written through
 * the configuration service, and the outcome is posted back; on success a background task records
 * the ID against the device UUID. Status flags, also touched by the configuration service's
 * power-cycle events, tell the view which panel to show.
 */
using Acr.UserDialogs;
using QuaroFen.ArtemisManager.Interfaces;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Exceptions;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Enums;
using QuaroFen.ArtemisManager.Portable.Helpers;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Services;
using Plugin.SeosAdmin.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuaroFen.ArtemisManager.Portable.ResX;

using Language = QuaroFen.ArtemisManager.Portable.ResX.a;

using QuaroFen.ArtemisManager.Exceptions;
using Xamarin.Forms;
using Plugin.Logging.Abstractions;

namespace QuaroFen.ArtemisManager.Portable.ViewModel
{
    public class ApplyDCIDPopupViewModel : Mvvm.BaseViewModel
    {
        #region Constructor
        /// <summary>
        /// Subscribes to the configuration service's power-cycle events here, so those events can
        /// flip RequiresPowerCycle and IsBusy while a write is running.
        /// </summary>
        public ApplyDCIDPopupViewModel(INavigator navigationService, IUserDialogs dialogService,
            IDistributedDeviceManagementService distributedDeviceManagementService, ConfigurationService configurationService,
            ISNMPEngineService sNMPEngineService, QuaroFen.ArtemisManager.Models.DeviceContext deviceContext, ReaderConnectorService readerConnectorService, IMixPanelApi mixpanelService, Entry dcidEntry)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _distributedDeviceManagementService = distributedDeviceManagementService;
            _sNMPEngineService = sNMPEngineService;
            RequestInput = true;
            _configurationService = configurationService;
            _deviceContext = deviceContext;
            _readerConnectorService = readerConnectorService;
            _mixpanelService = mixpanelService;
            // This first progress sink only copies each report's MainTitle into
            // OperationInProgressInfo; the apply handler replaces it with one that also drives the
            // progress bar.
            _progress = new Progress<QuaroFen.ArtemisManager.Models.GenericProgress>(ProgressChanged);
            _dcidEntry = dcidEntry;
            _log = IoC.Get<ILogService>();
            _configurationService.RequirePowerCycle += _configurationService_RequirePowerCycle;
            _configurationService.PerfomedPowerCycle += _configurationService_PerfomedPowerCycle;
        }
        #endregion

        #region Properties
        private readonly INavigator _navigationService;
        private readonly QuaroFen.ArtemisManager.Models.DeviceContext _deviceContext;
        private readonly IConnectivityService _connectivityService;
        private readonly IUserDialogs _dialogService;
        readonly IDistributedDeviceManagementService _distributedDeviceManagementService;
        private readonly ISNMPEngineService _sNMPEngineService;
        private ConfigurationService _configurationService;
        private string _operationInProgressInfo;
        private string _operationDone;
        private string _operationErrorInfo;
        private bool _requestInput;
        private bool _isSigno;
        private bool _isAndroid;
        private bool _isAPIErrored;
        private bool _isErrorMessage;
        private string _DCID_Content;
        private string _errorMessage;
        private string _apiErrorMessage;
        private bool _requiresPowerCycle;
        private Progress<QuaroFen.ArtemisManager.Models.GenericProgress> _progress;
        private double _itemReadProgress;
        private bool _isItemReadProgressDeterministic;
        private AsyncRelayCommand _applyDCIDCommand;
        private AsyncRelayCommand _closeCommand;
        private readonly IReaderConnectorService _readerConnectorService;
        private readonly IMixPanelApi _mixpanelService;
        private readonly Entry _dcidEntry;
        private readonly ILogService _log;

        public enum Status { Success, Fail, Error };
        public bool RequiresPowerCycle { get { return _requiresPowerCycle; } set { Set(() => RequiresPowerCycle, ref _requiresPowerCycle, value); } }
        
        public bool RequestInput { get { return _requestInput; } set { Set(() => RequestInput, ref _requestInput, value); } }

        public bool IsSigno { get { return _isSigno; } set { Set(() => IsSigno, ref _isSigno, value); } }

        public bool IsAndroid { get { return _isAndroid; } set { Set(() => IsAndroid, ref _isAndroid, value); } }

        public bool IsAPIErrored { get { return _isAPIErrored; } set { Set(() => IsAPIErrored, ref _isAPIErrored, value); } }

        public bool IsErrorMessage { get { return _isErrorMessage; } set { Set(() => IsErrorMessage, ref _isErrorMessage, value); } }
        public double ItemReadProgress { get { return _itemReadProgress; } set { Set(() => ItemReadProgress, ref _itemReadProgress, value); } }
        public bool IsItemReadProgressDeterministic { get { return _isItemReadProgressDeterministic; } set { Set(() => IsItemReadProgressDeterministic, ref _isItemReadProgressDeterministic, value); } }
        #endregion
        #region Commands
        public AsyncRelayCommand ApplyDCIDCommand
        {
            get
            {
                // Created lazily once; can-execute is re-evaluated each time DCID is set, because
                // the setter raises CanExecuteChanged.
                return _applyDCIDCommand ??
                    (_applyDCIDCommand = new AsyncRelayCommand(BtnApplyDCIDClicked, () => { return IsValidDCID(null); }));
            }
        }
        public AsyncRelayCommand CloseCommand
        {
            get
            {
                return _closeCommand ??
                    (_closeCommand = new AsyncRelayCommand(BtnCloseClicked));
            }
        }
        public string OperationInProgressInfo
        {
            get { return _operationInProgressInfo; }
            set
            {
                Set(() => OperationInProgressInfo, ref _operationInProgressInfo, value);
            }
        }
        public string OperationErrorInfo
        {
            get { return _operationErrorInfo; }
            set
            {
                Set(() => OperationErrorInfo, ref _operationErrorInfo, value);
            }
        }

        #endregion
        public string DCID
        {
            get { return _DCID_Content; }
            set
            {
                if (Set(() => DCID, ref _DCID_Content, value))
                { }
                // Raised on every assignment, even when Set reports no change, so the apply
                // button's enabled state always follows the current text and IsBusy.
                ApplyDCIDCommand.RaiseCanExecuteChanged();
            }
        }
        public string ErrorMessage { get { return _errorMessage; } set { Set(() => ErrorMessage, ref _errorMessage, value); } }
        public string APIErrorMessage { get { return _apiErrorMessage; } set { Set(() => APIErrorMessage, ref _apiErrorMessage, value); } }
        public override void OnActivate()
        {
            base.OnActivate();
        }
        private bool IsValidDCID(object obj)
        {
            // A null DCID makes the lifted comparison false, so the command stays disabled;
            // "ABC12" (5 characters) is rejected and "ABC123" is accepted while not busy.
            return !IsBusy && DCID?.Length >= 6;
        }
        /// <summary>
        /// Resets the view flags and then runs the whole apply flow: request the encrypted URL,
        /// poll and write via CheckAndProcessEncryptAPI, then set error or success state. Exception
        /// types not caught below pass out after the finally block clears the busy state.
        /// </summary>
        private async Task BtnApplyDCIDClicked()
        {
            IsBusy = true;
            IsDone = false;
            IsErrored = false;
            RequestInput = false;
            IsCancelled = false;
            IsNotDone = false;
            IsErrorMessage = true;
            IsAPIErrored = false;
            _dcidEntry.Unfocus();
            // Created on the handler's calling context; Progress<T> posts each report to the
            // context captured here, so the title and bar updates arrive there.
            _progress = new Progress<QuaroFen.ArtemisManager.Models.GenericProgress>(_progress_ProgressChanged);
            try
            {
                try
                {
                    // Board revisions 5 through 8 select a user name string; any other revision
                    // keeps this initial value, which matches revision 5.
                    var userName = "2B0601040181E438010104080F";
                    switch ((int)_deviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value)
                    {
                        case 5:
                            userName = "2B0601040181E438010104080F";
                            break;
                        case 6:
                        case 7:
                            userName = "2B0601040181E4380101040814";
                            break;
                        case 8:
                            userName = "2B0601040181E4380101040816";
                            break;
                    }

                    OperationInProgressInfo = Constants.ApplyDCIDMessage.DCID_PREPARING_MSG;
                    var ddmPolicy = Helpers.PolicyUtilities.MicroServiceConnectivityPolicy;
                    // With a null DCID nothing is sent, and the finally block marks the run done
                    // because no error or cancel flag was set.
                    if (DCID != null)
                    {
                        var firmwareReleaseInfo = Helpers.UpgradeManager.GetFirmwareReleaseInfo(_deviceContext.ReaderInfo);
                        Dictionary<string, string> trackData = new Dictionary<string, string>();
                        trackData.Add("Reader Configuration ID", DCID);
                        trackData.Add("Reader UUID", _deviceContext.ReaderInfo.DeviceManagementUUID);
                        trackData.Add("Firmware Version", firmwareReleaseInfo.ReleaseName);
                        trackData.Add("Final Engine Id", _deviceContext.ReaderInfo.ComputedFinalElbetoAdminEngineId);
                        trackData.Add("User Name", userName);
                        // Start event; the same trackData dictionary is reused for the end event
                        // after a successful apply.
                        _mixpanelService.Track("apply_dcid_start", trackData);

                        // Runs under the shared microservice connectivity policy. The same
                        // _progress instance is passed on, so service progress reaches the bar.
                        var encryptedString = await ddmPolicy.ExecuteAsync(() => _distributedDeviceManagementService.ApplyDCIDEncrypt(
                            _deviceContext.ReaderInfo.ComputedFinalElbetoAdminEngineId, userName, firmwareReleaseInfo.ReleaseName,
                            _deviceContext.ReaderInfo.DeviceManagementUUID, DCID, _progress));

                        // Three outcomes: an empty result means the ID cannot be applied; a result
                        // containing "command-request" is a URL to poll; anything else is reported
                        // as a message-generation failure.
                        if (string.IsNullOrEmpty(encryptedString))
                        {
                            ErrorMessage = Constants.ApplyDCIDMessage.DCID_CANNOT_BE_APPLIED;
                            IsErrored = true;
                            IsNotDone = false;
                        }
                        else if (encryptedString.Contains("command-request"))
                        {
                            // Success is COMPLETED or NOT_REQUIRED; any other status, including
                            // IN_PROGRESS left by a timeout or an exception in the helper, falls
                            // to the error branch.
                            var applyStatus = await CheckAndProcessEncryptAPI(ddmPolicy, encryptedString);
                            if (applyStatus.CommandExecStatus == QuaroFen.ArtemisManager.Enums.ApplyConfigStatus.COMPLETED
                                || applyStatus.CommandExecStatus == QuaroFen.ArtemisManager.Enums.ApplyConfigStatus.NOT_REQUIRED)
                            {
                                _mixpanelService.Track("apply_dcid_end", trackData);
                                IsNotDone = false;
                                IsErrored = false;
                                // Started without awaiting, so the popup finishes and shows
                                // success while the UUID update runs under the retry policy in the
                                // background.
                                Task.Run(() => { _ = ExecuteAsync(ddmPolicy); });
                            }
                            else
                            {
                                // Keeps a message already set by CheckAndProcessEncryptAPI, such
                                // as a server Reason, and only falls back to the generic text when
                                // none was set.
                                if (string.IsNullOrEmpty(ErrorMessage))
                                    ErrorMessage = Constants.ApplyDCIDMessage.DCID_ERR_MSG;
                                IsErrored = true;
                                IsNotDone = false;
                            }
                        }
                        else
                        {
                            ErrorMessage = "Failed to Generate SNMP messages for the given DCID";
                            IsErrored = true;
                            IsNotDone = false;
                        }
                    }
                }

                catch (OperationCanceledException)
                {
                    // Cancellation sets only IsCancelled; the finally block then leaves IsDone
                    // false.
                    IsCancelled = true;
                }
                catch (MicroServiceException ex)
                {
                    OperationInProgressInfo = Constants.ApplyDCIDMessage.DCID_APPLY_ERR_MSG;
                    IsDone = false;
                    IsErrored = true;
                    // Only these two statuses show an alert; other microservice statuses just set
                    // the error flags.
                    if (ex.Status == MicroServiceStatus.ENDPOINT_INTERNAL_ERROR)
                        await _dialogService.AlertAsync(Constants.ApplyDCIDMessage.DCID_APPLY_ODM_500_ERROR, "Error", "OK");
                    else if (ex.Status == MicroServiceStatus.RETRIEVE_DCID_INTERNAL_SERVER_ERROR)
                        await _dialogService.AlertAsync(Constants.ApplyDCIDMessage.DCID_COULD_NOT_RETRIEVE, "Error", "OK");
                }
                catch (ConfigurationServiceException ex)
                {
                    OperationInProgressInfo = Constants.ApplyDCIDMessage.DCID_APPLY_ERR_MSG;
                    IsDone = false;
                    IsErrored = true;
                    IsNotDone = false;
                    // Only a write error shows an alert; other configuration statuses update the
                    // flags silently.
                    if (ex.Status == ConfigurationServiceStatus.WRITE_ERROR)
                        await _dialogService.AlertAsync(Constants.ApplyDCIDMessage.DCID_APPLY_ERR_MSG, "Error", "OK");
                }
            }
            finally
            {
                // Cleared on every exit, so a power-cycle prompt raised during the write never
                // outlives the operation.
                RequiresPowerCycle = false;
                // IsDone ends true only when neither IsErrored nor IsCancelled was set during the
                // run.
                IsDone = !IsErrored && !IsCancelled ? true : false;
                IsBusy = false;
                IsNotDone = false;
            }
        }


        private Task BtnCloseClicked()
        {
            // Closes the popup with animation; no state is reset here.
            return _navigationService.PopPopupAsync(isAnimation: true);
        }

        /// <summary>
        /// Polls the encrypted URL, writes the returned commands to the reader, and returns an
        /// ApplyConfigStatusInfo. The result starts as IN_PROGRESS and stays so on timeout, failure
        /// or any caught exception. The request ID is read as the seventh '/'-separated segment of
        /// the URL.
        /// </summary>
        private async Task<ApplyConfigStatusInfo> CheckAndProcessEncryptAPI(Polly.Policy ddmPolicy, string encryptedString)
        {
            DCIDEncryptResponse dcidEncryptprocessStatus = null;
            var status = new ApplyConfigStatusInfo();
            status.CommandExecStatus = QuaroFen.ArtemisManager.Enums.ApplyConfigStatus.IN_PROGRESS;
            try
            {
                _log.Debug(nameof(ApplyDCIDPopupViewModel), "CheckAndProcessEncryptAPI -> Get-DCID Configuration API ...");
                var dcidStrings = encryptedString.Split('/');

                if (dcidStrings == null || dcidStrings.Length == 0)
                {
                    return status;
                }

                dcidEncryptprocessStatus = null;
                var attemptCounter = 0;
                // Default wait between polls, used until the server reports a positive
                // EstimatedCompletion.
                var estimatedCompletionTimeInMs = 3 * 1000;
                // Stops at the first response whose EstimatedCompletion is zero or less, or after
                // 10 attempts. A null response keeps the loop going.
                while ((dcidEncryptprocessStatus == null || dcidEncryptprocessStatus.EstimatedCompletion > 0) && attemptCounter < 10)
                {
                    OperationInProgressInfo = Constants.ApplyDCIDMessage.Checking_If_Ready;
                    dcidEncryptprocessStatus = await ddmPolicy.ExecuteAsync(() => _distributedDeviceManagementService.RetrieveConfigurationsByDDMUrl(encryptedString));
                    if (dcidEncryptprocessStatus != null && dcidEncryptprocessStatus.EstimatedCompletion > 0)
                    {
                        OperationInProgressInfo = $"{ Constants.ApplyDCIDMessage.DCID_PREPARING_MSG}:wait {dcidEncryptprocessStatus.EstimatedCompletion} {"secs"}";
                        _log.Debug(nameof(ApplyDCIDPopupViewModel), $"RequestId= {dcidStrings[6]} EstimatedCompletion = {dcidEncryptprocessStatus.EstimatedCompletion} Attempt={attemptCounter}");
                        // The delay is 20% of the reported value, truncated to whole seconds: 50
                        // gives 50/100*20 = 10.0, so 10000 ms. A value of 3 gives 0.6, which
                        // truncates to 0 ms.
                        double millseconds = ((double)(dcidEncryptprocessStatus.EstimatedCompletion) / 100 * 20);
                        estimatedCompletionTimeInMs = (int)(millseconds) * 1000;
                    }

                    attemptCounter = attemptCounter + 1;
                    _log.Debug(nameof(ApplyDCIDPopupViewModel), $"DCID RetrieveConfiguration Delay Seconds = {estimatedCompletionTimeInMs}");
                    // Also runs after the last poll. When the response drops to zero, the previous
                    // wait is kept, so after a 50 it waits 10000 ms once more before the loop
                    // exits.
                    await Task.Delay(estimatedCompletionTimeInMs);
                }

                // Null after the loop, or a status containing ":FAILED", ends in failure. A
                // failure during the VALIDATING or RETRIEVING_DCID stages shows the server's
                // reason; other failures show the request ID instead.
                if (dcidEncryptprocessStatus == null || dcidEncryptprocessStatus.Status.Contains(":FAILED"))
                {
                    if (dcidEncryptprocessStatus != null
                        && (dcidEncryptprocessStatus.Status.Contains("VALIDATING") || dcidEncryptprocessStatus.Status.Contains("RETRIEVING_DCID")))
                    {
                        if (!string.IsNullOrEmpty(dcidEncryptprocessStatus.Reason))
                        {
                            // A reason containing "Denied" is replaced by a localized text; any
                            // other reason is shown verbatim.
                            ErrorMessage = dcidEncryptprocessStatus.Reason.Contains("Denied") ? Language.ig() : dcidEncryptprocessStatus.Reason;
                            IsErrorMessage = true;
                        }
                    }
                    else
                    {
                        // Switches the view from the text error panel to the API error panel,
                        // which shows the request ID so the failure can be traced on the server.
                        IsErrorMessage = false;
                        IsAPIErrored = true;
                        APIErrorMessage = $"{"ID:"}{dcidStrings[6]}";
                        Dictionary<string, string> retrieveFailedData = new Dictionary<string, string>();
                        retrieveFailedData.Add("Reader Configuration ID", DCID);
                        retrieveFailedData.Add("Request ID", dcidStrings[6]);
                        _mixpanelService.Track("apply_dcid_api_failure", retrieveFailedData);
                        IsErrored = true;
                        IsNotDone = false;
                    }

                    _log.Error(nameof(ApplyDCIDPopupViewModel), $"Error while applying DCID:{DCID} ReqID:{dcidStrings[6]}");
                    return status;
                }
                else if (dcidEncryptprocessStatus.Status.Equals("COMPLETED"))
                {
                    // Commands with a Type, or without an Oid, become admin message values. The
                    // next query collects commands without a Type, or with an Oid, as OID/value
                    // pairs.
                    var testCases = dcidEncryptprocessStatus.DeviceCommands.Where(
                         r => { return !string.IsNullOrEmpty(r.Type) || string.IsNullOrEmpty(r.Oid); }).
                        Select(r => { return r.Value; }).ToList();

                    var oidStrings = dcidEncryptprocessStatus.DeviceCommands.Where(
                        r => { return string.IsNullOrEmpty(r.Type) || !string.IsNullOrEmpty(r.Oid); }).
                        Select(r => { return new QuaroFen.ArtemisManager.Models.OidValue { OID = r.Oid, Value = r.Value }; }).ToList();

                    var ProcessedOIDs = new List<string>();

                    OperationInProgressInfo = Constants.ApplyDCIDMessage.Applying_DCID;
                    var execStatus = QuaroFen.ArtemisManager.Enums.ApplyConfigStatus.IN_PROGRESS;
                    try
                    {
                        // The final false argument is passed through as-is. The progress sink here
                        // is the one installed by the apply handler.
                        var scsmpResult = await _configurationService.WriteDCIDConfigurationItemsAsync(oidStrings, testCases, _progress, false);
                        ProcessedOIDs = scsmpResult.ProcessedOIDs;
                        // All OIDs written gives COMPLETED, fewer gives NOT_REQUIRED. For example,
                        // 4 OIDs with 3 processed gives NOT_REQUIRED.
                        if (ProcessedOIDs.Count == oidStrings.Count)
                            execStatus = QuaroFen.ArtemisManager.Enums.ApplyConfigStatus.COMPLETED;
                        else
                            execStatus = QuaroFen.ArtemisManager.Enums.ApplyConfigStatus.NOT_REQUIRED;

                        // A mismatch in admin messages overrides the OID result: with 2 messages
                        // sent but 1 processed, the status becomes FAILED even if every OID was
                        // written.
                        status.CommandExecStatus = testCases.Count != scsmpResult.ProcessedSNMPAdminMsgs.Count
                            ? QuaroFen.ArtemisManager.Enums.ApplyConfigStatus.FAILED
                            : execStatus;
                        status.SucceededOids = ProcessedOIDs;
                    }
                    catch (Exception ex2)
                    {
                        // A write exception is only logged, so the status stays IN_PROGRESS and is
                        // still reported below.
                        _log.Error(nameof(ApplyDCIDPopupViewModel), $"CheckAndProcessEncryptAPI=> Exception while writing DCID Configuration:{ex2.Message} {ex2.StackTrace} RequestId= {dcidStrings[6]}");
                    }

                    // Reports the final status and succeeded OIDs for this request ID, whether or
                    // not the write succeeded.
                    await _distributedDeviceManagementService.UpdateStatusForApplyDCID(DCID, status, dcidStrings[6]);
                }
                return status;
            }
            catch(Exception ex)
            {
                // Any exception from polling, parsing or reporting ends here and returns the
                // IN_PROGRESS status built at the start.
                _log.Error(nameof(ApplyDCIDPopupViewModel), $"CheckAndProcessEncryptAPI Exception {ex.Message}");

            }

            return status;
        }
        /// <summary>
        /// Shows the power-cycle prompt and releases IsBusy so the view leaves the busy state while
        /// the reader needs power cycling.
        /// </summary>
        private void _configurationService_RequirePowerCycle(object sender, EventArgs e)
        {
            RequiresPowerCycle = true;
            IsBusy = false;
            return;
        }

        /// <summary>
        /// Hides the prompt and restores IsBusy once the power cycle has been performed; the apply
        /// handler's finally block clears both again.
        /// </summary>
        private void _configurationService_PerfomedPowerCycle(object sender, EventArgs e)
        {
            RequiresPowerCycle = false;
            IsBusy = true;
            return;
        }

        private async Task ExecuteAsync(Polly.Policy ddmPolicy)
        {
            // Wraps the UUID update in the same connectivity policy used for the other service
            // calls.
            await ddmPolicy.ExecuteAsync<bool>(UpdateDCIDWithUUIDAsync);
        }

        private async Task<bool> UpdateDCIDWithUUIDAsync()
        {
            // The timestamp uses DateTime.UtcNow, so the K specifier emits "Z" and the value ends
            // in UTC milliseconds followed by "Z".
            return await _distributedDeviceManagementService.UpdateDCIDWithUUID(_DCID_Content, DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffK"), true);
        }

        private void ProgressChanged(QuaroFen.ArtemisManager.Models.GenericProgress progress)
        {
            OperationInProgressInfo = progress.MainTitle;
        }
        /// <summary>
        /// Indeterminate reports switch the bar to indeterminate mode and leave ItemReadProgress at
        /// its last value.
        /// </summary>
        private void _progress_ProgressChanged(QuaroFen.ArtemisManager.Models.GenericProgress progress)
        {
            OperationInProgressInfo = progress.MainTitle;
            if (!progress.IsDeterministic)
            {
                IsItemReadProgressDeterministic = false;
                return;
            }

            IsItemReadProgressDeterministic = true;
            // PercentComplete is on a 0-100 scale and the bar uses 0-1, so 45 becomes 0.45.
            ItemReadProgress = progress.PercentComplete / 100d;
        }
    }
}
