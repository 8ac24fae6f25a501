using QuaroFen.ArtemisManager.Forms.Controls;
using QuaroFen.ArtemisManager.Interfaces;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Mvvm;
using static QuaroFen.ArtemisManager.Constants;
using SignoNoLFSoftLicenseChargingProfileName = QuaroFen.ArtemisManager.Constants.SignoNoLFSoftChargingLicenseProfileName;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Portable.Services;
using QuaroFen.ArtemisManager.Portable.ViewModel.Templates;
using PCLStorage;
using System;
using System.Collections.Generic;
using Acr.UserDialogs;
using Xamarin.Forms;
using QuaroFen.ArtemisManager.Services;
using QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.AudioVisual;
using QuaroFen.ArtemisManager;
using QuaroFen.ArtemisManager.Configuration;
using QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.Keys;
using QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.Credentials;
#if KEYPAD_CONFIGURATION
using QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.Keypad;
#endif
using GalaSoft.MvvmLight.Messaging;
using QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.CHUID;
using Plugin.Logging.Abstractions;
using Plugin.SeosAdmin.Abstractions;
using QuaroFen.Asn1.Messaging.Artemis;

namespace QuaroFen.ArtemisManager.Forms.Views.Templates
{
    public partial class TemplateListPage : BasePage
    {
        INavigator navService;
        private readonly IMessenger _messenger;
        private DeviceContext globalInfo;
        private bool _enableApply;

        /// <summary>
        /// enableApply true means online use with no popup; false means offline creation, which
        /// asks for the reader type first.
        /// </summary>
        public TemplateListPage(bool enableApply) : base()
        {
            InitializeComponent();
            this.Title = "Templates";
            this.IconImageSource = "fa-file-text-o";
            _enableApply = enableApply; // Adding or Viewing, questionaire popup to be displayed for adding
            NavigationPage.SetBackButtonTitle(this, string.Empty);
            this.navService = IoC.Get<INavigator>();
            this._messenger = IoC.Get<IMessenger>();
            this.globalInfo = IoC.Get<DeviceContext>();
            // The shared device context is reset on each construction so flags from an earlier
            // visit are not kept.
            globalInfo.IsNewTemplate = false;

            if (enableApply)
            {
                globalInfo.IsOfflineCreateTemplate = false;
            }
            else
            {
                globalInfo.IsOfflineCreateTemplate = true;
            }

            var templateDatabaseService = IoC.Get<ITemplateManagementService>();
            var userDialogs = IoC.Get<IUserDialogs>();
            templateSearchBar.TextChanged += (sender, e) =>
            {
                // Unfocusing when cleared hides the keyboard after the search text is emptied.
                if (string.IsNullOrEmpty(e.NewTextValue))
                {
                    templateSearchBar.Unfocus();
                }
            };

            var viewModel = new TemplateListViewModel(this.navService, userDialogs, templateDatabaseService, _enableApply);
            this.BindingContext = viewModel;

            // Work around to get listview height compressed to content
            viewModel.GroupedItems.CollectionChanged += (sender, e) =>
            {
                // Counts rows across all groups so the list height matches its content; recomputed
                // on every change to the grouped collection.
                var numberOfItems = 0;

                foreach (var item in viewModel.GroupedItems)
                {
                    numberOfItems += item.Count;
                }

                // On Android the offset is 1 - n, so for 3 rows of height 44 the request is 3*44 -
                // (1-3) = 134; on other platforms it is 3*44 - 1 = 131.
                int subtractionValue = Device.RuntimePlatform == "Android" ? 1 - (numberOfItems) : 1;
                templateListView.HeightRequest = ((numberOfItems) * templateListView.RowHeight) - subtractionValue;
            };
        }

        /// <summary>
        /// Any failure in the tap handler is swallowed, leaving the selection as it was.
        /// </summary>
        void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                var templateInfo = (ConfigurationTemplateInfo)e.Item;
                ((TemplateListViewModel)this.BindingContext).SelectTemplateCommand.Execute(templateInfo);
                // Clearing the selection lets the same item be tapped again.
                templateListView.SelectedItem = null;
            }
            catch(Exception){
            }
        }

        private void OnReaderTypeSelectionDone(string message)
        {
            // Unregisters first so the handler runs once per registration; a later add registers
            // again.
            _messenger.Unregister<string>(this, OnReaderTypeSelectionDone);

            if (message == "ReaderTypeSelectionDone")
            {
                CreateNewTemplate();
            }

            // Always cleared after handling, whether or not a template was created, so the
            // new-template flag does not outlive this selection.
            globalInfo.IsNewTemplate = false;
        }


        private void CreateNewTemplate()
        {
            var navService = IoC.Get<INavigator>();
            var userDialogs = IoC.Get<IUserDialogs>();
            var appSettingsService = IoC.Get<IAppSettingsService>();
            var messenger = IoC.Get<IMessenger>();

            var viewModels = new Dictionary<string, IConfigurationViewModel>();
            var hostProtocolConfiguration = new HostProtocolConfiguration();

            // Cleared before building so an online template never carries board or profile data
            // left from an earlier offline one; the offline branch sets them again below.
            globalInfo.CustomUserReaderInfo.CoreBoardInfo = null;
            globalInfo.CustomUserReaderInfo.SoftChargingProfile = null;

            // Only offline creation, reached when the page is not in apply mode, presets a board
            // revision, board type and licensing profile from the reader type picked in the option
            // popup.
            if (!_enableApply)
            {
                globalInfo.IsOfflineCreateTemplate = true;

                var coreBoardRev = new CoreBoardRev();
                var coreBoardInfo = new CoreBoardInfo();
                var coreBoardType = new CoreBoardType();
                var hardwareInfo = new HardwareInfo();
                var softChargingProfile = new SoftChargingProfile();
                var signoSoftChargingLicense = new SignoSoftChargingLicense();

                // A reader type that matches none of these branches leaves the board revision and
                // type at their defaults.
                if (appSettingsService.SelectedUserReaderTypeForTemplate == ReaderTypes.ICLASS_SE_MULTI_CLASS_SE)
                {
                    coreBoardRev.Value = CoreBoardRev.EnumType.R05;
                    coreBoardType.Value = CoreBoardType.EnumType.reader5xx;
                }

                else if (appSettingsService.SelectedUserReaderTypeForTemplate == ReaderTypes.ICLASS_SE)
                {
                    coreBoardRev.Value = CoreBoardRev.EnumType.R05;
                    coreBoardType.Value = CoreBoardType.EnumType.reader5xx;
                }
                else if (appSettingsService.SelectedUserReaderTypeForTemplate == ReaderTypes.MULTI_CLASS_SE)
                {
                    coreBoardRev.Value = CoreBoardRev.EnumType.R05;
                    coreBoardType.Value = CoreBoardType.EnumType.reader5xx;
                }
                else if (appSettingsService.SelectedUserReaderTypeForTemplate == ReaderTypes.SE_EXPRESS)
                {
                    coreBoardRev.Value = CoreBoardRev.EnumType.R06;
                    coreBoardType.Value = CoreBoardType.EnumType.reader5xx;

                    // The two checks here are separate if chains, so a profile matching neither
                    // chain leaves the soft charging profile empty.
                    if (appSettingsService.SelectedUserSCProfileTypeForTemplate == ReaderProfiles.RAPTOR_SEOS_ONLY_PROFILE)
                    {
                        softChargingProfile.CurrentSoftChargingProfile = "301D300E800485B392BCA1060A01020A0115300B80044C87F761A1030A0102";
                    }
                    else if (appSettingsService.SelectedUserSCProfileTypeForTemplate == ReaderProfiles.RAPTOR_SEOS_MOBILE_BLE_NFC_ONLY)
                    {
                        softChargingProfile.CurrentSoftChargingProfile = "3020300E800485B392BCA1060A01020A0115300E80044C87F761A1060A01020A0115";
                    }

                    if (appSettingsService.SelectedUserSCProfileTypeForTemplate == ReaderProfiles.RAPTOR_SEOS_CSN)
                    {
                        softChargingProfile.CurrentSoftChargingProfile = "302A300E800485B392BCA1060A01020A0115300B80044C87F761A1030A0102300B800487554C40A1030A0102";
                    }
                    else if (appSettingsService.SelectedUserSCProfileTypeForTemplate == ReaderProfiles.RAPTOR_SEOS_MOBILE_BLE_NFC_and_CSN)
                    {
                        softChargingProfile.CurrentSoftChargingProfile = "302D300E800485B392BCA1060A01020A0115300E80044C87F761A1060A01020A0115300B800487554C40A1030A0102";
                    }
                }
                else if (appSettingsService.SelectedUserReaderTypeForTemplate == ReaderTypes.ELBETO_SIGNO)
                {
                    coreBoardRev.Value = CoreBoardRev.EnumType.R08;
                    coreBoardType.Value = CoreBoardType.EnumType.reader5xx;
                    globalInfo.CustomUserReaderInfo.SignoReaderType = SignoType.Signo25K;

                    // A profile outside these four leaves the license name and digest unset.
                    if (appSettingsService.SelectedUserSCProfileTypeForTemplate == ReaderProfiles.STINGRAY_SEOS_PROFILE)
                    {
                        signoSoftChargingLicense.SoftChargingProfileName = SignoSoftChargingLicenseProfileName.SEOS_Profile;
                        signoSoftChargingLicense.SHA1DigestInfo = "DD91284629382773719BCB4FACA7994C9F5AB2B6";
                    }
                    else if (appSettingsService.SelectedUserSCProfileTypeForTemplate == ReaderProfiles.STINGRAY_SMART_PROFILE)
                    {
                        signoSoftChargingLicense.SoftChargingProfileName = SignoSoftChargingLicenseProfileName.Smart_Profile;
                        signoSoftChargingLicense.SHA1DigestInfo = "29746F554CE2BF81E4BD0FA51AAC855EC0ECA9C0";
                    }
                    else if (appSettingsService.SelectedUserSCProfileTypeForTemplate == ReaderProfiles.STINGRAY_STANDARD_PROFILE)
                    {
                        signoSoftChargingLicense.SoftChargingProfileName = SignoSoftChargingLicenseProfileName.Standard_Profile;
                        signoSoftChargingLicense.SHA1DigestInfo = "EF6CE6DE42CD8F0DCD8A5789BE7EACB0BF06D4F6";
                    }
                    else if (appSettingsService.SelectedUserSCProfileTypeForTemplate == ReaderProfiles.STINGRAY_CUSTOM_PROFILE)
                    {
                        signoSoftChargingLicense.SoftChargingProfileName = SignoSoftChargingLicenseProfileName.Custom_Profile;
                        signoSoftChargingLicense.SHA1DigestInfo = "33B8574864655E9E8991207091870515C3BF24A6";
                    }
                }
                else if (appSettingsService.SelectedUserReaderTypeForTemplate == ReaderTypes.ELBETO_SIGNO_NO_LF)
                {
                    coreBoardRev.Value = CoreBoardRev.EnumType.R08;
                    coreBoardType.Value = CoreBoardType.EnumType.reader5xx;
                    globalInfo.CustomUserReaderInfo.SignoReaderType = SignoType.Signo25K;

                    // These profiles share the license fields of the other reader type but take
                    // names from their own enum.
                    if (appSettingsService.SelectedUserSCProfileTypeForTemplate == ReaderProfiles.Priority_SEOS_Profile)
                    {
                        signoSoftChargingLicense.SoftChargingProfileName = SignoNoLFSoftLicenseChargingProfileName.Priority_SEOS_Profile;
                        signoSoftChargingLicense.SHA1DigestInfo = "DD91284629382773719BCB4FACA7994C9F5AB2B6";
                    }
                    else if (appSettingsService.SelectedUserSCProfileTypeForTemplate == ReaderProfiles.Priority_Smart_Profile)
                    {
                        signoSoftChargingLicense.SoftChargingProfileName = SignoNoLFSoftLicenseChargingProfileName.Priority_Smart_Profile;
                        signoSoftChargingLicense.SHA1DigestInfo = "29746F554CE2BF81E4BD0FA51AAC855EC0ECA9C0";
                    }
                    else if (appSettingsService.SelectedUserSCProfileTypeForTemplate == ReaderProfiles.Priority_Standard_Profile)
                    {
                        signoSoftChargingLicense.SoftChargingProfileName = SignoNoLFSoftLicenseChargingProfileName.Priority_Standard_Profile;
                        signoSoftChargingLicense.SHA1DigestInfo = "C737650067745F5B8715AC15499465BEAA384256";
                    }
                    else if (appSettingsService.SelectedUserSCProfileTypeForTemplate == ReaderProfiles.Priority_Custom_Profile)
                    {
                        signoSoftChargingLicense.SoftChargingProfileName = SignoNoLFSoftLicenseChargingProfileName.Priority_Custom_Profile;
                        signoSoftChargingLicense.SHA1DigestInfo = "66DBE7BA96C4BB64A6D980E6EE881D11CDF27FF2";
                    }
                }

                coreBoardInfo.BoardRev = coreBoardRev;
                coreBoardInfo.BoardType = coreBoardType;
                // BLE is always enabled for offline templates; keypad and LF follow the app
                // settings and are otherwise left at their default.
                hardwareInfo.BLE = FeatureState.HasSupport;
                if (appSettingsService.KeyPadSupport)
                {
                    hardwareInfo.Keypad = FeatureState.HasSupport;
                }
                if (appSettingsService.LFSupport)
                {
                    hardwareInfo.LF = FeatureState.HasSupport;
                }

                hardwareInfo.CoreBoardInfo = coreBoardInfo;

                // The board info object set here is the same instance as the one held by the
                // hardware info.
                globalInfo.CustomUserReaderInfo.CoreBoardInfo = coreBoardInfo;
                globalInfo.CustomUserReaderInfo.SoftChargingProfile = softChargingProfile;
                globalInfo.CustomUserReaderInfo.HardwareInfo = hardwareInfo;
                globalInfo.CustomUserReaderInfo.SignoSCLicense = signoSoftChargingLicense;
            }

            // AudioVisual
            var ledIdleColorVm = new LedIdleColorViewModel(true, navService, new DefaultLedColorConfiguration(), globalInfo);

            // Customer Options
            var csnOutputConfigurationVm = new Portable.ViewModel.Configuration.CustomerOptions.CSNOutputConfigurationViewModel(true, navService,
                new CSNOutputConfiguration());
            var intelligentPowerManagementVm = new Portable.ViewModel.Configuration.CustomerOptions.IntelligentPowerManagementViewModel(true, navService,
                new IntelligentPowerManagementConfiguration());
            var metalTuningVm = new Portable.ViewModel.Configuration.CustomerOptions.MetalTuningViewModel(true, navService, new MetalTuningConfiguration());
            var velocityCheckVm = new Portable.ViewModel.Configuration.CustomerOptions.VelocityCheckViewModel(true, navService, new VelocityCheckingConfiguration());

            // Controller
            var credentialVM = new Portable.ViewModel.Configuration.AudioVisual.CredentialReadViewModel(true, navService, new CredentialReadAVConfiguration(), globalInfo);
            // The host protocol configuration is shared with the keypad view model below, which
            // reads its OSDP enabled state once at construction.
            // No device context: a template built here is for no connected reader, so the view
            // model keeps the OSDP section and the editable flag as given.
            var hostProtocolVM = new Portable.ViewModel.Configuration.Controller.HostProtocolViewModel(true, navService, hostProtocolConfiguration, null);

            // Keys must be unique, since Dictionary.Add throws on a duplicate.
            viewModels.Add("LedIdleColorPageKey", ledIdleColorVm);
            viewModels.Add("CSNOutputConfigurationPageKey", csnOutputConfigurationVm);
            viewModels.Add("EMProximityOutputConfigurationPageKey", new Portable.ViewModel.Configuration.CustomerOptions.EMProximityOutputConfigurationViewModel(true, navService,
                new EMProximityOutputConfiguration()));
            viewModels.Add("IntelligentPowerManagementPageKey", intelligentPowerManagementVm);
            viewModels.Add("MetalTuningPageKey", metalTuningVm);
            viewModels.Add("VelocityCheckPageKey", velocityCheckVm);
            viewModels.Add("CredentialReadPageKey", credentialVM);
            viewModels.Add("HostProtocolPageKey", hostProtocolVM);

            // AudioVisual list
            var audioVisualViewModel = new AudioVisualListViewModel(true, navService, viewModels);
            // The list view models receive the same dictionary, so entries they need must be added
            // before them or after as the lists require.
            viewModels.Add("AudioVisualListPageKey", audioVisualViewModel);

            // Customer options
            var customerOptionsVM = new Portable.ViewModel.Configuration.OptionalSettingsViewModel(true, navService, viewModels, globalInfo);
            viewModels.Add("OptionalSettingsListPageKey", customerOptionsVM);

            // BLE
            var operationalSettingsVM = new Portable.ViewModel.Configuration.BLE.OperationalSettingsViewModel(true, navService,
                new BLEOperationalSettingsConfiguration(new BleModule.ConfigurationParameters(globalInfo)), messenger, globalInfo);
            viewModels.Add("OperationalSettingsPageKey", operationalSettingsVM);
            var elbetoMobileAccessVM = new ELBETOMobileAccessViewModel(true, navService, userDialogs, new ELBETOMobileAccessConfiguration(), messenger, globalInfo);
            viewModels.Add("ELBETOMobileAccessPageKey", elbetoMobileAccessVM);

            // Keys
            var keysVM = new KeysViewModel(true, navService, userDialogs, new KeysConfiguration(), messenger, globalInfo);
            viewModels.Add("KeysPageKey", keysVM);
            // The OSDP flag is passed by value, so later changes on the host protocol screen do
            // not reach this view model.
            // KeypadConfigurationViewModel is built only with KEYPAD_CONFIGURATION: it is written for
            // another version of KeyPadConfiguration, so templates come without the keypad editor.
#if KEYPAD_CONFIGURATION
            var keypadVM = new KeypadConfigurationViewModel(true, navService, new KeyPadConfiguration(), hostProtocolConfiguration.OSDPConfiguration.Props.IsEnabled, globalInfo);
            viewModels.Add("KeypadPageKey", keypadVM);
#endif

            // CHUID
            var chuidVM = new CHUIDConfigViewmodel(true, navService, new CHUIDConfiguration());
            viewModels.Add("CHUIDConfigPageKey", chuidVM);

            // Create a new page
            var buildTemplatePage = new BuildTemplatePage();

            // Create navigation page to put in the modal nav stack
            var buildTemplateNavigationPage = new RMNavigationPage(buildTemplatePage);

            // Load viewmodels into the page's viewmodel
            (buildTemplatePage.BindingContext as BuildTemplateViewModel).LoadViewModels(viewModels);

            // Not awaited; the method returns while the modal is still being pushed.
            this.Navigation.PushModalAsync(buildTemplateNavigationPage);
        }

        private async void OnAddClicked(object sender, EventArgs e)
        {
            // Set before either path so the creation flow sees a new template;
            // OnReaderTypeSelectionDone resets it.
            globalInfo.IsNewTemplate = true;
            if (_enableApply)
            {
                globalInfo.IsOfflineCreateTemplate = false;
                // In apply mode no reader type is asked for, so creation starts at once.
                OnReaderTypeSelectionDone("ReaderTypeSelectionDone");
            }
            else
            {
                globalInfo.IsOfflineCreateTemplate = true;
                // Registration must precede the popup so its completion message is received.
                _messenger.Register<string>(this, OnReaderTypeSelectionDone);
                await navService.PushModalAsync("TemplateOptionPopupPageKey", null, true, true);
            }
        }
    }
}
