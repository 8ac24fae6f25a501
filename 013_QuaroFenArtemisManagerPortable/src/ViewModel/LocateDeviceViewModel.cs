/*
 * Locates a reader through the locate service when the view activates and shows the service's
 * progress title. It also offers commands to inspect, locate again, tag the device and close. The
 * inspect, locate and tag commands are disabled while a run is busy or the device reports a native
 * upgrade in progress. IsBusyChanged and the IsDeviceUnderUpgrade setter both raise
 * CanExecuteChanged on those three commands, so the UI checks them again.
 */
using QuaroFen.ArtemisManager.Helpers;
using QuaroFen.ArtemisManager.Interfaces;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Mvvm;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace QuaroFen.ArtemisManager.Portable.ViewModel
{
    public class LocateDeviceViewModel : BaseViewModel
    {
        /// <summary>
        /// The command predicates read this field directly, not through the property.
        /// </summary>
        private bool _isDeviceUnderUpgrade;
        private string _operationProgressInfo;
        public string OperationInProgressInfo
        {
            get { return _operationProgressInfo; }
            set { Set(() => OperationInProgressInfo, ref _operationProgressInfo, value); }
        }

        private string _deviceName;
        public string DeviceName
        {
            get { return _deviceName; }
        }

        public LocateDeviceViewModel(INavigator navigationService, ILocateDeviceService locateDeviceService)
        {
            _locateDeviceService = locateDeviceService;
            _navigationService = navigationService;
            // Fixed at construction from the device address. It has no setter and raises no change
            // notification.
            _deviceName = locateDeviceService.DeviceContext.DeviceInfo.Address;

            _progress = new Progress<GenericProgress>(args =>
            {
                OperationInProgressInfo = args.MainTitle;
            });
        }

        /// <summary>
        /// Busy changes are forwarded to the three predicate-guarded commands so their enabled
        /// state follows IsBusy.
        /// </summary>
        public override void IsBusyChanged()
        {
            base.IsBusyChanged();

            InspectCommand.RaiseCanExecuteChanged();
            LocateDeviceCommand.RaiseCanExecuteChanged();
            TagDeviceCommand.RaiseCanExecuteChanged();
        }

        public bool IsDeviceUnderUpgrade
        {
            get { return _isDeviceUnderUpgrade; }
            set
            {
                // Set returns true only when the value actually changes, so the commands are
                // notified only then.
                if (Set(() => IsDeviceUnderUpgrade, ref _isDeviceUnderUpgrade, value))
                {
                    InspectCommand.RaiseCanExecuteChanged();
                    LocateDeviceCommand.RaiseCanExecuteChanged();
                    TagDeviceCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Async void, so the first locate starts on activation without the caller awaiting it.
        /// </summary>
        public override async void OnActivate()
        {
            base.OnActivate();

            await Apply();
        }

        /// <summary>
        /// A result of PageNativeUpgradeStatus marks the device as under upgrade and leaves IsDone
        /// false. Any other result sets IsDone true. Under upgrade, inspect, locate and tag stay
        /// disabled after IsBusy clears.
        /// </summary>
        public async Task Apply()
        {
            IsBusy = true;
            IsDone = false;
            IsCancelled = false;
            IsDeviceUnderUpgrade = false;
            try
            {
                var navId = await _locateDeviceService.RunAsync(_progress, CancellationToken.None);

                IsDeviceUnderUpgrade = navId == ProcessNavigation.PageNativeUpgradeStatus;
                IsDone = !IsDeviceUnderUpgrade;
            }
            catch (OperationCanceledException)
            {
                // The return still runs the finally block, so IsBusy is cleared after a
                // cancellation too.
                IsCancelled = true;
                return;
            }
            catch (Exception)
            {
                // IsDone stays false and the commands are enabled again, so locate can be retried.
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async Task DoInspectionAsync()
        {
            // The locate popup is closed before the inspection report modal is pushed.
            await _navigationService.PopPopupAsync(forceHide: true);
            await _navigationService.PushModalAsync("BasicInspectionReportPageKey", null, true, true);
        }

        private readonly INavigator _navigationService;
        private readonly Progress<GenericProgress> _progress;
        private readonly ILocateDeviceService _locateDeviceService;
        private AsyncRelayCommand _locateDeviceRelayCommand;

        private AsyncRelayCommand _closeCommand;
        private AsyncRelayCommand _tagDeviceCommand;
        private AsyncRelayCommand _inspectionCommand;

        /// <summary>
        /// Created lazily once and then reused. Its predicate is evaluated whenever the UI asks,
        /// using the current IsBusy and upgrade state.
        /// </summary>
        public AsyncRelayCommand InspectCommand
        {
            get
            {
                return _inspectionCommand ?? (_inspectionCommand = new AsyncRelayCommand(
                    async () => await DoInspectionAsync(),
                    () => !IsBusy && !_isDeviceUnderUpgrade));
            }
        }

        public AsyncRelayCommand LocateDeviceCommand
        {
            get
            {
                // Runs Apply again, with the same reset of state flags as on activation.
                return _locateDeviceRelayCommand ?? (_locateDeviceRelayCommand = new AsyncRelayCommand(
                    () => Apply(),
                        () => !IsBusy && !_isDeviceUnderUpgrade));
            }
        }

        public AsyncRelayCommand TagDeviceCommand
        {
            get
            {
                return _tagDeviceCommand ?? (_tagDeviceCommand = new AsyncRelayCommand(
                    async () => await _navigationService.PushPopupAsync("TagReaderPageKey", null, true),
                        () => !IsBusy && !_isDeviceUnderUpgrade));
            }
        }

        public AsyncRelayCommand CloseCommand
        {
            get
            {
                // No predicate is given, and this command is not among those notified on busy or
                // upgrade changes.
                return _closeCommand ?? (_closeCommand = new AsyncRelayCommand(
                    async () => await _navigationService.PopPopupAsync(forceHide: true)));
            }
        }
    }
}
