/*
 * Drives a reader inspection screen and the firmware upgrade or downgrade it can lead to, using a
 * Stateless state machine whose current state is mirrored in the bindable CurrentState property.
 * Firing StartInspection enters Inspecting, whose entry action opens an inspection popup tagged
 * with this instance's inspection token. An InspectionResult sent on that token reaches
 * OnInspectionDoneMessage, which reports the inspection and fires one trigger to choose the
 * outcome state (failed, resume upgrade, mandatory upgrade, not authorized, unsupported, custom
 * SNMP or report). Upgrade and downgrade commands store a FirmwareUpgradeInfo and open an upgrade
 * popup on a second token. The UpgradeResult sent back on that token is reported and, on success,
 * starts a fresh inspection.
 */
using Acr.UserDialogs;
using GalaSoft.MvvmLight.Messaging;
using QuaroFen.ArtemisManager.Configuration;
using QuaroFen.ArtemisManager.Exceptions;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Configuration;
using QuaroFen.ArtemisManager.Portable.Exceptions;
using QuaroFen.ArtemisManager.Portable.Helpers;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Portable.Results;
using QuaroFen.ArtemisManager.Messages;
using QuaroFen.ArtemisManager.Services;
using Plugin.AppInsights.Abstractions;
using Plugin.CommunicationChannel.Abstractions;
using Plugin.Serial.Abstractions;
using Stateless;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

namespace QuaroFen.ArtemisManager.Portable.ViewModel
{
    /// <summary>
    /// Binds the inspection page: the four observable collections and the text properties are the
    /// outputs, and the commands are the inputs. The public constructor always runs the private
    /// parameterless one first, so the state machine exists before the services are assigned.
    /// </summary>
    public class BasicInspectionViewModel : BaseViewModel
    {
        #region Localisable Hardware Item Constants
        /// <summary>
        /// Titles of the rows in HWConfiguration; BuildHardwareConfiguration also uses
        /// HARDWARE_SUPPORT_TITLE as the reader name when the board type is neither Radionix nor
        /// OEM.
        /// </summary>
        private const string HARDWARE_SUPPORT_TITLE = "Hardware Support";
        private const string HARDWARE_ITEM_HF_TITLE = "HF";
        private const string HARDWARE_ITEM_UHF_TITLE = "UHF";
        private const string HARDWARE_ITEM_LF_TITLE = "LF";
        private const string HARDWARE_ITEM_KEYPAD_TITLE = "Keypad";
        private const string HARDWARE_ITEM_BLE_TITLE = "BLE";
        private const string HARDWARE_ITEM_PINGER_TITLE = "Pinger";
        private const string HARDWARE_ITEM_OSDP_TITLE = "OSDP";
        private const string HARDWARE_ITEM_ILLUMINATION_TITLE = "Illumination";
        private const string HARDWARE_ITEM_SOUND_TITLE = "Sound";
        #endregion

        /// <summary>
        /// Prefixes used by BuildHardwareConfiguration for the reader name; the PAC and OEM names
        /// are followed by the board type's enum name.
        /// </summary>
        private const string PAC_READER_NAME = "SE-Reader";
        private const string OEM_READER_NAME = "SE-Module";
        private const string IXRAZO_READER_NAME = "Ixrazo Reader";
        private readonly DeviceContext _deviceContext;
        /// <summary>
        /// Backing field for InspectionFailedInformation, written only by OnInspectionFailed when
        /// the InspectionFailed state is entered.
        /// </summary>
        private string _inspectionFailedInformation;

        private const string RESUME_FIRMWARE_UPDATE_TEXT = "Please resume the firmware upgrade of this reader.";
        private const string MANDATORY_FIRMWARE_UPDATE_AVAILABLE_TEXT = "There is a mandatory firmware upgrade available for this reader. In order to inspect and configure you must upgrade this reader.";
        private const string GENERAL_FIRMWARE_UPDATE_AVAILABLE_TEXT = "There is an optional firmware upgrade available for this reader.";
        private const string GENERAL_FIRMWARE_DOWNGRADE_AVAILABLE_TEXT = "There is an optional firmware downgrade available for this reader.";

        private readonly INavigator _navService;
        private readonly ICommunicationChannel _commChannel;
        private readonly IMessenger _messenger;
        private readonly IReportingService _reportingService;
        private readonly IAppInsights _appInsights;
        private readonly IUserDialogs _dialogService;
        private readonly UserAuthenticationInfo _userAuthInfo;
        private readonly AppState _appState;
        /// <summary>
        /// Shared with the upgrade popup; IsDowngradeFirmware is set just before that popup opens
        /// so it knows which direction to run.
        /// </summary>
        private readonly FirmwareUpDownState _fwUpDownState;


        /// <summary>
        /// The two firmware rows are rebuilt on each successful inspection that is not resuming an
        /// upgrade; the loaded row's title is changed after it is added to FirmwareInformation.
        /// </summary>
        private MenuItem _loadedFirmwareReleaseMenuItem;
        private MenuItem _availableFirmwareReleaseMenuItem;

        /// <summary>
        /// Each collection is cleared and refilled as a whole when rebuilt, except SWConfiguration,
        /// which gets its single navigation row in the constructor.
        /// </summary>
        public ObservableRangeCollection<HWSupportBooleanItem> HWConfiguration { get; } = new ObservableRangeCollection<HWSupportBooleanItem>();
        public ObservableRangeCollection<MenuItem> SWConfiguration { get; } = new ObservableRangeCollection<MenuItem>();
        public ObservableRangeCollection<MenuItem> FirmwareInformation { get; } = new ObservableRangeCollection<MenuItem>();
        public ObservableRangeCollection<StringItem> AdminConfiguration { get; } = new ObservableRangeCollection<StringItem>();

        /// <summary>
        /// Each command field stays null until its property is first read, and the property then
        /// creates and caches the command, so every read returns the same instance.
        /// </summary>
        AsyncRelayCommand _refreshCommand;
        AsyncRelayCommand _closeCommand;
        AsyncRelayCommand _changeBLEDeviceNameCommand;
        AsyncRelayCommand _shareCommand;
        AsyncRelayCommand<string> _genericNavigationCommand;
        AsyncRelayCommand _applyTemplateCommand;
        AsyncRelayCommand _performFirmwareUpgradeCommand;
        AsyncRelayCommand _performFirmwareDowngradeCommand;
        AsyncRelayCommand _loadedFirmwareVersionCommand;
        AsyncRelayCommand _availableFirmwareVersionCommand;
        /// <summary>
        /// Random GUID strings set in the constructor; the messenger delivers results sent with one
        /// of these tokens only to this instance's handlers, keeping inspection and upgrade results
        /// apart.
        /// </summary>
        private string _inspectionMessengerToken;
        private string _upgradeMessengerToken;


        /// <summary>
        /// Guards OnActivate so that only the first activation starts an inspection automatically;
        /// later inspections come from RefreshCommand or a successful upgrade.
        /// </summary>
        bool _haveInspectedOnceOnActivation = false;

        /// <summary>
        /// Set by OnInspectionDoneMessage for every inspection result and later attached to a
        /// shared incident report; it stays null until the first result arrives.
        /// </summary>
        private InspectionInfo _inspectionInfo;
        /// <summary>
        /// Written by PerformFirmwareUpgradeAsync or PerformFirmwareDowngradeAsync and read by
        /// OnUpgradeDoneMessage, so an upgrade result is only meaningful after one of those methods
        /// has run.
        /// </summary>
        private FirmwareUpgradeInfo _firmwareUpgradeInfo;
        private ReaderConnectorService readerConnectorService;
        public static readonly byte[] SWITCH_BLE_CONFIG_ASN1_PROTOCOL = new byte[] { 0xE5 };

        /// <summary>
        /// The command parameter is the page key to push, for example the "Detailed Configuration"
        /// row added in the constructor passes its configuration list key.
        /// </summary>
        public AsyncRelayCommand<string> GenericNavigationCommand => _genericNavigationCommand
            ?? (_genericNavigationCommand = new AsyncRelayCommand<string>
                (
                    (pageKey) =>
                    {
                        return _navService.PushAsync(pageKey);
                    }
                )
            );
        /// <summary>
        /// Both firmware version commands open the same page and differ only in the boolean
        /// argument: true for the loaded release row and false for the available release row.
        /// </summary>
        public AsyncRelayCommand LoadedFirmwareVersionCommand => _loadedFirmwareVersionCommand
            ?? (_loadedFirmwareVersionCommand = new AsyncRelayCommand
                (
                    () =>
                    {
                        return _navService.PushAsync("FirmwareVersionsPageKey", true);
                    }
                )
            );
        public AsyncRelayCommand AvailableFirmwareVersionCommand => _availableFirmwareVersionCommand
            ?? (_availableFirmwareVersionCommand = new AsyncRelayCommand
                (
                    () =>
                    {
                        return _navService.PushAsync("FirmwareVersionsPageKey", false);
                    }
                )
            );

        /// <summary>
        /// Opens the rename page as a popup; whether renaming is offered is tracked separately in
        /// CanChangeBLEDeviceName.
        /// </summary>
        public AsyncRelayCommand ChangeBLEDeviceNameCommand => _changeBLEDeviceNameCommand
            ?? (_changeBLEDeviceNameCommand = new AsyncRelayCommand
                (
                    () =>
                    {
                        return _navService.PushPopupAsync("ChangeBLEDeviceNamePageKey");
                    }
                )
            );

        /// <summary>
        /// Warns the user first, then picks the firmware asset for the reader's core board revision
        /// and opens the upgrade popup on the upgrade token. If the board info is missing it first
        /// runs a reconnect sequence and checks again.
        /// </summary>
        private async Task PerformFirmwareUpgradeAsync()
        {
            await _dialogService.AlertAsync("Please close all other applications on this device and ensure it remains unlocked during upgrade.", "Warning");
            // The cast assumes the context always holds a ReaderInfo; the same object is read
            // again after the reconnect sequence below.
            ReaderInfo currentReaderInfo = (ReaderInfo)_deviceContext.ReaderInfo;

            var assetInfo = _appState.AssetInfo;
            // When the board is not yet identified, the connection is re-established with the true
            // flag, a version query for the module at the LSE address is sent, and the connection
            // is released and opened again in normal mode.
            if (currentReaderInfo.HardwareInfo.CoreBoardInfo == null)
            {
                //restart the cmd
                await readerConnectorService.EstablishConnection(true);
                await readerConnectorService.ResumeUpgrade_BLENodeGetVersion2Command(Asn1.Messaging.Artemis.ModuleI2CAddress.EnumType.LSE);
                await readerConnectorService.ReleaseConnection(false);
                await readerConnectorService.EstablishConnection();
            }
            // This second check reads the same ReaderInfo object, so the upgrade goes ahead only
            // if the sequence above left CoreBoardInfo set; otherwise the user sees the warning in
            // the else branch.
            if (currentReaderInfo.HardwareInfo.CoreBoardInfo != null)
            {
                //here check the upgrade mode revision 
                if (currentReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == Asn1.Messaging.Artemis.CoreBoardRev.EnumType.RevE3)
                {
                    // RevE3 boards take the RevEFinal asset and RevG boards the RaptorFinal asset,
                    // replacing the general AssetInfo; a dictionary miss sets assetInfo to null,
                    // so AvailableRelease is null rather than the general asset. Other revisions
                    // keep _appState.AssetInfo.
                    if (_appState.AllAssetInfo.TryGetValue(AssetReleaseType.RevEFinal, out assetInfo))
                    { }
                }
                else if (currentReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == Asn1.Messaging.Artemis.CoreBoardRev.EnumType.RevG)
                {
                    _appState.AllAssetInfo.TryGetValue(AssetReleaseType.RaptorFinal, out assetInfo);
                }
                // Stored in a field rather than passed to the popup, because OnUpgradeDoneMessage
                // needs it to record the outcome and report the event.
                _firmwareUpgradeInfo = new FirmwareUpgradeInfo
                {
                    ReaderInfo = currentReaderInfo,
                    AvailableRelease = assetInfo,
                    TechnicianInfo = _userAuthInfo,
                    SeosAdminInfo = _appState.SeosAdminInfo
                };
                // Must be set before the popup is pushed, since the popup reads this shared state
                // to decide between upgrade and downgrade.
                _fwUpDownState.IsDowngradeFirmware = false;
                await _navService.PushPopupAsync("ReaderFwUpgradePageKey", _upgradeMessengerToken);
            }
            else
            {
                await _dialogService.AlertAsync("Reader Manager is not able to inspesct the reader to be able identify the type of reader. Check your reader is in correct state.", "Warning");
            }
        }
        /// <summary>
        /// Same asset choice and popup as PerformFirmwareUpgradeAsync, but it reads CoreBoardInfo
        /// directly without the reconnect sequence and marks the shared state as a downgrade.
        /// </summary>
        private async Task PerformFirmwareDowngradeAsync()
        {
            await _dialogService.AlertAsync("Please make sure to close other mobile applications that connect to the Reader as they may try to connect to Reader while the firmware upgrade is in progress.", "Warning");
            ReaderInfo currentReaderInfo = (ReaderInfo)_deviceContext.ReaderInfo;
            // Starts from the general asset; only RevE3 and RevG boards switch to their revision's
            // final asset, and a miss there gives null.
            var assetInfo = _appState.AssetInfo;
            //here check the upgrade mode revision 
            if (currentReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == Asn1.Messaging.Artemis.CoreBoardRev.EnumType.RevE3)
            {
                _appState.AllAssetInfo.TryGetValue(AssetReleaseType.RevEFinal, out assetInfo);
            }
            else if (currentReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == Asn1.Messaging.Artemis.CoreBoardRev.EnumType.RevG)
            {
                _appState.AllAssetInfo.TryGetValue(AssetReleaseType.RaptorFinal, out assetInfo);
            }
            _firmwareUpgradeInfo = new FirmwareUpgradeInfo
            {
                ReaderInfo = currentReaderInfo,
                AvailableRelease = assetInfo,
                TechnicianInfo = _userAuthInfo,
                SeosAdminInfo = _appState.SeosAdminInfo
            };
            // This flag is the only value that separates a downgrade from an upgrade in what
            // reaches the popup.
            _fwUpDownState.IsDowngradeFirmware = true;
            await _navService.PushPopupAsync("ReaderFwUpgradePageKey", _upgradeMessengerToken);
        }

        /// <summary>
        /// The can-execute delegate always returns true, so the command stays enabled; no outcome
        /// state of the machine disables it.
        /// </summary>
        public AsyncRelayCommand PerformFirmwareUpgradeCommand => _performFirmwareUpgradeCommand
           ?? (_performFirmwareUpgradeCommand = new AsyncRelayCommand
               (
                   () =>
                   {
                       return PerformFirmwareUpgradeAsync();
                   },
                   () =>
                   {
                       return true;
                   }
               )
           );
        public AsyncRelayCommand PerformFirmwareDowngradeCommand => _performFirmwareDowngradeCommand
           ?? (_performFirmwareDowngradeCommand = new AsyncRelayCommand
               (
                   () =>
                   {
                       return PerformFirmwareDowngradeAsync();
                   },
                   () =>
                   {
                       return true;
                   }
               )
           );
        /// <summary>
        /// Pushes the template list page with the true flag.
        /// </summary>
        public AsyncRelayCommand ApplyTemplateCommand => _applyTemplateCommand
            ?? (_applyTemplateCommand = new AsyncRelayCommand
                (
                    () =>
                    {
                        return _navService.PushAsync("TemplateListPageKey", true);
                    }
                )
            );
        /// <summary>
        /// Pops the modal that hosts this page, passing true to the navigator.
        /// </summary>
        public AsyncRelayCommand CloseCommand => _closeCommand
            ?? (_closeCommand = new AsyncRelayCommand
                (
                    () =>
                    {
                        return _navService.PopModalAsync(true);
                    }
                )
            );
        /// <summary>
        /// Delegates to ShareReportAsync, which sends the last inspection as an incident and shows
        /// the generated incident id.
        /// </summary>
        public AsyncRelayCommand ShareCommand => _shareCommand
            ?? (_shareCommand = new AsyncRelayCommand
                (
                    () =>
                    {
                        return ShareReportAsync();
                    }
                )
            );
        /// <summary>
        /// Fires StartInspection with FireAsync because the Inspecting state's entry action is
        /// async. The trigger is permitted from Idle, InspectionFailed and Inspected with all its
        /// substates, but not from Inspecting itself, where Stateless rejects it by throwing.
        /// </summary>
        public AsyncRelayCommand RefreshCommand => _refreshCommand
            ?? (_refreshCommand = new AsyncRelayCommand
                (
                    () =>
                    {
                        return _stateMachine.FireAsync(Trigger.StartInspection);
                    }
                )
            );

        /// <summary>
        /// Holds the message for the last failed inspection and raises a change notification
        /// through Set.
        /// </summary>
        public string InspectionFailedInformation
        {
            get { return _inspectionFailedInformation; }
            set { Set(() => InspectionFailedInformation, ref _inspectionFailedInformation, value); }
        }

        private string _updateOrResumeFirmwareUpgradeText;
        /// <summary>
        /// Set to the resume, mandatory, optional upgrade or optional downgrade text, depending on
        /// which outcome the last inspection reached.
        /// </summary>
        public string UpdateOrResumeFirmwareText
        {
            get { return _updateOrResumeFirmwareUpgradeText; }
            set { Set(() => UpdateOrResumeFirmwareText, ref _updateOrResumeFirmwareUpgradeText, value); }
        }

        private bool _isGeneralFirmwareUpdateAvailable;
        /// <summary>
        /// True only when the last inspection reached the report state with a firmware update
        /// required but not mandatory. Unlike the other properties, its setter does not call Set,
        /// so no change notification is raised.
        /// </summary>
        public bool IsGeneralFirmwareUpdateAvailable
        {
            get { return _isGeneralFirmwareUpdateAvailable; }
            private set { _isGeneralFirmwareUpdateAvailable = value; }
        }


        bool _canChangeBLEDeviceName = true;
        /// <summary>
        /// Raises its own ChangeBLEDeviceNamePropertyChanged event instead of the base change
        /// notification, so listeners must subscribe to that event.
        /// </summary>
        public bool CanChangeBLEDeviceName
        {
            get { return _canChangeBLEDeviceName;}
            set
            {
                // Returning on an unchanged value means the event fires only on a real change, for
                // example true to false, never for true to true.
                if (_canChangeBLEDeviceName == value)
                {
                    return;
                }
                _canChangeBLEDeviceName = value;
                if (ChangeBLEDeviceNamePropertyChanged != null)
                {
                    ChangeBLEDeviceNamePropertyChanged(this, new PropertyChangedEventArgs("CanChangeBLEDeviceName"));
                }
            }

        }

        /// <summary>
        /// Raised only by the CanChangeBLEDeviceName setter, with that property's name in the event
        /// arguments.
        /// </summary>
        public event PropertyChangedEventHandler ChangeBLEDeviceNamePropertyChanged;

        /// <summary>
        /// Runs on every activation, but the flag is set before the first await, so only the first
        /// activation fires StartInspection.
        /// </summary>
        public override async void OnActivate()
        {
            base.OnActivate();
            if (!_haveInspectedOnceOnActivation)
            {
                _haveInspectedOnceOnActivation = true;
                await _stateMachine.FireAsync(Trigger.StartInspection);
            }
        }
        /// <summary>
        /// Stores the services, creates the two messenger tokens and registers the result handlers
        /// on them. The channel is taken from the device context, so the context must already hold
        /// its communication channel.
        /// </summary>
        public BasicInspectionViewModel(DeviceContext deviceContext, AppState appState, UserAuthenticationInfo userAuthInfo, IUserDialogs dialogService, IAppInsights appInsights, IReportingService reportingService, IAppSettingsService appSettingsService, INavigator navService, IMessenger messenger, FirmwareUpDownState firmwareUpDownState, ReaderConnectorService readerConnectorService) : this()
        {
            _deviceContext = deviceContext;
            _appState = appState;
            _userAuthInfo = userAuthInfo;
            _dialogService = dialogService;
            _navService = navService;
            _commChannel = deviceContext.CommunicationChannel;
            _messenger = messenger;
            _reportingService = reportingService;
            _appInsights = appInsights;
            _fwUpDownState = firmwareUpDownState;
            // Fresh GUID strings for each instance, so a result sent for another page instance is
            // not delivered here.
            _inspectionMessengerToken = Guid.NewGuid().ToString();
            _upgradeMessengerToken = Guid.NewGuid().ToString();
            this.readerConnectorService = readerConnectorService;

            // Inspection and upgrade results are told apart by their message type and their token;
            // each handler receives only its own kind.
            _messenger.Register<InspectionResult>(this, _inspectionMessengerToken, OnInspectionDoneMessage);
            _messenger.Register<UpgradeResult>(this, _upgradeMessengerToken, OnUpgradeDoneMessage);

            // Added once here; no later code clears SWConfiguration, so this row stays for the
            // life of the view model.
            MenuItem configItem = new MenuItem("Detailed Configuration", "ConfigurationInspectionListPageKey", GenericNavigationCommand, "ConfigurationInspectionListPageKey", null, "ic_chevron_right.png");
            SWConfiguration.Add(configItem);
        }
        #region private methods and functions

        /// <summary>
        /// Maps the SNMP configuration type to a display string; Custom shows the customer
        /// reference's name, and any value without its own case gives "Unknown".
        /// </summary>
        private static string DisplaySNMPConfiguration(SNMPConfigurationType configType, CustomerReference iceReference)
        {
            switch (configType)
            {
                case SNMPConfigurationType.Standard:
                    return "Standard";
                case SNMPConfigurationType.Custom:
                    return iceReference.Name;
                default:
                    return "Unknown";
                case SNMPConfigurationType.NotDetermined:
                    return "Not Determined";
            }
        }

        /// <summary>
        /// Maps the Seos admin configuration type to a display string; the three custom kinds list
        /// soft key names, the two standard kinds show "Standard", and other values give "Unknown".
        /// </summary>
        private static string DisplaySeosAdminConfiguration(SeosAdminConfigurationType configType, SeosConfiguration seosAdminConfig)
        {
            switch (configType)
            {
                case SeosAdminConfigurationType.Unique:
                case SeosAdminConfigurationType.CustomPrivate:
                case SeosAdminConfigurationType.CustomOpen:
                    // Names are joined in the order of SoftKeyReferences, for example two keys
                    // named K1 and K2 give "K1,K2", and an empty list gives an empty string.
                    var keyNames = seosAdminConfig.SoftKeyReferences.Select(r => r.Name);
                    return string.Join(",", keyNames);
                case SeosAdminConfigurationType.StandardPrivate:
                case SeosAdminConfigurationType.StandardOpen:
                    return "Standard";
                default:
                    return "Unknown";
                case SeosAdminConfigurationType.NotDetermined:
                    return "Not Determined";
            }
        }

        #endregion

        #region Helper Methods
        /// <summary>
        /// Rebuilds AdminConfiguration from the current reader info as exactly two rows, reader
        /// admin first and mobile admin second; clearing first keeps repeated inspections from
        /// adding duplicates.
        /// </summary>
        private void BuildAdminConfiguration()
        {
            ReaderInfo readerInfo = _deviceContext.ReaderInfo;
            var readerAdmin = new StringItem("Reader Admin", DisplaySNMPConfiguration(readerInfo.SNMPConfigurationType, readerInfo.ICENumber));
            var mobileAdmin = new StringItem("Mobile Admin", DisplaySeosAdminConfiguration(readerInfo.SeosAdminConfigurationType, readerInfo.SeosAdminCardAppConfiguration));
            AdminConfiguration.Clear();
            AdminConfiguration.AddRange(new StringItem[] { readerAdmin, mobileAdmin });
        }

        /// <summary>
        /// Builds the reader name and the list of hardware feature rows from the core board type
        /// and revision, then replaces HWConfiguration in one range add. CoreBoardInfo must be set
        /// when this runs.
        /// </summary>
        private void BuildHardwareConfiguration()
        {
            ReaderInfo readerInfo = _deviceContext.ReaderInfo;
            String readerFullName;
            Asn1.Messaging.Artemis.CoreBoardType.EnumType boardType = readerInfo.HardwareInfo.CoreBoardInfo.BoardType.Value;
            Asn1.Messaging.Artemis.CoreBoardRev.EnumType boardRev = readerInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value;
            // Radionix boards are named either the Ixrazo name, when IsJingdeBoard is true, or
            // "SE-Reader Radionix"; OEM boards become "SE-Module OEM"; any other type uses the
            // hardware support title.
            switch (boardType)
            {
                case Asn1.Messaging.Artemis.CoreBoardType.EnumType.Radionix:                    
                    if(_deviceContext.ReaderInfo.IsJingdeBoard())
                    {
                        readerFullName = IXRAZO_READER_NAME;
                    }
                    else
                    {
                        readerFullName = $"{PAC_READER_NAME} {boardType.ToString()}";
                    }                    
                    break;
                case Asn1.Messaging.Artemis.CoreBoardType.EnumType.OEM:
                    readerFullName = $"{OEM_READER_NAME} {boardType.ToString()}";
                    break;
                default:
                    readerFullName = HARDWARE_SUPPORT_TITLE;
                    break;
            }

            // For keyboard connections the serial settings are appended, for example "SE-Module
            // OEM @<baud>/<stop bits>"; the cast requires that a keyboard channel implements
            // ISerialChannel.
            if (_deviceContext.DeviceInfo.DeviceCommunicationType == DeviceCommunicationType.Keyboard)
            {
                readerFullName += " @" + ((ISerialChannel)_commChannel).CurrentBaudRate + "/" + ((ISerialChannel)_commChannel).CurrentStopBits;
            }


            // Because && binds tighter than ||, this is Radionix OR (OEM and RevE0): a Radionix
            // board of any revision has BLE, an OEM RevE0 has it, and an OEM RevC0 does not.
            bool hasBLE = (boardType == Asn1.Messaging.Artemis.CoreBoardType.EnumType.Radionix || boardType == Asn1.Messaging.Artemis.CoreBoardType.EnumType.OEM && (boardRev == Asn1.Messaging.Artemis.CoreBoardRev.EnumType.RevE0))
                ? true : false;
            // Row order is HF, UHF, LF, Keypad, Illumination, Sound, BLE, Pinger, OSDP, each added
            // only when its condition holds. For example, OEM RevC0 gives HF, LF, Pinger, and OEM
            // RevE0 gives HF, LF, BLE, Pinger, OSDP.
            List<HWSupportBooleanItem> items = new List<HWSupportBooleanItem>();
            items.Add(new HWSupportBooleanItem(HARDWARE_ITEM_HF_TITLE, FeatureState.HasSupport));
            if (boardType == Asn1.Messaging.Artemis.CoreBoardType.EnumType.Radionix)
                items.Add(new HWSupportBooleanItem(HARDWARE_ITEM_UHF_TITLE, readerInfo.HardwareInfo.UHF));
            items.Add(new HWSupportBooleanItem(HARDWARE_ITEM_LF_TITLE, readerInfo.HardwareInfo.LF));
            if (boardType == Asn1.Messaging.Artemis.CoreBoardType.EnumType.Radionix)
            {
                items.Add(new HWSupportBooleanItem(HARDWARE_ITEM_KEYPAD_TITLE, readerInfo.HardwareInfo.Keypad));                
                // Illumination and Sound rows appear only when supported, so an unsupported
                // feature is left out rather than shown as unsupported, unlike UHF, LF and Keypad.
                if (readerInfo.HardwareInfo.Lm3532 == FeatureState.HasSupport)
                    items.Add(new HWSupportBooleanItem(HARDWARE_ITEM_ILLUMINATION_TITLE, readerInfo.HardwareInfo.Lm3532));
                if(readerInfo.HardwareInfo.Sound == FeatureState.HasSupport)
                    items.Add(new HWSupportBooleanItem(HARDWARE_ITEM_SOUND_TITLE, readerInfo.HardwareInfo.Sound));
            }
            if (hasBLE)
                items.Add(new HWSupportBooleanItem(HARDWARE_ITEM_BLE_TITLE, readerInfo.HardwareInfo.BLE));
            // Pinger is shown as supported for OEM RevC0, read from OemPinger for RevE0, and
            // omitted for every other OEM revision.
            if (boardType == Asn1.Messaging.Artemis.CoreBoardType.EnumType.OEM)
            {
                switch (boardRev)
                {
                    case Asn1.Messaging.Artemis.CoreBoardRev.EnumType.RevC0:
                        items.Add(new HWSupportBooleanItem(HARDWARE_ITEM_PINGER_TITLE, FeatureState.HasSupport));
                        break;
                    case Asn1.Messaging.Artemis.CoreBoardRev.EnumType.RevE0:
                        items.Add(new HWSupportBooleanItem(HARDWARE_ITEM_PINGER_TITLE, readerInfo.HardwareInfo.OemPinger));
                        break;
                    default:
                        break;
                }

            }
            if (hasBLE)
                items.Add(new HWSupportBooleanItem(HARDWARE_ITEM_OSDP_TITLE, readerInfo.HardwareInfo.OSDP));

            // The collection is cleared before the add so each inspection replaces the previous
            // rows instead of appending.
            HWConfiguration.Clear();
            if (items.Count > 0)
                HWConfiguration.AddRange(items.ToArray());
        }

        /// <summary>
        /// Entry action of NotAuthorized; it only reports a telemetry event carrying the reader and
        /// mobile admin display strings and changes no bound property.
        /// </summary>
        private void OnUnauthorized()
        {
            ReaderInfo readerInfo = _deviceContext.ReaderInfo;
            _appInsights.ReportEvent("Unauthorized-Inspection", new Dictionary<string, string>
            {
                {"Reader Admin", DisplaySNMPConfiguration(readerInfo.SNMPConfigurationType, readerInfo.ICENumber)},
                {"Mobile Admin", DisplaySeosAdminConfiguration(readerInfo.SeosAdminConfigurationType, readerInfo.SeosAdminCardAppConfiguration)}
            });
        }

        void OnUnsupported(FirmwareReleaseInfo info)
        {
        }

        /// <summary>
        /// Entry action for InspectionFailed, which receives the InspectionResult passed with the
        /// parameterized trigger and turns it into a user message.
        /// </summary>
        void OnInspectionFailed(InspectionResult reason)
        {
            switch (reason)
            {
                case InspectionResult.FailedToInspect:
                    InspectionFailedInformation = "Failed to inspect the Reader  !";
                    break;
                case InspectionResult.FailedToConnectWithReader:
                    InspectionFailedInformation = "Failed to Connect to the Reader !";
                    break;
                case InspectionResult.NetworkNotAvaiable:
                    InspectionFailedInformation = "Please check your internet connectivity !";
                    break;
                case InspectionResult.ServerInternalError:
                    InspectionFailedInformation = "Zentrix Servers are facing internal issues, please try again !";
                    break;
                case InspectionResult.ServerNotReachable:
                    InspectionFailedInformation = "Not able to reach Zentrix Servers, please check your internet connectivity !";
                    break;
                // UnhandledError and any result value not listed above share the generic message.
                case InspectionResult.UnhandledError:
                default:
                    InspectionFailedInformation = "An unknown error has occurred in the application !";
                    break;
            }
        }

        #endregion

        /// <summary>
        /// Entry action of ResumeUpgrade, reached when the inspected reader reports IsUpgrading; it
        /// sets the resume text and reports a telemetry event with no properties.
        /// </summary>
        private void OnResumeUpgrade()
        {
            UpdateOrResumeFirmwareText = RESUME_FIRMWARE_UPDATE_TEXT;
            _appInsights.ReportEvent("Resume-Upgrade", null);
        }

        /// <summary>
        /// Entry action of MandatoryUpgrade; only the prompt text changes, and the report tables
        /// are not rebuilt.
        /// </summary>
        private void OnMandatoryUpgrade()
        {
            UpdateOrResumeFirmwareText = MANDATORY_FIRMWARE_UPDATE_AVAILABLE_TEXT;
        }

        /// <summary>
        /// Entry action of ShowReport; the hardware and admin tables are filled only in this state,
        /// so the other outcomes leave the previous tables in place.
        /// </summary>
        private void OnBuildReport()
        {
            BuildHardwareConfiguration();
            BuildAdminConfiguration();
        }

        /// <summary>
        /// Handles an UpgradeResult sent on the upgrade token. It needs _firmwareUpgradeInfo from
        /// the method that opened the upgrade popup, reports the event, and starts a new inspection
        /// only on success.
        /// </summary>
        async void OnUpgradeDoneMessage(UpgradeResult result)
        {
            // Any result other than Success, including failure values, is recorded as
            // unsuccessful.
            _firmwareUpgradeInfo.Successful = result == UpgradeResult.Success;
            await _reportingService.SendFirmwareUpgradeEvent(_firmwareUpgradeInfo);
            // StartInspection is fired only after the event has been sent, and only if the machine
            // is in a state that permits it.
            if (result == UpgradeResult.Success)
                await _stateMachine.FireAsync(Trigger.StartInspection);
        }

        /// <summary>
        /// Returns true only when the reader has an ICE reference whose Name equals one fixed
        /// value; a null reference counts as not custom.
        /// </summary>
        private bool IsCustomSNMP()
        {
            ReaderInfo currentReaderInfo = _deviceContext.ReaderInfo;
            if (currentReaderInfo.ICENumber == null)
            {
                return false;
            }
            else
            {
                return currentReaderInfo.ICENumber.Name == "ICE9999";
            }
        }

         /// <summary>
         /// Handles an InspectionResult sent on the inspection token: it updates the BLE rename
         /// flag, reports the inspection, then fires exactly one trigger. The checks run in
         /// priority order: failure, upgrade in progress, unsupported, custom SNMP, standard-only
         /// approval, authorization, then mandatory versus optional upgrade.
         /// </summary>
         async void OnInspectionDoneMessage(InspectionResult inspectionResult)
        {
            ReaderInfo currentReaderInfo = _deviceContext.ReaderInfo;

            // Only BLE connections change the flag: RevE3 turns renaming on and RevG turns it off,
            // and every other case keeps the previous value.
            if (_deviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == Asn1.Messaging.Artemis.CoreBoardRev.EnumType.RevE3 &&
                _deviceContext.DeviceInfo.DeviceCommunicationType == DeviceCommunicationType.BLE)
            {
                CanChangeBLEDeviceName = true;
            }
            else if(_deviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == Asn1.Messaging.Artemis.CoreBoardRev.EnumType.RevG &&
                _deviceContext.DeviceInfo.DeviceCommunicationType == DeviceCommunicationType.BLE)
            {
                CanChangeBLEDeviceName = false;
            }

            // Built and sent for every result, including failures, before the outcome is decided;
            // this is the object ShareReportAsync later attaches to an incident.
            _inspectionInfo = new InspectionInfo() { TechnicianInfo = _userAuthInfo, SeosAdminInfo = _appState.SeosAdminInfo, ReaderInfo = currentReaderInfo, InspectionResult = inspectionResult };
            await _reportingService.SendInspectionEvent(_inspectionInfo);

            // A failed result passes its value with the parameterized trigger so
            // OnInspectionFailed can choose the message; Fire is synchronous here because these
            // target states have no async entry actions.
            if (inspectionResult != InspectionResult.Success)
            {
                _stateMachine.Fire(_inspectionFailedTrigger, inspectionResult);
            }
            else if (currentReaderInfo.IsUpgrading)
            {
                // A reader that is mid-upgrade goes to ResumeUpgrade before any firmware or
                // authorization checks run.
                _stateMachine.Fire(Trigger.ResumeUpgrade);
            }
            else
            {
                // The loaded release title starts as "Custom" and is replaced below only when
                // GetFirmwareReleaseInfo finds a release for this reader.
                _loadedFirmwareReleaseMenuItem = new MenuItem("Loaded Release is Custom", "FirmwareVersionsPageKey", LoadedFirmwareVersionCommand, null, null, "ic_chevron_right.png");
                var fwRelease = _appState.AssetInfo;
                // Reads ReleaseName from the general asset and discards the value.
                _ = 
                    _appState.AssetInfo.ReleaseName;
                // RevE3 and RevG boards show the final asset for their own revision. If
                // TryGetValue misses, the out parameter becomes the type's default, so fwRelease
                // can be null, and then no release name is shown.
                if (_deviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == Asn1.Messaging.Artemis.CoreBoardRev.EnumType.RevE3)
                { _appState.AllAssetInfo.TryGetValue(AssetReleaseType.RevEFinal, out fwRelease); }
                else if (_deviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == Asn1.Messaging.Artemis.CoreBoardRev.EnumType.RevG)
                { _appState.AllAssetInfo.TryGetValue(AssetReleaseType.RaptorFinal, out fwRelease); }
                // A null fwRelease leaves the title as "Available Release is " with nothing after
                // it.
                _availableFirmwareReleaseMenuItem = new MenuItem($"Available Release is {fwRelease?.ReleaseName}", "FirmwareVersionsPageKey", AvailableFirmwareVersionCommand, null, null, "ic_chevron_right.png");
                FirmwareInformation.Clear();
                FirmwareInformation.Add(_loadedFirmwareReleaseMenuItem);
                FirmwareInformation.Add(_availableFirmwareReleaseMenuItem);
                // Both firmware rows are already in FirmwareInformation before this lookup, so
                // they appear in every outcome below, including the unsupported ones.
                var result = UpgradeManager.GetFirmwareReleaseInfo(currentReaderInfo);
                if (result != null)
                {
                    _loadedFirmwareReleaseMenuItem.Title = $"Loaded Release is {result.ReleaseName}";
                }

                // A reader with no known release, or one whose release cannot be upgraded, goes to
                // UnsupportedReader carrying the release info, which may be null.
                if (result == null || result.CanUpgrade == false)
                {

                    _stateMachine.Fire(_unsupportedReaderTrigger, result);
                }
                else if (IsCustomSNMP())
                {

                    // Custom SNMP is checked only after the release is known and upgradable.
                    _stateMachine.Fire(_customSNMPReaderTrigger, result);
                }
                else if (currentReaderInfo.UpgradeAuthorization == UpgradeAuthorization.StandardReadersOnlyApproved && !result.CanUpgradeStandardReader)
                {

                    // Under standard-only approval, a release that cannot upgrade standard readers
                    // is treated as unsupported.
                    _stateMachine.Fire(_unsupportedReaderTrigger, result);
                }
                else if (!currentReaderInfo.UserAllowedToUpgrade)
                {
                    // Reached only after all the release checks pass; OnUnauthorized then reports
                    // the event on entry.
                    _stateMachine.Fire(Trigger.NotAuthorized);
                }
                else
                {
                    // Mandatory only when an update is required and the release does not allow
                    // configuration without upgrading; for example, RequiresFirmwareUpdate true
                    // with CanConfigureWithOutUpgrade true falls through to the optional path.
                    if (currentReaderInfo.RequiresFirmwareUpdate && !result.CanConfigureWithOutUpgrade)
                    {
                        _stateMachine.Fire(Trigger.MandatoryUpgrade);
                    }
                    else
                    {
                        // On the optional path, a required update shows the optional upgrade text
                        // and any other case shows the optional downgrade text before the report
                        // is built.
                        IsGeneralFirmwareUpdateAvailable = currentReaderInfo.RequiresFirmwareUpdate;
                        if (IsGeneralFirmwareUpdateAvailable)
                        {
                            UpdateOrResumeFirmwareText = GENERAL_FIRMWARE_UPDATE_AVAILABLE_TEXT;
                        }
                        else
                        {
                            UpdateOrResumeFirmwareText = GENERAL_FIRMWARE_DOWNGRADE_AVAILABLE_TEXT;
                        }

                        // Entering ShowReport runs OnBuildReport, which fills the hardware and
                        // admin tables.
                        _stateMachine.Fire(Trigger.ShowReport);
                    }
                }
            }
        }

        /// <summary>
        /// Entry action of Inspecting: it clears the optional update flag and opens the inspection
        /// popup with the inspection token, which is the token the result must come back on.
        /// </summary>
        public async Task StartInspectionAsync()
        {
            this.IsGeneralFirmwareUpdateAvailable = false;
            await _navService.PushPopupAsync("InspectionPopupPageKey", _inspectionMessengerToken);
        }

        #region Share report

        private static Random random = new Random();
        /// <summary>
        /// Picks each character uniformly from a 33-character set using the shared static Random; a
        /// length of 10 gives 33^10 possible ids.
        /// </summary>
        private static string RandomString(int length)
        {
            const string chars = "ABCDEFGHJKLMNPQRSTUVWXYZ123456789";
            return new string(Enumerable.Repeat(chars, length)
                .Select(s => s[random.Next(s.Length)]).ToArray());
        }

        /// <summary>
        /// Sends the last inspection as an incident with a new 10-character id while an activity
        /// popup is shown, then shows the id in a popup. A network or backend error shows an alert
        /// and skips the id popup.
        /// </summary>
        public async Task ShareReportAsync()
        {
            var incidentInfo = new InspectionIncidentInfo()
            {
                IncidentId = RandomString(10),
                InspectionInfo = this._inspectionInfo
            };
            // The activity popup is pushed before the try, so the finally block below always has a
            // popup to remove.
            await _navService.PushPopupAsync("ActivityIndicatorPopupPageKey");
            // The inner catches show their alerts while the activity popup is still open; the
            // finally then pops it on success, on those early returns, and when any other
            // exception propagates.
            try
            {
                try
                {
                    await _reportingService.SendInspectionIncidentEventAsync(incidentInfo);
                }
                catch (NetworkNotAvailableException ex)
                {
                    await _dialogService.AlertAsync(ErrorUtils.GetDescription(ex), "Error", "OK");
                    return;
                }
                catch (BackendNotReachableException ex)
                {
                    await _dialogService.AlertAsync(ErrorUtils.GetDescription(ex), "Error", "OK");
                    return;
                }
            }
            finally
            {
                await _navService.PopPopupAsync(true);
            }
            // Reached only when sending succeeded; the popup receives the whole incident info,
            // including the generated id.
            await _navService.PushPopupAsync("IncidentIdPopupPageKey", incidentInfo);
        }
        #endregion
        #region State Machine Set Up Code
        /// <summary>
        /// Upgraded and UpgradeFailed are never configured or entered by this machine; every
        /// outcome state except InspectionFailed is configured as a substate of Inspected.
        /// </summary>
        public enum State
        {
            Idle,
            Inspecting,
            InspectionFailed,
            Inspected,
            Upgraded,
            UpgradeFailed,
            ResumeUpgrade,
            MandatoryUpgrade,
            NotAuthorized,
            UnsupportedReader,
            UnsupportedModule,
            CustomSNMPReader,
            ShowReport
        }

        /// <summary>
        /// InspectionFailed, UnsupportedReader, UnsupportedModule and CustomSNMPReader carry a
        /// parameter through the trigger objects created in the private constructor, and the other
        /// triggers carry none.
        /// </summary>
        public enum Trigger
        {
            StartInspection,
            InspectionFailed,
            ResumeUpgrade,
            MandatoryUpgrade,
            NotAuthorized,
            UnsupportedReader,
            UnsupportedModule,
            CustomSNMPReader,
            ShowReport
        }

        /// <summary>
        /// Backing field read and written by the state machine through the accessor and mutator, so
        /// the machine's state and the bound CurrentState always match.
        /// </summary>
        private State _currentState;
        private readonly StateMachine<State, Trigger> _stateMachine;

        /// <summary>
        /// Sets up the state machine before anything else can fire; the public constructor chains
        /// here first.
        /// </summary>
        private BasicInspectionViewModel()
        {
            CurrentState = State.Idle;
            // External state storage: Stateless reads state through the getter and writes through
            // the CurrentState setter, so every transition raises a property change for the view.
            _stateMachine = new StateMachine<State, Trigger>(
                    () => _currentState,
                    state => CurrentState = state
                );
            // The parameterized trigger objects must be created before the Configure calls that
            // use them in OnEntryFrom, and the Fire calls that pass arguments must use these
            // objects.
            _inspectionFailedTrigger = _stateMachine.SetTriggerParameters<InspectionResult>(Trigger.InspectionFailed);

            _unsupportedReaderTrigger = _stateMachine.SetTriggerParameters<FirmwareReleaseInfo>(Trigger.UnsupportedReader);
            _unsupportedModuleTrigger = _stateMachine.SetTriggerParameters<FirmwareReleaseInfo>(Trigger.UnsupportedModule);
            _customSNMPReaderTrigger = _stateMachine.SetTriggerParameters<FirmwareReleaseInfo>(Trigger.CustomSNMPReader);
            _stateMachine.Configure(State.Idle)
                .Permit(Trigger.StartInspection, State.Inspecting);

            // Because the outcome states are substates of Inspected, this single Permit lets
            // StartInspection leave any of them and return to Inspecting.
            _stateMachine.Configure(State.Inspected)
                .Permit(Trigger.StartInspection, State.Inspecting);

            _stateMachine.Configure(State.InspectionFailed)
                .Permit(Trigger.StartInspection, State.Inspecting)
                .OnEntryFrom(_inspectionFailedTrigger, reason => OnInspectionFailed(reason), "Display Inspection Failed");

            // OnEntry actions run on every entry into these substates, while the OnEntryFrom
            // actions below run only when entered by their parameterized trigger, which is the
            // only route into them here.
            _stateMachine.Configure(State.NotAuthorized)
                .SubstateOf(State.Inspected)
                .OnEntry(() => OnUnauthorized(), "Display Unauthorized");

            _stateMachine.Configure(State.MandatoryUpgrade)
                .SubstateOf(State.Inspected)
                .OnEntry(() => OnMandatoryUpgrade(), "Mandatory Upgrade");

            _stateMachine.Configure(State.ResumeUpgrade)
                .SubstateOf(State.Inspected)
                .OnEntry(() => OnResumeUpgrade(), "Resume Upgrade");

            _stateMachine.Configure(State.ShowReport)
                .SubstateOf(State.Inspected)
                .OnEntry(() => OnBuildReport(), "Display Report");

            _stateMachine.Configure(State.UnsupportedModule)
                .SubstateOf(State.Inspected)
                .OnEntryFrom(_unsupportedModuleTrigger, info => OnUnsupported(info), "Display Module not supported");

            _stateMachine.Configure(State.UnsupportedReader)
                .SubstateOf(State.Inspected)
                .OnEntryFrom(_unsupportedReaderTrigger, info => OnUnsupported(info), "Display Reader not supported");

            _stateMachine.Configure(State.CustomSNMPReader)
                .SubstateOf(State.Inspected)
                .OnEntryFrom(_customSNMPReaderTrigger, info => OnUnsupported(info), "Custom SNMP Reader");


            // Inspecting is the only state with transitions to the outcome states, so outcome
            // triggers fired from any other state are rejected by Stateless.
            _stateMachine.Configure(State.Inspecting)
                .OnEntryAsync(async () => await StartInspectionAsync(), "Display Inspection in progress")
                .Permit(Trigger.InspectionFailed, State.InspectionFailed)
                .Permit(Trigger.NotAuthorized, State.NotAuthorized)
                .Permit(Trigger.ResumeUpgrade, State.ResumeUpgrade)
                .Permit(Trigger.ShowReport, State.ShowReport)
                .Permit(Trigger.MandatoryUpgrade, State.MandatoryUpgrade)
                .Permit(Trigger.UnsupportedReader, State.UnsupportedReader)
                .Permit(Trigger.UnsupportedModule, State.UnsupportedModule)
                .Permit(Trigger.CustomSNMPReader, State.CustomSNMPReader);
        }


        /// <summary>
        /// Registers a callback that Stateless calls after each transition with the source,
        /// destination and trigger.
        /// </summary>
        public void OnStateTransitioned(Action<StateMachine<State, Trigger>.Transition> onTransitionAction)
        {
            _stateMachine.OnTransitioned(onTransitionAction);
        }

        /// <summary>
        /// Public setter also lets callers overwrite the backing field that the state machine reads
        /// as its state.
        /// </summary>
        public State CurrentState
        {
            get { return _currentState; }
            set { Set(() => CurrentState, ref _currentState, value); }
        }
        /// <summary>
        /// Typed trigger handles created in the private constructor; firing them with a value
        /// passes that value to the matching OnEntryFrom action.
        /// </summary>
        private readonly StateMachine<State, Trigger>.TriggerWithParameters<InspectionResult> _inspectionFailedTrigger;
        private readonly StateMachine<State, Trigger>.TriggerWithParameters<FirmwareReleaseInfo> _unsupportedReaderTrigger;
        private readonly StateMachine<State, Trigger>.TriggerWithParameters<FirmwareReleaseInfo> _unsupportedModuleTrigger;
        private readonly StateMachine<State, Trigger>.TriggerWithParameters<FirmwareReleaseInfo> _customSNMPReaderTrigger;

        /// <summary>
        /// Returns the configured states and transitions as DOT graph text built by Stateless from
        /// the machine's info.
        /// </summary>
        public string ExportDotGraph()
        {
            return Stateless.Graph.UmlDotGraph.Format(_stateMachine.GetInfo());
        }

        #endregion
    }
}
