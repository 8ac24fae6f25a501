/*
 * Backs a screen that edits the BLE operational settings of the
 * BLEOperationalSettingsConfiguration passed to the constructor, changing it in place. The
 * constructor turns the stored hex range bytes into signed decimal strings and builds one toggle
 * for each of four options. When a device context is given, it can also hide sections for one core
 * board revision and certain soft charging profiles. Each range property writes its value back to
 * the configuration as two hex digits. Paired increase and reduce commands step the value through
 * a ParametersDefinition table, and they are enabled only when the option is on and the value is
 * not at that end of the table. The UUID base is picked on a popup and comes back through the
 * messenger under a token unique to this instance.
 */
using System;
using System.Reactive.Linq;
using GalaSoft.MvvmLight.Command;
using QuaroFen.ArtemisManager.BleModule;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Configuration;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.Asn1.Messaging.Artemis;
using GalaSoft.MvvmLight.Messaging;
using System.Collections.Generic;

namespace QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.BLE
{
	public class OperationalSettingsViewModel : ConfigurationViewModelBase
	{
		/// <summary>
		/// The range fields hold signed decimal text such as "-12", while the configuration holds
		/// the same byte as hex such as "F4". The property setters and the constructor convert
		/// between the two forms.
		/// </summary>
		private string _tapInRangeValue;
		private string _twistAndGoRangeValue;
		private string _seamlessAccessRangeValue;
		private string _transmitPowerValue;
		/// <summary>
		/// Holds the display key from UUIDBASE_MAPPING, not the stored value. It stays null if the
		/// constructor finds no entry whose value matches the configuration.
		/// </summary>
		private string _selectedUUIDBase;
		private string _appSpecificValue;

		/// <summary>
		/// Visibility changes raise these separate events instead of the base class change
		/// notification, so a listener must subscribe to the event that matches the property.
		/// </summary>
		public event System.ComponentModel.PropertyChangedEventHandler TabPropertyChanged;
		public event System.ComponentModel.PropertyChangedEventHandler TwistandGoPropertyChanged;
		public event System.ComponentModel.PropertyChangedEventHandler AppSpecificPropertyChanged;
		public event System.ComponentModel.PropertyChangedEventHandler TransmitPowerPropertyChanged;

		public ObservableRangeCollection<MenuItem> ApplicationBrand { get; } =
			new ObservableRangeCollection<MenuItem>();

		public ObservableRangeCollection<BooleanItem> TapInOptions { get; } =
			new ObservableRangeCollection<BooleanItem>();

		public ObservableRangeCollection<BooleanItem> TwistAndGoOptions { get; } =
			new ObservableRangeCollection<BooleanItem>();

		public ObservableRangeCollection<BooleanItem> SeamlessAccessOptions { get; } =
			new ObservableRangeCollection<BooleanItem>();

		public ObservableRangeCollection<BooleanItem> AppSpecificOptions { get; } =
			new ObservableRangeCollection<BooleanItem>();
		
		/// <summary>
		/// All four sections start visible. The constructor changes them only for one core board
		/// revision with a matching soft charging profile.
		/// </summary>
		private bool _isTabVisible = true;
		private bool _isTransmitPowerVisible = true;
		private bool _isAppSpecificVisible = true;
		private bool _isTwistandGoVisible = true;
		/// <summary>
		/// Read from the device's firmware info and used only for the visibility decision in the
		/// constructor.
		/// </summary>
		private SoftChargingProfile softChargingProfile;
		private DeviceContext deviceContext;

		public OperationalSettingsViewModel(
			bool editable,
			INavigator navigationService,
			BLEOperationalSettingsConfiguration configruation,IMessenger messenger, DeviceContext deviceContext)
			: base(editable, navigationService)
		{
			// Every setter and can-execute check later casts ReaderConfiguration back to
			// BLEOperationalSettingsConfiguration, so it must keep holding this object.
			ReaderConfiguration = configruation;
			this.deviceContext = deviceContext;
			var cfgParameters = configruation.ConfigurationParameters;
			_navigationService = navigationService;
			_messenger = messenger;

			// This is a reverse lookup. It keeps the first mapping key whose value equals the
			// stored UUID base, so the screen can show the key rather than the raw value.
			foreach (KeyValuePair<string, string> keyValue in ConfigurationParameters.UUIDBASE_MAPPING)
			{
				if(keyValue.Value == cfgParameters.UUIDbase)
				{
					_selectedUUIDBase = keyValue.Key;
					break;
				}
			}

			// Reading SelectUUIDBaseCommand here creates and caches that command. The item's title
			// is later updated in place by OnNotified.
			uuidItem = new MenuItem(_selectedUUIDBase, "ApplicationBrandPageKey", SelectUUIDBaseCommand, null, null, "ic_chevron_right.png");

			ApplicationBrand.AddRange(new[]
			{
				uuidItem
			});

			// Without a device context, all four visibility flags keep their default of true.
			if (deviceContext != null)
            {
				softChargingProfile = this.deviceContext.ReaderInfo.FirmwareInfo.SCProfile;

				// Only a 6700_18 core board with a soft charging profile present can change
				// visibility. A null CoreBoardInfo or a null profile skips the check entirely.
				if (this.deviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo != null && this.deviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == CoreBoardRev.EnumType._6700_18 && softChargingProfile != null)
				{
					// The profile string must equal one of the fixed strings exactly. Any other
					// profile leaves the flags as they were, which means all four sections stay
					// visible.
					if (softChargingProfile.CurrentSoftChargingProfile == "3020300E800485B392BCA1060A01020A0115300E80044C87F761A1060A01020A0115" ||
						softChargingProfile.CurrentSoftChargingProfile == "302D300E800485B392BCA1060A01020A0115300E80044C87F761A1060A01020A0115300B800487554C40A1030A0102")
					{
						_isTabVisible = true;
						_isTransmitPowerVisible = true;
						_isAppSpecificVisible = true;
						_isTwistandGoVisible = true;
					}
					else if (softChargingProfile.CurrentSoftChargingProfile == "301D300E800485B392BCA1060A01020A0115300B80044C87F761A1030A0102" ||
						softChargingProfile.CurrentSoftChargingProfile == "302A300E800485B392BCA1060A01020A0115300B80044C87F761A1030A0102300B800487554C40A1030A0102")
					{
						// A match on the second pair of profile strings hides the tap, transmit
						// power, app specific and twist and go sections together.
						_isTabVisible = false;
						_isTransmitPowerVisible = false;
						_isAppSpecificVisible = false;
						_isTwistandGoVisible = false;
					}
				}

			}

			// Each toggle starts from the configuration's stored enabled flag. The editable
			// argument is passed straight through to the item.
			var tapInMenuItem = new BooleanItem(
				"Allow Tap",
				editable,
				cfgParameters.IsTapInEnabled
			);

			// On any property change of the item, this copies Selected into the configuration and
			// then refreshes both tap range commands, because their can-execute checks read
			// IsTapInEnabled.
			tapInMenuItem.PropertyChanged += (sender, e) =>
			{
				cfgParameters.IsTapInEnabled = ((BooleanItem)sender).Selected;
				IncreaseTapInRangeCommand.RaiseCanExecuteChanged();
				ReduceTapInRangeCommand.RaiseCanExecuteChanged();
			};

			TapInOptions.AddRange(new[]
			{
				tapInMenuItem
			});

			var twistAndGoMenuItem = new BooleanItem(
				"Allow Twist and Go",
				editable,
				cfgParameters.IsTwistAndGoEnabled
			);

			// Same write-back and refresh as the tap toggle, here for IsTwistAndGoEnabled and the
			// twist and go commands.
			twistAndGoMenuItem.PropertyChanged += (sender, e) =>
			{
				cfgParameters.IsTwistAndGoEnabled = ((BooleanItem)sender).Selected;
				IncreaseTwistAndGoRangeCommand.RaiseCanExecuteChanged();
				ReduceTwistAndGoRangeCommand.RaiseCanExecuteChanged();
			};

			TwistAndGoOptions.AddRange(new[]
			{
				twistAndGoMenuItem
			});

			var seamlessAccessMenuItem = new BooleanItem(
				"Allow Seamless Access",
				editable,
				cfgParameters.IsSeamlessAccessEnabled
			);

			// Same write-back and refresh, here for IsSeamlessAccessEnabled and the seamless
			// access commands.
			seamlessAccessMenuItem.PropertyChanged += (sender, e) =>
			{
				cfgParameters.IsSeamlessAccessEnabled = ((BooleanItem)sender).Selected;
				IncreaseSeamlessAccessRangeCommand.RaiseCanExecuteChanged();
				ReduceSeamlessAccessRangeCommand.RaiseCanExecuteChanged();
			};

			SeamlessAccessOptions.AddRange(new[]
			{
				seamlessAccessMenuItem
			});

			var appSpecificMenuItem = new BooleanItem(
				"Allow App Specific",
				editable,
				cfgParameters.IsAppSpecificEnabled
			);

			// Same write-back and refresh, here for IsAppSpecificEnabled and the app specific
			// commands.
			appSpecificMenuItem.PropertyChanged += (sender, e) =>
			{
				cfgParameters.IsAppSpecificEnabled = ((BooleanItem)sender).Selected;
				IncreaseAppSpecificRangeCommand.RaiseCanExecuteChanged();
				ReduceAppSpecificRangeCommand.RaiseCanExecuteChanged();
			};

			AppSpecificOptions.AddRange(new[]
			{
				appSpecificMenuItem
			});

			// Stored ranges are hex bytes read as two's complement, so "F4" becomes -12 and "0A"
			// becomes 10, and each is kept as decimal text. Convert.ToSByte throws if a stored
			// string is not valid hex that fits in one byte.
			_tapInRangeValue = Convert.ToSByte(cfgParameters.TapRange, 16).ToString();
			_twistAndGoRangeValue = Convert.ToSByte(cfgParameters.TwistAndGoRange, 16).ToString();
			_seamlessAccessRangeValue = Convert.ToSByte(cfgParameters.SeamlessAccessRange, 16).ToString();
			_transmitPowerValue = Convert.ToSByte(cfgParameters.TxPower, 16).ToString();
			_appSpecificValue = Convert.ToSByte(cfgParameters.AppSpecificRange, 16).ToString();
			// A new GUID per instance means only string messages sent with this token reach
			// OnNotified, while messages meant for other screens do not.
			_messengerToken = Guid.NewGuid().ToString();
			messenger.Register<string>(this, _messengerToken, OnNotified);
		}

		/// <summary>
		/// Receives the chosen UUID key from the messenger. The setter updates the configuration
		/// only when the key changes, but the item's title is set on every call.
		/// </summary>
		void OnNotified(string uuidBase)
		{
			SelectedUUIDBase = uuidBase;
			this.uuidItem.Title = uuidBase;
		}

		/// <summary>
		/// Each of the four visibility setters returns early on an equal value, so its event fires
		/// only on a real change.
		/// </summary>
		public bool IsTabVisible
		{
			get
			{
				return _isTabVisible;
			}
			set
			{
				if (_isTabVisible == value)
				{
					return;
				}
				_isTabVisible = value;
				if (TabPropertyChanged != null)
				{
					TabPropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("IsTabVisible"));
				}
			}
		}

		public bool IsTwistandGoVisible
		{
			get
			{
				return _isTwistandGoVisible;
			}
			set
			{
				if (_isTwistandGoVisible == value)
				{
					return;
				}
				_isTwistandGoVisible = value;
				if (TwistandGoPropertyChanged != null)
				{
					TwistandGoPropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("IsTwistandGoVisible"));
				}
			}
		}

		public bool IsAppSpecificVisible
		{
			get
			{
				return _isAppSpecificVisible;
			}
			set
			{
				if (_isAppSpecificVisible == value)
				{
					return;
				}
				_isAppSpecificVisible = value;
				if (AppSpecificPropertyChanged != null)
				{
					AppSpecificPropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("IsAppSpecificVisible"));
				}
			}
		}

		public bool IsTransmitPowerVisible
		{
			get
			{
				return _isTransmitPowerVisible;
			}
			set
			{
				if (_isTransmitPowerVisible == value)
				{
					return;
				}
				_isTransmitPowerVisible = value;
				if (TransmitPowerPropertyChanged != null)
				{
					TransmitPowerPropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("IsTransmitPowerVisible"));
				}
			}
		}

		public string SelectedUUIDBase
		{
			get
			{
				return _selectedUUIDBase;
			}
			set
			{
				// Set returns true only when the value changes. The display key is then translated
				// back through UUIDBASE_MAPPING into the value the configuration stores.
				if (Set(() => SelectedUUIDBase, ref _selectedUUIDBase, value))
				{
					((BLEOperationalSettingsConfiguration)ReaderConfiguration)
						.ConfigurationParameters.UUIDbase = ConfigurationParameters.UUIDBASE_MAPPING[value];
				}
			}
		}

		public string TapInRangeValue
		{
			get
			{
				return _tapInRangeValue;
			}
			set
			{
				// Decimal text goes back to hex through a byte cast: "-12" gives sbyte -12, then
				// byte 244, stored as "F4". Convert.ToSByte throws for text that is not a whole
				// number from -128 to 127, and Set has already stored the text by that point.
				if (Set(() => TapInRangeValue, ref _tapInRangeValue, value))
				{
					((BLEOperationalSettingsConfiguration)ReaderConfiguration)
						.ConfigurationParameters.TapRange =
						((byte)Convert.ToSByte(_tapInRangeValue, 10))
						.ToString("X2");

					// Refreshing both commands checks again whether the new value sits at either
					// end of the tap range table.
					IncreaseTapInRangeCommand.RaiseCanExecuteChanged();
					ReduceTapInRangeCommand.RaiseCanExecuteChanged();
				}
			}
		}

		public string AppSpecificRangeValue
		{
			get
			{
				return _appSpecificValue;
			}
			set
			{
				// Same conversion and refresh as TapInRangeValue, for the app specific range.
				if (Set(() => AppSpecificRangeValue, ref _appSpecificValue, value))
				{
					((BLEOperationalSettingsConfiguration)ReaderConfiguration)
						.ConfigurationParameters.AppSpecificRange =
						((byte)Convert.ToSByte(_appSpecificValue, 10))
						.ToString("X2");

					IncreaseAppSpecificRangeCommand.RaiseCanExecuteChanged();
					ReduceAppSpecificRangeCommand.RaiseCanExecuteChanged();
				}
			}
		}

		public string TwistAndGoRangeValue
		{
			get
			{
				return _twistAndGoRangeValue;
			}
			set
			{
				// Same conversion and refresh as TapInRangeValue, for the twist and go range.
				if (Set(() => TwistAndGoRangeValue, ref _twistAndGoRangeValue, value))
				{
					((BLEOperationalSettingsConfiguration)ReaderConfiguration)
						.ConfigurationParameters.TwistAndGoRange =
						((byte)Convert.ToSByte(_twistAndGoRangeValue, 10))
						.ToString("X2");

					IncreaseTwistAndGoRangeCommand.RaiseCanExecuteChanged();
					ReduceTwistAndGoRangeCommand.RaiseCanExecuteChanged();
				}
			}
		}

		public string SeamlessAccessRangeValue
		{
			get
			{
				return _seamlessAccessRangeValue;
			}
			set
			{
				// Same conversion and refresh as TapInRangeValue, for the seamless access range.
				if (Set(() => SeamlessAccessRangeValue, ref _seamlessAccessRangeValue, value))
				{
					((BLEOperationalSettingsConfiguration)ReaderConfiguration)
						.ConfigurationParameters.SeamlessAccessRange =
						((byte)Convert.ToSByte(_seamlessAccessRangeValue, 10))
						.ToString("X2");

					IncreaseSeamlessAccessRangeCommand.RaiseCanExecuteChanged();
					ReduceSeamlessAccessRangeCommand.RaiseCanExecuteChanged();
				}
			}
		}

		public string TransmitPowerValue
		{
			get
			{
				return _transmitPowerValue;
			}
			set
			{
				// Same conversion and refresh as TapInRangeValue, for transmit power.
				if (Set(() => TransmitPowerValue, ref _transmitPowerValue, value))
				{
					((BLEOperationalSettingsConfiguration)ReaderConfiguration)
						.ConfigurationParameters.TxPower =
						((byte)Convert.ToSByte(_transmitPowerValue, 10))
						.ToString("X2");

					IncreaseTransmitPowerCommand.RaiseCanExecuteChanged();
					ReduceTransmitPowerCommand.RaiseCanExecuteChanged();
				}
			}
		}

		/// <summary>
		/// Increase is disabled when the value equals the last table entry read as signed. The last
		/// entry in table order is the upper stop, whatever its numeric size.
		/// </summary>
		private bool ShouldEnableIncreaseButton(string property, byte[] table)
		{
			return Convert.ToSByte(property, 10) == (sbyte)table[table.Length - 1] ? false : true;
		}

		/// <summary>
		/// Reduce is disabled when the value equals the first table entry read as signed.
		/// </summary>
		private bool ShouldEnableReduceButton(string property, byte[] table)
		{
			return Convert.ToSByte(property, 10) == (sbyte)table[0] ? false : true;
		}

		/// <summary>
		/// Moves to the entry after the first one that equals the current value. For a table whose
		/// entries read as signed are -12, -8 and 0, the value -12 becomes -8. A value not found in
		/// the table is returned unchanged.
		/// </summary>
		private sbyte IncreaseValue(string property, byte[] table)
		{
			var tmpVal = Convert.ToSByte(property, 10);

			for (int i = 0; i < table.Length; i++)
			{
				if (tmpVal == (sbyte)table[i])
				{
					// Callers reach this only through commands whose can-execute check is false
					// when the value is at the last entry.
					tmpVal = (sbyte)table[i + 1];
					break;
				}
			}

			return tmpVal;
		}

		/// <summary>
		/// Moves to the entry before the match. The reduce commands' can-execute checks are false
		/// at the first entry, where i - 1 would be -1.
		/// </summary>
		private sbyte DecreaseValue(string property, byte[] table)
		{
			var tmpVal = Convert.ToSByte(property, 10);

			for (int i = 0; i < table.Length; i++)
			{
				if (tmpVal == (sbyte)table[i])
				{
					tmpVal = (sbyte)table[i - 1];
					break;
				}
			}

			return tmpVal;
		}

		/// <summary>
		/// App specific buttons need both the enabled flag and room left in the table, so turning
		/// the toggle off disables both buttons.
		/// </summary>
		private bool ShouldEnableAppSpecificIncreaseButton()
		{
			return ((BLEOperationalSettingsConfiguration)ReaderConfiguration).ConfigurationParameters.
				IsAppSpecificEnabled &&
				ShouldEnableIncreaseButton(_appSpecificValue, ParametersDefinition.APP_SPECIFIC_RANGE_DATA_TABLE);
		}

		private bool ShouldEnableAppSpecificReduceButton()
		{
			return ((BLEOperationalSettingsConfiguration)ReaderConfiguration).ConfigurationParameters.
				IsAppSpecificEnabled
				   &&

				ShouldEnableReduceButton(_appSpecificValue, ParametersDefinition.APP_SPECIFIC_RANGE_DATA_TABLE);
		}

		private bool ShouldEnableTapInIncreaseButton()
		{
			return ((BLEOperationalSettingsConfiguration)ReaderConfiguration).ConfigurationParameters.
				IsTapInEnabled &&
				ShouldEnableIncreaseButton(_tapInRangeValue, ParametersDefinition.TAP_RANGE_DATA_TABLE);
		}

		private bool ShouldEnableTapInReduceButton()
		{
			return ((BLEOperationalSettingsConfiguration)ReaderConfiguration).ConfigurationParameters.
				IsTapInEnabled &&
				ShouldEnableReduceButton(_tapInRangeValue, ParametersDefinition.TAP_RANGE_DATA_TABLE);
		}

		/// <summary>
		/// Each command is created on first read and then cached, so RaiseCanExecuteChanged calls
		/// and view bindings always use the same instance.
		/// </summary>
		private RelayCommand _increaseAppSpecificRangeCommand;
		public RelayCommand IncreaseAppSpecificRangeCommand
		{
			get
			{
				return _increaseAppSpecificRangeCommand ?? (_increaseAppSpecificRangeCommand = new RelayCommand(
					() =>
					{
						// Assigning through the property rather than the field stores the hex
						// value and refreshes both buttons.
						AppSpecificRangeValue =
							IncreaseValue(_appSpecificValue, ParametersDefinition.APP_SPECIFIC_RANGE_DATA_TABLE).ToString();
					},
					() =>
					{
						return
							(ShouldEnableAppSpecificIncreaseButton());
					}));
			}
		}

		private RelayCommand _reduceAppSpecificRangeCommand;
		public RelayCommand ReduceAppSpecificRangeCommand
		{
			get
			{
				return _reduceAppSpecificRangeCommand ?? (_reduceAppSpecificRangeCommand = new RelayCommand(
					() =>
					{
						AppSpecificRangeValue =
							DecreaseValue(_appSpecificValue, ParametersDefinition.APP_SPECIFIC_RANGE_DATA_TABLE).ToString();
					},
					() =>
					{
						return ShouldEnableAppSpecificReduceButton();
							
					}));
			}
		}

		private RelayCommand _increaseTapInRangeCommand;
		public RelayCommand IncreaseTapInRangeCommand
		{
			get
			{
				return _increaseTapInRangeCommand ?? (_increaseTapInRangeCommand = new RelayCommand(
					() =>
					{
						TapInRangeValue =
							IncreaseValue(_tapInRangeValue, ParametersDefinition.TAP_RANGE_DATA_TABLE).ToString();
					},
					() =>
					{
						return ShouldEnableTapInIncreaseButton();
					}));
			}
		}

		private RelayCommand _reduceTapInRangeCommand;
		public RelayCommand ReduceTapInRangeCommand
		{
			get
			{
				return _reduceTapInRangeCommand ?? (_reduceTapInRangeCommand = new RelayCommand(
					() =>
					{
						TapInRangeValue =
							DecreaseValue(_tapInRangeValue, ParametersDefinition.TAP_RANGE_DATA_TABLE).ToString();
					},
					() =>
					{
						return ShouldEnableTapInReduceButton();
						
					}));
			}
		}

		/// <summary>
		/// Twist and go buttons follow the same rule: the enabled flag must be on and the value
		/// must not be at that end of its table.
		/// </summary>
		private bool ShouldEnableTwistAndGoIncreaseButton()
		{
			return ((BLEOperationalSettingsConfiguration)ReaderConfiguration).ConfigurationParameters.
				IsTwistAndGoEnabled &&
				ShouldEnableIncreaseButton(_twistAndGoRangeValue, ParametersDefinition.TWIST_AND_GO_RANGE_DATA_TABLE);
		}

		private bool ShouldEnableTwistAndGoReduceButton()
		{
			return ((BLEOperationalSettingsConfiguration)ReaderConfiguration).ConfigurationParameters.
				IsTwistAndGoEnabled &&
				ShouldEnableReduceButton(_twistAndGoRangeValue, ParametersDefinition.TWIST_AND_GO_RANGE_DATA_TABLE);
		}

		private RelayCommand _increaseTwistAndGoRangeCommand;
		public RelayCommand IncreaseTwistAndGoRangeCommand
		{
			get
			{
				return _increaseTwistAndGoRangeCommand ?? (_increaseTwistAndGoRangeCommand = new RelayCommand(
					() =>
					{
						TwistAndGoRangeValue =
							IncreaseValue(_twistAndGoRangeValue, ParametersDefinition.TWIST_AND_GO_RANGE_DATA_TABLE).ToString();
					},
					() =>
					{

						return ShouldEnableTwistAndGoIncreaseButton();
					}));
			}
		}

		private RelayCommand _reduceTwistAndGoRangeCommand;
		public RelayCommand ReduceTwistAndGoRangeCommand
		{
			get
			{
				return _reduceTwistAndGoRangeCommand ?? (_reduceTwistAndGoRangeCommand = new RelayCommand(
					() =>
					{
						TwistAndGoRangeValue =
							DecreaseValue(_twistAndGoRangeValue, ParametersDefinition.TWIST_AND_GO_RANGE_DATA_TABLE).ToString();
					},
					() =>
					{
						return ShouldEnableTwistAndGoReduceButton();
						
					}));
			}
		}

		/// <summary>
		/// Seamless access buttons follow the same rule, using the seamless access flag and table.
		/// </summary>
		private bool ShouldEnableSeamlessIncreaseButton()
		{
			return ((BLEOperationalSettingsConfiguration)ReaderConfiguration).ConfigurationParameters.
				IsSeamlessAccessEnabled &&
				ShouldEnableIncreaseButton(_seamlessAccessRangeValue, ParametersDefinition.SEAMLESS_ACCESS_RANGE_DATA_TABLE);
		}

		private bool ShouldEnableSeamlessReduceButton()
		{
			return ((BLEOperationalSettingsConfiguration)ReaderConfiguration).ConfigurationParameters.
				IsSeamlessAccessEnabled &&
				ShouldEnableReduceButton(_seamlessAccessRangeValue, ParametersDefinition.SEAMLESS_ACCESS_RANGE_DATA_TABLE);
		}

		private RelayCommand _increaseSeamlessAccessRangeCommand;
		public RelayCommand IncreaseSeamlessAccessRangeCommand
		{
			get
			{
				return _increaseSeamlessAccessRangeCommand ?? (_increaseSeamlessAccessRangeCommand = new RelayCommand(
					() =>
					{
						SeamlessAccessRangeValue =
							IncreaseValue(_seamlessAccessRangeValue, ParametersDefinition.SEAMLESS_ACCESS_RANGE_DATA_TABLE).ToString();
					},
					() =>
					{
						return ShouldEnableSeamlessIncreaseButton();
						
					}));
			}
		}

		private RelayCommand _reduceSeamlessAccessRangeCommand;
		public RelayCommand ReduceSeamlessAccessRangeCommand
		{
			get
			{
				return _reduceSeamlessAccessRangeCommand ?? (_reduceSeamlessAccessRangeCommand = new RelayCommand(
					() =>
					{
						SeamlessAccessRangeValue =
							DecreaseValue(_seamlessAccessRangeValue, ParametersDefinition.SEAMLESS_ACCESS_RANGE_DATA_TABLE).ToString();
					},
					() =>
					{
						return ShouldEnableSeamlessReduceButton();
						
					}));
			}
		}

		private RelayCommand _increaseTansmitPowerCommand;
		public RelayCommand IncreaseTransmitPowerCommand
		{
			get
			{
				return _increaseTansmitPowerCommand ?? (_increaseTansmitPowerCommand = new RelayCommand(
					() =>
					{
						TransmitPowerValue =
							IncreaseValue(_transmitPowerValue, ParametersDefinition.TX_POWER_DATA_TABLE).ToString();
					},
					() =>
					{
						// Transmit power is limited only by the ends of its table. Unlike the four
						// ranges, it has no enabled flag to check.
						return ShouldEnableIncreaseButton(_transmitPowerValue, ParametersDefinition.TX_POWER_DATA_TABLE);
						
					}));
			}
		}

		private RelayCommand _reduceTansmitPowerCommand;
		public RelayCommand ReduceTransmitPowerCommand
		{
			get
			{
				return _reduceTansmitPowerCommand ?? (_reduceTansmitPowerCommand = new RelayCommand(
					() =>
					{
						TransmitPowerValue =
							DecreaseValue(_transmitPowerValue, ParametersDefinition.TX_POWER_DATA_TABLE).ToString();
					},
					() =>
					{
						return ShouldEnableReduceButton(_transmitPowerValue, ParametersDefinition.TX_POWER_DATA_TABLE);
						
					}));
			}
		}

		private RelayCommand _selectUUIDBaseCommand;
		public RelayCommand SelectUUIDBaseCommand
		{
			get
			{
				// Opens the brand picker and passes it this screen's messenger and token, so a
				// string sent back with that token lands in OnNotified. The command can always
				// execute.
				return _selectUUIDBaseCommand ?? (_selectUUIDBaseCommand = new RelayCommand(
					async () =>
					{
						await _navigationService.PushPopupAsync("ApplicationBrandPageKey",
						                                        new ApplicationBrandViewModel(_navigationService, _messenger,
						                                                                      _messengerToken), true);
						
					},
					() =>
					{
						return true;
					}));
			}
		}
		private readonly INavigator _navigationService;
		private readonly IMessenger _messenger;
		/// <summary>
		/// Set once in the constructor. The same token registers OnNotified and is passed to each
		/// ApplicationBrandViewModel.
		/// </summary>
		private readonly string _messengerToken;
		/// <summary>
		/// The single item shown in ApplicationBrand. It is kept so that OnNotified can change its
		/// title.
		/// </summary>
		private MenuItem uuidItem;
	}
}
