/*
 * Shows one saved configuration template as grouped, selectable list items and offers commands to
 * open an item's page, share the template or delete it. On activation the template info builds its
 * reader configurations. Each configuration is matched by its Id against a fixed set of identifier
 * strings and wrapped in an item that carries a title, a page key and a page view model built over
 * that configuration. Items are gathered into local lists and appended to the bound collections
 * one range at a time. The Has* flags are then re-announced so the view can show or hide each
 * section, and a loaded flag stops a later activation from appending the same items again.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using QuaroFen.ArtemisManager.Configuration;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Exceptions;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.AudioVisual;
using QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.BLE;
using QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.Controller;
using QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.Credentials;
using QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.CustomerOptions;
using Acr.UserDialogs;
using Plugin.Logging.Abstractions;

namespace QuaroFen.ArtemisManager.Portable.ViewModel.Templates
{
    /// <summary>
    /// Each instance is tied to the one ConfigurationTemplateInfo passed to its constructor, which
    /// stays fixed for the life of the view model.
    /// </summary>
    public class TemplateViewModel : BaseViewModel
    {
        protected readonly INavigator _navigationService;
        protected readonly IMessenger _messenger;
        protected readonly ITemplateManagementService _templateManagementService;
        protected readonly IUserDialogs _dialogService;
        private readonly AppState _appState;
        private readonly ILogService _logService;
        private readonly DeviceContext _deviceContext;
        /// <summary>
        /// Backing field for HasLoadedTemplate, which the guard in LoadConfigurationItems reads
        /// directly. It is set only when loading has completed.
        /// </summary>
        private bool _hasLoadedTemplate;

        /// <summary>
        /// Get-only and assigned once in the constructor. It supplies the reader configurations and
        /// the title, and it is the object handed to the delete service and to the share page.
        /// </summary>
        public ConfigurationTemplateInfo TemplateInfo { get; }

        public bool HasLoadedTemplate
        {
            get { return _hasLoadedTemplate; }
            // Goes through the base class's Set helper so that bindings hear about the change when
            // loading finishes.
            set { Set(() => HasLoadedTemplate, ref _hasLoadedTemplate, value); }
        }

        /// <summary>
        /// These flags are computed from the current counts and raise no notification of their own.
        /// The view sees new values only because LoadConfigurationItems raises PropertyChanged for
        /// them after filling the collections, so any other code that changes a collection must do
        /// the same.
        /// </summary>
        public bool HasControllerItems => ControllerCommunicationItems.Count > 0;

        public bool HasCredentialItems => CredentialItems.Count > 0;

        public bool HasAudioVisualItems => AudioVisualItems.Count > 0;

        public bool HasBLEItems => BLEItems.Count > 0;

        public bool HasOtherItems => OtherItems.Count > 0;

        public bool HasCsnItems => CSNItems.Count > 0;

        public bool HasMetalTuningItems => MetalTuningItems.Count > 0;

        public bool HasIntelPowerManItems => IntelPowerManItems.Count > 0;

        public bool HasVelocityCheckItems => VelocityCheckItems.Count > 0;

        /// <summary>
        /// Each collection is created once with the instance and never replaced, so a view can bind
        /// to it once. Its contents only grow, through the AddRange calls in
        /// LoadConfigurationItems.
        /// </summary>
        public ObservableRangeCollection<ConfigurationInformationItem> CredentialItems { get; } = new ObservableRangeCollection<ConfigurationInformationItem>();

        public ObservableRangeCollection<ConfigurationInformationItem> AudioVisualItems { get; } = new ObservableRangeCollection<ConfigurationInformationItem>();

        public ObservableRangeCollection<ConfigurationInformationItem> BLEItems { get; } = new ObservableRangeCollection<ConfigurationInformationItem>();

        public ObservableRangeCollection<ConfigurationInformationItem> OtherItems { get; } = new ObservableRangeCollection<ConfigurationInformationItem>();

        public ObservableRangeCollection<ConfigurationInformationItem> ControllerCommunicationItems { get; } = new ObservableRangeCollection<ConfigurationInformationItem>();

        public ObservableRangeCollection<ConfigurationInformationItem> CSNItems { get; } = new ObservableRangeCollection<ConfigurationInformationItem>();

        public ObservableRangeCollection<ConfigurationInformationItem> MetalTuningItems { get; } = new ObservableRangeCollection<ConfigurationInformationItem>();

        public ObservableRangeCollection<ConfigurationInformationItem> IntelPowerManItems { get; } = new ObservableRangeCollection<ConfigurationInformationItem>();

        public ObservableRangeCollection<ConfigurationInformationItem> VelocityCheckItems { get; } = new ObservableRangeCollection<ConfigurationInformationItem>();

        public ObservableRangeCollection<ConfigurationInformationItem> EMProximityItems { get; } = new ObservableRangeCollection<ConfigurationInformationItem>();

        public ObservableRangeCollection<ConfigurationInformationItem> KeypadSettingsItems { get; } = new ObservableRangeCollection<ConfigurationInformationItem>();

        public ObservableRangeCollection<ConfigurationInformationItem> CHUIDItems { get; } = new ObservableRangeCollection<ConfigurationInformationItem>();

        /// <summary>
        /// Stores the injected services for use by the commands and by loading. Title is read from
        /// templateInfo here, so a null templateInfo throws during construction.
        /// </summary>
        public TemplateViewModel(AppState appState, ILogService logService, IAppSettingsService settingService,
            INavigator navigationService, IUserDialogs dialogService, ITemplateManagementService templateManagementService, ConfigurationTemplateInfo templateInfo, IMessenger messenger)
        {
            _appState = appState;
            _logService = logService;
            _dialogService = dialogService;
            _navigationService = navigationService;
            _messenger = messenger;
            _templateManagementService = templateManagementService;
            TemplateInfo = templateInfo;
            // Copied once, so a later change to templateInfo.Title is not reflected.
            Title = templateInfo.Title;
        }

        public override void OnActivate()
        {
            base.OnActivate();
            // Runs on every activation, including a return from a page pushed by
            // SelectConfigurationItemCommand, so it depends on the loaded guard to avoid doing the
            // work twice.
            LoadConfigurationItems();
        }

        public void LoadConfigurationItems()
        {
            // The collections are never cleared, so without this check a second activation would
            // append a second copy of every item. For example, a template with one LED entry would
            // then list it twice.
            if (_hasLoadedTemplate)
            {
                return;
            }

            // Each configuration in this list yields at most one item below.
            List<IReaderConfiguration> readerConfigurations = TemplateInfo.BuildReaderConfiguration();

            // Items are collected locally first so that each bound collection receives a single
            // range add after the loop, instead of one change per item.
            var avItems = new List<ConfigurationInformationItem>();
            var credItems = new List<ConfigurationInformationItem>();
            var otherItems = new List<ConfigurationInformationItem>();
            var bleItems = new List<ConfigurationInformationItem>();
            var controllerItems = new List<ConfigurationInformationItem>();

            var csnItems = new List<ConfigurationInformationItem>();
            var metalTuningItems = new List<ConfigurationInformationItem>();
            var intellPowerItems = new List<ConfigurationInformationItem>();
            var velocityItems = new List<ConfigurationInformationItem>();

            // Resolved once from the container and shared by both LED colour view models built in
            // the loop.
            var deviceContext = IoC.Get<DeviceContext>();

            // Matching uses only the Id. An Id not listed in the switch falls through without
            // producing an item, so that configuration does not appear on the page. Two
            // configurations with the same listed Id produce two items.
            foreach (var readerConfiguration in readerConfigurations)
            {
                // Each case casts with as, so the page view model gets the configuration typed for
                // its page, or null if the object with that Id is of another type.
                switch (readerConfiguration.Id)
                {
                    case "d23e3d51-9ab5-4e41-87b3-a4eea83615fd":
                        {
                            // The page view model is built now and stored in the item. Every
                            // selection of the item therefore reuses this same instance, together
                            // with the configuration object it wraps.
                            avItems.Add(new ConfigurationInformationItem(
                                title: "Idle LED Color",
                                pagekey: "LedIdleColorPageKey",
                                pageParameter: new LedIdleColorViewModel(false, _navigationService,
                                    readerConfiguration as DefaultLedColorConfiguration, deviceContext),
                                isEnabled: true,
                                imageName: null,
                                imageNameDark: "ic_chevron_right.png"));
                            break;
                        }

                    case "91c8fecd-a326-43ef-bb5e-ab2a85a92605":
                    {
                        // Placed in the CSN group, so it appears in CSNItems.
                        csnItems.Add(new ConfigurationInformationItem(
                            title: "ISO14443A UID Output Format",
                            pagekey: "CSNOutputConfigurationPageKey",
                            pageParameter: new CSNOutputConfigurationViewModel(false, _navigationService,
                                readerConfiguration as CSNOutputConfiguration),
                            isEnabled: true,
                                imageName: null,
                                imageNameDark: "ic_chevron_right.png"));
                        break;
                    }

                    case "86f85823-c7c0-4f47-ae27-ebe091dce1dd":
                        {
                            // Also placed in the audio-visual group, after any Idle LED Color item
                            // that came earlier in the configuration list.
                            avItems.Add(new ConfigurationInformationItem(
                                title: "Credential Read LED Color",
                                pagekey: "CredentialReadPageKey",
                                pageParameter: new CredentialReadViewModel(false, _navigationService,
                                    readerConfiguration as CredentialReadAVConfiguration, deviceContext),
                                isEnabled: true,
                                imageName: null,
                                imageNameDark: "ic_chevron_right.png"));
                            break;
                        }

                    case "f503e1c9-f72c-4ab4-b02b-40a4c41f6bee":
                        {
                            // Grouped under credentials. Unlike most pages, this view model also
                            // receives the messenger.
                            credItems.Add(new ConfigurationInformationItem(
                                title: "Credentials and Keys",
                                pagekey: "ELBETOMobileAccessPageKey",
                                pageParameter: new ELBETOMobileAccessViewModel(false, _navigationService, null,
                                    readerConfiguration as ELBETOMobileAccessConfiguration, _messenger,
                                    null),
                                isEnabled: true,
                                imageName: null,
                                imageNameDark: "ic_chevron_right.png"));

                            break;
                        }

                    case "d10f178c-bdd1-4f71-8ad0-a0daca83cde5":
                        {
                            // Grouped under BLE. This view model also receives the messenger.
                            bleItems.Add(new ConfigurationInformationItem(
                                title: "Bluetooth Modes, Ranges & Power",
                                pagekey: "OperationalSettingsPageKey",
                                pageParameter: new OperationalSettingsViewModel(false, _navigationService,
                                    readerConfiguration as BLEOperationalSettingsConfiguration, _messenger, null),
                                isEnabled: true,
                                imageName: null,
                                imageNameDark: "ic_chevron_right.png"));
                            break;
                        }

                    case "01392c42-4ad8-4023-97e5-74876c31de98":
                        {
                            // Grouped under controller communication, so HasControllerItems
                            // becomes true once the list is appended.
                            controllerItems.Add(new ConfigurationInformationItem(
                                title: "Communication Protocol",
                                pagekey: "HostProtocolPageKey",
                                pageParameter: new HostProtocolViewModel(false, _navigationService,
                                    readerConfiguration as HostProtocolConfiguration, null),
                                isEnabled: true,
                                imageName: null,
                                imageNameDark: "ic_chevron_right.png"));

                            break;
                        }

                    case "98ae40fc-f33b-455c-9e00-647ad799f846":
                        {
                            // Placed in metalTuningItems, which feeds MetalTuningItems.
                            metalTuningItems.Add(new ConfigurationInformationItem(
                                title: "Metal Tuning",
                                pagekey: "MetalTuningPageKey",
                                pageParameter: new MetalTuningViewModel(false, _navigationService,
                                    readerConfiguration as MetalTuningConfiguration),
                                isEnabled: true,
                                imageName: null,
                                imageNameDark: "ic_chevron_right.png"));
                            break;
                        }

                    case "8bb5d8cc-bdaf-41c9-abcd-cb84d0f177d6":
                        {
                            // Added to the same metalTuningItems list as the Metal Tuning entry,
                            // so it appears in MetalTuningItems.
                            metalTuningItems.Add(new ConfigurationInformationItem(
                                title: "Intelligent Power Management",
                                pagekey: "IntelligentPowerManagementPageKey",
                                pageParameter: new IntelligentPowerManagementViewModel(false, _navigationService,
                                    readerConfiguration as IntelligentPowerManagementConfiguration),
                                isEnabled: true,
                                imageName: null,
                                imageNameDark: "ic_chevron_right.png"));
                            break;
                        }

                    case "0f193ce9-c7cd-41f0-8a2a-a0ee0ff54cd9":
                        {
                            // Also added to metalTuningItems, so it appears in MetalTuningItems
                            // next to the two preceding entries, in configuration order.
                            metalTuningItems.Add(new ConfigurationInformationItem(
                                title: "Velocity checking",
                                pagekey: "VelocityCheckPageKey",
                                pageParameter: new VelocityCheckViewModel(false, _navigationService,
                                    readerConfiguration as VelocityCheckingConfiguration),
                                isEnabled: true,
                                imageName: null,
                                imageNameDark: "ic_chevron_right.png"));
                            break;
                        }
                }
            }

            // Each group gets exactly one AddRange call, with an empty array when no configuration
            // matched it.
            CredentialItems.AddRange(credItems.ToArray(), NotifyCollectionChangedAction.Add);
            OtherItems.AddRange(otherItems.ToArray(), NotifyCollectionChangedAction.Add);
            AudioVisualItems.AddRange(avItems.ToArray(), NotifyCollectionChangedAction.Add);
            BLEItems.AddRange(bleItems.ToArray(), NotifyCollectionChangedAction.Add);
            ControllerCommunicationItems.AddRange(controllerItems.ToArray(), NotifyCollectionChangedAction.Add);

            CSNItems.AddRange(csnItems.ToArray(), NotifyCollectionChangedAction.Add);
            MetalTuningItems.AddRange(metalTuningItems.ToArray(), NotifyCollectionChangedAction.Add);
            IntelPowerManItems.AddRange(intellPowerItems.ToArray(), NotifyCollectionChangedAction.Add);
            VelocityCheckItems.AddRange(velocityItems.ToArray(), NotifyCollectionChangedAction.Add);

            // Raised only after every collection has been appended, so a binding that re-reads a
            // flag sees the final count.
            RaisePropertyChanged(nameof(HasCredentialItems));
            RaisePropertyChanged(nameof(HasAudioVisualItems));
            RaisePropertyChanged(nameof(HasOtherItems));
            RaisePropertyChanged(nameof(HasBLEItems));
            RaisePropertyChanged(nameof(HasControllerItems));

            RaisePropertyChanged(nameof(HasCsnItems));
            RaisePropertyChanged(nameof(HasMetalTuningItems));
            RaisePropertyChanged(nameof(HasIntelPowerManItems));
            RaisePropertyChanged(nameof(HasVelocityCheckItems));

            // Set last, so the guard closes only after the collections and flags are updated. An
            // exception while building items leaves the collections untouched and this flag false,
            // so the next activation tries again.
            HasLoadedTemplate = true;
        }

        private AsyncRelayCommand<ConfigurationInformationItem> _selectConfigurationItemCommand;

        public AsyncRelayCommand<ConfigurationInformationItem> SelectConfigurationItemCommand
        {
            get
            {
                // Created on first read and cached, so every binding gets the same command.
                // Selecting an item pushes the page registered under its PageKey and passes the
                // view model built during loading.
                return _selectConfigurationItemCommand ??
                    (_selectConfigurationItemCommand = new AsyncRelayCommand<ConfigurationInformationItem>(item =>
                    _navigationService.PushAsync(item.PageKey, item.PageParameter)));
            }
        }

        private AsyncRelayCommand _deleteTemplateCommand;

        /// <summary>
        /// Does nothing if the user declines the confirmation, and the page stays open. Once the
        /// user confirms, the page is popped whether the deletion succeeds or fails with one of the
        /// two caught network errors, which are shown as alerts first. Any other exception still
        /// propagates after the pop has run.
        /// </summary>
        private async Task DeleteTemplate()
        {
            if (await _dialogService.ConfirmAsync("Are you sure that you want to delete this template ?"))
            {
                try
                {
                    await _templateManagementService.DeleteTemplateAsync(TemplateInfo);
                }
                catch (NetworkNotAvailableException nne)
                {
                    // The message text comes from ErrorUtils.GetDescription. The title and button
                    // text are fixed.
                    await _dialogService.AlertAsync(ErrorUtils.GetDescription(nne), "Error", "OK");
                }
                catch (BackendNotReachableException bne)
                {
                    await _dialogService.AlertAsync(ErrorUtils.GetDescription(bne), "Error", "OK");
                }
                finally
                {
                    // Runs after any alert has been awaited, so the page leaves only once that
                    // alert completes.
                    await _navigationService.PopAsync();
                }
            }
        }

        /// <summary>
        /// Cached on first read like the other commands. The lambda defers to DeleteTemplate, so
        /// the confirmation runs each time the command executes.
        /// </summary>
        public AsyncRelayCommand DeleteTemplateCommand => _deleteTemplateCommand ?? (_deleteTemplateCommand = new AsyncRelayCommand(() => DeleteTemplate()));

        private AsyncRelayCommand _templateShareCommand;

        /// <summary>
        /// Pushes the share page with the TemplateInfo object itself as the parameter, rather than
        /// a view model built here.
        /// </summary>
        public AsyncRelayCommand TemplateShareCommand => _templateShareCommand ?? (_templateShareCommand = new AsyncRelayCommand(() => _navigationService.PushAsync("ShareTemplatePageKey", TemplateInfo)));
    }
}
