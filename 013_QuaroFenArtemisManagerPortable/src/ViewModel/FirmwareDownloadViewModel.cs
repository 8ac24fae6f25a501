/*
 * Drives a firmware-download popup that shows one of three states: interrupted, completed or in
 * progress. The state is read from the shared DeviceContext flags each time the view activates and
 * each time the messenger delivers the string "FWDownloadedDone". Retry first pops the popup, then
 * clears the interrupted flag, then starts asset management on the thread pool without awaiting
 * it. Close only pops the popup.
 */
using System;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Interfaces;

namespace QuaroFen.ArtemisManager.Portable.ViewModel
{
    public class FirmwareDownloadViewModel : BaseViewModel
    {
        private AsyncRelayCommand _CloseCommand;
        private AsyncRelayCommand _retryCommand;
        private readonly INavigator _navigationService;
        private readonly DeviceContext _deviceContext;
        private readonly IMessenger _messenger;
        private readonly IAssetDownloadService _assetDownloadService;
        /// <summary>
        /// Both commands are created on first access and the same instance is returned after that.
        /// </summary>
        public AsyncRelayCommand CloseCommand => _CloseCommand ??= new AsyncRelayCommand(OnCloseClicked);
        public AsyncRelayCommand RetryCommand => _retryCommand ??= new AsyncRelayCommand(RetryFWDownloadOperation);
        private bool _isInterrupted;
        public bool IsInterrupted
        {
            get => _isInterrupted;
            set => Set ( () => IsInterrupted , ref _isInterrupted, value );
        }

        private bool _isDownloadCompleted;
        public bool IsDownloadCompleted
        {
            get => _isDownloadCompleted;
            set => Set ( () => IsDownloadCompleted , ref _isDownloadCompleted, value );
        }

        private bool _isDownloadInprogress;
        public bool IsDownloadInprogress
        {
            get => _isDownloadInprogress;
            set => Set ( () => IsDownloadInprogress , ref _isDownloadInprogress, value );
        }
        public override void OnActivate()
        {
            base.OnActivate();
            ShowOperationMessage();
        }
        /// <summary>
        /// All three flags are reset first, so exactly one of them ends up true. Interrupted takes
        /// precedence over done: if both context flags are true, only IsInterrupted is set. If
        /// neither is true, the download is shown as in progress.
        /// </summary>
        public void ShowOperationMessage()
        {
            IsInterrupted = false;
            IsDownloadCompleted = false;
            IsDownloadInprogress = false;
            if (_deviceContext.IsFWDownloadInterrupted)
            {
                IsInterrupted = true;
                return;
            }
            if(_deviceContext.IsFWDownloadDone)
            {
                IsDownloadCompleted = true;
                return;
                
            }
            IsDownloadInprogress = true;
        }

        /// <summary>
        /// The returned task finishes once the popup is popped. ManageAssets is queued and its task
        /// is discarded, so the download's outcome or exceptions are not observed here.
        /// </summary>
        public async Task RetryFWDownloadOperation()
        {
            await _navigationService.PopPopupAsync();
            _deviceContext.IsFWDownloadInterrupted = false;
            _ = Task.Run(ManageAssets);
        }
        public FirmwareDownloadViewModel(INavigator navigationService, DeviceContext deviceContext, IMessenger messenger, IAssetDownloadService assetDownloadService)
        {
            _navigationService = navigationService;
            _deviceContext = deviceContext;
            _messenger = messenger ;
            _assetDownloadService = assetDownloadService;
            // This subscribes to every string message on the messenger, and HandleFWMessages
            // filters them.
            _messenger.Register<string>(this, HandleFWMessages);
        }

        private async Task OnCloseClicked()
        {
            await _navigationService.PopPopupAsync();
        }

        private void HandleFWMessages(string message)
        {
            // Only "FWDownloadedDone" triggers a refresh from the context flags; any other string
            // is ignored.
            switch(message)
            {
                case "FWDownloadedDone":
                ShowOperationMessage();
                    break;
            }

        }

        private void ManageAssets()
        {
            // The service call's task is discarded, so this method returns as soon as the call has
            // started.
            _ = _assetDownloadService.ManageAssetsAsync();
        }
    }
}
