/*
 * Backs a popup where the user picks a reader type for a template, then a profile for that type
 * and whether keypad support is on. Each choice is written straight into IAppSettingsService as it
 * changes, not when the user confirms. The constructor seeds the settings with ICLASS_SE defaults
 * and puts one reader-type item, one profile item and one keypad item into the three collections
 * the view binds to. Changing the reader type rebuilds the profile list and the profile item,
 * rewrites the stored reader type, profile and LFSupport, and re-evaluates OKCommand. OKCommand
 * closes the modal and then sends "ReaderTypeSelectionDone", while CloseCommand only closes it.
 */
using System.Collections.Specialized;
using GalaSoft.MvvmLight.Messaging;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.Models;
using Xamarin.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime;
using System.Threading.Tasks;
using static QuaroFen.ArtemisManager.Constants;
using static QuaroFen.ArtemisManager.Constants.ReaderTypes;
using static QuaroFen.ArtemisManager.Constants.ReaderProfiles;
using AppResources = QuaroFen.ArtemisManager.Portable.ResX.AppResources;

namespace QuaroFen.ArtemisManager.Portable.ViewModel.Templates
{
    /// <summary>
    /// view model class for TemplateOptionPopupView
    /// </summary>
    public class TemplateOptionPopupViewModel : BaseViewModel
    {
        private readonly ObservableRangeCollection<BooleanItem> readersList = new ObservableRangeCollection<BooleanItem>();
        private readonly ObservableRangeCollection<BooleanItem> revFReadersList = new ObservableRangeCollection<BooleanItem>();
        private readonly ObservableRangeCollection<MultiChoiceItem> readerTypes = new ObservableRangeCollection<MultiChoiceItem>();
        /// <summary>
        /// Not readonly because the SoftChargingProfileTypes setter can replace it, and that setter
        /// raises no change notification. The collection is only swapped in the constructor, before
        /// any binding could read it; reader-type changes clear and refill it in place.
        /// </summary>
        private ObservableRangeCollection<MultiChoiceItem> softChargingProfileTypes = new ObservableRangeCollection<MultiChoiceItem>();
        /// <summary>
        /// Holds the single keyPadItem built in the constructor.
        /// </summary>
        private readonly ObservableRangeCollection<BooleanItem> keypadOptions = new ObservableRangeCollection<BooleanItem>();

        /// <summary>
        /// Both commands are created lazily on first read of their property and then cached, so
        /// every caller, including the reader-type handler's RaiseCanExecuteChanged, works on the
        /// same instance.
        /// </summary>
        private AsyncRelayCommand okCommand;
        private AsyncRelayCommand closeCommand;
        private readonly INavigator navigationService;
        private readonly IMessenger messenger;
        private readonly DeviceContext deviceContext;
        private readonly IAppSettingsService appSettingsService;

        /// <summary>
        /// The seven reader types offered, in the order handed to the reader-type MultiChoiceItem;
        /// each value has its own branch in the reader-type handler.
        /// </summary>
        public List<string> readerTypeList;
        /// <summary>
        /// Profiles allowed for the current reader type, replaced by every handled reader-type
        /// branch. okValidation checks the stored profile against it, and it is copied into
        /// SoftChargingProfileTypesList after each change.
        /// </summary>
        public List<string> softChargingProfileList;

        /// <summary>
        /// The one reader-type item; its PropertyChanged handler drives every other change in this
        /// class.
        /// </summary>
        private MultiChoiceItem _readerType = null;
        /// <summary>
        /// Always points at the profile item currently in SoftChargingProfileTypes. Each handled
        /// reader-type branch replaces it, and the default branch disables whichever item is
        /// current.
        /// </summary>
        private MultiChoiceItem softChargingProfileType = null;
        /// <summary>
        /// Lives for the whole view model; reader-type changes only toggle its Enabled and
        /// Selected, and its own handler writes KeyPadSupport.
        /// </summary>
        private BooleanItem keyPadItem = null;
        private List<string> _SoftChargingProfileTypesList;
        private string _SelectedSoftChargingProfileTypes;

        /// <summary>
        /// Readers type options property
        /// </summary>
        public ObservableRangeCollection<BooleanItem> ReadersList
        {
            get { return readersList; }
        }

		/// <summary>
		/// Readers type options property
		/// </summary>
		public ObservableRangeCollection<BooleanItem> RevFReadersList
		{
			get { return revFReadersList; }
		}

		public ObservableRangeCollection<MultiChoiceItem> ReaderTypes
        {
            get { return this.readerTypes; }
        }

        public ObservableRangeCollection<MultiChoiceItem> SoftChargingProfileTypes
        {
            get { return this.softChargingProfileTypes; }
            set { this.softChargingProfileTypes = value; }
        }
        public ObservableRangeCollection<BooleanItem> KeypadOptions
        {
            get { return this.keypadOptions; }
        }

        /// <summary>
        /// Reassigned at the end of every reader-type change with the list for that type, raising a
        /// change notification so bindings pick up the new choices.
        /// </summary>
        public List<string> SoftChargingProfileTypesList
        {
            get { return _SoftChargingProfileTypesList; }
            set
            {
                _SoftChargingProfileTypesList = value;
                RaisePropertyChanged(nameof(SoftChargingProfileTypesList));
            }
        }
        public string SelectedSoftChargingProfileTypes
        {
            get { return _SelectedSoftChargingProfileTypes; }
            set
            {
                // Storing the raw value first, then routing it through
                // setSelectedSoftChargingProfile as a plain string. A null value leaves the stored
                // profile alone, and a string matching no known profile stores "".
                _SelectedSoftChargingProfileTypes = value;
                setSelectedSoftChargingProfile(_SelectedSoftChargingProfileTypes);
                RaisePropertyChanged(nameof(SelectedSoftChargingProfileTypes));
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TemplateOptionPopupViewModel"/> class.
        /// </summary>
        /// <param name="navigationService">navigation service</param>
        /// <param name="messenger">messenger service</param>
        /// <param name="deviceContext">device context</param>
        /// <param name="appSettingsService">settings service</param>
        public TemplateOptionPopupViewModel(INavigator navigationService, IMessenger messenger, DeviceContext deviceContext, IAppSettingsService appSettingsService)
        {
            this.navigationService = navigationService;
            this.messenger = messenger;
            this.deviceContext = deviceContext;
            this.appSettingsService = appSettingsService;

            // The seven choices are the keys of the reader-type switch below; a value added here
            // with no matching case falls into its default branch.
            readerTypeList = new List<String>() { ICLASS_SE, MULTI_CLASS_SE, SE_EXPRESS, ELBETO_SIGNO, ELBETO_SIGNO_NO_LF, ELBETO_SIGNO_EXPRESS, ELBETO_SIGNO_EXPRESS_TM };
            // Starts with only REVE_NOT_APPLICABLE, matching the ICLASS_SE default chosen below.
            softChargingProfileList = new List<String>() { REVE_NOT_APPLICABLE };

            // ICLASS_SE is passed as the preselected entry; the settings written just below mirror
            // that choice by hand.
            _readerType = new MultiChoiceItem(AppResources.readerTypeText, readerTypeList, ICLASS_SE, true);
            keyPadItem = new BooleanItem(AppResources.keypadOptionText, true, false);

            // Replaces the field's initial collection before anything is added or bound.
            SoftChargingProfileTypes = new ObservableRangeCollection<MultiChoiceItem>();
            // by default selecting iClass SE for reader type
            appSettingsService.SelectedUserReaderTypeForTemplate = ICLASS_SE;
            // Empty profile plus both flags off is the same state the ICLASS_SE branch writes, so
            // the settings already agree with the preselected reader type before any change event.
            appSettingsService.SelectedUserSCProfileTypeForTemplate = string.Empty;
            appSettingsService.KeyPadSupport = false;
            appSettingsService.LFSupport = false;

            // Runs on every PropertyChanged from the reader-type item and reads its SelectedItem
            // each time. Each handled type rewrites the stored reader type, profile and LFSupport,
            // swaps in a new profile item, and sets keypad availability.
            _readerType.PropertyChanged += (sender, args) =>
            {
                string selectedType = ((MultiChoiceItem)sender).SelectedItem;
                switch (selectedType)
                {
                    // ICLASS_SE and MULTI_CLASS_SE get a disabled one-entry profile item and
                    // attach no handler to it, so the stored profile stays empty for them.
                    case ICLASS_SE:
                        softChargingProfileList = new List<String>() { REVE_NOT_APPLICABLE};
                        SoftChargingProfileTypes.Clear();
                        // Clearing the collection before adding means SoftChargingProfileTypes
                        // holds exactly one item after each branch.
                        softChargingProfileType = new MultiChoiceItem(AppResources.softCahrgingProfile, softChargingProfileList, REVE_NOT_APPLICABLE, false);
                        softChargingProfileType.Enabled = false;
                        SoftChargingProfileTypes.AddRange(new MultiChoiceItem[] { softChargingProfileType });

                        // The stored profile is cleared here, as at startup.
                        appSettingsService.SelectedUserReaderTypeForTemplate = ICLASS_SE;
                        appSettingsService.SelectedUserSCProfileTypeForTemplate = string.Empty;
                        appSettingsService.LFSupport = false;
                        keyPadItem.Enabled = true;

                        break;
                    case MULTI_CLASS_SE:
                        softChargingProfileList = new List<String>() { REVE_NOT_APPLICABLE};
                        SoftChargingProfileTypes.Clear();
                        softChargingProfileType = new MultiChoiceItem(AppResources.softCahrgingProfile, softChargingProfileList, REVE_NOT_APPLICABLE, false);
                        softChargingProfileType.Enabled = false;
                        SoftChargingProfileTypes.AddRange(new MultiChoiceItem[] { softChargingProfileType });

                        appSettingsService.SelectedUserReaderTypeForTemplate = MULTI_CLASS_SE;
                        appSettingsService.SelectedUserSCProfileTypeForTemplate = string.Empty;
                        // MULTI_CLASS_SE and ELBETO_SIGNO are the only reader types that turn
                        // LFSupport on. Every other branch turns it off.
                        appSettingsService.LFSupport = true;
                        // The keypad stays available for this type; it is not deselected.
                        keyPadItem.Enabled = true;

                        break;

                    case ELBETO_SIGNO_EXPRESS:
					// This branch lists four profiles and preselects Seos_Only_Profile; its inline
					// handler maps each of them to the same stored value
					// setSelectedSoftChargingProfile would.
					appSettingsService.SelectedUserReaderTypeForTemplate = ELBETO_SIGNO_EXPRESS;
					softChargingProfileList = new List<String>() { SignoExpressCredentialProfile.Seos_Only_Profile,
							SignoExpressCredentialProfile.Seos_Ble_Profile, SignoExpressCredentialProfile.Seos_Csn_Profile , SignoExpressCredentialProfile.Seos_Csn_Ble_Profile};
						softChargingProfileType = new MultiChoiceItem(AppResources.softCahrgingProfile, softChargingProfileList, SignoExpressCredentialProfile.Seos_Only_Profile, true);
						SoftChargingProfileTypes.Clear();
						// The handler is attached to the new item only, so selections made on it
						// go to settings; older items already removed from the collection keep
						// their handlers.
						softChargingProfileType.PropertyChanged += (sender, args) =>
						{
							string selectedItem = ((MultiChoiceItem)sender).SelectedItem;
							switch (selectedItem)
							{
								case string s when s == SignoExpressCredentialProfile.Seos_Csn_Profile:
									appSettingsService.SelectedUserSCProfileTypeForTemplate =SignoExpressCredentialProfile.Seos_Csn_Profile;
									break;
								case string s when s == SignoExpressCredentialProfile.Seos_Only_Profile:
									appSettingsService.SelectedUserSCProfileTypeForTemplate = SignoExpressCredentialProfile.Seos_Only_Profile;
									break;
								case string s when s == SignoExpressCredentialProfile.Seos_Ble_Profile:
									appSettingsService.SelectedUserSCProfileTypeForTemplate =SignoExpressCredentialProfile.Seos_Ble_Profile;
									break;
								case string s when s == SignoExpressCredentialProfile.Seos_Csn_Ble_Profile:
									appSettingsService.SelectedUserSCProfileTypeForTemplate = SignoExpressCredentialProfile.Seos_Csn_Ble_Profile;
									break;
								default:
									appSettingsService.SelectedUserSCProfileTypeForTemplate = "";
									break;
							}
						};
						SoftChargingProfileTypes.AddRange(new MultiChoiceItem[] { softChargingProfileType });
						softChargingProfileType.Enabled = true;
						// The default profile is written directly to settings after the item is
						// built, so the stored profile matches the preselected entry whether or
						// not the item's handler has fired.
						appSettingsService.LFSupport = false;

                        //by default selecting Seos Only profile
                        appSettingsService.SelectedUserSCProfileTypeForTemplate = SignoExpressCredentialProfile.Seos_Only_Profile;
                        // Deselecting the keypad goes through keyPadItem, whose constructor
                        // handler is what writes KeyPadSupport; these branches never set
                        // KeyPadSupport themselves. Disabling it keeps it off for this reader
                        // type.
                        keyPadItem.Selected = false;
                        keyPadItem.Enabled = false;
						break;
                    // Only one profile is offered here, so it is preselected and also written to
                    // settings as the stored profile.
                    case ELBETO_SIGNO_EXPRESS_TM:
                        appSettingsService.SelectedUserReaderTypeForTemplate = ELBETO_SIGNO_EXPRESS_TM;
                        softChargingProfileList = new List<String>() { SignoExpressCredentialProfile.Seos_Csn_Ble_Profile };
                        softChargingProfileType = new MultiChoiceItem(AppResources.softCahrgingProfile, softChargingProfileList, SignoExpressCredentialProfile.Seos_Csn_Ble_Profile, true);
                        SoftChargingProfileTypes.Clear();
                        // Uses the shared setSelectedSoftChargingProfile rather than an inline
                        // switch; that method also knows Seos_Csn_Ble_Profile.
                        softChargingProfileType.PropertyChanged += (sender, args) => setSelectedSoftChargingProfile(sender);
                        SoftChargingProfileTypes.AddRange(new MultiChoiceItem[] { softChargingProfileType });
                        softChargingProfileType.Enabled = true;
                        appSettingsService.LFSupport = false;
                        //by default selecting Seos CSN BLE profile
                        appSettingsService.SelectedUserSCProfileTypeForTemplate = SignoExpressCredentialProfile.Seos_Csn_Ble_Profile;
                        keyPadItem.Selected = false;
                        keyPadItem.Enabled = false;
                        break;

                    // Offers the four STINGRAY profiles with STINGRAY_SEOS_PROFILE preselected,
                    // and leaves the keypad enabled without changing its selection.
                    case ELBETO_SIGNO:
                        appSettingsService.SelectedUserReaderTypeForTemplate = ELBETO_SIGNO;
                        softChargingProfileList = new List<String>() { ReaderProfiles.STINGRAY_SEOS_PROFILE,ReaderProfiles.STINGRAY_SMART_PROFILE, ReaderProfiles.STINGRAY_STANDARD_PROFILE,ReaderProfiles.STINGRAY_CUSTOM_PROFILE };
                        softChargingProfileType = new MultiChoiceItem(AppResources.softCahrgingProfile, softChargingProfileList, ReaderProfiles.STINGRAY_SEOS_PROFILE, true);
                        SoftChargingProfileTypes.Clear();
                        softChargingProfileType.PropertyChanged += (sender, args) =>
                        {
                            string selectedItem = ((MultiChoiceItem)sender).SelectedItem;
                            switch (selectedItem)
                            {
                                case ReaderProfiles.STINGRAY_SEOS_PROFILE:
                                    appSettingsService.SelectedUserSCProfileTypeForTemplate = ReaderProfiles.STINGRAY_SEOS_PROFILE;
                                    break;
                                case ReaderProfiles.STINGRAY_SMART_PROFILE:
                                    appSettingsService.SelectedUserSCProfileTypeForTemplate = ReaderProfiles.STINGRAY_SMART_PROFILE;
                                    break;
                                case ReaderProfiles.STINGRAY_STANDARD_PROFILE:
                                    appSettingsService.SelectedUserSCProfileTypeForTemplate = ReaderProfiles.STINGRAY_STANDARD_PROFILE;
                                    break;
                                case ReaderProfiles.STINGRAY_CUSTOM_PROFILE:
                                    appSettingsService.SelectedUserSCProfileTypeForTemplate = ReaderProfiles.STINGRAY_CUSTOM_PROFILE;
                                    break;
                                default:
                                    appSettingsService.SelectedUserSCProfileTypeForTemplate = "";
                                    break;
                            }
                        };
                        SoftChargingProfileTypes.AddRange(new MultiChoiceItem[] { softChargingProfileType });
                        softChargingProfileType.Enabled = true;
                        // Turns LFSupport on for this reader type, while ELBETO_SIGNO_NO_LF below
                        // turns it off.
                        appSettingsService.LFSupport = true;
                        //by default selecting SeosProfile
                        appSettingsService.SelectedUserSCProfileTypeForTemplate = ReaderProfiles.STINGRAY_SEOS_PROFILE;
                        keyPadItem.Enabled = true;
						break;

                    // Same shape as ELBETO_SIGNO but with the Priority profile set and LFSupport
                    // off.
                    case ELBETO_SIGNO_NO_LF:
                        appSettingsService.SelectedUserReaderTypeForTemplate = ELBETO_SIGNO_NO_LF;
                        softChargingProfileList = new List<String>() { ReaderProfiles.Priority_SEOS_Profile ,ReaderProfiles.Priority_Smart_Profile, ReaderProfiles.Priority_Standard_Profile,ReaderProfiles.Priority_Custom_Profile};
                        softChargingProfileType = new MultiChoiceItem(AppResources.softCahrgingProfile, softChargingProfileList, ReaderProfiles.Priority_SEOS_Profile, true);
                        SoftChargingProfileTypes.Clear();
                        softChargingProfileType.PropertyChanged += (sender, args) =>
                        {
                            string selectedItem = ((MultiChoiceItem)sender).SelectedItem;
                            switch (selectedItem)
                            {
                                case ReaderProfiles.Priority_SEOS_Profile:
                                    appSettingsService.SelectedUserSCProfileTypeForTemplate = ReaderProfiles.Priority_SEOS_Profile;
                                    break;
                                case ReaderProfiles.Priority_Smart_Profile:
                                    appSettingsService.SelectedUserSCProfileTypeForTemplate = ReaderProfiles.Priority_Smart_Profile;
                                    break;
                                case ReaderProfiles.Priority_Standard_Profile:
                                    appSettingsService.SelectedUserSCProfileTypeForTemplate = ReaderProfiles.Priority_Standard_Profile;
                                    break;
                                case ReaderProfiles.Priority_Custom_Profile:
                                    appSettingsService.SelectedUserSCProfileTypeForTemplate = ReaderProfiles.Priority_Custom_Profile;
                                    break;
                                default:
                                    appSettingsService.SelectedUserSCProfileTypeForTemplate = "";
                                    break;
                            }
                        };
                        SoftChargingProfileTypes.AddRange(new MultiChoiceItem[] { softChargingProfileType });
                        softChargingProfileType.Enabled = true;
                        appSettingsService.LFSupport = false;
                        //by default selecting SeosProfile
                        appSettingsService.SelectedUserSCProfileTypeForTemplate = ReaderProfiles.Priority_SEOS_Profile;
                        keyPadItem.Enabled = true;
                        break;

                    // SE_EXPRESS offers the four RAPTOR profiles; unlike the other branches it
                    // clears the collection before building the new item, which changes nothing
                    // visible. Like the two Signo Express types, it deselects and disables the
                    // keypad.
                    case SE_EXPRESS:
                        appSettingsService.SelectedUserReaderTypeForTemplate = SE_EXPRESS;
                        softChargingProfileList = new List<String>() { ReaderProfiles.RAPTOR_SEOS_ONLY_PROFILE, ReaderProfiles.RAPTOR_SEOS_MOBILE_BLE_NFC_ONLY, ReaderProfiles.RAPTOR_SEOS_CSN, ReaderProfiles.RAPTOR_SEOS_MOBILE_BLE_NFC_and_CSN};
                        SoftChargingProfileTypes.Clear();
                        softChargingProfileType = new MultiChoiceItem(AppResources.softCahrgingProfile, softChargingProfileList, ReaderProfiles.RAPTOR_SEOS_ONLY_PROFILE, true);
                        softChargingProfileType.PropertyChanged += (sender, args) =>
                        {
                            string selectedItem = ((MultiChoiceItem)sender).SelectedItem;
                            switch (selectedItem)
                            {
                                case ReaderProfiles.RAPTOR_SEOS_ONLY_PROFILE:
                                    appSettingsService.SelectedUserSCProfileTypeForTemplate = ReaderProfiles.RAPTOR_SEOS_ONLY_PROFILE;
                                    break;
                                case ReaderProfiles.RAPTOR_SEOS_MOBILE_BLE_NFC_ONLY:
                                    appSettingsService.SelectedUserSCProfileTypeForTemplate = ReaderProfiles.RAPTOR_SEOS_MOBILE_BLE_NFC_ONLY;
                                    break;
                                case ReaderProfiles.RAPTOR_SEOS_MOBILE_BLE_NFC_and_CSN:
                                    appSettingsService.SelectedUserSCProfileTypeForTemplate = ReaderProfiles.RAPTOR_SEOS_MOBILE_BLE_NFC_and_CSN;
                                    break;
                                case ReaderProfiles.RAPTOR_SEOS_CSN:
                                    appSettingsService.SelectedUserSCProfileTypeForTemplate = ReaderProfiles.RAPTOR_SEOS_CSN;
                                    break;
                                default:
                                    appSettingsService.SelectedUserSCProfileTypeForTemplate = "";
                                    break;
                            }
                        };
                        SoftChargingProfileTypes.AddRange(new MultiChoiceItem[] { softChargingProfileType });
                        softChargingProfileType.Enabled = true;
                        appSettingsService.LFSupport = false;
                        //by default selecting Seos Only profile
                        appSettingsService.SelectedUserSCProfileTypeForTemplate = ReaderProfiles.RAPTOR_SEOS_ONLY_PROFILE;
                        keyPadItem.Selected = false;
                        keyPadItem.Enabled = false;
                        break;
                    // Reached for any SelectedItem not listed above, including null.
                    // softChargingProfileList and the stored profile are left as they were, and
                    // the current profile item is only disabled.
                    default:
                        softChargingProfileType.Enabled = false;
                        appSettingsService.SelectedUserReaderTypeForTemplate = string.Empty;
                        appSettingsService.LFSupport = false;
                        break;
                }
                // Shared by every branch, including the default one, which republishes the
                // unchanged list.
                this.SoftChargingProfileTypesList = softChargingProfileList;
                // The reader-type change can flip okValidation's result, so the OK button's state
                // is re-queried here.
                OKCommand.RaiseCanExecuteChanged();
            };

            // ReaderTypes ends up with this single item.
            ReaderTypes.AddRange(new MultiChoiceItem[] { _readerType }, NotifyCollectionChangedAction.Add);

            // The initial profile item is built by hand to match ICLASS_SE, because the
            // reader-type handler was attached after _readerType was created and has not run yet.
            softChargingProfileType = new MultiChoiceItem(AppResources.softCahrgingProfile, softChargingProfileList, REVE_NOT_APPLICABLE, true);
            softChargingProfileType.Enabled = false;
            // Unlike the ICLASS_SE branch's item, this one gets the shared profile handler.
            softChargingProfileType.PropertyChanged += (sender, args) => setSelectedSoftChargingProfile(sender);
            SoftChargingProfileTypes.AddRange(new MultiChoiceItem[] { softChargingProfileType }, NotifyCollectionChangedAction.Add);

            // The only place KeyPadSupport follows the UI: any PropertyChanged on keyPadItem
            // copies its current Selected value into settings.
            keyPadItem.PropertyChanged += (sender, args) =>
            {
                bool value = ((BooleanItem)sender).Selected;
                appSettingsService.KeyPadSupport = value;
            };
            KeypadOptions.AddRange(new BooleanItem[] { keyPadItem }, NotifyCollectionChangedAction.Add);
        }


        /// <summary>
        /// Invoked when this page is about to be displayed. 
        /// </summary>
        public override void OnActivate()
        {
            // Only defers to the base activation; the popup's state is all set up in the
            // constructor.
            base.OnActivate();
        }

        /// <summary>
        /// Closes the modal before notifying. Recipients registered for string messages on this
        /// messenger receive "ReaderTypeSelectionDone" after the pop has been awaited.
        /// </summary>
        private async Task showCardTemplateChoiceDialog()
        {
            await this.navigationService.PopModalAsync(true);
            messenger.Send("ReaderTypeSelectionDone");
		}

        /// <summary>
        /// get the close command
       /// </summary>
        public AsyncRelayCommand CloseCommand
        {
            get
            {
                // Closing only pops the modal. Settings already written while the user changed
                // selections stay as they are, and no message is sent.
                return closeCommand ?? (closeCommand = new AsyncRelayCommand(
                    async () =>
                    {
                        await this.navigationService.PopModalAsync(true);
                    }));
            }
        }

        /// <summary>
        /// Get the ok command
        /// </summary>
        public AsyncRelayCommand OKCommand
        {
            get
            {
                // Execution goes through showCardTemplateChoiceDialog. Availability needs both
                // IsNotBusy from the base view model and okValidation.
                return okCommand ?? (okCommand = new AsyncRelayCommand(
                    async () =>
                    {
                        await this.showCardTemplateChoiceDialog();
                    },
                    () =>
                    {
                        if (!IsNotBusy) return false;
                        return okValidation();
                    }));
            }
        }

        /// <summary>
        /// Decides whether OK is allowed from the stored settings and the current
        /// softChargingProfileList.
        /// </summary>
        private bool okValidation()
        {
            try
            {
                // Any non-empty stored reader type passes at once, whatever the profile. For
                // example, ICLASS_SE with an empty profile returns true. Only an empty reader
                // type, which only the default branch of the reader-type handler stores, reaches
                // the profile checks.
                if (!string.IsNullOrEmpty(appSettingsService.SelectedUserReaderTypeForTemplate))
                {
                    return true;
                }
                else if (string.IsNullOrEmpty(appSettingsService.SelectedUserSCProfileTypeForTemplate))
                {
                    return false;
                }
                else if (softChargingProfileList.Contains(appSettingsService.SelectedUserSCProfileTypeForTemplate))
                {
                    return true;
                }
            }
            catch (Exception) { }
            // Reached when a stored profile is not in softChargingProfileList or when a check
            // throws, since the catch swallows the exception; either way OK stays unavailable.
            return false;
        }
        /// <summary>
        /// Maps a profile choice onto the stored profile setting. It takes either a
        /// MultiChoiceItem, as the sender of a PropertyChanged event, or a string, from
        /// SelectedSoftChargingProfileTypes.
        /// </summary>
        void setSelectedSoftChargingProfile(object data)
        {
            string selectedItem;
            // A null argument matches no type pattern, goes to the default branch and casts to a
            // null string.
            switch (data)
            {
                case MultiChoiceItem:
                    selectedItem =((MultiChoiceItem)data).SelectedItem;
                    break;
                default:
                    selectedItem = (string)data;
                    break;
            }
            // Covers the profiles of all three reader-type families in one switch, so one handler
            // can serve any profile item.
            switch (selectedItem)
            {
                // These four use when guards against SignoExpressCredentialProfile members rather
                // than constant labels; a string declaration pattern never matches null, so null
                // still reaches the case null below.
                case string s when s == SignoExpressCredentialProfile.Seos_Csn_Profile:
                    appSettingsService.SelectedUserSCProfileTypeForTemplate = SignoExpressCredentialProfile.Seos_Csn_Profile;
                    break;
                case string s when s == SignoExpressCredentialProfile.Seos_Only_Profile:
                    appSettingsService.SelectedUserSCProfileTypeForTemplate = SignoExpressCredentialProfile.Seos_Only_Profile;
                    break;
                case string s when s == SignoExpressCredentialProfile.Seos_Ble_Profile:
                    appSettingsService.SelectedUserSCProfileTypeForTemplate = SignoExpressCredentialProfile.Seos_Ble_Profile;
                    break;
                case string s when s == SignoExpressCredentialProfile.Seos_Csn_Ble_Profile:
                    appSettingsService.SelectedUserSCProfileTypeForTemplate = SignoExpressCredentialProfile.Seos_Csn_Ble_Profile;
                    break;

                case ReaderProfiles.STINGRAY_SEOS_PROFILE:
                    appSettingsService.SelectedUserSCProfileTypeForTemplate = ReaderProfiles.STINGRAY_SEOS_PROFILE;
                    break;
                case ReaderProfiles.STINGRAY_SMART_PROFILE:
                    appSettingsService.SelectedUserSCProfileTypeForTemplate = ReaderProfiles.STINGRAY_SMART_PROFILE;
                    break;
                case ReaderProfiles.STINGRAY_STANDARD_PROFILE:
                    appSettingsService.SelectedUserSCProfileTypeForTemplate = ReaderProfiles.STINGRAY_STANDARD_PROFILE;
                    break;
                case ReaderProfiles.STINGRAY_CUSTOM_PROFILE:
                    appSettingsService.SelectedUserSCProfileTypeForTemplate = ReaderProfiles.STINGRAY_CUSTOM_PROFILE;
                    break;

                case ReaderProfiles.Priority_SEOS_Profile:
                    appSettingsService.SelectedUserSCProfileTypeForTemplate = ReaderProfiles.Priority_SEOS_Profile;
                    break;
                case ReaderProfiles.Priority_Smart_Profile:
                    appSettingsService.SelectedUserSCProfileTypeForTemplate = ReaderProfiles.Priority_Smart_Profile;
                    break;
                case ReaderProfiles.Priority_Standard_Profile:
                    appSettingsService.SelectedUserSCProfileTypeForTemplate = ReaderProfiles.Priority_Standard_Profile;
                    break;
                case ReaderProfiles.Priority_Custom_Profile:
                    appSettingsService.SelectedUserSCProfileTypeForTemplate = ReaderProfiles.Priority_Custom_Profile;
                    break;

                case ReaderProfiles.RAPTOR_SEOS_ONLY_PROFILE:
                    appSettingsService.SelectedUserSCProfileTypeForTemplate = ReaderProfiles.RAPTOR_SEOS_ONLY_PROFILE;
                    break;
                case ReaderProfiles.RAPTOR_SEOS_MOBILE_BLE_NFC_ONLY:
                    appSettingsService.SelectedUserSCProfileTypeForTemplate = ReaderProfiles.RAPTOR_SEOS_MOBILE_BLE_NFC_ONLY;
                    break;
                case ReaderProfiles.RAPTOR_SEOS_MOBILE_BLE_NFC_and_CSN:
                    appSettingsService.SelectedUserSCProfileTypeForTemplate = ReaderProfiles.RAPTOR_SEOS_MOBILE_BLE_NFC_and_CSN;
                    break;
                case ReaderProfiles.RAPTOR_SEOS_CSN:
                    appSettingsService.SelectedUserSCProfileTypeForTemplate = ReaderProfiles.RAPTOR_SEOS_CSN;
                    break;
                // A null selection leaves the stored profile unchanged. A string matching none of
                // the sixteen known profiles falls to default and clears it to "".
                case null:
                    break;
                default:
                    appSettingsService.SelectedUserSCProfileTypeForTemplate = "";
                    break;
            }
        }
    }
}
