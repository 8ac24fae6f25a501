using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Helpers;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.ResX;

namespace QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.ExpressMode
{
    /// <summary>
    /// View model for the custom TCI entry popup.
    /// </summary>
    public class ECPTCIPopupViewModel : BaseViewModel
    {
        /// <summary>
        /// First byte (TM) of the TCI.
        /// </summary>
        private string _tm;

        /// <summary>
        /// Second byte of the TCI.
        /// </summary>
        private string _tci1;

        /// <summary>
        /// Third byte of the TCI.
        /// </summary>
        private string _tci2;

        /// <summary>
        /// Fourth byte of the TCI.
        /// </summary>
        private string _tci3;


        /// <summary>
        /// Device TCI .
        /// </summary>
        private string _deviceTci;

        #region Task commands

        /// <summary>
        /// Command for closing the popup.
        /// </summary>
        private AsyncRelayCommand _closeCommand;

        /// <summary>
        /// Command for confirming the user action.
        /// </summary>
        private AsyncRelayCommand _okCommand;

        #endregion

        private readonly INavigator _navigationService;
        private readonly IMessenger _messenger;
        private readonly IAppSettingsService _appSettingsService;

        /// <summary>
        /// Initializes a new instance of the <see cref="ECPTCIPopupViewModel"/> class.
        /// </summary>
        /// <param name="navigationService">The navigation service.</param>
        /// <param name="appSettingsService">Settings service</param>
        public ECPTCIPopupViewModel(INavigator navigationService, IAppSettingsService appSettingsService)
        {
            _messenger = IoC.Get<IMessenger>();
            _navigationService = navigationService;
            _appSettingsService = appSettingsService;
            _deviceTci = _appSettingsService.ecpTCIValue;
            // The stored value must hold at least eight characters; Substring throws
            // ArgumentOutOfRangeException on a shorter string and fails on null. Each pair of
            // characters becomes one of the four bytes, e.g. "0A1B2C3D" gives TM "0A" and
            // TCI1..TCI3 "1B", "2C", "3D".
            _tm = _deviceTci.Substring(0, 2);
            _tci1 = _deviceTci.Substring(2, 2);
            _tci2 = _deviceTci.Substring(4, 2);
            _tci3 = _deviceTci.Substring(6, 2);
        }

        /// <summary>
        /// Tests only
        /// </summary>
        public ECPTCIPopupViewModel(INavigator navigationService, IAppSettingsService appSettingsService, IMessenger _messenger)
        {
            this._messenger = _messenger;
            _navigationService = navigationService;
            _appSettingsService = appSettingsService;

            _deviceTci = _appSettingsService.ecpTCIValue;
            // Same split as the main constructor, so the stored value needs at least eight
            // characters here too.
            _tm = _deviceTci.Substring(0, 2);
            _tci1 = _deviceTci.Substring(2, 2);
            _tci2 = _deviceTci.Substring(4, 2);
            _tci3 = _deviceTci.Substring(6, 2);
        }

        /// <summary>
        /// Ons the activate.
        /// </summary>
        public override void OnActivate()
        {
            base.OnActivate();
        }

        public string TM
        {
            get => _tm;
            set
            {
                // Set returns true only when the value actually changed, so the OK button
                // re-evaluates its enabled state only on a real edit.
                if (Set(() => TM, ref _tm, value))
                    OKCommand.RaiseCanExecuteChanged();
            }
        }

        public string TCI1
        {
            get => _tci1;
            set
            {
                if (Set(() => TCI1, ref _tci1, value))
                    OKCommand.RaiseCanExecuteChanged();
            }
        }

        public string TCI2
        {
            get => _tci2;
            set
            {
                if (Set(() => TCI2, ref _tci2, value))
                    OKCommand.RaiseCanExecuteChanged();
            }
        }

        public string TCI3
        {
            get => _tci3;
            set
            {
                if (Set(() => TCI3, ref _tci3, value))
                    OKCommand.RaiseCanExecuteChanged();
            }
        }
        /// <summary>
        /// Closes the view
        /// </summary>
        public AsyncRelayCommand CloseCommand => _closeCommand ??
                                                 (_closeCommand = new AsyncRelayCommand(OnCloseCommand));

        /// <summary>
        /// Sends a message containing the selections
        /// </summary>
        public AsyncRelayCommand OKCommand => _okCommand ??
                                              (_okCommand =
                                                  new AsyncRelayCommand(OnOkCommand,
                                                      CanSendOkCommand));

        #region Private methods

        /// <summary>
        /// Determines whether this instance [can send OK command] the specified parameter.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can send OK command] the specified parameter; otherwise, <c>false</c>.
        /// </returns>
        private bool CanSendOkCommand()
        {
            // The loop body runs at most once: it either returns the validation result or breaks
            // to return false, so OK is disabled while the view model is busy.
            while (true)
            {
                if (IsNotBusy)
                    return ValidateTci();
                else
                    break;
            }
            return false;
        }

        /// <summary>
        /// Validate the tci characters.
        /// </summary>
        /// <returns></returns>
        private bool ValidateTci()
        {
            try
            {
                // All four fields must pass the hex check; one failing field disables OK.
                if (!(RegexUtilities.IsValidHexaDecimal(_tci1) && RegexUtilities.IsValidHexaDecimal(_tci2) && RegexUtilities.IsValidHexaDecimal(_tm) && RegexUtilities.IsValidHexaDecimal(_tci3)))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
            }
            return false;
        }

        /// <summary>
        /// Closes the view
        /// </summary>
        private Task OnCloseCommand()
        {
            return _navigationService.PopPopupAsync(true);
        }


        /// <summary>
        /// Sends a message containing the selections
        /// </summary>
        private Task OnOkCommand()
        {
            return OnOkCommandAsync();
        }


        /// <summary>
        /// Raises the ok command asynchronous.
        /// </summary>
        private async Task OnOkCommandAsync()
        {
            // The four fields are concatenated in TM, TCI1, TCI2, TCI3 order, so the stored value
            // reads in the same byte order it was split from.
            IoC.Get<DeviceContext>().CustomTCIValue = _tm + _tci1 + _tci2 + _tci3;
            // The popup is closed before the message is sent, so listeners react after it has gone
            // and can read CustomTCIValue, which is already set.
            await _navigationService.PopPopupAsync(true);
            // Listeners must match this exact string token to pick up the new value.
            _messenger.Send("CustomTCIValueEntered");
        }

        #endregion
    }
}
