/*
 * Models the settings screen for a reader's ECP TCI value and its MFA flag, labelled "Enforce
 * TRA". The constructor reads the raw strings of an ECPTCIValueConfiguration and its nested
 * eCPMFAConfiguration, derives visibility flags from them, copies their state into
 * IAppSettingsService, and exposes an ECP toggle, a TCI text row and an MFA toggle through three
 * observable lists. Handlers on the two toggles write the chosen values back into the
 * configuration objects; switching ECP on takes the TCI value from a matching authorized account
 * found in the user's organizations and AppState. A messenger subscription refreshes the TCI row
 * from DeviceContext, and the visibility flags raise change notices through private delegates
 * exposed by custom events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using GalaSoft.MvvmLight.Messaging;
using QuaroFen.ArtemisManager.Configuration;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Portable.ResX;
using System.Linq.Expressions;
using Acr.UserDialogs;
using QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.SDM_Authentication;

namespace QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.CustomerOptions
{
    /// <summary>
    /// The configuration passed to the constructor is changed in place by the toggle handlers, so
    /// any other holder of the same object sees each toggle at once.
    /// </summary>
    public class ECPTCIValueViewModel : ConfigurationViewModelBase
    {
        /// <summary>
        /// eCPTCIValueConfiguration, its Props and its eCPMFAConfiguration are dereferenced right
        /// away, so none of them may be null.
        /// </summary>
        public ECPTCIValueViewModel(bool isEditable,
                                INavigator navService,
                                ECPTCIValueConfiguration eCPTCIValueConfiguration,
                                ReaderInfo readerinfo,
                                IAppSettingsService appSettingsService,
                                UserAuthenticationInfo userAuthenticationInfo,
                                AppState appState,
                                IUserDialogs userDialogs,
                                IMessenger messenger)
        : base(isEditable, navService)
        {
            // ReaderConfiguration starts as the MFA configuration; the ECP handler switches it to
            // the TCI configuration only after a TCI value has been copied in, and back to the MFA
            // one when ECP is turned off.
            ReaderConfiguration = eCPTCIValueConfiguration.eCPMFAConfiguration;

            _readerinfo = readerinfo;
            _appSettingsService = appSettingsService;
            _userAuthenticationInfo = userAuthenticationInfo;
            _appState = appState;
            _userDialogs = userDialogs;
            _messenger = messenger;

            List<IReaderConfiguration>? readerConfiguration = new List<IReaderConfiguration>();

            readerConfiguration.Add(eCPTCIValueConfiguration);
            readerConfiguration.Add(eCPTCIValueConfiguration.eCPMFAConfiguration);

            // The raw TCI value "00000000" picks the disabled layout: the TCI and TRA rows are
            // hidden, the ECP-enabled text is shown, and ecpEnabledInReader is cleared; any other
            // raw value picks the enabled layout.
            if (eCPTCIValueConfiguration.Props.Raw == "00000000")
            {
                // Reassigning the parameter after base(...) has run changes only the local copy,
                // which is read again when showECP is built below.
                isEditable = false;
                shouldVisibleTRAMFA = false;
                shouldVisibleTCIValue = false;
                shouldVisibleECPEnabledText = true;
                shouldVisibleTRATextValue = false;
                shouldVisibleAddTemplateValue = true;
                _appSettingsService.ecpEnabledInReader = false;
            }
            else
            {
                isEditable = true;
                shouldVisibleTRAMFA = true;
                shouldVisibleTCIValue = true;
                shouldVisibleECPEnabledText = false;
                shouldVisibleTRATextValue = true;
                shouldVisibleAddTemplateValue = true;
                _appSettingsService.ecpEnabledInReader = true;
            }

            // The settings service gets the reader's current raw TCI value whichever branch ran.
            _appSettingsService.ecpTCIValue = eCPTCIValueConfiguration.Props.Raw;

            // The MFA configuration counts as enabled only for the exact raw string "01"; any
            // other value, such as "00", leaves mfaEnabledInReader false.
            if (eCPTCIValueConfiguration.eCPMFAConfiguration.Props.Raw == "01")
            {
                _appSettingsService.mfaEnabledInReader = true;
            }
            else
            {
                _appSettingsService.mfaEnabledInReader = false;
            }

            // showECP is built from the local isEditable set above, so in the "00000000" case it
            // receives (true, false) and otherwise (false, true).
            BooleanItem showECP = new BooleanItem("ECP  ", !isEditable, isEditable);

            // PadRight(30) pads with spaces to 30 characters, so "TCI Value" (9 characters)
            // becomes the text followed by 21 spaces; the label is kept in a field because
            // updateTemplateValue reuses it for the replacement row.
            _tCIValueLabel = "TCI Value".PadRight(30);

            string tRALabel = "Enforce TRA".PadRight(30);

            StringItem tCIValueItem = new StringItem(_tCIValueLabel, eCPTCIValueConfiguration.Props.Raw);
            // Unlike showECP, this item reads the base IsEditable property rather than the local
            // variable; its initial selection is true only when the MFA raw value is "01".
            BooleanItem tRAItem = new BooleanItem(tRALabel, IsEditable, eCPTCIValueConfiguration.eCPMFAConfiguration.Props.Raw == "01" ? true : false);

            // The handler ignores e.PropertyName, so it runs on any property change the item
            // reports, not only a selection change, and rewrites the MFA configuration each time.
            tRAItem.PropertyChanged += (s, e) =>
                {
                    eCPTCIValueConfiguration.eCPMFAConfiguration.Props.IsEnabled = ((BooleanItem)s).Selected;

                    // Raw is set to exactly "01" or "00", so one of the two branches below always
                    // runs and mfaEnabledByUser follows the toggle, while mfaEnabledInReader keeps
                    // the value read at construction.
                    eCPTCIValueConfiguration.eCPMFAConfiguration.Props.Raw = ((BooleanItem)s).Selected ? "01" : "00";

                    if (eCPTCIValueConfiguration.eCPMFAConfiguration.Props.Raw == "00")
                    {
                        _appSettingsService.mfaEnabledByUser = false;
                    }
                    else if (eCPTCIValueConfiguration.eCPMFAConfiguration.Props.Raw == "01")
                    {
                        _appSettingsService.mfaEnabledByUser = true;
                    }
                };

            // Turning ECP off clears the TCI value at once; turning it on needs an authorized
            // account matching the current Seos admin endpoint and configuration, otherwise an
            // alert is shown and the TCI value is left as it was.
            showECP.PropertyChanged += (s, e) =>
            {
                // IsEnabled is written before any check, so it stays true even when the account
                // lookup below finds nothing and the handler returns early.
                eCPTCIValueConfiguration.Props.IsEnabled = ((BooleanItem)s).Selected;

                // On disable the raw value goes back to "00000000", the same value the constructor
                // treats as the disabled case, and ReaderConfiguration returns to the MFA
                // configuration.
                if (!eCPTCIValueConfiguration.Props.IsEnabled)
                {
                    eCPTCIValueConfiguration.Props.Raw = "00000000";
                    _appSettingsService.ecpTCIValue = eCPTCIValueConfiguration.Props.Raw;
                    ReaderConfiguration = eCPTCIValueConfiguration.eCPMFAConfiguration;
                    return;
                }

                // The current admin config name is read once per toggle and compared with each
                // account's Reference.Name.
                string currentSeosAdminConfig = _appSettingsService.currentSeosAdminConfig;
                QuaroFen.ArtemisManager.Portable.Models.AuthorizedAccountInfo? useraccount = null;

                // Every key of every organization is checked with no early exit, so if several
                // accounts match, the last one found wins.
                foreach (var organization in _userAuthenticationInfo.organizations)
                {
                    foreach (QuaroFen.ArtemisManager.Portable.Models.AuthorizedAccountInfo? authorizedAccountInfo in organization.keys)
                    {
                        // A match needs the same endpoint ID as _appState.SeosAdminInfo, an
                        // ExpiresOn later than the current UTC time, the current admin config name
                        // and a non-null EcpFrame; that null check is what lets the length test
                        // below read EcpFrame without its own guard.
                        if (_appState.SeosAdminInfo.EndpointInfo.EndpointId == authorizedAccountInfo.EndpointId && DateTime.UtcNow < authorizedAccountInfo.ExpiresOn && authorizedAccountInfo.Reference.Name == currentSeosAdminConfig && authorizedAccountInfo.EcpFrame is not null)
                        {
                            useraccount = authorizedAccountInfo;
                        }
                    }
                }

                if (useraccount is not null)
                {
                    // The matched account is stored in the shared AppState, replacing whatever
                    // account it held, and its frame is read back from there below.
                    _appState.AuthorizedAccountInfo = useraccount;
                }
                else
                {
                    // The alert task is discarded, so the handler returns without waiting for the
                    // user to close the dialog.
                    _ = _userDialogs.AlertAsync($"ECP TCI {AppResources.ResXPlaceHolders.WAS_notSelected} !", AppResources.ResXPlaceHolders.eCP_device_message, AppResources.ResXPlaceHolders.nodevice_status);
                    return;
                }

                // The terminal identifier is the 8 characters at index 8 to 15 of the account's
                // frame. For example, a frame of "AAAAAAAABBBBBBBBCC" yields "BBBBBBBB". A frame
                // shorter than 16 characters is skipped, so the setting and
                // ReaderConfiguration are left unchanged.
                if (_appState.AuthorizedAccountInfo.EcpFrame.Length < 16)
                {
                    return;
                }
                eCPTCIValueConfiguration.Props.Raw = _appState.AuthorizedAccountInfo.EcpFrame.Substring(8, 8);
                // Copying Raw to the settings service keeps ecpTCIValue in step with the toggle in
                // both directions.
                _appSettingsService.ecpTCIValue = eCPTCIValueConfiguration.Props.Raw;
                shouldVisibleAddTemplateValue = true;
                // ReaderConfiguration switches to the TCI configuration only on this success path.
                ReaderConfiguration = eCPTCIValueConfiguration;
            };

            // Each list receives a single item, passing Add as the change action reported for the
            // range.
            ECPTCIItems.AddRange(new[] { showECP }, System.Collections.Specialized.NotifyCollectionChangedAction.Add);
            ECPTCIValueItems.AddRange(new[] { tCIValueItem }, System.Collections.Specialized.NotifyCollectionChangedAction.Add);
            ECPMFAItems.AddRange(new[] { tRAItem }, System.Collections.Specialized.NotifyCollectionChangedAction.Add);

            // Every string message delivered to this recipient reaches the lambda, but only
            // "CustomTCIValueEntered" triggers a refresh; other strings are ignored.
            _messenger.Register<string>(this, (message) =>
            {
                if (message == "CustomTCIValueEntered")
                {
                    updateTemplateValue();
                }
            });
        }

        /// <summary>
        /// Builds a fresh TCI row from DeviceContext.CustomTCIValue, resolved through IoC at call
        /// time, and passes it to Replace on ECPTCIValueItems; the row keeps the padded label, and
        /// eCPTCIValueConfiguration.Props.Raw is not changed here.
        /// </summary>
        void updateTemplateValue()
        {
            QuaroFen.ArtemisManager.Models.DeviceContext deviceContext = IoC.Get<QuaroFen.ArtemisManager.Models.DeviceContext>();
            StringItem tcivalue = new StringItem(_tCIValueLabel, deviceContext.CustomTCIValue);
            ECPTCIValueItems.Replace(tcivalue);
        }

        /// <summary>
        /// Each visibility setter compares before assigning, so setting the current value raises no
        /// notice; this one notifies through PropertyChangedTRAMFA, which TRAMFAPropertyChanged
        /// exposes.
        /// </summary>
        public bool shouldVisibleTRAMFA
        {
            get { return _shouldVisibleTRAMFA; }
            set
            {
                if (_shouldVisibleTRAMFA != value)
                {
                    _shouldVisibleTRAMFA = value;
                    if (PropertyChangedTRAMFA != null)
                        PropertyChangedTRAMFA.Invoke(this, new PropertyChangedEventArgs("shouldVisibleTRAMFA"));
                }
            }
        }

        /// <summary>
        /// Notifies through the private PropertyChanged delegate, which subscribers reach via the
        /// TCIValuePropertyChanged event.
        /// </summary>
        public bool shouldVisibleTCIValue
        {
            get { return _shouldVisibleTCIValue; }
            set
            {
                if (_shouldVisibleTCIValue != value)
                {
                    _shouldVisibleTCIValue = value;
                    if (PropertyChanged != null)
                        PropertyChanged.Invoke(this, new PropertyChangedEventArgs("shouldVisibleTCIValue"));
                }
            }
        }

        /// <summary>
        /// Notifies through ECPEnabledTextPropertyChangedSigned, which
        /// ECPEnabledTextPropertyChanged exposes.
        /// </summary>
        public bool shouldVisibleECPEnabledText
        {
            get { return _shouldVisibleECPEnabledText; }
            set
            {
                if (_shouldVisibleECPEnabledText != value)
                {
                    _shouldVisibleECPEnabledText = value;
                    if (ECPEnabledTextPropertyChangedSigned != null)
                        ECPEnabledTextPropertyChangedSigned.Invoke(this, new PropertyChangedEventArgs("shouldVisibleECPEnabledText"));
                }
            }
        }

        /// <summary>
        /// Notifies through TRATextValuePropertyChangedHandler, which TRATextValuePropertyChanged
        /// exposes.
        /// </summary>
        public bool shouldVisibleTRATextValue
        {
            get { return _shouldVisibleTRATextValue; }
            set
            {
                if (_shouldVisibleTRATextValue != value)
                {
                    _shouldVisibleTRATextValue = value;
                    if (TRATextValuePropertyChangedHandler != null)
                        TRATextValuePropertyChangedHandler.Invoke(this, new PropertyChangedEventArgs("shouldVisibleTRATextValue"));
                }
            }
        }

        /// <summary>
        /// Stores the value only; the constructor and the ECP handler set it to true on every path
        /// that assigns it.
        /// </summary>
        public bool shouldVisibleAddTemplateValue
        {
            get { return _shouldVisibleAddTemplate; }
            set
            {
                if (_shouldVisibleAddTemplate == value)
                    return;

                _shouldVisibleAddTemplate = value;
            }
        }

        /// <summary>
        /// The custom accessors keep subscribers in the private PropertyChanged delegate field,
        /// which the shouldVisibleTCIValue setter invokes.
        /// </summary>
        public event PropertyChangedEventHandler? TCIValuePropertyChanged
        {
            add
            {
                PropertyChangedEventHandler? prevHandler, currentHandler;
                // Lock-free update: read the current delegate, build the combined one, and store
                // it only if the field still holds what was read; if another thread changed it in
                // between, CompareExchange returns the newer value and the loop retries with it.
                do
                {
                    prevHandler = PropertyChanged;
                    currentHandler = (PropertyChangedEventHandler)Delegate.Combine(prevHandler, value);
                }
                while (prevHandler != Interlocked.CompareExchange(ref PropertyChanged, currentHandler, prevHandler));

            }
            remove
            {
                PropertyChangedEventHandler? prevHandler, currentHandler;
                do
                {
                    prevHandler = PropertyChanged;
                    // Delegate.Remove leaves the list as it was when value is not subscribed and
                    // yields null once the last handler is removed, which the setters' null checks
                    // rely on.
                    currentHandler = (PropertyChangedEventHandler)Delegate.Remove(prevHandler, value);
                }
                while (prevHandler != Interlocked.CompareExchange(ref PropertyChanged, currentHandler, prevHandler));

            }
        }


        /// <summary>
        /// Same retry pattern as TCIValuePropertyChanged, applied to the PropertyChangedTRAMFA
        /// field.
        /// </summary>
        public event PropertyChangedEventHandler? TRAMFAPropertyChanged
        {
            add
            {
                PropertyChangedEventHandler? prevHandler, currentHandler;
                do
                {
                    prevHandler = PropertyChangedTRAMFA;
                    currentHandler = (PropertyChangedEventHandler)Delegate.Combine(prevHandler, value);
                }
                while (prevHandler != Interlocked.CompareExchange(ref PropertyChangedTRAMFA, currentHandler, prevHandler));
            }
            remove
            {
                PropertyChangedEventHandler? prevHandler, currentHandler;
                do
                {
                    prevHandler = PropertyChangedTRAMFA;
                    currentHandler = (PropertyChangedEventHandler)Delegate.Remove(prevHandler, value);
                }
                while (prevHandler != Interlocked.CompareExchange(ref PropertyChangedTRAMFA, currentHandler, prevHandler));
            }
        }

        /// <summary>
        /// Same retry pattern, applied to the ECPEnabledTextPropertyChangedSigned field.
        /// </summary>
        public event PropertyChangedEventHandler? ECPEnabledTextPropertyChanged
        {
            add
            {
                PropertyChangedEventHandler? prevHandler, currentHandler;
                do
                {
                    prevHandler = ECPEnabledTextPropertyChangedSigned;
                    currentHandler = (PropertyChangedEventHandler)Delegate.Combine(prevHandler, value);
                }
                while (prevHandler != Interlocked.CompareExchange(ref ECPEnabledTextPropertyChangedSigned, currentHandler, prevHandler));
            }
            remove
            {
                PropertyChangedEventHandler? prevHandler, currentHandler;
                do
                {
                    prevHandler = ECPEnabledTextPropertyChangedSigned;
                    currentHandler = (PropertyChangedEventHandler)Delegate.Remove(prevHandler, value);
                }
                while (prevHandler != Interlocked.CompareExchange(ref ECPEnabledTextPropertyChangedSigned, currentHandler, prevHandler));
            }
        }

        /// <summary>
        /// Same retry pattern, applied to the TRATextValuePropertyChangedHandler field.
        /// </summary>
        public event PropertyChangedEventHandler? TRATextValuePropertyChanged
        {
            add
            {
                PropertyChangedEventHandler? prevHandler, currentHandler;
                do
                {
                    prevHandler = TRATextValuePropertyChangedHandler;
                    currentHandler = (PropertyChangedEventHandler)Delegate.Combine(prevHandler, value);
                }
                while (prevHandler != Interlocked.CompareExchange(ref TRATextValuePropertyChangedHandler, currentHandler, prevHandler));
            }
            remove
            {
                PropertyChangedEventHandler? prevHandler, currentHandler;
                do
                {
                    prevHandler = TRATextValuePropertyChangedHandler;
                    currentHandler = (PropertyChangedEventHandler)Delegate.Remove(prevHandler, value);
                }
                while (prevHandler != Interlocked.CompareExchange(ref TRATextValuePropertyChangedHandler, currentHandler, prevHandler));
            }
        }

        /// <summary>
        /// Backing fields for the visibility flags; all start false and get their first values from
        /// the constructor's branch on the raw TCI value.
        /// </summary>
        private bool _shouldVisibleTRAMFA;
        private bool _shouldVisibleTCIValue;
        private bool _shouldVisibleECPEnabledText;
        private bool _shouldVisibleTRATextValue;
        private bool _shouldVisibleAddTemplate;
        /// <summary>
        /// The padded label shared by the constructor's TCI row and updateTemplateValue.
        /// </summary>
        private string _tCIValueLabel;
        private QuaroFen.ArtemisManager.Models.ReaderInfo _readerinfo;
        private IAppSettingsService _appSettingsService;
        private UserAuthenticationInfo _userAuthenticationInfo;
        private AppState _appState;
        private IUserDialogs _userDialogs;
        private readonly IMessenger _messenger;
        /// <summary>
        /// The three lists are created once and never reassigned, so views bound to the getters
        /// below keep the same instances.
        /// </summary>
        private readonly ObservableRangeCollection<BooleanItem> _eCPTCIItems = new ObservableRangeCollection<BooleanItem>();
        private readonly ObservableRangeCollection<StringItem> _eCPTCIValueItems = new ObservableRangeCollection<StringItem>();
        private readonly ObservableRangeCollection<BooleanItem> _eCPMFAItems = new ObservableRangeCollection<BooleanItem>();
        /// <summary>
        /// Private delegate fields backing the four custom events; each of four visibility setters
        /// invokes one of them.
        /// </summary>
        PropertyChangedEventHandler? PropertyChanged;
        PropertyChangedEventHandler? PropertyChangedTRAMFA;
        PropertyChangedEventHandler? ECPEnabledTextPropertyChangedSigned;
        PropertyChangedEventHandler? TRATextValuePropertyChangedHandler;

        /// <summary>
        /// Holds the single ECP toggle added by the constructor.
        /// </summary>
        public ObservableRangeCollection<BooleanItem> ECPTCIItems
        {
            get { return _eCPTCIItems; }
        }

        public ObservableRangeCollection<StringItem> ECPTCIValueItems
        {
            get { return _eCPTCIValueItems; }
        }

        public ObservableRangeCollection<BooleanItem> ECPMFAItems
        {
            get { return _eCPMFAItems; }
        }
    }
}
