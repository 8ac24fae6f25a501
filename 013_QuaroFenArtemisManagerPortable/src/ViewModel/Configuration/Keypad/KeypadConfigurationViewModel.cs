/*
 * Builds the keypad page's bindable option lists from a KeyPadConfiguration and writes the user's
 * choices back into it. The constructor turns the stored input format, facility code and backlight
 * mode into one MultiChoiceItem each. It hooks a PropertyChanged handler on each item that maps
 * the chosen label back to enum values on the configuration's Props. Choosing an input format also
 * sets digit limits and behaviour flags, and enables or resets the facility-code choice.
 * FetchKeypadLed fills the LED colour list only for SignoAB core boards; its handlers keep a
 * single colour selected and write it into the enhanced pad configuration, reading deviceContext
 * to find the board.
 */
using System.Collections.Generic;
using QuaroFen.ArtemisManager.Configuration;
using System;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Portable.ResX;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.Asn1.Messaging.Artemis;

namespace QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.Keypad
{
    /// <summary>
    /// This class is a constructor of the keypad Page contents.
    /// </summary>
    public class KeypadConfigurationViewModel : ConfigurationViewModelBase
    {
        /// <summary>
        /// Each collection holds the one item added in the constructor. The LED list is the
        /// exception: it holds eight colours on SignoAB boards and stays empty otherwise.
        /// </summary>
        readonly ObservableRangeCollection<MultiChoiceItem> _FacilityCodeList = new ObservableRangeCollection<MultiChoiceItem>();
        readonly ObservableRangeCollection<MultiChoiceItem> _InputFormatList = new ObservableRangeCollection<MultiChoiceItem>();
        readonly ObservableRangeCollection<ColorSelectionItem> _LEDBorderList = new ObservableRangeCollection<ColorSelectionItem>();
        readonly ObservableRangeCollection<MultiChoiceItem> _backlightList = new ObservableRangeCollection<MultiChoiceItem>();

        /// <summary>
        /// Input format labels on offer: only ASCII when OSDP is enabled, otherwise BCD, Dorado and
        /// Galaxy.
        /// </summary>
        public List<string> inputFormatList;
        /// <summary>
        /// Holds the strings "0" to "255", one per byte value, so any chosen entry parses into the
        /// byte facility code.
        /// </summary>
        private readonly List<string> facilityCodeList;
        public List<string> backLightList;

        private readonly MultiChoiceItem inputFormatOptions;
        /// <summary>
        /// These three items are read through this by the handlers, so facilityCodeOptions must be
        /// assigned before the input-format handler first fires.
        /// </summary>
        private readonly MultiChoiceItem facilityCodeOptions;
        private readonly MultiChoiceItem backlightOptions;

        /// <summary>
        /// _isSigno is the enabled flag passed to the input-format item, not a board check;
        /// _isSignoVersion backs IsSigno and is set from the core board revision.
        /// </summary>
        private bool _isSigno;
        private bool _isSignoVersion;

        /// <summary>
        /// FetchKeypadLed reads this to locate CoreBoardInfo, so it is assigned in the constructor
        /// before that call.
        /// </summary>
        public DeviceContext deviceContext;

        /// <summary>
        /// List of a facility code items.
        /// </summary>
        public ObservableRangeCollection<MultiChoiceItem> FacilityCodeOptions
        {
            get { return _FacilityCodeList; }
        }

        /// <summary>
        ///  List of a input format items.
        /// </summary>
        public ObservableRangeCollection<MultiChoiceItem> InputFormatOptions
        {
            get { return _InputFormatList; }

        }

        /// <summary>
        ///  List of a keypad LED Colors
        /// </summary>
        public ObservableRangeCollection<ColorSelectionItem> LEDItems
        {
            get { return _LEDBorderList; }

        }

        /// <summary>
        ///  List of a backlight options.
        /// </summary>
        public ObservableRangeCollection<MultiChoiceItem> BacklightOptions
        {
            get { return _backlightList; }
        }

        /// <summary>
        /// Update the KeypadConfiguration UI.
        /// </summary>
        /// <param name="isEditable"></param>
        /// <param name="navService"></param>
        /// <param name="_keypadConfiguration"></param>
        /// <param name="isOSDPEnabled"></param>
        /// <param name="deviceContext"></param>
        public KeypadConfigurationViewModel(bool isEditable, INavigator navService, KeyPadConfiguration _keypadConfiguration, bool isOSDPEnabled,DeviceContext deviceContext) : base(isEditable, navService)
        {

            // The base keeps the whole configuration, and the local alias is what the handlers
            // below capture and mutate.
            ReaderConfiguration = _keypadConfiguration;
            var _KeypadConfiguration = _keypadConfiguration;
            // The LED colour handlers write to this PadConfiguration's Props, not to the outer
            // configuration's Props.
            EnhancedKeyPadConfiguration _keypadConfig = _keypadConfiguration.PadConfiguration;
            this.deviceContext = deviceContext;
            
            if (isOSDPEnabled)
            {
                // Fetch Input Format
                inputFormatList = new List<string>() { Constants.Keypad.INPUT_FORMAT_ASCII };
            }
            else
            {
                // Fetch Input Format
                inputFormatList = new List<string>() { Constants.Keypad.INPUT_FORMAT_BCD, Constants.Keypad.INPUT_FORMAT_DORADO, Constants.Keypad.INPUT_FORMAT_GALAXY };
            }
            // Fetch Facility Code
            facilityCodeList = new List<string>();
            // The inclusive bound gives 256 entries, 0 through 255, matching the byte range that
            // Byte.Parse accepts in the facility-code handler.
            for (int i = 0; i <= 255; i++)
            {
                facilityCodeList.Add(i.ToString());
            }
            // Input format is editable only when OSDP is off, the view is editable and the stored
            // format is not Signo. For example, OSDP off, editable and Galaxy gives true, while a
            // stored Signo gives false.
            if (isOSDPEnabled)
            {
                _isSigno = false;
            }
            else if (_KeypadConfiguration.Props.Format != KeypadFormat.Signo)
            {
                if (isEditable)
                    _isSigno = true;
                else
                    _isSigno = false;
            }
            else
            {
                _isSigno = false;
            }
            // Overwrites the loaded beep duration with 100 every time the page model is built,
            // whether or not the user changes anything.
            _KeypadConfiguration.Props.PinAckBeepDuration = 100;
            // The initial selection comes from the format enum's name through Fetch_InputForamt,
            // and names it does not recognise select BCD.
            inputFormatOptions = new MultiChoiceItem(
                ResX.Keypad.InputFormat,
                inputFormatList,
                Fetch_InputForamt(_KeypadConfiguration.Props.Format.ToString()),
                _isSigno);
            // Runs on any property change of the item, not only on selection, and re-applies the
            // settings for whatever label is selected. It uses facilityCodeOptions, which is
            // assigned further down, so no change may be raised before that assignment.
            inputFormatOptions.PropertyChanged += (s, e) =>
            {
                var SelectedItem = (string)((MultiChoiceItem)s).SelectedItem;

                // BCD and Dorado both allow 13 PIN digits with only PAD_B_KEY, and force the
                // facility code selection to "0" with the choice disabled.
                if (SelectedItem == Constants.Keypad.INPUT_FORMAT_BCD)
                {
                    _KeypadConfiguration.Props.Format = KeypadFormat.BCD;
                    _KeypadConfiguration.Props.PinMaxDigits = 13;
                    _KeypadConfiguration.Props.PinBehaviorFlags = BehaviorFlags.PAD_B_KEY;
                    facilityCodeOptions.SelectedItem = "0";
                    facilityCodeOptions.Enabled = false;
                }
                else if (SelectedItem == Constants.Keypad.INPUT_FORMAT_DORADO)
                {
                    // Dorado
                    _KeypadConfiguration.Props.Format = KeypadFormat.Dorado;
                    _KeypadConfiguration.Props.PinMaxDigits = 13;
                    _KeypadConfiguration.Props.PinBehaviorFlags = BehaviorFlags.PAD_B_KEY;
                    facilityCodeOptions.SelectedItem = "0";
                    facilityCodeOptions.Enabled = false;
                }
                else if (SelectedItem == Constants.Keypad.INPUT_FORMAT_GALAXY)
                {
                    // Galaxy
                    _KeypadConfiguration.Props.Format = KeypadFormat.Galaxy;
                    // Galaxy is the only branch that limits PINs to 5 digits, adds the PAD_B_CARD
                    // and PAD_TG_ONL flags and enables the facility code; the current facility
                    // code selection is kept.
                    _KeypadConfiguration.Props.PinMaxDigits = 5;
                    _KeypadConfiguration.Props.PinBehaviorFlags = BehaviorFlags.PAD_B_KEY | BehaviorFlags.PAD_B_CARD | BehaviorFlags.PAD_TG_ONL;
                    facilityCodeOptions.Enabled = true;
                }
                else if (SelectedItem == Constants.Keypad.INPUT_FORMAT_ASCII)
                {
                    // Signo-Ascii
                    _KeypadConfiguration.Props.Format = KeypadFormat.Signo;
                    // Signo leaves PinMaxDigits and PinBehaviorFlags as they were and only
                    // disables the facility code.
                    facilityCodeOptions.Enabled = false;
                }
                else
                {
                    // Any other label stores Unknown.
                    _KeypadConfiguration.Props.Format = KeypadFormat.Unknown;
                    facilityCodeOptions.Enabled = false;
                }
            };
            _InputFormatList.AddRange(new List<MultiChoiceItem>() { inputFormatOptions });
            // Fetch Facility Code
            string FClabel = EmbossedCard.FacilityCode;
            List<string> FClist = facilityCodeList;
            string FCselection = _KeypadConfiguration.Props.FacilityCode.ToString();
            bool FCenabled;
            // Facility code is editable only in an editable view with Galaxy as the stored format,
            // mirroring the enable rule in the input-format handler.
            if (isEditable == false)
            {
                FCenabled = false;
            }
            else
            {
                FCenabled = _KeypadConfiguration.Props.Format == KeypadFormat.Galaxy;
            }
            facilityCodeOptions = new MultiChoiceItem(FClabel, FClist, FCselection, FCenabled);
            _FacilityCodeList.AddRange(new List<MultiChoiceItem>() { facilityCodeOptions });
            facilityCodeOptions.PropertyChanged += (s, e) =>
            {
                var selection = (s as MultiChoiceItem).SelectedItem;
                // Parses the chosen string as a decimal byte, so "42" stores 42; every list entry
                // lies in 0 to 255.
                _KeypadConfiguration.Props.FacilityCode = Byte.Parse(selection, System.Globalization.NumberStyles.Integer);
            };
            // Fetch Keypad Backlight.
            backLightList = new List<string>() { ResX.Keypad.Bright, ResX.Keypad.Medium, ResX.Keypad.Dim, ResX.Keypad.Remain, ResX.Keypad.Off };
            // The backlight choice is enabled whenever the view is editable, regardless of OSDP or
            // format.
            backlightOptions = new MultiChoiceItem(ResX.Keypad.Backlight, backLightList, Fetch_backlight(_KeypadConfiguration), isEditable);
            _backlightList.AddRange(new List<MultiChoiceItem>() { backlightOptions });
            // Maps the label back to a mode. A selection matching none of the five labels leaves
            // KeypadBacklight unchanged.
            backlightOptions.PropertyChanged += (s, e) =>
            {
                var selection = (s as MultiChoiceItem).SelectedItem;
                if (selection == ResX.Keypad.Bright)
                {
                    _KeypadConfiguration.Props.KeypadBacklight = BacklightModes.Bright;
                }
                else if (selection == ResX.Keypad.Medium)
                {
                    _KeypadConfiguration.Props.KeypadBacklight = BacklightModes.Medium;
                }
                else if (selection == ResX.Keypad.Dim)
                {
                    _KeypadConfiguration.Props.KeypadBacklight = BacklightModes.Dim;
                }
                else if (selection == ResX.Keypad.Remain)
                {
                    _KeypadConfiguration.Props.KeypadBacklight = BacklightModes.RemainsOn;
                }
                else if (selection == ResX.Keypad.Off)
                {
                    _KeypadConfiguration.Props.KeypadBacklight = BacklightModes.Off;
                }
            };
            // Runs last because it needs deviceContext, set above, and it fills LEDItems.
            FetchKeypadLed(_keypadConfig);
        }

        /// <summary>
        /// Fetch LED Color for KeypadLED
        /// </summary>
        /// <param name="_KeypadConfiguration"></param>
        private void FetchKeypadLed(EnhancedKeyPadConfiguration _KeypadConfiguration)
        {
            ColorSelectionItem _ColorBlue;
            ColorSelectionItem _ColorTeal;
            ColorSelectionItem _ColorGreen;
            ColorSelectionItem _ColorYellow;
            ColorSelectionItem _ColorOrange;
            ColorSelectionItem _ColorRed;
            ColorSelectionItem _ColorPurple;
            ColorSelectionItem _ColorWhite;
            CoreBoardInfo CoreBoardInfo;
            // A present RAW overrides the stored colour. The string is read as hex, so "1F"
            // becomes 31, and that byte is cast to BacklightColor. A non-hex string, or one above
            // FF, makes Byte.Parse throw.
            if (_KeypadConfiguration.Props.RAW != null)
            {
                Byte Blue = Byte.Parse(_KeypadConfiguration.Props.RAW, System.Globalization.NumberStyles.HexNumber);
                _KeypadConfiguration.Props.KeypadBacklightColor = (BacklightColor)Blue;
            }
            // Each item starts selected when it matches the stored colour, so at most one starts
            // selected, and none does when nothing matches.
            _ColorBlue = new ColorSelectionItem(LedColor.Blue, ResX.Keypad.Blue, _KeypadConfiguration.Props.KeypadBacklightColor == BacklightColor.Blue);
            _ColorTeal = new ColorSelectionItem(LedColor.Teal, ResX.Keypad.Teal, _KeypadConfiguration.Props.KeypadBacklightColor == BacklightColor.Teal);
            _ColorGreen = new ColorSelectionItem(LedColor.Green, ResX.Keypad.Green, _KeypadConfiguration.Props.KeypadBacklightColor == BacklightColor.Green);
            _ColorYellow = new ColorSelectionItem(LedColor.Yellow, ResX.Keypad.Yellow, _KeypadConfiguration.Props.KeypadBacklightColor == BacklightColor.Yellow);
            _ColorOrange = new ColorSelectionItem(LedColor.Orange, ResX.Keypad.Orange, _KeypadConfiguration.Props.KeypadBacklightColor == BacklightColor.Orange);
            _ColorRed = new ColorSelectionItem(LedColor.Red, ResX.Keypad.Red, _KeypadConfiguration.Props.KeypadBacklightColor == BacklightColor.Red);
            _ColorPurple = new ColorSelectionItem(LedColor.Purple, ResX.Keypad.Purple, _KeypadConfiguration.Props.KeypadBacklightColor == BacklightColor.Purple);
            _ColorWhite = new ColorSelectionItem(LedColor.White, ResX.Keypad.White, _KeypadConfiguration.Props.KeypadBacklightColor == BacklightColor.White);
            // Offline template creation takes the board info from the custom user reader info;
            // otherwise it comes from the connected reader's hardware info.
            if (deviceContext.IsOfflineCreateTemplate)
            {
                CoreBoardInfo = deviceContext.CustomUserReaderInfo.CoreBoardInfo;
            }
            else
            {
                CoreBoardInfo = deviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo;
            }
            // Uses the same SignoAB test as ArrangeFetchKeypadLed, so IsSigno is true exactly when
            // the colour list gets filled.
            IsSigno = CoreBoardInfo != null && CoreBoardInfo.BoardRev.Value == Asn1.Messaging.Artemis.CoreBoardRev.EnumType.SignoAB;
            ArrangeFetchKeypadLed(CoreBoardInfo, _ColorBlue, _ColorTeal, _ColorGreen, _ColorYellow, _ColorOrange, _ColorRed, _ColorPurple, _ColorWhite);
            // With a board that is not SignoAB, LEDItems is empty here and no handlers are
            // attached.
            foreach (ColorSelectionItem led in LEDItems)
            {
                led.PropertyChanged += (s, e) =>
                {
                    // Determine if the event came from a Selected property change
                    bool selectionWasOn = (e as BooleanPropertyChangedArgs)?.NewValue == true;
                    var selectedItem = s as ColorSelectionItem;

                    // A false or non-boolean change, such as a deselection, stores the colour of
                    // the first item still selected in list order.
                    if (!selectionWasOn)
                    {
                        bool pass = false;
                        // Otherwise we want to loop through each of the list item and set it accordingly
                        foreach (ColorSelectionItem item in LEDItems)
                        {
                            // If we're looking at the selected item, then select it and set the pass variable
                            // telling the configuration model that an item was selected and the RAW needs updating
                            if (item.Selected)
                            {
                                SetKeypadLedSelection(_KeypadConfiguration, item.Color);
                                pass = true;
                                break;
                            }
                        }
                        // If no item is selected, fall back to the default one
                        if (!pass)
                        {
                            // When nothing is selected, green is written as the colour and is
                            // the item that gets re-selected. Selecting green raises this
                            // handler again with NewValue true, which clears the other items.
                            SetKeypadLedSelection(_KeypadConfiguration, _ColorGreen.Color);
                            _ColorGreen.Selected = true;
                        }
                    }
                    else
                    {
                        // A newly selected item clears all the others. The colour is not written
                        // in this branch; the cleared items' handlers write it when they find this
                        // item selected, provided clearing raises PropertyChanged.
                        foreach (ColorSelectionItem item in LEDItems)
                        {
                            // Don't check the one the user selected, just skip it.
                            if (item == selectedItem)
                                continue;

                            // Otherwise we want to reset the currently selected one
                            item.Selected = false;
                        }
                    }
                };
            }
        }

        /// <summary>
        /// Bindable flag for SignoAB boards, stored through the base Set helper with a property
        /// expression.
        /// </summary>
        public bool IsSigno
        {
            get { return _isSignoVersion; }
            set { Set(() => IsSigno, ref _isSignoVersion, value); }
        }

        /// <summary>
        /// Update KeypadConfiguration when KeypadLED selected
        /// </summary>
        /// <param name="_KeypadConfiguration"></param>
        /// <param name="color"></param>
        private void SetKeypadLedSelection(EnhancedKeyPadConfiguration _KeypadConfiguration, LedColor color)
        {
            // The cast keeps the numeric value, so LedColor and BacklightColor must give each
            // colour the same number.
            _KeypadConfiguration.Props.KeypadBacklightColor = (BacklightColor)color;
        }

        /// <summary>
        /// Arrange Keypad LED List
        /// </summary>
        /// <param name="coreBoardInfo"></param>
        /// <param name="_ColorBlue"></param>
        /// <param name="_ColorTeal"></param>
        /// <param name="_ColorGreen"></param>
        /// <param name="_ColorYellow"></param>
        /// <param name="_ColorOrange"></param>
        /// <param name="_ColorRed"></param>
        /// <param name="_ColorPurple"></param>
        /// <param name="_ColorWhite"></param>
        private void ArrangeFetchKeypadLed(CoreBoardInfo coreBoardInfo, ColorSelectionItem _ColorBlue, ColorSelectionItem _ColorTeal, ColorSelectionItem _ColorGreen, ColorSelectionItem _ColorYellow, ColorSelectionItem _ColorOrange, ColorSelectionItem _ColorRed, ColorSelectionItem _ColorPurple, ColorSelectionItem _ColorWhite)
        {
            // A null board info, or any revision other than SignoAB, leaves the list empty, so no
            // colours are offered.
            if (coreBoardInfo != null)
            {
                if (coreBoardInfo.BoardRev.Value == Asn1.Messaging.Artemis.CoreBoardRev.EnumType.SignoAB)
                    LEDItems.AddRange(new List<ColorSelectionItem>() { _ColorBlue, _ColorTeal, _ColorGreen, _ColorYellow, _ColorOrange, _ColorRed, _ColorPurple, _ColorWhite });
            }
        }

        /// <summary>
        /// Init Backlight Items.
        /// </summary>
        /// <param name="_KeypadConfiguration"></param>
        /// <returns>string</returns>
        private static string Fetch_backlight(KeyPadConfiguration _KeypadConfiguration)
        {
            // Maps the stored mode to its localised label, the same strings the backlight handler
            // compares against.
            switch (_KeypadConfiguration.Props.KeypadBacklight)
            {
                case BacklightModes.Bright:
                    return ResX.Keypad.Bright;

                case BacklightModes.Medium:
                    return ResX.Keypad.Medium;

                case BacklightModes.Dim:
                    return ResX.Keypad.Dim;

                case BacklightModes.RemainsOn:
                    return ResX.Keypad.Remain;

                case BacklightModes.Off:
                    return ResX.Keypad.Off;
            }
            // Modes outside the five return the heading label Backlight, which is not one of the
            // five entries in backLightList.
            return ResX.Keypad.Backlight;
        }

        /// <summary>
        /// Fetch Input Format Name.
        /// </summary>
        /// <param name="_label"></param>
        /// <returns></returns>
        internal static string Fetch_InputForamt(string _label)
        {
            // Switches on an enum name string, and any name not listed falls back to the BCD
            // label.
            switch (_label)
            {
                case "Dorado":
                    return Constants.Keypad.INPUT_FORMAT_DORADO;

                case "BCD":
                    return Constants.Keypad.INPUT_FORMAT_BCD;

                case "ASCII":
                    return Constants.Keypad.INPUT_FORMAT_ASCII;

                case "Galaxy":
                    return Constants.Keypad.INPUT_FORMAT_GALAXY;

                default:
                    return Constants.Keypad.INPUT_FORMAT_BCD;
            }
        }
    }
}
