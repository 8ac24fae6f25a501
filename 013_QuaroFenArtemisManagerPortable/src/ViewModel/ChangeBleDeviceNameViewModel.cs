/*
 * Lets the user rename a BLE reader. On activation it pre-fills the current advertised name. The
 * update command checks network and service reachability before calling UpdateBleDeviceName. That
 * method reads two configuration items, replaces the name inside the scan response and advances
 * two bytes of the properties version. It then encrypts three items through the SNMP engine
 * service and writes them back through the configuration service. The bound view state is the
 * progress title, the error text, the IsBusy, IsDone, IsErrored and IsCancelled flags, and
 * RequiresPowerCycle, which the configuration service's power-cycle events toggle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using CommonServiceLocator;
using Plugin.BLE.Abstractions;
using Plugin.Logging.Abstractions;
using GalaSoft.MvvmLight.Command;
using static QuaroFen.Util;
using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.ArtemisManager.Interfaces;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Portable.Helpers;
using QuaroFen.ArtemisManager.Portable.Exceptions;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Configuration;
using Acr.UserDialogs;
using QuaroFen.ArtemisManager.Exceptions;

namespace QuaroFen.ArtemisManager.Portable.ViewModel
{
    public class ChangeBleDeviceNameViewModel : BaseViewModel
    {
        /// <summary>
        /// Bound to the name input. Its setter re-evaluates whether UpdateCommand can run, and
        /// DoUpdate passes its value to UpdateBleDeviceName.
        /// </summary>
        private string _friendlyName;
        private string _deviceAddress;
        private bool _requiresPowerCycle;
        /// <summary>
        /// Shared by the read and the write calls, so both report their current step title into
        /// OperationInProgressInfo.
        /// </summary>
        private Progress<QuaroFen.ArtemisManager.Models.GenericProgress> _progress;
        private string _operationProgressInfo;
        private string _operationErrorInfo;
        /// <summary>
        /// True from construction until the first update attempt, which clears it; RetryCommand
        /// does not set it back.
        /// </summary>
        private bool _requestInput;
        /// <summary>
        /// The three commands are created on first access through their properties and reused
        /// afterwards.
        /// </summary>
        private AsyncRelayCommand _updateCommand;
        private RelayCommand _retryCommand;
        private AsyncRelayCommand _closeCommand;

        //services
        private readonly ISNMPEngineService _snmpEngineService;
        private readonly IConfigurationService _configurationService;
        private readonly INavigator _navigationService;
        private readonly ILogService _log;
        /// <summary>
        /// Taken from the configuration service in the constructor rather than injected. Its reader
        /// info supplies the board revision and the admin engine id used for encryption.
        /// </summary>
        private readonly DeviceContext _deviceContext;
        private readonly IConnectivityService _connectivityService;
        private readonly IUserDialogs _dialogService;
        /// <summary>
        /// Sender tag passed to every log call in this class.
        /// </summary>
        const string LOG_SENDER = "ChangeBleDeviceNameViewModel";

        /// <summary>
        /// Set by the configuration service's RequirePowerCycle event and cleared by its
        /// PerfomedPowerCycle event; see the handlers in the constructor.
        /// </summary>
        public bool RequiresPowerCycle
        {
            get { return _requiresPowerCycle; }
            set { Set(() => RequiresPowerCycle, ref _requiresPowerCycle, value); }
        }

        public bool RequestInput
        {
            get { return _requestInput; }
            set { Set(() => RequestInput, ref _requestInput, value); }
        }
        public string DeviceAddress
        {
            get { return _deviceAddress; }
            set { Set(() => DeviceAddress, ref _deviceAddress, value); }
        }

        /// <summary>
        /// Returns true only after the scan response, name and properties version items have been
        /// written. The same two OidValue objects are filled by the read, edited in place and
        /// reused as the write payload, so they carry the old values in and the new ones out.
        /// MicroServiceException and cancellation become IsErrored or IsCancelled and a false
        /// result; any other exception reaches the caller.
        /// </summary>
        async private Task<bool> UpdateBleDeviceName(string newDeviceName)
        {
            _log.Debug(LOG_SENDER, "Reading BLE properties & Scan Report from SAM configuration items ..");
            //Prepare request config
            var propertiesVersionsOV = new OidValue() { OID = "030107030A1E" };
            var deviceScanResponseOV = new OidValue() { OID = "030107030A03" };

            // The read is expected to fill Value on these same instances, which the code below
            // decodes from hex.
            var request = new List<OidValue>{
                propertiesVersionsOV,
                deviceScanResponseOV,
            };
            try
            {
                // A result other than Complete skips the update and
                // falls through to return false without setting IsErrored.
                var operationReadOutput = await _configurationService.ReadConfigurationItemsAsync(request, true, _progress);
                // IsNotDone is cleared as soon as the read returns, whatever its result.
                IsNotDone = false;
                if (operationReadOutput == ProcessNavigation.Complete)
                {   
                    //Update properties versions
                    _log.Info(LOG_SENDER, "Assigning name {0}", newDeviceName);
                    // Both values come back as hex strings and are decoded to bytes so the version
                    // bytes and the name field can be edited.
                    var currentPropertiesVersion = HexStringToByteArray(propertiesVersionsOV.Value);
                    var currentDeviceScanResponse = HexStringToByteArray(deviceScanResponseOV.Value);

                    // The name is encoded as UTF-8, so a non-ASCII character takes more than one
                    // byte and counts that way in the length prefix below.
                    var convertedDeviceName = Encoding.UTF8.GetBytes(newDeviceName);

                    // Wraps the current scan response so ReplaceName can substitute the
                    // hex-encoded new name before ToByteArray serialises it back below.
                    var newScanResponseData = new ScanResponseData(currentDeviceScanResponse);
                    newScanResponseData.ReplaceName(ByteArrayToHexString(convertedDeviceName));
                    
                    _log.Debug(LOG_SENDER, "compute new properties version");
                    // Bytes 3 and 4 are each advanced by one, and a result of 255 restarts at 1.
                    // For example, 0x10 becomes 0x11, while 0xFE becomes 0xFF and is then set to
                    // 0x01. The array needs at least five bytes or this indexing throws.
                    currentPropertiesVersion[3] = (byte)(currentPropertiesVersion[3] + 0x01);
                    if (currentPropertiesVersion[3] == 255)
                    {
                        currentPropertiesVersion[3] = 0x01;
                    }
                    currentPropertiesVersion[4] = (byte)(currentPropertiesVersion[4] + 0x01);
                    if (currentPropertiesVersion[4] == 255)
                    {
                        currentPropertiesVersion[4] = 0x01;
                    }

                    propertiesVersionsOV.Value = ByteArrayToHexString(currentPropertiesVersion);
                    deviceScanResponseOV.Value =  ByteArrayToHexString(newScanResponseData.ToByteArray());

                    OperationInProgressInfo = "Preparing the configuration messages ..";

                    // The user name passed to EncryptConfigurationAsync depends on the core board
                    // revision: BR2v1 gets the second value and every other revision keeps the
                    // first.
                    string _Elbeto_Username = "2B0601040181E438010104080F"; // AV2.0
                    if (_deviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.BR1v1)
                    {
                        _Elbeto_Username = "2B0601040181E438010104080F"; // AV2.0
                    }
                    else if (_deviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType.BR2v1)
                    {
                        _Elbeto_Username = "2B0601040181E4380101040814"; // AV2.1
                    }
                    List<string> encryptedConfigurationList = null;
                    try
                    {
                        // Each pass encrypts again before writing, so a retry after
                        // SnmpMessagesNotSynchronizedException sends freshly built messages. The
                        // loop ends only when a write returns or when another exception leaves it.
                        while (true)
                        {
                            // The middle item carries the name itself: its byte length as at least
                            // two hex digits, then the name bytes in hex. A 5-byte name starts
                            // with 05, and a name over 255 bytes gets a longer prefix.
                            encryptedConfigurationList = await _snmpEngineService.EncryptConfigurationAsync
                                (
                                    _deviceContext.ReaderInfo.ComputedFinalElbetoAdminEngineId,
                                    _Elbeto_Username,
                                    new List<OidValue>()
                                    {
                                        deviceScanResponseOV,
                                        new OidValue() { OID = "030107030A04", Value = convertedDeviceName.Length.ToString("X2") + ByteArrayToHexString(convertedDeviceName) },
                                        propertiesVersionsOV,
                                    }
                                 );
                            OperationInProgressInfo = "Applying the configuration messages ..";
                            try
                            {
                                // A default CancellationToken can never be cancelled, so nothing
                                // here can cancel this write.
                                await _configurationService.WriteConfigurationItemsAsync(encryptedConfigurationList, _progress, false, new System.Threading.CancellationToken());
                                break;
                            }
                            catch (SnmpMessagesNotSynchronizedException)
                            {
                                _log.Error(LOG_SENDER, "Facing the SNMP synchronization exception ..");
                            }
                        }
                        return true;
                    }
                    catch (MicroServiceException msEx) {
                        // Microservice failures during encryption or writing show the status
                        // description and end in a false result.
                        IsErrored = true;
                        OperationErrorInfo = Portable.Exceptions.ErrorUtils.GetDescription(msEx.Status);
                        _log.Exception(LOG_SENDER, msEx);
                    }
                }
            }
            catch (MicroServiceException msEx)
            {
                // Failures of the initial read get the same handling as encryption and write
                // failures.
                IsErrored = true;
                OperationErrorInfo = Portable.Exceptions.ErrorUtils.GetDescription(msEx.Status);
                _log.Exception(LOG_SENDER, msEx);
            }
            catch (OperationCanceledException) { IsCancelled = true; }
            // Reached after a read that did not complete, any caught failure, or cancellation.
            return false;
        }

        /// <summary>
        /// Resets the status flags, refuses to start without network or service reachability, and
        /// sets IsDone from the update result. The finally block clears IsBusy even when an
        /// exception escapes.
        /// </summary>
        async Task DoUpdate()
        {
            IsBusy = true;
            IsDone = false;
            IsErrored = false;
            RequestInput = false;
			IsCancelled = false;
            try
            {
                //check activation
                if (await _connectivityService.IsNetworkAvailable() == false)
                {
                    // Connectivity failures set IsErrored and show an alert instead of filling
                    // OperationErrorInfo.
                    IsErrored = true;
                    
                    await _dialogService.AlertAsync("There does not seem to be an internet connection !");
                    return;
                }
                if (await _connectivityService.IsMicroServiceReachable() == false)
                {
                    IsErrored = true;
                    await _dialogService.AlertAsync("Problem connecting to Contoso Servers !");
                    return;
                }
                var res = await UpdateBleDeviceName(_friendlyName);
                IsDone = res;
            }
            finally
            {
                IsBusy = false;
            }
      
        }

        #region Commands

        public AsyncRelayCommand UpdateCommand
        {
            get
            {
                // CanExecute is re-queried whenever FriendlyName changes, so the command is
                // enabled only while RegexUtilities accepts the current name.
                return _updateCommand ?? 
                       (_updateCommand = new AsyncRelayCommand(
                          () => DoUpdate(),
                          () => RegexUtilities.IsValidAlphaNumeric(FriendlyName)));
            }
        }
        public AsyncRelayCommand CloseCommand
        {
            get
            {
                return _closeCommand ??
                       (_closeCommand = new AsyncRelayCommand(() => _navigationService.PopPopupAsync()));
            }
        }
        public RelayCommand RetryCommand
        {
            get
            {
                // Returns the view to its idle flags without touching RequestInput or
                // OperationErrorInfo.
                return _retryCommand ??
                       (_retryCommand = new RelayCommand(() => { IsBusy = false; IsDone = false; IsErrored = false; }));
            }
        }

        #endregion

        public string OperationInProgressInfo
        {
            get { return _operationProgressInfo; }
            set { Set(() => OperationInProgressInfo, ref _operationProgressInfo, value); }
        }
        public string OperationErrorInfo
        {
            get { return _operationErrorInfo; }
            set { Set(() => OperationErrorInfo, ref _operationErrorInfo, value); }
        }

        public string FriendlyName
        {
            get { return _friendlyName; }
            set
            {
                // Set returns true only when the value actually changed, so assigning the same
                // name raises no CanExecuteChanged.
                if (Set(() => FriendlyName, ref _friendlyName, value))
                {
                    UpdateCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public override void OnActivate()
        {
            base.OnActivate();
            // A name beginning with seos in any letter case is not offered as the starting value,
            // and FriendlyName keeps its previous value.
            var bluetoothDeviceInfo = _deviceContext.DeviceInfo as BLEDeviceInfo;
            if ( !bluetoothDeviceInfo.Name.ToLower().StartsWith("seos"))
             {
               FriendlyName = bluetoothDeviceInfo.Name;
             }
        }

        public ChangeBleDeviceNameViewModel(string deviceAddress, 
                                            ILogService logService,
                                            ISNMPEngineService microService,
                                            INavigator navigationService,
                                            IUserDialogs dialogService,
                                            IConnectivityService connectivityService,
                                            IConfigurationService configruationService
                                            )
        {
            _configurationService = configruationService;
            _navigationService = navigationService;
            _log = logService;
            _deviceContext = _configurationService.DeviceContext;
            _snmpEngineService = microService;
            _connectivityService = connectivityService;
            _dialogService = dialogService;

            _deviceAddress = deviceAddress;

            RequestInput = true;

            // A required power cycle sets RequiresPowerCycle and clears IsBusy; the performed
            // event reverses both. Both handlers are attached here and never detached in this
            // class.
            _configurationService.RequirePowerCycle += (sender, e) => { RequiresPowerCycle = true; IsBusy = false; };
            _configurationService.PerfomedPowerCycle += (sender, e) => { RequiresPowerCycle = false; IsBusy = true; };


            // Progress<T> posts each report to the synchronization context captured at this point,
            // so MainTitle updates reach the bound property on that context.
            _progress = new Progress<GenericProgress>((args) =>
            {
                OperationInProgressInfo = args.MainTitle;
            });
        }
    }
}
