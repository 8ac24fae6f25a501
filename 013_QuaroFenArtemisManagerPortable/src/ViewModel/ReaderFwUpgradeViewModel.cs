/*
 * Runs a reader firmware upgrade behind a popup. StartFirmwareUpgradeAsync drives a state machine
 * over the Core, SmartModule, Sam, Assemblies and Nordic phases, and hands each phase to an
 * injected service through a helper that maps the service's ProcessNavigation results onto
 * LocalProcessNavigation. The core board revision picks the first phase and the phase count. One
 * shared IProgress feeds every service's reports into bindable properties, and power-cycle events
 * from all six services toggle RequiresPowerCycle. Per-phase times are summed, logged and sent to
 * the insights tracker on success and on failure, and CloseCommand later publishes the outcome on
 * the messenger token.
 */
using System;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using QuaroFen.ArtemisManager.Helpers;
using QuaroFen.ArtemisManager.Interfaces;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.Results;
using QuaroFen.Asn1.Messaging.Artemis;
using Plugin.AppInsights.Abstractions;
using Plugin.CommunicationChannel.Abstractions;
using Plugin.Logging.Abstractions;

namespace QuaroFen.ArtemisManager.Portable.ViewModel
{
    public class ReaderFwUpgradeViewModel : BaseViewModel
    {
        readonly ILogService _log;
        /// <summary>
        /// Taken from the dispatcher service's DeviceContext in the constructor. Its ReaderInfo
        /// board revision and its DeviceInfo communication type steer which phases run, and its
        /// ReaderInfo is replaced only after a successful run.
        /// </summary>
        readonly DeviceContext _globalInfo;
        readonly INavigator _navigationService;
        readonly IMessenger _messenger;
        readonly IHostDeviceInfoService _hostDeviceInfoService;
        /// <summary>
        /// These four fields share one interface and are told apart only by constructor parameter
        /// position. Swapping arguments where this view model is built would send a phase to the
        /// wrong service without any compile error.
        /// </summary>
        readonly IFirmwareUpgradeService _dispatcherUpgradeService;
        readonly IFirmwareUpgradeService _smartModuleUpgradeService;
        readonly IFirmwareUpgradeService _smaUpgradeService;
        readonly IFirmwareUpgradeService _nordicUpgradeService;
        readonly IAssemblyUpgradeService _assemblyUpgradeService;
        /// <summary>
        /// Used only over BLE on hosts whose Model string matches the checked value: PrepareAsync
        /// runs before the phase loop and RestoreAsync runs after it.
        /// </summary>
        readonly ISlowBleDeviceFirmwareUpgradeService _slowDeviceUpgradeService; 
        /// <summary>
        /// One progress sink passed to every service call, so whichever phase is running writes
        /// into the same four item-level properties.
        /// </summary>
        readonly IProgress<GenericProgress> _progress;
        readonly IAppInsights _appInsights;

        readonly IAppSettingsService _appSettings;
        /// <summary>
        /// Passed to Messenger.Send in CloseAsync, so only receivers registered with this same
        /// token get the upgrade result.
        /// </summary>
        string _upgradeMessengerToken;

        bool _requiresPowerCycle;
        /// <summary>
        /// Set to true by any service's RequirePowerCycle event and to false by any
        /// PerfomedPowerCycle event; the most recent event from any service wins.
        /// </summary>
        public bool RequiresPowerCycle
        {
            get { return _requiresPowerCycle; }
            set { Set(() => RequiresPowerCycle, ref _requiresPowerCycle, value);}
        }

        double _phaseUpgradeProgress;
        /// <summary>
        /// Fraction of completed phases, set by UpdatePhaseProgress; for example, 2 of 5 phases
        /// gives 0.4.
        /// </summary>
        public double PhaseUpgradeProgress
        {
            get { return _phaseUpgradeProgress; }
            set { Set(() => PhaseUpgradeProgress, ref _phaseUpgradeProgress, value); }
        }

        double _itemReadProgress;
        /// <summary>
        /// Fraction from 0 to 1 of the current item. It changes only on deterministic reports, so
        /// during indeterminate reports it keeps its last value while
        /// IsItemReadProgressDeterministic is false.
        /// </summary>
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

        string _operationProgressInfo;
        public string OperationInProgressInfo
        {
            get { return _operationProgressInfo; }
            set { Set(() => OperationInProgressInfo, ref _operationProgressInfo, value); }
        }


        string _extraOperationProgressInfo;
        public string ExtraOperationInProgressInfo
        {
            get { return _extraOperationProgressInfo; }
            set
            {
                // The progress callback turns a null MoreInformation into an empty string before
                // it gets here.
                Set(() => ExtraOperationInProgressInfo, ref _extraOperationProgressInfo, value);
            }
        }

        string _phaseUpgradeProgressInfo;
        public string PhaseUpgradeProgressInfo
        {
            get { return _phaseUpgradeProgressInfo; }
            set { Set(() => PhaseUpgradeProgressInfo, ref _phaseUpgradeProgressInfo, value); }
        }

        /// <summary>
        /// Sender name for every log line here, and also the sender passed to StopTrackTime when
        /// the run is timed.
        /// </summary>
        const string LOG_SENDER = "ReaderFwUpgradeViewModel";

        // Navigation command
        AsyncRelayCommand _closeCommand;
        /// <summary>
        /// Closes the popup first, then reports the outcome: cancelled or errored runs send
        /// UpgradeResult.Error, and anything else sends Success. Success is also sent if the
        /// command is run before the upgrade has finished, because only the two failure flags are
        /// checked.
        /// </summary>
        async Task CloseAsync()
        {
            await _navigationService.PopPopupAsync(true);

            var result = IsErrored || IsCancelled ? UpgradeResult.Error : UpgradeResult.Success;
            _messenger.Send(result, _upgradeMessengerToken);
        }

        public AsyncRelayCommand CloseCommand
        {
            get
            {
                // Created on first access and then cached, so bindings always see the same command
                // instance.
                return _closeCommand ?? (_closeCommand = new AsyncRelayCommand(
                () =>
                {
                    return CloseAsync();
                }
                    ));
            }
        }

        /// <summary>
        /// Each activation starts a full upgrade run. The task is not awaited by the caller;
        /// failures inside the run's try block are turned into IsErrored or IsCancelled rather than
        /// thrown.
        /// </summary>
        public override async void OnActivate()
        {
            base.OnActivate();

            await StartFirmwareUpgradeAsync();
        }

        /// <summary>
        /// The constructor only stores its dependencies, builds the progress sink and subscribes
        /// the two power-cycle handlers to every service. The sam service argument is stored in
        /// _smaUpgradeService, and the device context comes from the dispatcher service, not from a
        /// separate parameter.
        /// </summary>
        public ReaderFwUpgradeViewModel(ILogService log, IAppInsights appInsights, IAppSettingsService appSettings, INavigator navService, IMessenger messenger, IHostDeviceInfoService mobileDeviceInfoService, IFirmwareUpgradeService dispatcherUpgradeService, IFirmwareUpgradeService samUpgradeService, IFirmwareUpgradeService smartModuleUpgradeService, IFirmwareUpgradeService nordicUpgradeService, IAssemblyUpgradeService assemblyUpgradeService, ISlowBleDeviceFirmwareUpgradeService slowBleDeviceFirmwareUpgradeService, string messengerToken)
        {
            _upgradeMessengerToken = messengerToken;
            _log = log;
            _appSettings = appSettings;
            _navigationService = navService;
            _messenger = messenger;
            _globalInfo = dispatcherUpgradeService.DeviceContext;
            _hostDeviceInfoService = mobileDeviceInfoService;
            _dispatcherUpgradeService = dispatcherUpgradeService;
            _smartModuleUpgradeService = smartModuleUpgradeService;
            _smaUpgradeService = samUpgradeService;
            _nordicUpgradeService = nordicUpgradeService;
            _assemblyUpgradeService = assemblyUpgradeService;
            _appInsights = appInsights;

			_slowDeviceUpgradeService = slowBleDeviceFirmwareUpgradeService;

			// Progress<T> captures the SynchronizationContext current at construction and posts
			// callbacks there, so building the view model on the UI thread keeps these property
			// updates on it. For example, PercentComplete 45 gives ItemReadProgress 0.45.
			_progress = new Progress<GenericProgress>(args =>
			{
				OperationInProgressInfo = args.MainTitle;
				ExtraOperationInProgressInfo = args.MoreInformation ?? string.Empty;
				if (args.IsDeterministic)
				{
					IsItemReadProgressDeterministic = true;
					ItemReadProgress = args.PercentComplete / 100.0;
				}
				else
				{
					IsItemReadProgressDeterministic = false;
				}
			});
            // The same two handlers are attached to all six services, so power-cycle state is
            // shared across phases rather than tracked per service.
            _smartModuleUpgradeService.RequirePowerCycle += OnRequirePowerCycle;
            _smartModuleUpgradeService.PerfomedPowerCycle += OnPerformedPowerCycle;

            _smaUpgradeService.RequirePowerCycle += OnRequirePowerCycle;
            _smaUpgradeService.PerfomedPowerCycle += OnPerformedPowerCycle;

            _dispatcherUpgradeService.RequirePowerCycle += OnRequirePowerCycle;
            _dispatcherUpgradeService.PerfomedPowerCycle += OnPerformedPowerCycle;

            _nordicUpgradeService.RequirePowerCycle += OnRequirePowerCycle;
            _nordicUpgradeService.PerfomedPowerCycle += OnPerformedPowerCycle;

            _assemblyUpgradeService.RequirePowerCycle += OnRequirePowerCycle;
            _assemblyUpgradeService.PerfomedPowerCycle += OnPerformedPowerCycle;

            _slowDeviceUpgradeService.RequirePowerCycle += OnRequirePowerCycle;
            _slowDeviceUpgradeService.PerfomedPowerCycle += OnPerformedPowerCycle;
        }

        void OnRequirePowerCycle(object sender, EventArgs e)
        {
            RequiresPowerCycle = true;
        }

        void OnPerformedPowerCycle(object sender, EventArgs e)
        {
            RequiresPowerCycle = false;
        }

        /// <summary>
        /// The first five values name phases for the outer loop. Next and Delayed are returned by
        /// the phase helpers and then remapped by the outer loop, Complete ends the loop, and
        /// FatalError makes it throw.
        /// </summary>
        enum LocalProcessNavigation
        {
            CoreNativeFw,
            SamNativeFw,
            Assemblies,
            SmartModuleNativeFw,
			NordicNativeFw,
            Next,
            Delayed,
            Complete,
            FatalError
        }
        /// <summary>
        /// Calls the dispatcher service repeatedly while it keeps returning StartUpgrade. If the
        /// service returns Complete, the loop exits and the method returns Next, and a direct Next
        /// also returns Next. Error or any other value becomes FatalError. For example,
        /// StartUpgrade and then Complete gives two service calls and the result Next.
        /// </summary>
        async Task<LocalProcessNavigation> CoreProcessing()
        {
            _log.Info(LOG_SENDER, "CoreProcessing");

            var result = ProcessNavigation.StartUpgrade;
            while (result != ProcessNavigation.Complete)
            {
                switch (result)
                {
                    case ProcessNavigation.StartUpgrade:
                        // The settings flag controls whether the service may reinstall a core
                        // firmware version identical to the one on the device.
                        result = await _dispatcherUpgradeService.RunAsync(_appSettings.AllowIdenticalCoreFwVersionUpgrade, _progress);
                        break;
                    case ProcessNavigation.Next:
                        return LocalProcessNavigation.Next;
                    case ProcessNavigation.Error:
                        return LocalProcessNavigation.FatalError;
                    default:
                        return LocalProcessNavigation.FatalError;
                }
            }

            return LocalProcessNavigation.Next;
        }

        /// <summary>
        /// Same pattern as CoreProcessing for the Sam service: it repeats while the service returns
        /// SamUpgrade, Complete or Next yields Next, and anything else yields FatalError.
        /// </summary>
        async Task<LocalProcessNavigation> SamProcessing()
        {
            _log.Info(LOG_SENDER, "SamProcessing");

            var result = ProcessNavigation.SamUpgrade;
            while (result != ProcessNavigation.Complete)
            {
                switch (result)
                {
                    case ProcessNavigation.SamUpgrade:
                        result = await _smaUpgradeService.RunAsync(_appSettings.AllowIdenticalSamFwVersionUpgrade, _progress);
                        break;
                    case ProcessNavigation.Next:
                        return LocalProcessNavigation.Next;
                    case ProcessNavigation.Error:
                        return LocalProcessNavigation.FatalError;
                    default:
                        return LocalProcessNavigation.FatalError;
                }
            }

            return LocalProcessNavigation.Next;
        }

        /// <summary>
        /// Walks four steps in order: load base, pre-provision, finalize, then load additional
        /// assemblies. A Next from a step is rewritten into the state of the following step, and a
        /// service result that names a step re-enters that step. Complete from any step ends the
        /// phase with Next.
        /// </summary>
        async Task<LocalProcessNavigation> AssembliesProcessing()
        {
	        _log.Info(LOG_SENDER, "AssembliesProcessing");

            var result = ProcessNavigation.AssemblyUpgrade;
            while (result != ProcessNavigation.Complete)
            {
                switch (result)
                {
                    // The service can send the flow back to the Sam phase. The outer loop then
                    // runs SamProcessing, and its Next leads back into this phase from the first
                    // step.
                    case ProcessNavigation.SamUpgrade:
                    case ProcessNavigation.BackToNativeSamFwUpgrade:
                        return LocalProcessNavigation.SamNativeFw;
                    case ProcessNavigation.AssemblyUpgrade:
                        result = await _assemblyUpgradeService.LoadBaseAssembliesAsync(_progress);
                        // Next from the service only means this step finished, so it is rewritten
                        // into the next step's state instead of being allowed to end the phase.
                        if (result == ProcessNavigation.Next) result = ProcessNavigation.ProvisioningAssembly;
                        break;
                    case ProcessNavigation.ProvisioningAssembly:
                    // Each step accepts two state values, so a service result naming either of
                    // them resumes at this step.
                    case ProcessNavigation.SeosAdminCardAppPreProvisioning:
                        result = await _assemblyUpgradeService.PreProvisionSeosAdminAppAsync(_progress);
                        if (result == ProcessNavigation.Next) result = ProcessNavigation.AssemblyFinalization;
                        break;
                    case ProcessNavigation.AssemblyFinalization:
                    case ProcessNavigation.SeosAdminCardAssemblyLoading:
                        result = await _assemblyUpgradeService.FinalizeBaseAssembliesAsync(_progress);
                        if (result == ProcessNavigation.Next) result = ProcessNavigation.AssemblyTail;
                        break;
                    case ProcessNavigation.AssemblyTail:
                    case ProcessNavigation.AdditionalAssembliesLoading:
                        result = await _assemblyUpgradeService.LoadAdditionalAssembliesAsync(null, false, true, _progress);
                        // Next from the last step is the only Next that ends the phase.
                        if (result == ProcessNavigation.Next) return LocalProcessNavigation.Next;
                        break;
                    case ProcessNavigation.Error:
                        return  LocalProcessNavigation.FatalError;
                    default:
                        return LocalProcessNavigation.FatalError;
                }
            }

            return LocalProcessNavigation.Next;
        }

		/// <summary>
		/// Unlike the other helpers, a Next from the service becomes Delayed, and only Complete
		/// becomes Next. The outer loop treats Delayed as "run Sam and Assemblies first, then come
		/// back to this phase".
		/// </summary>
		async Task<LocalProcessNavigation> SmartModuleProcessing()
        {
            _log.Info(LOG_SENDER, "SmartModuleProcessing");

            var result = ProcessNavigation.SmartModuleUpgrade;
            while (result != ProcessNavigation.Complete)
            {
                switch (result)
                {
                    case ProcessNavigation.SmartModuleUpgrade:
                        result = await _smartModuleUpgradeService.RunAsync(_appSettings.AllowIdenticalSmartModuleFwVersionUpgrade, _progress);
                        break;
                    case ProcessNavigation.Next:
                        return LocalProcessNavigation.Delayed;
                    case ProcessNavigation.Error:
                        return LocalProcessNavigation.FatalError;
                    default:
                        return LocalProcessNavigation.FatalError;
                }
            }

            return LocalProcessNavigation.Next;
        }

		async Task<LocalProcessNavigation> NordicProcessing()
        {
            _log.Info(LOG_SENDER, "NordicProcessing");

			// Over USB the phase is skipped but still reported as Next, so the caller still counts
			// it as a completed phase.
			if (_globalInfo.DeviceInfo.DeviceCommunicationType == DeviceCommunicationType.USB)
			{
				return LocalProcessNavigation.Next;
			}

			var result = ProcessNavigation.NordicUpgrade;
			while (result != ProcessNavigation.Complete)
            {
                switch (result)
                {
					case ProcessNavigation.NordicUpgrade:
                        result = await _nordicUpgradeService.RunAsync(_appSettings.AllowIdenticalNordicFwVersionUpgradeOrDowngrade, _progress);
                        break;
                    case ProcessNavigation.Next:
                        return LocalProcessNavigation.Next;
                    case ProcessNavigation.Error:
                        return LocalProcessNavigation.FatalError;
                    default:
                        return LocalProcessNavigation.FatalError;
                }
            }

            return LocalProcessNavigation.Next;
        }

        /// <summary>
        /// Moves the bar only once at least one phase is done, so the first call with 0 leaves
        /// PhaseUpgradeProgress as it was. The label is 1-based: with phaseProgress 2 and
        /// totalPhases 5, the bar shows 0.4 and the label reads "Upgrade Phase 3 of 5".
        /// </summary>
        void UpdatePhaseProgress(double phaseProgress, double totalPhases)
        {
            if (phaseProgress > 0)
            {
                PhaseUpgradeProgress = phaseProgress / totalPhases;
            }
            PhaseUpgradeProgressInfo = string.Format("Upgrade Phase {0} of {1}", phaseProgress + 1, totalPhases);
        }

        /// <summary>
        /// Orchestrates the whole run. It resets the status flags, runs the optional prepare step,
        /// loops through the phases until Complete, runs the optional restore step, and then
        /// reports the timings in finally whatever the outcome. Exceptions in the try block are
        /// caught and turned into flags and a status message, so callers see failures through
        /// IsErrored or IsCancelled.
        /// </summary>
        public async Task StartFirmwareUpgradeAsync()
        {
            // Per-phase timers add up with += because a phase can run more than once, for example
            // SmartModule after a Delayed result, or Sam after Assemblies sends the flow back.
            long totalTime = 0;
            long coreProcessingTime = 0;
            long samProcessingTime = 0;
            long assembliesProcessingTime = 0;
            long smartModuleProcessingTime = 0;
			long nordicProcessingTime = 0;
            long slowBleDeviceAdjustTime = 0;

            // The handle is closed in the finally block together with the collected metrics, so
            // failed runs are timed too.
            var trackHandle = _appInsights.StartTrackTime("FirmwareUpgrade");

            var totalTimeStart = Environment.TickCount;

            var success = false;
            // Cleared at the start so a repeated activation does not carry over the previous run's
            // outcome.
            IsErrored = false;
            IsDone = false;
            IsCancelled = false;
            IsBusy = true;

			try
			{
                bool delayedSmartModuleFwUpgradeCheck = false;

                // Any revision other than Rev5 uses five phases starting with the core. Rev5 uses
                // three phases starting with Nordic: Nordic, then Sam, then Assemblies, then
                // Complete.
                double totalPhases = 5;
                var nextProcessing = LocalProcessNavigation.CoreNativeFw;
                if (_globalInfo.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.Rev4)
                {
                    totalPhases = 5;
                    nextProcessing = LocalProcessNavigation.CoreNativeFw;
                }
                else if (_globalInfo.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.Rev5)
                {
                    totalPhases = 3;
                    nextProcessing = LocalProcessNavigation.NordicNativeFw;
                }
                double phaseProgress = 0;

				// performing this phase fix first because this process can reset the device on some phone models.
				if(_globalInfo.DeviceInfo.DeviceCommunicationType == DeviceCommunicationType.BLE &&  _hostDeviceInfoService.Model.Contains("Nexus 7"))
				{
					// The two extra phases count the prepare step here and the restore step after
					// the loop. With the default five, the total becomes 7.
					totalPhases += 2;

					UpdatePhaseProgress(phaseProgress, totalPhases);
					var start = Environment.TickCount;
					try
					{
						await _slowDeviceUpgradeService.PrepareAsync(_progress);
					}
					finally
					{
						slowBleDeviceAdjustTime += Environment.TickCount - start;
					}
					phaseProgress++;
					UpdatePhaseProgress(phaseProgress, totalPhases);

				}
				else
				{
					UpdatePhaseProgress(phaseProgress, totalPhases);
				}

                // Trace for a non-Rev5 board without a delay: Core, SmartModule, Sam, Assemblies,
                // Nordic, then Complete, with five phase increments. With a delay it runs Core,
                // SmartModule (Delayed), Sam, Assemblies, SmartModule, Nordic, which is still five
                // increments because the Delayed pass is not counted.
                do
                {
                    LocalProcessNavigation result;
                    switch (nextProcessing)
                    {
                        case LocalProcessNavigation.CoreNativeFw:
                            {
                                var start = Environment.TickCount;
                                try
                                {
                                    result = await CoreProcessing();
                                    // A helper's result is stored straight into nextProcessing.
                                    // Any value other than Next, such as FatalError, is then
                                    // handled by the next pass of the loop.
                                    nextProcessing = result;
                                }
                                finally
                                {
                                    coreProcessingTime += Environment.TickCount - start;
                                }

                                _log.Info(LOG_SENDER, "Core processing time: {0} ms", coreProcessingTime);

                                if (nextProcessing == LocalProcessNavigation.Next)
                                {
                                    nextProcessing = LocalProcessNavigation.SmartModuleNativeFw;
                                    phaseProgress++;
                                    UpdatePhaseProgress(phaseProgress, totalPhases);
                                }
                            }
                            break;

                        case LocalProcessNavigation.SmartModuleNativeFw:
                            {
                                var start = Environment.TickCount;
                                try
                                {
                                    result = await SmartModuleProcessing();
                                    nextProcessing = result;
                                }
                                finally
                                {
                                    smartModuleProcessingTime += Environment.TickCount - start;
                                }

                                _log.Info(LOG_SENDER, "SmartModule processing time: {0} ms", smartModuleProcessingTime);

                                switch (nextProcessing)
                                {
                                    // The flag records that the smart module phase is still owed.
                                    // The phase counter is not advanced here; it advances when a
                                    // later SmartModule pass returns Next.
                                    case LocalProcessNavigation.Delayed:
                                        {
                                            delayedSmartModuleFwUpgradeCheck = true;
                                            nextProcessing = LocalProcessNavigation.SamNativeFw;
                                        }
                                        break;
                                    case LocalProcessNavigation.Next:
                                        {
                                            phaseProgress++;
                                            UpdatePhaseProgress(phaseProgress, totalPhases);

                                            // On the second SmartModule pass the flag is cleared
                                            // and the flow goes to Nordic, because Sam and
                                            // Assemblies have already run.
                                            if (delayedSmartModuleFwUpgradeCheck)
                                            {
                                                delayedSmartModuleFwUpgradeCheck = false;
                                                nextProcessing = LocalProcessNavigation.NordicNativeFw;
                                            }
                                            else
                                            {
                                                nextProcessing = LocalProcessNavigation.SamNativeFw;
                                            }
                                        }
                                        break;
                                }
                            }
                            break;

                        case LocalProcessNavigation.SamNativeFw:
                            {
                                var start = Environment.TickCount;
                                try
                                {
                                    result = await SamProcessing();
                                    nextProcessing = result;
                                }
                                finally
                                {
                                    samProcessingTime += Environment.TickCount - start;
                                }

                                _log.Info(LOG_SENDER, "Sam processing time: {0} ms", samProcessingTime);

                                if (nextProcessing == LocalProcessNavigation.Next)
                                {
                                    nextProcessing = LocalProcessNavigation.Assemblies;
                                    phaseProgress++;
                                    UpdatePhaseProgress(phaseProgress, totalPhases);
                                }
                            }
                            break;

                        case LocalProcessNavigation.Assemblies:
                            {
                                var start = Environment.TickCount;
                                try
                                {
                                    result = await AssembliesProcessing();
                                    nextProcessing = result;
                                }
                                finally
                                {
                                    assembliesProcessingTime += Environment.TickCount - start;
                                }

                                _log.Info(LOG_SENDER, "Assemblies processing time: {0} ms", assembliesProcessingTime);

                                if( nextProcessing == LocalProcessNavigation.Next )
                                {
                                    // The delayed flag decides where Assemblies leads: back to
                                    // SmartModule if that phase is still owed, otherwise to
                                    // Nordic. Rev5 boards finish here either way, because Nordic
                                    // already ran first for them.
                                    if (delayedSmartModuleFwUpgradeCheck)
                                    {
                                        if (_globalInfo.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value != CoreBoardRev.EnumType.Rev5)
                                        {
                                            nextProcessing = LocalProcessNavigation.SmartModuleNativeFw;
                                        }
                                        else if (_globalInfo.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.Rev5)
                                        {
                                            nextProcessing = LocalProcessNavigation.Complete;
                                        }
                                    }
                                    else
                                    {
                                        if (_globalInfo.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value != CoreBoardRev.EnumType.Rev5)
                                        {
                                            nextProcessing = LocalProcessNavigation.NordicNativeFw;
                                        }
                                        else if (_globalInfo.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.Rev5)
                                        {
                                            nextProcessing = LocalProcessNavigation.Complete;
                                        }
                                    }
                                    phaseProgress++;
                                    UpdatePhaseProgress(phaseProgress, totalPhases);
                                }
                            }
                            break;

                        case LocalProcessNavigation.NordicNativeFw:
                            {
                                var start = Environment.TickCount;
                                try
                                {
                                    result = await NordicProcessing();
                                    nextProcessing = result;
                                }
                                finally
                                {
                                    nordicProcessingTime += Environment.TickCount - start;
                                }

                                _log.Info(LOG_SENDER, "Nordic processing time: {0} ms", nordicProcessingTime);

                                if (nextProcessing == LocalProcessNavigation.Next)
                                {
                                    // For Rev5, Nordic is the first phase and leads on to Sam; for
                                    // every other revision it is the last phase and ends the loop.
                                    if (_globalInfo.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value != CoreBoardRev.EnumType.Rev5)
                                    {
                                        nextProcessing = LocalProcessNavigation.Complete;
                                    }
                                    else if (_globalInfo.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.Rev5)
                                    {
                                        nextProcessing = LocalProcessNavigation.SamNativeFw;
                                    }
                                    phaseProgress++;
                                    UpdatePhaseProgress(phaseProgress, totalPhases);
                                }
                            }
                            break;

                        case LocalProcessNavigation.FatalError:
                            // Caught by the general handler below, which sets IsErrored and shows
                            // the retry message.
                            throw new Exception("FatalError");
                        default:
                            throw new Exception("Unexpected natigation state");
                    }
                }
                while (nextProcessing != LocalProcessNavigation.Complete);

                // performing this phase fix as a last because this process can reset the device on some phone models.
				if (_globalInfo.DeviceInfo.DeviceCommunicationType == DeviceCommunicationType.BLE && _hostDeviceInfoService.Model.Contains("Nexus 7"))
                {
                    var start = Environment.TickCount;
					try
					{
						await _slowDeviceUpgradeService.RestoreAsync(_progress);
					}
					finally
					{
						slowBleDeviceAdjustTime += Environment.TickCount - start;
					}
					phaseProgress++;
                    UpdatePhaseProgress(phaseProgress, totalPhases);
                }

                PhaseUpgradeProgressInfo = "All Done";
                success = true;
                IsDone = true;
            }
            catch (OperationCanceledException)
            {
                IsCancelled = true;
                success = false;
                PhaseUpgradeProgressInfo = "Failed to connect to reader !";
            }
            catch (Exception ex)
            {
                success = false;
                IsErrored = true;
                _log.Exception(LOG_SENDER, ex);
                PhaseUpgradeProgressInfo = "Error - please retry";
            }
            finally
            {
                // Total time also covers work between the timed sections, so it can exceed the
                // "Total Processing time" sum reported below.
                totalTime += Environment.TickCount - totalTimeStart;

                // Dictionary.Add throws on a duplicate key, so every key added here must stay
                // distinct; the adjust-time entry is added only on the prepare/restore path.
                var insights = new System.Collections.Generic.Dictionary<string, string>();

                var timeCoreProcessing = ProgressInfoUtils.FromMsToMinSecString(coreProcessingTime);
                var timeSamProcessing = ProgressInfoUtils.FromMsToMinSecString(samProcessingTime);
                var timeAssembliesProcessing = ProgressInfoUtils.FromMsToMinSecString(assembliesProcessingTime);
                var timeSmartModuleProcessing = ProgressInfoUtils.FromMsToMinSecString(smartModuleProcessingTime);
                var timeNordicProcessing = ProgressInfoUtils.FromMsToMinSecString(nordicProcessingTime);
				var timeSlowBleDeviceAdjust = ProgressInfoUtils.FromMsToMinSecString(slowBleDeviceAdjustTime);
                var timeTotalTime = ProgressInfoUtils.FromMsToMinSecString(totalTime);
                var timeTotalProcessingTime = ProgressInfoUtils.FromMsToMinSecString(coreProcessingTime + samProcessingTime + assembliesProcessingTime + smartModuleProcessingTime + nordicProcessingTime + slowBleDeviceAdjustTime);

                _log.Info(LOG_SENDER, "UPGRADE METRICS - Core - {0}", timeCoreProcessing);
                _log.Info(LOG_SENDER, "UPGRADE METRICS - Sam - {0}", timeSamProcessing);
                _log.Info(LOG_SENDER, "UPGRADE METRICS - Assemblies - {0}", timeAssembliesProcessing);
                _log.Info(LOG_SENDER, "UPGRADE METRICS - SmartModule - {0}", timeSmartModuleProcessing);
                _log.Info(LOG_SENDER, "UPGRADE METRICS - Nordic - {0}", timeNordicProcessing);

                insights.Add("Is Success", success.ToString());
                insights.Add("Processing time Core", timeCoreProcessing);
                insights.Add("Processing time Sam", timeSamProcessing);
                insights.Add("Processing time Assemblies", timeAssembliesProcessing);
                insights.Add("Processing time SmartModule", timeSmartModuleProcessing);
                insights.Add("Processing time Nordic", timeNordicProcessing);

                if (_globalInfo.DeviceInfo.DeviceCommunicationType == DeviceCommunicationType.BLE && _hostDeviceInfoService.Model.Contains("Nexus 7"))
                {
                    insights.Add("Slow BLE Device Adjust-time", timeSlowBleDeviceAdjust);
                    _log.Info(LOG_SENDER, "UPGRADE METRICS - Adjust - {0}", timeSlowBleDeviceAdjust);
                }

                insights.Add("Total time", timeTotalTime);
                insights.Add("Total Processing time", timeTotalProcessingTime);

                _log.Info(LOG_SENDER, "UPGRADE METRICS - Total time - {0}", timeTotalTime);
                _log.Info(LOG_SENDER, "UPGRADE METRICS - Total Processing time - {0}", timeTotalProcessingTime);

                _appInsights.StopTrackTime(trackHandle, insights, LOG_SENDER);
            }

            // Cleared only after the metrics are sent, so the view shows busy until the tracker
            // has been stopped.
            IsBusy = false;

            // Only a successful run discards ReaderInfo. After a failure the old ReaderInfo
            // remains, so a retry picks the same board revision and phase plan.
            if (success)
            {
                // Need to reset the readerinfo structure to indicate it hasn't
                // been loaded yet, but only after we've taken stock of its
                // values (e.g., value for CoreBoardRev)
                _globalInfo.ReaderInfo = new ReaderInfo();
            }
        }
    }
}
