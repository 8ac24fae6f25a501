using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Acr.UserDialogs;
using GalaSoft.MvvmLight.Messaging;
using QuaroFen.ArtemisManager.Configuration;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Portable.ResX;

namespace QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.Keys
{
    /// <summary>
    /// Keys Page view model
    /// </summary>
    public class KeysViewModel : ConfigurationViewModelBase
    {
        #region Fields
        #region Private Fields
        private readonly INavigator navigationService;

        private readonly IUserDialogs dialogService;

        private readonly ObservableRangeCollection<CustomerReferenceMenuItem> customerReferences = new ObservableRangeCollection<CustomerReferenceMenuItem>();

        private AsyncRelayCommand addKeyReferenceCommand;

        private IReaderConfiguration readerConfiguration;

        private AsyncRelayCommand<CustomerReference> selectKeyReferenceCommand;

        private readonly string messageToken;

        private readonly DeviceContext deviceContext;

        private readonly IMessenger _messenger;

        private CustomerReference _customerReference;

        private string _keyStoreCheckInfo;

        private bool _showUnableToLoadKeys;

        #endregion
        #endregion
        #region Properties
        /// <summary>
        /// Gets the collection of Key References
        /// </summary>
        public ObservableRangeCollection<CustomerReferenceMenuItem> KeyReferences
        {
            get { return this.customerReferences; }
        }

        /// <summary>
        /// Gets the command associated with the Add Key Reference button
        /// Command that launches the list of Key References
        /// </summary>
        public AsyncRelayCommand AddKeyReferenceCommand
        {
            get { return this.addKeyReferenceCommand ?? (this.addKeyReferenceCommand = new AsyncRelayCommand(AddKeyReference)); }
        }

        /// <summary>
        /// Gets the command associated with the Select Key Reference button
        /// Command that removes the selected Key Reference after confirmation
        /// </summary>
        public AsyncRelayCommand<CustomerReference> SelectKeyReferenceCommand
        {
            get { return this.selectKeyReferenceCommand ?? (this.selectKeyReferenceCommand = new AsyncRelayCommand<CustomerReference>(SelectKeyReference)); }
        }

        public string KeyStoreCheckInfo
        {
            get { return _keyStoreCheckInfo; }
            set { Set(() => KeyStoreCheckInfo, ref _keyStoreCheckInfo, value); }
        }

        /// <summary>
        /// Gets whether no key reference has been selected
        /// </summary>
        public bool NoKeyReferencesFound
        {
            get
            {
                return this.KeyReferences.Count == 0;
            }
        }

        /// <summary>
        /// Gets if the keys of the reader could not be loaded
        /// </summary>
        public bool ShowUnableToLoadKeys
        {
            get
            {
                // The hint is shown only while the page is editable, even if the flag was set.
                if (_showUnableToLoadKeys)
                    return IsEditable;
                return false;
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="editable">Editable state of the page</param>
        /// <param name="navigationService">Navigator service override to use</param>
        /// <param name="dialogService">User Dialog service to use</param>
        /// <param name="readerConfiguration">Reader Configuration</param>
        /// <param name="messenger">IMessenger used to register to Action Sent by KeyReferencesViewModel</param>
        /// <param name="deviceContext">To know if the device is Elite, MOB Offline or MOB Central</param>
        public KeysViewModel(bool editable, INavigator navigationService, IUserDialogs dialogService, KeysConfiguration readerConfiguration, IMessenger messenger, DeviceContext deviceContext) : base(editable, navigationService)
        {
            this.navigationService = navigationService;

            this.dialogService = dialogService;
            this.ReaderConfiguration = readerConfiguration;

            this.deviceContext = deviceContext;
            this._messenger = messenger;
            _showUnableToLoadKeys = false;

            // The configuration may have no key list at all. In that case the page starts empty
            // and NoKeyReferencesFound is true.
            if (readerConfiguration.KeyReferences != null)
            {
                foreach (CustomerReference customerReference in readerConfiguration.KeyReferences)
                {
                    KeyReferences.Add(new CustomerReferenceMenuItem(customerReference, SelectKeyReferenceCommand));
                }
            }

            // The hint that the reader's keys could not be loaded is shown only for an editable
            // page on a live reader whose allowed key store is Elite. It is cleared once a key is
            // picked.
            if (editable && !deviceContext.IsOfflineCreateTemplate && deviceContext.ReaderInfo.allowedKeyConfiguration == KeyStoreConfiguration.Elite)
            {
                _showUnableToLoadKeys = true;
            }

            // A fresh token per instance, so only the picker opened by this view model delivers
            // its choice here. The same token is passed to the picker in AddKeyReference.
            this.messageToken = Guid.NewGuid().ToString();

            _messenger.Register<CustomerReference>(this, this.messageToken, OnSelectKeyReferenceSent);
            _messenger.Register<string>(this, (action) => OnActionSent(action));
        }
        #endregion

        #region Methods
        /// <summary>
        /// Writes a message on the bus to push the key reference selection page
        /// </summary>
        /// <returns>Await response</returns>
        private Task AddKeyReference()
        {
            // The tuple carries the token the picker must send its selection back with. Without
            // it, OnSelectKeyReferenceSent is never called.
            var keyTuple = Tuple.Create(true, this.messageToken);
            return this.navigationService.PushModalAsync("AuthorizedKeysPageKey", keyTuple, true, true);
        }

        private async Task SelectKeyReference(CustomerReference keyReference)
        {
            // Removal is ignored on a read-only page, even though the item's command is still
            // bound.
            if (!IsEditable)
            {
                return;
            }

            bool result = await this.dialogService.ConfirmAsync($"{keyReference.Name} {Resource.AreYouSure} ?", Resource.AreYouSure, Resource.Yes, Resource.No);
            // Answering No leaves both the displayed list and the configuration unchanged.
            if (result == false)
            {
                return;
            }

            // Single throws if no menu item, or more than one, wraps this reference. The duplicate
            // check when a key is picked keeps each reference listed at most once.
            this.KeyReferences.Remove(this.KeyReferences.Single((c) => c.CustomerReference == keyReference));
            (ReaderConfiguration as KeysConfiguration).KeyReferences.Remove(keyReference);
            // NoKeyReferencesFound is computed from the list and has no setter, so it must be
            // raised by hand after every change to KeyReferences.
            RaisePropertyChanged("NoKeyReferencesFound");
        }

        /// <summary>
        /// Action OnSendSelectedKeyReference message received
        /// </summary>
        /// <param name="customerReference">key reference selected</param>
        private async void OnSelectKeyReferenceSent(CustomerReference customerReference)
        {
            if (IsEditable)
            {
                // Validate that the selected kay reference is not already on the list
                foreach (var customerReferenceToCheck in KeyReferences.ToList())
                {
                    if (customerReferenceToCheck.CustomerReference == customerReference)
                    {
                        await this.dialogService.AlertAsync(Resource.SelectedKeyReferenceAlreadyExistsInTheList);
                        return;
                    }
                }

                // Validate that the selected KeyReference is not a CARDAGENT key or that this Device doesn't support CARDAGENT keys
                if (customerReference.IsElite() &&
                    (this.deviceContext.ReaderInfo.allowedKeyConfiguration == 0 ||
                     this.deviceContext.ReaderInfo.allowedKeyConfiguration == (KeyStoreConfiguration)15))
                {
                    // The current device doesn't support CARDAGENT keys
                    await this.dialogService.AlertAsync(Resource.WarningNoKeyStoreOnDevice);
                    return;
                }
                
                if (this.deviceContext.ConnectionProtocol == ConnectionProtocol.SNMP && customerReference.IsElite())
                {
                    await this.dialogService.AlertAsync(Resource.ELITE_NOT_AVAILABLE_FOR_SNMP_KEYS);
                    return;
                }

                if (customerReference.IsMOB() && this.deviceContext.ReaderInfo.allowedKeyConfiguration == KeyStoreConfiguration.Elite)
                {
                    // The current device doesn't support MOB keys
                    await this.dialogService.AlertAsync(Resource.WarningNoMobKeyStoreOnDevice);
                    return;
                }
                
                // Offline template creation, SNMP and factory contexts skip this warning. SNMP has
                // already been rejected for Elite keys above.
                if (customerReference.IsElite() && !deviceContext.IsOfflineCreateTemplate &&
                    this.deviceContext.ConnectionProtocol != ConnectionProtocol.SNMP && !deviceContext.IsFactory)
                {
                    // Warning AUTH Provisioning will be deleted
                    if (!string.IsNullOrEmpty(this.deviceContext.ReaderInfo.ProductSerialNumber) ||
                        this.deviceContext.ReaderInfo.SupportAuthProvisioning)
                    {
                        // A Non CARDAGENT key is selected but we still have to clear AUTH provisioning
                        bool toConfirm = await dialogService.ConfirmAsync(
                            $"{(deviceContext.IsOfflineAssociateTemplate ? Resource.DeviceNotFriendly : "")}{Environment.NewLine}{Resource.ELITE_KEY_WITH_SERIALNUMBER_OR_AUTH}",
                            Resource.WARNING, Resource.Yes, Resource.No);
                        if (!toConfirm)
                        {
                            // The user have seen the message and doesn't want to continue
                            await this.dialogService.AlertAsync(Resource.ELITE_KEY_WITH_SERIALNUMBER_OR_AUTH_IGNORED);
                            return;
                        }
                    }
                }
                else if (customerReference.IsMOB())
                {
                    // On a MOB DCO device a MOB key cannot be accepted while a serial number is
                    // set. The user only gets an alert and cannot confirm past it.
                    if (this.deviceContext.IsMobDCO) // MOBDCO
                    {
                        // MOB DCO keys with serial numbers
                        if (!string.IsNullOrEmpty(this.deviceContext.ReaderInfo.ProductSerialNumber))
                        {
                            // A MOB key is setected but we still have to clear serial number
                            await this.dialogService.AlertAsync(Resource.MOB_KEY_WITH_SERIALNUMBER);
                            return;
                        }
                    }
                    else if (this.deviceContext.ConnectionProtocol == ConnectionProtocol.SNMP && customerReference.IsMOB())
                    {
                        // Warning MOB and SNMP are not compatible
                        await this.dialogService.AlertAsync(Resource.MOB_NOT_AVALAIBLE_FOR_SNMP_KEY);
                        return;
                    }
                    else
                    {
                        // MOBMASTER/OFFLINE only
                        // Content:
                        //  This is a MOB key; the following functionalities will not be able to function without online capabilities
                        //  Change Config and Personality
                        //  Use SIO / CSN License
                        //  Modify keys and AUTH
                        //  Change of Serial number
                        if (deviceContext.ConnectionProtocol != ConnectionProtocol.SNMP && !deviceContext.IsOfflineCreateTemplate && !deviceContext.IsFactory)
                        {
                            bool toConfirm = await this.dialogService.ConfirmAsync(Resource.MOB_USAGE_WARNING_MESSAGE, Resource.WARNING, Resource.Yes, Resource.No);
                            if (toConfirm == false)
                            {
                                // The user have seen the message and doesn't want to continue
                                await this.dialogService.AlertAsync(Resource.MOB_USAGE_WARNING_MESSAGE_IGNORED);
                                return;
                            }
                        }
                    }
                }
                
                // Load the selected reference
                this.KeyReferences.Clear();
                _showUnableToLoadKeys = false;
                this.KeyReferences.Add(new CustomerReferenceMenuItem(customerReference, SelectKeyReferenceCommand));

                KeysConfiguration conf = (KeysConfiguration) this.ReaderConfiguration;
                // Replacing, not appending: the configuration only ever holds one key reference
                // after a pick, so the list and the configuration are cleared together to stay in
                // step with the menu items above.
                if (conf.KeyReferences == null)
                    conf.KeyReferences = new System.Collections.Generic.List<CustomerReference>();
                conf.KeyReferences.Clear();
                conf.KeyReferences.Add(customerReference);
                _customerReference = customerReference;

                this.deviceContext.ReaderInfo.SelectedKeyReference = _customerReference;

                RaisePropertyChanged("NoKeyReferencesFound");
                RaisePropertyChanged("ShowUnableToLoadKeys");
            }

            // The picker is closed on every path that reaches the end, including when the page is
            // not editable. Paths that return early after an alert leave the picker open so the
            // user can choose another key.
            await this.navigationService.PopModalAsync();
        }

        private void OnActionSent(string action)
        {
        }
        #endregion
    }
}
