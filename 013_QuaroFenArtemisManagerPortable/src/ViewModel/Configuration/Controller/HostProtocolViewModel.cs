/*
 * Builds the host-protocol settings screen as bindable option lists: mutually exclusive Wiegand
 * and OSDP enable switches, the OSDP spec version, install and secure modes, timeouts, UART
 * settings and the bus address. The constructor reads the current values from the
 * OSDPConfiguration props and attaches change handlers that write user edits straight back into
 * them. Handlers on the enable switch and the spec picker keep the other items' Enabled flags in
 * step. When a device context is given, its core board revision decides whether the address picker
 * is shown and whether the Wiegand switch can be edited.
 */
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Configuration;
using QuaroFen.ArtemisManager.Models;


using System.Collections.Generic;
using System.ComponentModel;
using Acr.UserDialogs;

namespace QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.Controller
{
    public class HostProtocolViewModel : ConfigurationViewModelBase
	{
		/// <summary>
		/// Backing field for IsOSDPSelected; the getter also requires IsEditable, so reading the
		/// property can give false while this field is true.
		/// </summary>
		private bool _isOSDPSelected;
		/// <summary>
		/// Copy of the constructor's editable flag. IsRevEOrRevF may overwrite it before the
		/// Wiegand switch reads it.
		/// </summary>
		private bool editable;

		public event PropertyChangedEventHandler PropertyChanged;

		public bool IsOSDPSelected
		{
			get {
				return 
					_isOSDPSelected
					&& IsEditable;
			}
			set
			{
				Set(() => IsOSDPSelected, ref _isOSDPSelected, value);
			}
		}

		public ObservableRangeCollection<BooleanItem> WiegandOptions { get; } = new ObservableRangeCollection<BooleanItem>();
        public ObservableRangeCollection<BooleanItem> OSDPOptions { get; } = new ObservableRangeCollection<BooleanItem>();

		public ObservableRangeCollection<BooleanItem> OSDPModeOptions { get; } = new ObservableRangeCollection<BooleanItem>();

        public ObservableRangeCollection<MultiChoiceItem> OSDPSpecOptions { get; } = new ObservableRangeCollection<MultiChoiceItem>();

        public ObservableRangeCollection<MenuItem> OSDPTimeoutOptions { get; } = new ObservableRangeCollection<MenuItem>();

		public ObservableRangeCollection<MultiChoiceItem> OSDPUartOptions { get; } = new ObservableRangeCollection<MultiChoiceItem>();
        
		public ObservableRangeCollection<MultiChoiceItem> OSDPAddressOptions { get; } = new ObservableRangeCollection<MultiChoiceItem>();

		private readonly MultiChoiceItem _specMenuItem;

		private readonly MenuItem _accessDataTimeoutItem;
		private readonly MenuItem _keyPadDataTimeoutItem;
		private readonly MenuItem _panelProcessingTimeoutItem;

		private readonly MultiChoiceItem _baudRateItem;
		private readonly MultiChoiceItem _parityItem;
		private readonly MultiChoiceItem _stopBitItem;

		private readonly MultiChoiceItem _addressItem;

		/// <summary>
		/// Hex strings offered by the address picker, filled once in the constructor.
		/// </summary>
		private readonly List<string> _osdpAddress;
		/// <summary>
		/// Starts true, so the address picker is shown when no device context is supplied.
		/// </summary>
		private bool _isosdpVisible = true;

        /// <summary>
        /// The steps depend on their order: the spec item must exist before the enable handler
        /// reads it, and IsRevEOrRevF must run before the Wiegand item reads editable.
        /// </summary>
        public HostProtocolViewModel(bool editable ,Mvvm.INavigator navigationService, HostProtocolConfiguration hostProtocolConfiguration, DeviceContext _deviceContext) : base(editable,navigationService)
        {
			{
				ReaderConfiguration = hostProtocolConfiguration;

				_osdpAddress = new List<string>();
				// Produces 127 entries, "00" to "7E"; for example i = 10 gives "0A" and i = 126
				// gives "7E".
				for (int i = 0; i < 127; i++)
				{
					_osdpAddress.Add(i.ToString("X2"));
				}

				this.editable = editable;
				var osdpConfiguration = hostProtocolConfiguration.OSDPConfiguration;
				if (_deviceContext != null){
					// Besides choosing visibility, this call can reset editable for RevE or RevF
					// boards, overriding the constructor argument.
					IsOsdpVisible = IsRevEOrRevF(_deviceContext, osdpConfiguration);
				}else {
					IsOsdpVisible = true;
				}

				var enableOSDPItem = new BooleanItem("Enabled", true, osdpConfiguration.Props.IsEnabled);
				OSDPOptions.AddRange(new[]
				{
					enableOSDPItem,
				});

				var title = "Select Specification Version";
				var items = new List<string>();
				items.Add(OSDPSpecVersion.Version1.ToString());
				items.Add(OSDPSpecVersion.Version2.ToString());

				// The IsOSDPSelected getter ANDs the backing field with IsEditable. The field
				// starts from the stored OSDP Enabled value, so the spec, mode and address items
				// start enabled when OSDP is enabled and editable, and the OSDP Enabled handler
				// updates them afterwards.
				_isOSDPSelected = osdpConfiguration.Props.IsEnabled;
				// The last argument uses IsOSDPSelected, which has just been seeded from the
				// stored Enabled value, so the picker starts disabled if OSDP is off or the view
				// is read-only.
				_specMenuItem = new MultiChoiceItem(title,items, osdpConfiguration.Props.Version.ToString(), IsOSDPSelected);
				// This handler is attached before the one added near the end of the constructor,
				// so the version is written to the configuration first when both run.
				_specMenuItem.PropertyChanged += (sender, e) =>
				{
					var version = (sender as MultiChoiceItem).SelectedItem;
					// Any selection other than Version1 maps to Version2.
					osdpConfiguration.Props.Version = version == OSDPSpecVersion.Version1.ToString() ? OSDPSpecVersion.Version1 : OSDPSpecVersion.Version2;
				};

				OSDPSpecOptions.AddRange(new[]
				{
					_specMenuItem,
				});

				// Both mode switches start enabled only when OSDP is selected and the stored
				// version is Version2; with Version1 they stay disabled even if OSDP is on.
				var installModeItem = new BooleanItem("Install Mode", IsOSDPSelected && osdpConfiguration.Props.Version == OSDPSpecVersion.Version2, osdpConfiguration.Props.IsInstallMode);
				var secureOnlyModeItem = new BooleanItem("Secure Mode", IsOSDPSelected && osdpConfiguration.Props.Version == OSDPSpecVersion.Version2, osdpConfiguration.Props.IsSecureModeOnly);
				OSDPModeOptions.AddRange(new[]
				{
					installModeItem,
					secureOnlyModeItem,
				});

				installModeItem.PropertyChanged += (sender, e) =>
					{
						osdpConfiguration.Props.IsInstallMode = (sender as BooleanItem).Selected;
					};

				secureOnlyModeItem.PropertyChanged += (sender, e) =>
					{
						osdpConfiguration.Props.IsSecureModeOnly = (sender as BooleanItem).Selected;
					};

				_accessDataTimeoutItem = new MenuItem("Access Data Timeout is ", imageSource: "ic_chevron_right.png");
				_keyPadDataTimeoutItem = new MenuItem("Keypad Data Timeout is ", imageSource: "ic_chevron_right.png");
				_panelProcessingTimeoutItem = new MenuItem("Response Timeout is ", imageSource: "ic_chevron_right.png");

				OSDPTimeoutOptions.AddRange(new[]
				{
					_accessDataTimeoutItem,
					_keyPadDataTimeoutItem,
					_panelProcessingTimeoutItem
				});

				{
					var uartTitle = "Select BaudRate ..";
					var uartItems = new List<string>();
					uartItems.Add(BaudRate.Baudrate9600.ToString());
					uartItems.Add(BaudRate.Baudrate19200.ToString());
					uartItems.Add(BaudRate.Baudrate38400.ToString());
					uartItems.Add(BaudRate.Baudrate57600.ToString());
					uartItems.Add(BaudRate.Baudrate115200.ToString());
					uartItems.Add(BaudRate.Baudrate230400.ToString());
					uartItems.Add(BaudRate.Baudrate460800.ToString());
					uartItems.Add(BaudRate.Baudrate576000.ToString());

					// The UART pickers always start at 9600, None and One, which are fixed
					// defaults rather than values read from osdpConfiguration, and are created
					// enabled regardless of OSDP state.
					_baudRateItem = new MultiChoiceItem(uartTitle, uartItems, BaudRate.Baudrate9600.ToString(), true);
					_baudRateItem.PropertyChanged += (sender, e) =>
					{
						var value = (sender as MultiChoiceItem).SelectedItem;
                };

					var parityTitle = "Select Parity .. ";
					var parityItems = new List<string>();
					parityItems.Add(Parity.None.ToString());
					parityItems.Add(Parity.Odd.ToString());
					parityItems.Add(Parity.Even.ToString());

					_parityItem = new MultiChoiceItem(parityTitle, parityItems, Parity.None.ToString(), true);

					var stopbitTitle = "Select StopBit .. ";
					var stopbitItems = new List<string>();
					stopbitItems.Add(StopBit.One.ToString());
					stopbitItems.Add(StopBit.Two.ToString());

					_stopBitItem = new MultiChoiceItem(stopbitTitle, stopbitItems, StopBit.One.ToString(), true);

					OSDPUartOptions.AddRange(new[]
					{
						_baudRateItem,
						_parityItem,
						_stopBitItem,
					});
				}

				// The stored address byte is formatted the same way as the list entries, so
				// address 10 preselects "0A".
				_addressItem = new MultiChoiceItem("Select Address.. ", _osdpAddress, osdpConfiguration.Props.Address.ToString("X2"), IsOSDPSelected);
				// Only shown boards get the picker in the bound list; the item and its handler are
				// still created either way.
				if(IsOsdpVisible)
				{
					OSDPAddressOptions.AddRange(new[]
										{
							_addressItem,
						});
				}
			
				_addressItem.PropertyChanged += (sender, e) =>
				{ var value = (sender as MultiChoiceItem).SelectedItem;
					// Parses the selected hex text back into a byte, so "7E" stores 126. Every
					// list entry is in 00–7E, so it fits a byte.
					osdpConfiguration.Props.Address = byte.Parse(value, System.Globalization.NumberStyles.HexNumber);

				};

				// Selected is the opposite of the stored OSDP Enabled value. Its editability comes
				// from editable after the board-revision check, so a RevF board makes it
				// read-only.
				var enableWeigandItem = new BooleanItem("Enabled", this.editable, !hostProtocolConfiguration.OSDPConfiguration.Props.IsEnabled);
				enableWeigandItem.PropertyChanged += (sender, e) =>
				{
					var enabled = (sender as BooleanItem).Selected;
					// Writes the opposite value into the OSDP switch and the configuration,
					// keeping Wiegand and OSDP mutually exclusive.
					enableOSDPItem.Selected = !enabled;
					osdpConfiguration.Props.IsEnabled = !enabled;
				};

				WiegandOptions.AddRange(new[]
				{
					enableWeigandItem
				});

				// Turning OSDP on or off cascades: Wiegand is flipped, the backing flag and
				// configuration are updated, and the spec, address and mode items are enabled or
				// disabled.
				enableOSDPItem.PropertyChanged += (sender, e) =>
				{
					var enabled = (sender as BooleanItem).Selected;
					enableWeigandItem.Selected = !enabled;
					IsOSDPSelected = enabled;
					osdpConfiguration.Props.IsEnabled = enabled;
					_specMenuItem.Enabled = enabled;
					_addressItem.Enabled = enabled;
					// The mode switches are enabled only when the current spec selection is
					// Version2 and OSDP has just been enabled.
					var readOsdpMode = OSDPSpecVersion.Version2.ToString().Equals((_specMenuItem.SelectedItem).ToString()) & enabled;
					installModeItem.Enabled = readOsdpMode;
					secureOnlyModeItem.Enabled = readOsdpMode;
                };

				// A spec change re-evaluates the mode switches with the same rule, reading the
				// OSDP switch's current selection instead of the event value.
				_specMenuItem.PropertyChanged += (sender, e) =>
				{
					var readOsdpMode = OSDPSpecVersion.Version2.ToString().Equals((_specMenuItem.SelectedItem).ToString())
										&& enableOSDPItem.Selected;
					installModeItem.Enabled = readOsdpMode;
					secureOnlyModeItem.Enabled = readOsdpMode;
				};
			}
		}

		/// <summary>
		/// Raises this class's own PropertyChanged only when the value actually changes.
		/// </summary>
		public bool IsOsdpVisible
        {
            get { return _isosdpVisible; }
            set
            {
                if (_isosdpVisible == value)
                    return;
                _isosdpVisible = value;
                if(PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("IsOsdpVisible"));
                }
            }
        }

		/// <summary>
		/// Returns false (hide OSDP) and sets editable to false for RevF, and true with editable
		/// true for RevE. Any other revision returns true and leaves editable unchanged.
		/// </summary>
		private bool IsRevEOrRevF(DeviceContext _deviceContext, OSDPConfiguration oSDPConfiguration)
        {
            bool value = true;
			if(_deviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == Asn1.Messaging.Artemis.CoreBoardRev.EnumType.RevF)
			{
				value = false;
				editable = false;
			}
			else if(_deviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == Asn1.Messaging.Artemis.CoreBoardRev.EnumType.RevE)
			{
				value = true;
				editable = true;
			}

             return value;
        }
	}
}
