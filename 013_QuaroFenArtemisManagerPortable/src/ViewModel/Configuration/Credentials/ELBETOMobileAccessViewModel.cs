/*
 * Builds the mobile-access credential screen: protocol and 13.56 MHz credential toggles, priority
 * options, and an editable list of customer key references. On a RevF core board it matches the
 * firmware soft-charging profile against four fixed strings to decide whether the UID credentials
 * and BLE start selected. Key references are added through a modal page: the add command passes a
 * per-instance messenger token, and the page's CustomerReference arrives in OnNotified. Additions
 * and deletions are applied to both the bound menu list and the configuration's own list, and
 * NoKeyReferencesFound is raised after each change.
 */
using QuaroFen.ArtemisManager.Configuration;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Models;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using GalaSoft.MvvmLight.Messaging;
using Acr.UserDialogs;
using System.ComponentModel;

namespace QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.Credentials
{
    public class ELBETOMobileAccessViewModel : ConfigurationViewModelBase
    {
        private readonly INavigator _navigationService;
        private readonly IUserDialogs _dialogService;

        /// <summary>
        /// A fresh GUID per instance, so only messages sent with this instance's token reach
        /// OnNotified.
        /// </summary>
        private readonly string _messengerToken;
		SoftChargingProfile softChargingProfile;
		private DeviceContext deviceContext;
		public event PropertyChangedEventHandler MHzHIGHFREQUENCYPropertyChanged;
        public event PropertyChangedEventHandler MHzPRIORITYPropertyChanged;
		public event PropertyChangedEventHandler IsBLEHelpTextPropertyChanged;

		private AsyncRelayCommand _addKeyReferenceCommand;
        /// <summary>
        /// Created on first access. The Tuple gives the modal page true and this instance's
        /// messenger token so it can send its result back.
        /// </summary>
        public AsyncRelayCommand AddKeyReferenceCommand => _addKeyReferenceCommand ?? (
           _addKeyReferenceCommand = new AsyncRelayCommand(() => _navigationService.PushModalAsync("AuthorizedKeysPageKey", new Tuple<bool, string>(true, _messengerToken))));

        private AsyncRelayCommand<CustomerReference> _selectKeyReferenceCommand;
        private bool _is1356MHzPRIORITYVisible;
		private bool _is1356MHzHIGHFREQUENCYVisible;
		private bool _isBLEHelpTextVisible;

		/// <summary>
		/// Does nothing when the view is read-only. Otherwise it asks for confirmation and removes
		/// the reference from both the menu list and the configuration list.
		/// </summary>
		private async Task SelectKeyReference(CustomerReference keyRef)
        {
            if (!IsEditable) return;
            if (await _dialogService.ConfirmAsync(string.Format("Delete {0} ?", keyRef.Name), "Delete", "Yes", "No"))
            {
                // Single throws if no menu item, or more than one, wraps this exact reference, so
                // both lists must hold each reference once.
                KeyReferences.Remove(KeyReferences.Single(r => r.CustomerReference == keyRef));
                ((ELBETOMobileAccessConfiguration)ReaderConfiguration).KeyReferences.Remove(keyRef);
                RaisePropertyChanged("NoKeyReferencesFound");
            }
        }

        /// <summary>
        /// Created on first access; the constructor and OnNotified hand this same command to every
        /// CustomerReferenceMenuItem.
        /// </summary>
        public AsyncRelayCommand<CustomerReference> SelectKeyReferenceCommand => _selectKeyReferenceCommand ?? (
          _selectKeyReferenceCommand = new AsyncRelayCommand<CustomerReference>((keyRef) => SelectKeyReference(keyRef)));

        /// <summary>
        /// Computed on each read, so callers must raise its change notification themselves after
        /// editing KeyReferences.
        /// </summary>
        public bool NoKeyReferencesFound => KeyReferences.Count == 0;

        public ObservableRangeCollection<BooleanItem> Protocols { get; } = new ObservableRangeCollection<BooleanItem>();

		public ObservableRangeCollection<BooleanItem> MHzHIGHFREQUENCYCredentials { get; } = new ObservableRangeCollection<BooleanItem>();

		public ObservableRangeCollection<BooleanItem> MHzPRIORITYCredentials { get; } = new ObservableRangeCollection<BooleanItem>();

        public ObservableRangeCollection<BooleanItem> MIFAREDESFireCredentials { get; } = new ObservableRangeCollection<BooleanItem>();

        public ObservableRangeCollection<BooleanItem> MIFAREClassicCredentials { get; } = new ObservableRangeCollection<BooleanItem>();

        public ObservableRangeCollection<CustomerReferenceMenuItem> KeyReferences { get; } = new ObservableRangeCollection<CustomerReferenceMenuItem>();

		/// <summary>
		/// Defaults to true and stays true unless a RevF board reports one of the recognised
		/// profiles.
		/// </summary>
		public bool IsCSNEnabled { get; set; } = true;

		public bool IsBLEEnabled { get; set; } = true;

		/// <summary>
		/// With no device context, or no core board info, all three visibility flags stay false and
		/// both credential flags stay true.
		/// </summary>
		public ELBETOMobileAccessViewModel(bool editable, INavigator navigationService, IUserDialogs dialogService, ELBETOMobileAccessConfiguration readerConfiguration, IMessenger messenger, DeviceContext deviceContext) : base(editable, navigationService)
        {
            ReaderConfiguration = readerConfiguration;
			this.deviceContext = deviceContext;
			if(deviceContext != null)
			{
				softChargingProfile = deviceContext.ReaderInfo.FirmwareInfo.SCProfile;
				if(this.deviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo != null)
				{
					// Only RevF shows the 13.56 MHz sections and the BLE help text. Any other
					// revision hides the help text and leaves the section flags false.
					if (this.deviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == Asn1.Messaging.Artemis.CoreBoardRev.EnumType.RevF)
					{
						_is1356MHzPRIORITYVisible = true;
						_is1356MHzHIGHFREQUENCYVisible = true;
						_isBLEHelpTextVisible = true;
						// Each branch compares against a whole fixed profile string. A null or
						// unmatched profile leaves both flags at true.
						if (softChargingProfile != null)
						{
							if (softChargingProfile.CurrentSoftChargingProfile == "3020300E800485B392BCA1060A01020A0115300E80044C87F761A1060A01020A0115")
							{
								IsCSNEnabled = false;
								IsBLEEnabled = true;
							}
							else if (softChargingProfile.CurrentSoftChargingProfile == "302A300E800485B392BCA1060A01020A0115300B80044C87F761A1030A0102300B800487554C40A1030A0102")
							{
								IsCSNEnabled = true;
								IsBLEEnabled = false;
							}
							else if (softChargingProfile.CurrentSoftChargingProfile == "302D300E800485B392BCA1060A01020A0115300E80044C87F761A1060A01020A0115300B800487554C40A1030A0102")
							{
								IsCSNEnabled = true;
								IsBLEEnabled = true;
							}
							else if (softChargingProfile.CurrentSoftChargingProfile == "301D300E800485B392BCA1060A01020A0115300B80044C87F761A1030A0102")
							{
								IsCSNEnabled = false;
								IsBLEEnabled = false;
							}
						}
					}
					else
					{
						// Reached for any non-RevF board that has core board info.
						_isBLEHelpTextVisible = false;
					}
				}
			}
			_navigationService = navigationService;
			_dialogService = dialogService;
            // Every item receives false where HostProtocolViewModel passes its enable condition.
            // Of these items, only BLE has a handler that writes back to the configuration.
            var nfcProtocolItem = new BooleanItem("NFC", false, true);
            var bleProtocolItem = new BooleanItem("BLE", false, IsBLEEnabled);
            var seosProtocolItem = new BooleanItem("Seos", false, true);
            var mifareDESFireItem = new BooleanItem("MIFARE DESFire UID", false, IsCSNEnabled);
			var mifareClassicItem = new BooleanItem("MIFARE CLASSIC UID", false, IsCSNEnabled);
            var noPriorityItem = new BooleanItem("No Priortiy", false, IsCSNEnabled);
			var seosPriorityItem = new BooleanItem("Seos Priority", false, false);
            var UidPriorityItem = new BooleanItem("UID Priority", false, false);
			

            // Copies the BLE switch's selection into the configuration whenever the item raises a
            // change.
            bleProtocolItem.PropertyChanged += (object sender, PropertyChangedEventArgs args) =>
            {
                var booleanItem = sender as BooleanItem;
                ((ELBETOMobileAccessConfiguration)ReaderConfiguration).IsBLEEnabled = booleanItem.Selected;
            };

            Protocols.AddRange(new[]
            {
                nfcProtocolItem,
                bleProtocolItem
            });

			MHzHIGHFREQUENCYCredentials.AddRange(new[]
			{
				seosProtocolItem,
				mifareDESFireItem,
				mifareClassicItem,
			});
			MHzPRIORITYCredentials.AddRange(new[]
			{
				noPriorityItem,
				seosPriorityItem,
				UidPriorityItem,
			});
			// A null configuration list leaves the menu empty; OnNotified creates the list on
			// first addition.
			if (readerConfiguration.KeyReferences != null)
            {
                foreach (var kr in readerConfiguration.KeyReferences)
                {
                    KeyReferences.Add(new CustomerReferenceMenuItem(kr, SelectKeyReferenceCommand));
                }
            }
            _messengerToken = Guid.NewGuid().ToString();
            // Subscribes for CustomerReference messages sent with this token only, routing them to
            // OnNotified.
            messenger.Register<CustomerReference>(this, _messengerToken, OnNotified);
        }

        /// <summary>
        /// Adds the received reference unless an item already wraps it, then closes the modal page
        /// in both cases.
        /// </summary>
        private async void OnNotified(CustomerReference keyRef)
        {
            var exists = false;
            foreach (var r in KeyReferences)
            {
                // Matches with ==, so a duplicate is whatever that operator treats as equal.
                if (r.CustomerReference == keyRef)
                {
                    exists = true;
                    break;
                }
            }

            if (!exists)
            {
                // Creates the configuration list lazily so the first added reference has somewhere
                // to go.
                if (((ELBETOMobileAccessConfiguration)ReaderConfiguration).KeyReferences == null)
                    ((ELBETOMobileAccessConfiguration)ReaderConfiguration).KeyReferences = new List<CustomerReference>();
                KeyReferences.Add(new CustomerReferenceMenuItem(keyRef, SelectKeyReferenceCommand));
                ((ELBETOMobileAccessConfiguration)ReaderConfiguration).KeyReferences.Add(keyRef);
                RaisePropertyChanged("NoKeyReferencesFound");
            }

            // Runs even for a duplicate, so the add page always closes after sending.
            await _navigationService.PopModalAsync();
        }

		/// <summary>
		/// Raises only the dedicated MHzHIGHFREQUENCYPropertyChanged event, and only when the value
		/// changes. The constructor sets the backing field directly, so no event fires there.
		/// </summary>
		public bool Is1356MHzHIGHFREQUENCYVisible
		{
			get
			{
				return _is1356MHzHIGHFREQUENCYVisible;
			}
			set
			{
				if (_is1356MHzHIGHFREQUENCYVisible == value)
					return;
				_is1356MHzHIGHFREQUENCYVisible = value;
				if (MHzHIGHFREQUENCYPropertyChanged != null)
				{
					MHzHIGHFREQUENCYPropertyChanged(this, new PropertyChangedEventArgs("Is1356MHzHIGHFREQUENCYVisible"));
				}
			}
		}

        public bool Is1356MHzPRIORITYVisible
        {
            get
            {
                return _is1356MHzPRIORITYVisible;
            }
            set
            {
                if (_is1356MHzPRIORITYVisible == value)
                    return;
                _is1356MHzPRIORITYVisible = value;
                if (MHzPRIORITYPropertyChanged != null)
                {
                    MHzPRIORITYPropertyChanged(this, new PropertyChangedEventArgs("Is1356MHzPRIORITYVisible"));
                }
            }
        }

		/// <summary>
		/// Follows the same pattern as the other visibility properties, using its own
		/// IsBLEHelpTextPropertyChanged event.
		/// </summary>
		public bool IsBLEHelpTextVisible
		{
			get
			{
				return _isBLEHelpTextVisible;
			}
			set
			{
				if (_isBLEHelpTextVisible == value)
					return;
				_isBLEHelpTextVisible = value;
                if (IsBLEHelpTextPropertyChanged != null)
				{
					IsBLEHelpTextPropertyChanged(this, new PropertyChangedEventArgs("IsBLEHelpTextVisible"));
				}
			}
		}
	}
}
