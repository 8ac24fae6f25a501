/*
 * Runs a detailed configuration inspection of the connected reader when the view activates.
 * StartInspectionAsync builds the configuration objects that suit the reader's hardware and reads
 * them in one call through the configuration service. On BR2v1 boards it then runs a soft charging
 * profile read and releases the reader connection. Next it builds one view model per settings
 * page, keyed by page name, and stores the dictionary in AppState. The popup is then closed and
 * DetailInspectionDone, DetailInspectionFailed or DetailInspectionCancelled is sent through the
 * messenger under the token given at construction.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.Logging.Abstractions;

using Acr.UserDialogs;
using GalaSoft.MvvmLight.Messaging;
using QuaroFen.ArtemisManager.Models;
using static QuaroFen.ArtemisManager.Constants;
using QuaroFen.ArtemisManager.Interfaces;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Configuration;
using QuaroFen.ArtemisManager.Configuration.DataModel;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.BLE;
using QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.Credentials;
using QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.CustomerOptions;
using QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.AudioVisual;

using QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.Controller;
using QuaroFen.ArtemisManager.Portable.ViewModel.Configuration;
using QuaroFen.ArtemisManager.Services;
using System.Threading;

namespace QuaroFen.ArtemisManager.Portable.ViewModel
{
    public class DetailInspectionViewModel : BaseViewModel
    {
        /// <summary>
        /// Compared with the third byte of input received from the reader in
        /// ReceiveSystemInfoDataFromSeosAdminCardAppAsync.
        /// </summary>
        const int P1_SYSTEM_INFO = 0x55;

        private bool _requiresPowerCycle;
        private string _operationProgressInfo;
        private double _itemReadProgress;
        private bool _isItemReadProgressDeterministic;
        /// <summary>
        /// Token under which the outcome strings are sent, so only recipients registered with the
        /// same token receive them.
        /// </summary>
        private String _messageToken;

        /// <summary>
        /// Copied from the reader's firmware info once the read has succeeded.
        /// </summary>
        private SoftChargingProfile softChargingProfile;

        private readonly Progress<GenericProgress> _progress;

        //services
        private readonly AppState _appState;
        private readonly ILogService _logService;
        private readonly DeviceContext _deviceContext;
        private readonly INavigator _navService;
        private readonly IUserDialogs _dialogService;
        private readonly IConfigurationService _configurationService;
        private readonly IMessenger _messenger;
        private readonly IAppSettingsService _settingsService;
        /// <summary>
        /// Used for the pass-through check, raw exchanges with the reader, and releasing the
        /// connection after the soft charging profile read.
        /// </summary>
        private ReaderConnectorService _readerConnectorService;

        public bool RequiresPowerCycle
        {
            get { return _requiresPowerCycle; }
            set { Set(() => RequiresPowerCycle, ref _requiresPowerCycle, value); }
        }

        public string OperationInProgressInfo
        {
            get { return _operationProgressInfo; }
            set { Set(() => OperationInProgressInfo, ref _operationProgressInfo, value); }
        }

        /// <summary>
        /// The progress callback stores the reported percentage divided by 100, so 40 percent
        /// becomes 0.4.
        /// </summary>
        public double ItemReadProgress
        {
            get { return _itemReadProgress; }
            set { Set(() => ItemReadProgress, ref _itemReadProgress, value); }
        }

        public bool IsItemReadProgressDeterministic
        {
            get { return _isItemReadProgressDeterministic; }
            set { Set(() => IsItemReadProgressDeterministic, ref _isItemReadProgressDeterministic, value); }
        }

        public DetailInspectionViewModel(AppState appState, ILogService logService
                                         , IAppSettingsService settingService
                                         , INavigator navService
                                         , IUserDialogs dialogService
                                         , IConfigurationService configurationService
                                         , IMessenger messenger
                                         , string messageToken
                                         , ReaderConnectorService readerConnectorService)
        {
            _appState = appState; 
            _logService = logService;
            // The device context comes from the configuration service, so both work on the same
            // reader info.
            this._deviceContext = configurationService.DeviceContext;
            _navService = navService;
            _dialogService = dialogService;
            _configurationService = configurationService;
            _messenger = messenger;
            _settingsService = settingService;
            _readerConnectorService = readerConnectorService;
            _messageToken = messageToken;

            _progress = new Progress<GenericProgress>((args) =>
            {
                OperationInProgressInfo = args.MainTitle;
                // Non-deterministic reports only switch the mode flag and leave ItemReadProgress
                // at its last value.
                if (args.IsDeterministic)
                {
                    IsItemReadProgressDeterministic = true;
                    ItemReadProgress = args.PercentComplete / 100d;
                }
                else
                {
                    IsItemReadProgressDeterministic = false;
                }
            });

            // The power-cycle prompt shows only for a classic-SAM reader with the
            // power-cycle-for-inspection setting enabled. The same condition decides
            // WriteRetentionTime in StartInspectionAsync, while the performed event clears
            // RequiresPowerCycle and sets IsBusy unconditionally.
            _configurationService.RequirePowerCycle += (sender, e) => { if (_deviceContext.ReaderInfo.UpgradeAuthorization == UpgradeAuthorization.SAM_IS_CLASSIC && _settingsService.RequirePowerCycleForInspection) { RequiresPowerCycle = true; IsBusy = false; } };
            _configurationService.PerfomedPowerCycle += (sender, e) => { RequiresPowerCycle = false; IsBusy = true; };
        }

        /// <summary>
        /// As an async void method it returns at the first pending await. The inspection's outcome
        /// comes back through the status flags and the messenger.
        /// </summary>
        public override async void OnActivate()
        {
            base.OnActivate();
            await StartInspectionAsync();
        }

        /// <summary>
        /// Does nothing in pass-through mode. Otherwise it waits for input from the reader. If the
        /// third byte equals P1_SYSTEM_INFO it answers with the 9000 status; otherwise it runs the
        /// GET_SAM_VERSION_MESSAGE exchange. The input needs at least three bytes for the check.
        /// </summary>
        protected async Task ReceiveSystemInfoDataFromSeosAdminCardAppAsync()
        {
            if (_readerConnectorService.IsUsingPassThrough == false)
            {
                var inputData = await _readerConnectorService.ReceiveInputFromReader(true, new System.Threading.CancellationToken());
                if (inputData[2] == (byte)P1_SYSTEM_INFO)
                {
                    await _readerConnectorService.SendResponse(ISO7816.RESPONSE_9000);
                }
                else
                {
                    await _readerConnectorService.ExchangeWithGetResponse(ReaderConnectorService.GET_SAM_VERSION_MESSAGE, false);
                }
            }
        }

        public async Task StartInspectionAsync()
        {
            // Flags are reset first so results from an earlier run do not carry over.
            IsBusy = true;
            IsDone = false;
            IsErrored = false;
            IsCancelled = false;
            //Declare all configurations that can be set
            var configToPost = new List<IReaderConfiguration>();
            var ledConfiguration = new DefaultLedColorConfiguration();
            var bleOperationalSettingsConfiguration = new BLEOperationalSettingsConfiguration(_deviceContext);
            var credentialReadConfiguration = new CredentialReadAVConfiguration();
            var cSNOutputConfiguration = new CSNOutputConfiguration();
            var intelligentPowerManagementConfiguration = new IntelligentPowerManagementConfiguration();
            var metalTuningConfiguration = new MetalTuningConfiguration();
            var velocityCheckingConfiguration = new VelocityCheckingConfiguration();

            configToPost.Add(ledConfiguration);
            var readerInfo = _deviceContext.ReaderInfo;
            configToPost.Add(credentialReadConfiguration);

            // BLE settings are read only when the hardware reports BLE support, and metal tuning
            // only on BR2v1. The metal tuning view model is built on every board revision.
            if (readerInfo.HardwareInfo.BLE == FeatureState.HasSupport)
            {
                configToPost.Add(bleOperationalSettingsConfiguration);
            }
            configToPost.Add(cSNOutputConfiguration);
            configToPost.Add(intelligentPowerManagementConfiguration);
            configToPost.Add(velocityCheckingConfiguration);

            if (_deviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.BR2v1)
            {
                configToPost.Add(metalTuningConfiguration);
            }

            try
            {
                // This follows the reader flag: any state other than Yes yields
                // false.
                credentialReadConfiguration.IsSeosAVDistinct = (readerInfo.IsSeosAVDistinct == MultiStateBoolean.Yes) ?
                                                                  true : false;
                // The read writes the retention time only under the classic-SAM and setting
                // condition that also gates the power-cycle prompt.
                bool WriteRetentionTime = (readerInfo.UpgradeAuthorization == UpgradeAuthorization.SAM_IS_CLASSIC) && _settingsService.RequirePowerCycleForInspection;
                var operationReadOutput = await _configurationService.ReadConfigurationItemsAsync(configToPost, WriteRetentionTime,true, _progress);
                // An incomplete read is reported as a failure without logging, and no page view
                // models are stored.
                if (operationReadOutput != ProcessNavigation.Complete)
                {
                    IsErrored = true;
                    await _navService.PopPopupAsync();
                    _messenger.Send<string>("DetailInspectionFailed", _messageToken);
                    return;
                }

                // ReadSCProfile sets RequiresPowerCycle and releases the reader connection, so it
                // runs only after the main read has completed.
                if (readerInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.BR2v1)
                {
                    await ReadSCProfile();
                }

                // Each key is added at most once per run, as Dictionary.Add requires, since it
                // throws on a duplicate key.
                var viewModels = new Dictionary<string, IConfigurationViewModel>();
                // This context comes from the IoC container, while some page view models below
                // receive _deviceContext from the configuration service.
                var deviceContext = IoC.Get<DeviceContext>();

                viewModels.Add("LedIdleColorPageKey",
                   new LedIdleColorViewModel(true, _navService, ledConfiguration, deviceContext));
                viewModels.Add("CSNOutputConfigurationPageKey",
                   new CSNOutputConfigurationViewModel(true, _navService, cSNOutputConfiguration));
                viewModels.Add("IntelligentPowerManagementPageKey", new IntelligentPowerManagementViewModel(true, _navService,
                      intelligentPowerManagementConfiguration));
                viewModels.Add("MetalTuningPageKey", new MetalTuningViewModel(true, _navService, metalTuningConfiguration));
                viewModels.Add("VelocityCheckPageKey", new VelocityCheckViewModel(true, _navService, velocityCheckingConfiguration));
                viewModels.Add("CredentialReadPageKey",
                    new CredentialReadViewModel(true, _navService, credentialReadConfiguration, deviceContext));
                // The two list view models receive the dictionary itself while it is still being
                // filled. The BLE, mobile access and host protocol entries are added after them.
                viewModels.Add("AudioVisualListPageKey", new AudioVisualListViewModel(true, _navService, viewModels));
                viewModels.Add("OptionalSettingsListPageKey", new OptionalSettingsViewModel(true, _navService, viewModels, deviceContext));
                // On BR2v1 this runs after ReadSCProfile has finished, so it picks up whatever
                // that read left in the firmware info.
                softChargingProfile = _deviceContext.ReaderInfo.FirmwareInfo.SCProfile;

                if (readerInfo.HardwareInfo.BLE == FeatureState.HasSupport)
                {
                    // When the BLE read produced no parameters, the key is still added but maps to
                    // null.
                    if (bleOperationalSettingsConfiguration.ConfigurationParameters != null)
                    {
                        viewModels.Add("OperationalSettingsPageKey", new OperationalSettingsViewModel(true,
                                  _navService, bleOperationalSettingsConfiguration, _messenger, _deviceContext));
                    }
                    else
                    {
                        viewModels.Add("OperationalSettingsPageKey", null);
                    }
                }

                // The mobile access page is added only when the reader reports a Seos PACS
                // configuration.
                if (readerInfo.SeosPACSConfiguration != null)
                {
                    // Without a hidmobileaccess protocol entry the data model counts as absent.
                    var HiddataModel = new DataModelsAndProtocolsTable(readerInfo.DataModelVsProtocolTable_R8).Table.Find(
                                       (pe) => pe.Protocol == QuaroFen.Asn1.Messaging.Artemis.FrameProtocol.EnumType.hidmobileaccess)?.
                                       HasDatamodel(1283979105u) == true;
                    var mobileAccessConfiguration = new ELBETOMobileAccessConfiguration(HiddataModel, readerInfo.SeosPACSConfiguration.SoftKeyReferences);
                    viewModels.Add("ELBETOMobileAccessPageKey", new ELBETOMobileAccessViewModel(true, _navService,
                                  _dialogService, mobileAccessConfiguration, _messenger, _deviceContext));
                }

                HostProtocolConfiguration hostProtocolConfiguration = null;
                var osdpConfig = readerInfo.OSDPInfo?.Configuration;
                // With no OSDP info or configuration, a default host protocol configuration is
                // used. Otherwise the OSDP configuration is rebuilt from its hex form and paired
                // with a new UART configuration.
                if (osdpConfig == null)
                {
                    hostProtocolConfiguration = new HostProtocolConfiguration();
                }
                else
                {
                    hostProtocolConfiguration = new HostProtocolConfiguration(new OSDPConfiguration(osdpConfig.ToHex()), new UARTConfiguration());
                }
                viewModels.Add("HostProtocolPageKey", new HostProtocolViewModel(true, _navService, hostProtocolConfiguration, _deviceContext));

                // Stored before the popup closes and the done message is sent, so receivers of
                // DetailInspectionDone find the new view models in AppState.
                _appState.ViewModels = viewModels;
                IsDone = true;
                await _navService.PopPopupAsync();
                _messenger.Send<string>("DetailInspectionDone", _messageToken);

            }catch(OperationCanceledException)
            {
                // Cancellation is reported separately from failure and is not logged.
                IsCancelled = true;
                await _navService.PopPopupAsync();
                _messenger.Send<string>("DetailInspectionCancelled", _messageToken);
                        
            }
            catch (Exception e)
            {
                // Any other exception is logged under the sender name
                // ConfigurationInspectionListViewModel and reported as a failure.
                IsErrored = true;
                await _navService.PopPopupAsync();
                _messenger.Send<string>("DetailInspectionFailed", _messageToken);
                _logService.Exception("ConfigurationInspectionListViewModel", e);
            }
            finally
            {
                // IsBusy is cleared on every exit, including the early return after an incomplete
                // read.
                IsBusy = false;
            }
        }

        /// <summary>
        /// Marks the view as needing a power cycle, runs the soft charging read with null arguments
        /// and the shared progress, then releases the reader connection. An exception from either
        /// call propagates to the handlers in StartInspectionAsync.
        /// </summary>
        private async Task ReadSCProfile()
        {
            RequiresPowerCycle = true;
            await _configurationService.WriteConfigurationItemsAsyncSCRead(null, null, _progress);
            await _readerConnectorService.ReleaseConnection();           
        }
    }
}
