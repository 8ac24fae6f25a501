/*
 * Presents a CHUID configuration as three single-choice groups of toggle items: output mode,
 * FASC-N length and BCD digit order. The user's choices are written straight into the flags of the
 * CHUIDConfiguration given to the constructor. The constructor derives each item's starting
 * selection and the two panel visibility flags from those flags, then attaches one handler per
 * group. Selecting an item only deselects its siblings; the flags are written from the deselection
 * event that follows, for whichever item is now selected. Output and length writes first clear all
 * flags through DisableAllFips201Options, and some choices select items in another group, chaining
 * into that group's handler.
 */
using QuaroFen.ArtemisManager.Configuration;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Linq;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Mvvm;
using System.ComponentModel;

namespace QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.CHUID
{
    /// <summary>
    /// CHUID configuration viewmodel
    /// </summary>
    public class CHUIDConfigViewmodel : ConfigurationViewModelBase
    {
        #region Private
        /// <summary>
        /// Output-mode items in the order fallback, FASC-N only, GUID/UUID only. The order matters
        /// because FIPS201_OutputItem_PropertyChanged reselects the first item when the group would
        /// otherwise end with nothing selected.
        /// </summary>
        private readonly ObservableRangeCollection<BooleanItem> fip201CHUIDOutputItems;

        /// <summary>
        /// FASC-N length choices: the raw 200-bit form plus one item per truncating flag. It is
        /// filled once in the constructor and is not added to anywhere else.
        /// </summary>
        private readonly ObservableRangeCollection<BooleanItem> fascnFormatsOptions;

        /// <summary>
        /// Digit-order choices, LSB then reverse MSB. The 128, 64 and 40 bit length choices select
        /// the LSB item, and DisableAllFips201Options deselects both items.
        /// </summary>
        private readonly ObservableRangeCollection<BooleanItem> fascnBCDModifierFormatOptions;

        /// <summary>
        /// Backing field for ShowFASCNFormatOption; it is set false only for GUID/UUID-only output,
        /// in the constructor and in the output handler.
        /// </summary>
        private bool showFASCNFormatOption;

        /// <summary>
        /// Backing field for ShowFASCNBCDModifierOption. After construction it is set true only by
        /// the 128, 64 and 40 bit length choices, and DisableAllFips201Options sets it false.
        /// </summary>
        private bool showFASCNBCDModifierOption;

        /// <summary>
        /// The item fields keep direct references so the handlers can reach an item, such as
        /// fascn_raw_format, without searching a collection by title.
        /// </summary>
        private BooleanItem fascn_with_guid_fallback;

        private BooleanItem fascn_only;

        private BooleanItem guid_only;

        private BooleanItem fascn_raw_format;

        private BooleanItem fascn_128bit_format;

        private BooleanItem fascn_75_bit_gsa_format;

        private BooleanItem fascn_64_bit_format;

        private BooleanItem fascn_58_bit_amad_format;

        private BooleanItem fascn_40_bit_format;

        /// <summary>
        /// Selected exactly when IsReversenibble is set, which is the flag
        /// FASCNModifier_PropertyChanged writes for this item.
        /// </summary>
        private BooleanItem fascn_rev_msb_format;

        private BooleanItem fascn_lsb_format;

        #endregion

        #region Public

        /// <summary>
        /// Available configurations for PIV Fips201 CHUID
        /// </summary>
        public ObservableRangeCollection<BooleanItem> FIPS201CHUIDOutputItems
        {
            get { return fip201CHUIDOutputItems; }
        }

        /// <summary>
        /// Available options for FASCN formatting
        /// </summary>
        public ObservableRangeCollection<BooleanItem> FASCNFormatsOptions
        {
            get { return fascnFormatsOptions; }
        }

        /// <summary>
        /// Available options for FASCN BCD formatting
        /// </summary>
        public ObservableRangeCollection<BooleanItem> FASCNBCDModifierFormatOptions
        {
            get { return fascnBCDModifierFormatOptions; }
        }

        /// <summary>
        /// Show the FASCN format option or not
        /// </summary>
        public bool ShowFASCNFormatOption
        {
            get { return showFASCNFormatOption; }
            set { Set(() => ShowFASCNFormatOption, ref showFASCNFormatOption, value); }
        }

        /// <summary>
        /// Show the FASCN BCD modifier option or not
        /// </summary>
        public bool ShowFASCNBCDModifierOption
        {
            get { return showFASCNBCDModifierOption; }
            set { Set(() => ShowFASCNBCDModifierOption, ref showFASCNBCDModifierOption, value); }
        }

        #endregion

        /// <summary>
        /// CHUIDConfigViewmodel constructor
        /// </summary>
        public CHUIDConfigViewmodel(bool isEditable, INavigator navService, 
                                    CHUIDConfiguration chuidConfigurationItem) : base(isEditable, navService)
        {
            #region Initialize Members
            fip201CHUIDOutputItems = new ObservableRangeCollection<BooleanItem>();
            fascnFormatsOptions = new ObservableRangeCollection<BooleanItem>();
            fascnBCDModifierFormatOptions = new ObservableRangeCollection<BooleanItem>();

            // These are only defaults. Every branch of the visibility test below overwrites both
            // values before the constructor returns.
            showFASCNFormatOption = true;
            showFASCNBCDModifierOption = true;
            #endregion

            #region Init Reader Config
            // The handlers later change chuidConfigurationItem's flags in place through the
            // captured parameter, not through this property.
            ReaderConfiguration = chuidConfigurationItem;
            #endregion

            #region Init FIPS201CHUIDOutputItems
            // Selected when FASC-N is appended with fallback, or when the 58-bit AMAG or 75-bit
            // GSA flag is on. This matches FASCNFormat_PropertyChanged, where those two lengths
            // set IsPIVFallback.
            fascn_with_guid_fallback = new BooleanItem("FASC-N with GUID/UUID Fallback", 
                                                       this.IsEditable,
                                                       (chuidConfigurationItem.ConfigurationParameters.IsAppendFASCN &&
                                                        chuidConfigurationItem.ConfigurationParameters.IsPIVFallback) ||
                                                       chuidConfigurationItem.ConfigurationParameters.IsAMAG58 ||
                                                       chuidConfigurationItem.ConfigurationParameters.IsGSAFormat);

            // Selected only when FASC-N is appended with neither GUID nor fallback. Example:
            // IsAppendFASCN true with IsPIVFallback and IsAppendGUID false selects this item. The
            // fallback item stays unselected as long as IsAMAG58 and IsGSAFormat are also false.
            fascn_only = new BooleanItem("FASC-N Only", 
                                         this.IsEditable,
                                         chuidConfigurationItem.ConfigurationParameters.IsAppendFASCN && 
                                         !chuidConfigurationItem.ConfigurationParameters.IsAppendGUID &&
                                         !chuidConfigurationItem.ConfigurationParameters.IsPIVFallback);

            // Selected only when GUID is the sole flag set. Any FASC-N, fallback, length,
            // expiration, parity or nibble flag deselects it.
            guid_only = new BooleanItem("GUID/UUID Only",
                                        this.IsEditable,
                                        chuidConfigurationItem.ConfigurationParameters.IsAppendGUID &&
                                        chuidConfigurationItem.ConfigurationParameters.IsAppendGUID &&
                                        !chuidConfigurationItem.ConfigurationParameters.IsAppendFASCN &&
                                        !chuidConfigurationItem.ConfigurationParameters.IsPIVFallback && 
                                        !chuidConfigurationItem.ConfigurationParameters.IsRemoveoverhead128Bit && 
                                        !chuidConfigurationItem.ConfigurationParameters.IsGSAFormat && 
                                        !chuidConfigurationItem.ConfigurationParameters.IsTruncate64b &&
                                        !chuidConfigurationItem.ConfigurationParameters.IsAMAG58 && 
                                        !chuidConfigurationItem.ConfigurationParameters.Truncate40b && 
                                        !chuidConfigurationItem.ConfigurationParameters.IsAppendExpiration && 
                                        !chuidConfigurationItem.ConfigurationParameters.IsRemoveparityReduceBCDdigits &&
                                        !chuidConfigurationItem.ConfigurationParameters.IsReversenibble);

            //Special GUID only case
            if (( 
                    chuidConfigurationItem.ConfigurationParameters.IsAppendGUID &&
                    !chuidConfigurationItem.ConfigurationParameters.IsAppendFASCN &&
                    !chuidConfigurationItem.ConfigurationParameters.IsPIVFallback && 
                    !chuidConfigurationItem.ConfigurationParameters.IsRemoveoverhead128Bit && 
                    !chuidConfigurationItem.ConfigurationParameters.IsGSAFormat && 
                    !chuidConfigurationItem.ConfigurationParameters.IsTruncate64b &&
                    !chuidConfigurationItem.ConfigurationParameters.IsAMAG58 && 
                    !chuidConfigurationItem.ConfigurationParameters.Truncate40b && 
                    !chuidConfigurationItem.ConfigurationParameters.IsAppendExpiration && 
                    !chuidConfigurationItem.ConfigurationParameters.IsRemoveparityReduceBCDdigits &&
                    !chuidConfigurationItem.ConfigurationParameters.IsReversenibble))
            {
                // This uses the same test as the GUID/UUID-only item. With IsAppendFASCN off,
                // neither the length panel nor the digit-order panel is shown.
                ShowFASCNFormatOption = false;
                ShowFASCNBCDModifierOption = false;
            }
            else
            {
                // Every other flag combination shows the length panel; the digit-order panel
                // depends on which length flag is set.
                ShowFASCNFormatOption = true;

                // && binds tighter than ||, so the test reads GSA || AMAG || (no length flag at
                // all). The panel is therefore hidden for GSA, AMAG and raw 200-bit. Example:
                // IsTruncate64b true with IsGSAFormat and IsAMAG58 false makes all three terms
                // false, so the else branch shows the panel.
                if (chuidConfigurationItem.ConfigurationParameters.IsGSAFormat ||
                    chuidConfigurationItem.ConfigurationParameters.IsAMAG58    ||
                    !chuidConfigurationItem.ConfigurationParameters.IsRemoveoverhead128Bit &&
                    !chuidConfigurationItem.ConfigurationParameters.IsGSAFormat            &&
                    !chuidConfigurationItem.ConfigurationParameters.IsTruncate64b          &&
                    !chuidConfigurationItem.ConfigurationParameters.IsAMAG58               &&
                    !chuidConfigurationItem.ConfigurationParameters.Truncate40b)
                {
                    ShowFASCNBCDModifierOption = false;
                }
                else
                {
                    // Reached only when neither GSA nor AMAG is on and at least one of the 128, 64
                    // or 40 bit flags is set.
                    ShowFASCNBCDModifierOption = true;
                }
            }

            FIPS201CHUIDOutputItems.AddRange(new BooleanItem[] { fascn_with_guid_fallback, fascn_only, guid_only }, 
                                             NotifyCollectionChangedAction.Add);
            #endregion

            #region Init FASCN Formats Options
            // Raw 200-bit is the default length. It is selected when FASC-N is appended and none
            // of the five truncating flags is set. Its title constant is also the case label
            // FASCNFormat_PropertyChanged switches on, as for the other length items.
            fascn_raw_format = new BooleanItem(Constants.FASCN_FORMATS.FASCN_200_BIT_RAW,
                                               this.IsEditable,
                                               chuidConfigurationItem.ConfigurationParameters.IsAppendFASCN &&
                                               !chuidConfigurationItem.ConfigurationParameters.IsRemoveoverhead128Bit &&
                                               !chuidConfigurationItem.ConfigurationParameters.IsGSAFormat &&
                                               !chuidConfigurationItem.ConfigurationParameters.IsTruncate64b &&
                                               !chuidConfigurationItem.ConfigurationParameters.IsAMAG58 &&
                                               !chuidConfigurationItem.ConfigurationParameters.Truncate40b);

            // Each shorter length maps to exactly one flag. More than one item can start selected
            // if the configuration sets several flags; selecting any one later deselects the rest.
            fascn_128bit_format = new BooleanItem(Constants.FASCN_FORMATS.FASCN_128_BIT, 
                                                  this.IsEditable,
                                                  chuidConfigurationItem.ConfigurationParameters.IsRemoveoverhead128Bit);

            fascn_75_bit_gsa_format = new BooleanItem(Constants.FASCN_FORMATS.FASCN_75_BIT_GSA, 
                                                      this.IsEditable,
                                                      chuidConfigurationItem.ConfigurationParameters.IsGSAFormat);

            fascn_64_bit_format = new BooleanItem(Constants.FASCN_FORMATS.FASCN_64_BIT, 
                                                  this.IsEditable,
                                                  chuidConfigurationItem.ConfigurationParameters.IsTruncate64b);

            fascn_58_bit_amad_format = new BooleanItem(Constants.FASCN_FORMATS.FASCN_58_BIT_AMAG, 
                                                       this.IsEditable,
                                                       chuidConfigurationItem.ConfigurationParameters.IsAMAG58);

            fascn_40_bit_format = new BooleanItem(Constants.FASCN_FORMATS.FASCN_40_BIT, 
                                                  this.IsEditable,
                                                  chuidConfigurationItem.ConfigurationParameters.Truncate40b);
            // The array order is only the display order, because the length handler identifies
            // items by title.
            FASCNFormatsOptions.AddRange(new BooleanItem[] { fascn_raw_format, 
                                                             fascn_128bit_format, 
                                                             fascn_75_bit_gsa_format, 
                                                             fascn_64_bit_format, 
                                                             fascn_58_bit_amad_format, 
                                                             fascn_40_bit_format }, NotifyCollectionChangedAction.Add);
            #endregion

            #region Init FASCN Modifier Format Options
            // Exactly one digit-order item starts selected, since the two items use
            // IsReversenibble and its negation.
            fascn_lsb_format = new BooleanItem(Constants.FASCN_BCD_MODIFIER.LSB, 
                                               this.IsEditable,
                                               !chuidConfigurationItem.ConfigurationParameters.IsReversenibble);

            fascn_rev_msb_format = new BooleanItem(Constants.FASCN_BCD_MODIFIER.REVERSEMSB , 
                                                   this.IsEditable,
                                                   chuidConfigurationItem.ConfigurationParameters.IsReversenibble);

            FASCNBCDModifierFormatOptions.AddRange(new BooleanItem[] { fascn_lsb_format, fascn_rev_msb_format }, NotifyCollectionChangedAction.Add);
            #endregion

            #region Event Handlers
            // Handlers are attached only after every item is built and added, so the initial
            // Selected values never run any handler. Each lambda captures chuidConfigurationItem,
            // which the handlers then change in place.
            foreach (BooleanItem item in FIPS201CHUIDOutputItems)
                item.PropertyChanged += (sender, e) => FIPS201_OutputItem_PropertyChanged(sender, e, chuidConfigurationItem);

            //FASCN Format Options event handelers
            foreach (BooleanItem item in FASCNFormatsOptions)
                item.PropertyChanged += (sender, e) => FASCNFormat_PropertyChanged(sender, e, chuidConfigurationItem);

            //FASCN Modifier Options event handelers
            foreach (BooleanItem item in FASCNBCDModifierFormatOptions)
                item.PropertyChanged += (sender, e) => FASCNModifier_PropertyChanged(sender, e, chuidConfigurationItem);


            #endregion

        }

        #region Private Functions
        /// <summary>
        /// Disable all options for fips201
        /// </summary>
        /// <param name="chuidConfigurationItem"></param>
        private void DisableAllFips201Options(CHUIDConfiguration chuidConfigurationItem)
        {
            // Clears every output and length flag, plus expiration, parity reduction and NONE, so
            // the caller's case writes onto a blank state. Callers must set the flags they want
            // after this call, because anything set earlier is lost here.
            chuidConfigurationItem.ConfigurationParameters.IsAppendFASCN = false;
            chuidConfigurationItem.ConfigurationParameters.IsPIVFallback = false;
            chuidConfigurationItem.ConfigurationParameters.IsAppendExpiration = false;
            chuidConfigurationItem.ConfigurationParameters.IsAppendGUID = false;
            chuidConfigurationItem.ConfigurationParameters.IsPIVFallback = false;
            chuidConfigurationItem.ConfigurationParameters.IsRemoveoverhead128Bit = false;
            chuidConfigurationItem.ConfigurationParameters.IsRemoveparityReduceBCDdigits = false;
            chuidConfigurationItem.ConfigurationParameters.IsGSAFormat = false;
            chuidConfigurationItem.ConfigurationParameters.IsTruncate64b = false;
            chuidConfigurationItem.ConfigurationParameters.IsAMAG58 = false;
            chuidConfigurationItem.ConfigurationParameters.Truncate40b = false;
            chuidConfigurationItem.ConfigurationParameters.NONE = false;
            // Deselecting the two digit-order items raises FASCNModifier_PropertyChanged. If the
            // reverse item is still selected when LSB is cleared, that handler sets
            // IsReversenibble true.
            FASCNBCDModifierFormatOptions.First(opt => opt.Title == Constants.FASCN_BCD_MODIFIER.LSB).Selected = false;
            FASCNBCDModifierFormatOptions.First(opt => opt.Title == Constants.FASCN_BCD_MODIFIER.REVERSEMSB).Selected = false;
            // Cleared after the two deselections so that any value the modifier handler wrote
            // during them is overwritten.
            chuidConfigurationItem.ConfigurationParameters.IsReversenibble = false;
            ShowFASCNBCDModifierOption = false;
        }

        private void FIPS201_OutputItem_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e,
                                                        CHUIDConfiguration chuidConfigurationItem)
        {
            BooleanItem bItem = sender as BooleanItem;
            // The cast assumes every PropertyChanged from these items carries
            // BooleanPropertyChangedArgs; other args throw InvalidCastException. A true NewValue
            // only deselects siblings and writes nothing. Example: with fallback selected, ticking
            // FASC-N Only fires its true event, which clears fallback. Fallback's false event then
            // finds FASC-N Only selected and applies its flags.
            if (((BooleanPropertyChangedArgs)e).NewValue)
            {
                foreach (BooleanItem item in FIPS201CHUIDOutputItems)
                {
                    if (item != bItem)
                        item.Selected = false;
                }
            }
            else
            {
                // Records whether any item is still selected. The loop applies only the first
                // selected item and then stops.
                bool itemSelected = false;

                foreach (BooleanItem item in FIPS201CHUIDOutputItems)
                {
                    if (!item.Selected)
                        continue;

                    switch (item.Title)
                    {
                        // These titles must match the constructor's literal strings exactly. An
                        // item whose title matches no case falls to default but still counts as
                        // selected.
                        case "FASC-N with GUID/UUID Fallback":
                            {
                                DisableAllFips201Options(chuidConfigurationItem);
                                chuidConfigurationItem.ConfigurationParameters.IsPIVFallback = true;

                                if (chuidConfigurationItem.ConfigurationParameters.IsAMAG58 ||
                                    chuidConfigurationItem.ConfigurationParameters.IsGSAFormat)
                                    chuidConfigurationItem.ConfigurationParameters.IsAppendFASCN = false;
                                else
                                    chuidConfigurationItem.ConfigurationParameters.IsAppendFASCN = true;

                                // Setting the raw item can chain into FASCNFormat_PropertyChanged.
                                // If another length was selected, its deselection re-runs the raw
                                // case, which sets IsAppendFASCN and copies IsPIVFallback from
                                // this group's fallback item. The result is that choosing an
                                // output mode resets the length to raw 200-bit.
                                fascn_raw_format.Selected = true;
                                ShowFASCNFormatOption = true;
                                break;
                            }

                        case "FASC-N Only":
                            {
                                // Same reset as the fallback case without IsPIVFallback; the
                                // length also returns to raw 200-bit through the raw item's
                                // selection.
                                DisableAllFips201Options(chuidConfigurationItem);
                                chuidConfigurationItem.ConfigurationParameters.IsPIVFallback = false;
                                chuidConfigurationItem.ConfigurationParameters.IsAppendFASCN = true;
                                chuidConfigurationItem.ConfigurationParameters.IsAppendGUID = false;
                                fascn_raw_format.Selected = true;
                                ShowFASCNFormatOption = true;
                                break;

                            }
                        case "GUID/UUID Only":
                            {
                                // Leaves IsAppendGUID as the only set flag, which matches the
                                // constructor's test for this item, and hides both FASC-N panels.
                                // The length items keep their Selected state.
                                DisableAllFips201Options(chuidConfigurationItem);
                                chuidConfigurationItem.ConfigurationParameters.IsAppendGUID = true;

                                ShowFASCNFormatOption = ShowFASCNBCDModifierOption = false;
                                break;
                            }

                        default: break;
                    }

                    // Any selected item ends the scan, even one whose title matched no case.
                    itemSelected = true;
                    break;
                }

                // When the user unticks the only selected item, nothing is left. The first item,
                // the fallback option, is reselected and its settings written, so the group never
                // ends empty.
                if (!itemSelected)
                {
                    // Selecting the first item raises its own true event. The recursive call,
                    // reusing the original false args, then finds that item selected and applies
                    // the fallback settings.
                    FIPS201CHUIDOutputItems.First().Selected = true;
                    FIPS201_OutputItem_PropertyChanged(sender, e, chuidConfigurationItem);
                }
            }
        }

        private void FASCNFormat_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e,
                                                 CHUIDConfiguration chuidConfigurationItem)
        {
            // Uses the same single-choice pattern as the output group: flags are written only from
            // the false event of the item being deselected. If the user unticks the selected
            // length, nothing is reselected and the flags stay as they were.
            BooleanItem bItem = sender as BooleanItem;
            if (((BooleanPropertyChangedArgs)e).NewValue)
            {
                foreach (BooleanItem item in FASCNFormatsOptions)
                {
                    if (item != bItem)
                        item.Selected = false;
                }
            }
            else
            {
                foreach (BooleanItem item in FASCNFormatsOptions)
                {
                    if (!item.Selected)
                        continue;

                    // Every case starts from cleared flags. This removes the digit-order selection
                    // before a case may reselect LSB, and IsAppendGUID stays off after any length
                    // choice.
                    DisableAllFips201Options(chuidConfigurationItem);

                    switch (item.Title)
                    {
                        case Constants.FASCN_FORMATS.FASCN_200_BIT_RAW:
                            {
                                // For raw 200 bit, fallback follows the selected output item.
                                chuidConfigurationItem.ConfigurationParameters.IsPIVFallback =
                                    FIPS201CHUIDOutputItems.First(opt => opt.Title == "FASC-N with GUID/UUID Fallback").Selected;
                                chuidConfigurationItem.ConfigurationParameters.IsAppendFASCN = true;
                                break;
                            }
                        // 128-bit is the only length that also sets IsRemoveparityReduceBCDdigits.
                        // Selecting LSB raises FASCNModifier_PropertyChanged, which deselects the
                        // reverse item; DisableAllFips201Options has already cleared it.
                        case Constants.FASCN_FORMATS.FASCN_128_BIT:
                            {
                                chuidConfigurationItem.ConfigurationParameters.IsRemoveoverhead128Bit = true;
                                chuidConfigurationItem.ConfigurationParameters.IsAppendFASCN = true;
                                chuidConfigurationItem.ConfigurationParameters.IsRemoveparityReduceBCDdigits = true;
                                ShowFASCNBCDModifierOption = true;
                                FASCNBCDModifierFormatOptions.First(opt => opt.Title == Constants.FASCN_BCD_MODIFIER.LSB).Selected = true;

                                // Fallback follows the output group's fallback item. First throws
                                // InvalidOperationException if no item has that exact title.
                                if (FIPS201CHUIDOutputItems.First(opt => opt.Title == "FASC-N with GUID/UUID Fallback").Selected)
                                {
                                    chuidConfigurationItem.ConfigurationParameters.IsPIVFallback = true;
                                }
                                else
                                {
                                    chuidConfigurationItem.ConfigurationParameters.IsPIVFallback = false;
                                }
                                break;
                            }
                        // GSA sets IsPIVFallback without IsAppendFASCN, whatever output item is
                        // selected, and leaves the digit-order panel hidden.
                        case Constants.FASCN_FORMATS.FASCN_75_BIT_GSA:
                            {
                                chuidConfigurationItem.ConfigurationParameters.IsGSAFormat = true;
                                chuidConfigurationItem.ConfigurationParameters.IsPIVFallback = true;
                                break;
                            }
                        // 64-bit follows the 128-bit pattern without parity reduction: fallback
                        // from the output group, FASC-N on, LSB selected and the digit-order panel
                        // shown.
                        case Constants.FASCN_FORMATS.FASCN_64_BIT:
                            {
                                if (FIPS201CHUIDOutputItems.First(opt => opt.Title == "FASC-N with GUID/UUID Fallback").Selected)
                                {
                                    chuidConfigurationItem.ConfigurationParameters.IsPIVFallback = true;
                                }
                                else
                                {
                                    chuidConfigurationItem.ConfigurationParameters.IsPIVFallback = false;
                                }
                                chuidConfigurationItem.ConfigurationParameters.IsTruncate64b = true;
                                chuidConfigurationItem.ConfigurationParameters.IsAppendFASCN = true;
                                FASCNBCDModifierFormatOptions.First(opt => opt.Title == Constants.FASCN_BCD_MODIFIER.LSB).Selected = true;
                                ShowFASCNBCDModifierOption = true;
                                break;
                            }

                        // Same as GSA, with IsAMAG58 as its own flag.
                        case Constants.FASCN_FORMATS.FASCN_58_BIT_AMAG:
                            {
                                chuidConfigurationItem.ConfigurationParameters.IsAMAG58 = true;
                                chuidConfigurationItem.ConfigurationParameters.IsPIVFallback = true;
                                break;
                            }
                        // Same pattern as 64-bit, with Truncate40b in place of IsTruncate64b.
                        case Constants.FASCN_FORMATS.FASCN_40_BIT:
                            {
                                if (FIPS201CHUIDOutputItems.First(opt => opt.Title == "FASC-N with GUID/UUID Fallback").Selected)
                                {
                                    chuidConfigurationItem.ConfigurationParameters.IsPIVFallback = true;
                                }
                                else
                                {
                                    chuidConfigurationItem.ConfigurationParameters.IsPIVFallback = false;
                                }
                                chuidConfigurationItem.ConfigurationParameters.Truncate40b = true;
                                chuidConfigurationItem.ConfigurationParameters.IsAppendFASCN = true;
                                FASCNBCDModifierFormatOptions.First(opt => opt.Title == Constants.FASCN_BCD_MODIFIER.LSB).Selected = true;
                                ShowFASCNBCDModifierOption = true;

                                break;
                            }

                        default: break;
                    }

                    // Only the first selected item is applied.
                    break;
                }
            }
        }

        private void FASCNModifier_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e,
                                                   CHUIDConfiguration chuidConfigurationItem)
        {
            // Same single-choice pattern. Only IsReversenibble and NONE are written, with no call
            // to DisableAllFips201Options, so the output and length flags are untouched.
            BooleanItem bItem = sender as BooleanItem;
            if (((BooleanPropertyChangedArgs)e).NewValue)
            {
                foreach (BooleanItem item in FASCNBCDModifierFormatOptions)
                {
                    if (item != bItem)
                        item.Selected = false;
                }
            }
            else
            {
                foreach (BooleanItem item in FASCNBCDModifierFormatOptions)
                {
                    if (!item.Selected)
                        continue;

                    switch (item.Title)
                    {
                        case Constants.FASCN_BCD_MODIFIER.LSB:
                            {
                                chuidConfigurationItem.ConfigurationParameters.IsReversenibble = false;
                                chuidConfigurationItem.ConfigurationParameters.NONE = false;
                                break;
                            }
                        case Constants.FASCN_BCD_MODIFIER.REVERSEMSB:
                            {
                                // This is the only place in the handlers that sets IsReversenibble
                                // true, apart from the deselection order inside
                                // DisableAllFips201Options, which is cleared again there.
                                chuidConfigurationItem.ConfigurationParameters.IsReversenibble = true;
                                chuidConfigurationItem.ConfigurationParameters.NONE = false;
                                break;
                            }

                        default: break;
                    }

                    break;
                }
            }
        }
        #endregion
    }
}
