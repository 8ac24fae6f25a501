/*
 * Fills an observable list of configuration menu entries, with one static method per settings
 * screen, each taking the target collection and a dictionary of view models keyed by page-key
 * strings. Each entry is built from a display title, the page key, the view model looked up under
 * that key, a flag, null, and the same chevron icon name. The methods append without clearing, so
 * calling one twice duplicates its entries. Some methods test ContainsKey first and skip pages
 * that are absent. The others index directly and need every key present, or the dictionary indexer
 * throws KeyNotFoundException. The order of the Add calls is the order of entries in the
 * collection.
 */
using System.Collections.Generic;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.Models;

namespace QuaroFen.ArtemisManager.Portable.ViewModel.Configuration
{
    /// <summary>
    /// Holds no fields, so each result depends only on the arguments, and the caller owns the
    /// collection being filled.
    /// </summary>
    internal static class ConfigurationListHelper
    {
        /// <summary>
        /// This method is used to load Communication & protocol related Item Source.
        /// </summary>
        /// <param name="items"></param>
        /// <param name="viewModels"></param>
        internal static void LoadControllerCommunicationViewModels(
            ObservableRangeCollection<ConfigurationInformationItem> items, Dictionary<string, IConfigurationViewModel> viewModels)
        {
            // Adds the protocol entry only when the page is registered; with no such key the list
            // is left unchanged.
            if (viewModels.ContainsKey("HostProtocolPageKey"))
            {
                items.Add(new ConfigurationInformationItem("Communication Protocol", "HostProtocolPageKey", viewModels["HostProtocolPageKey"],
                    true,
                    null, "ic_chevron_right.png"));
            }
        }

        /// <summary>
        /// This method is used to load customer Options related Item Source.
        /// </summary>
        /// <param name="items"></param>
        /// <param name="viewModels"></param>
        /// <param name="IsRevF"></param>
        internal static void LoadControllerCustomerOptionsViewModels(
             ObservableRangeCollection<ConfigurationInformationItem> items, Dictionary<string, IConfigurationViewModel> viewModels, bool IsRevF)
        {
            // There are no key checks here, so all four page keys must be in the dictionary, plus
            // MetalTuningPageKey when IsRevF is true. A missing key throws partway through, and
            // the entries added before it stay in the list.
            items.Add(new ConfigurationInformationItem("Idle LED Color", "LedIdleColorPageKey", viewModels["LedIdleColorPageKey"],
                   true,
                   null,
                   "ic_chevron_right.png"));
            items.Add(new ConfigurationInformationItem("Credential Read LED Color", "CredentialReadPageKey", viewModels["CredentialReadPageKey"],
                    true,
                    null,
                    "ic_chevron_right.png"));



            items.Add(new ConfigurationInformationItem("Intelligent Power Management", "IntelligentPowerManagementPageKey", viewModels["IntelligentPowerManagementPageKey"],
                    true,
                    null,
                    "ic_chevron_right.png"));

            items.Add(new ConfigurationInformationItem("Velocity checking", "VelocityCheckPageKey", viewModels["VelocityCheckPageKey"],
                    true,
                    null,
                    "ic_chevron_right.png"));
            // Metal Tuning is the fifth and last entry and is added only when IsRevF is true; with
            // false the method adds four entries.
            if (IsRevF)
            {
                items.Add(new ConfigurationInformationItem("Metal Tuning", "MetalTuningPageKey", viewModels["MetalTuningPageKey"],
                    true,
                    null,
                    "ic_chevron_right.png"));
            }
        }

        /// <summary>
        /// This method is used to load Credentials and keys related Item Source.
        /// </summary>
        /// <param name="items"></param>
        /// <param name="viewModels"></param>
        internal static void LoadCredentialViewModels(
            ObservableRangeCollection<ConfigurationInformationItem> items, Dictionary<string, IConfigurationViewModel> viewModels)
        {
            // Same guard as the protocol entry: an absent key adds nothing.
            if (viewModels.ContainsKey("ELBETOMobileAccessPageKey"))
            {
                items.Add(new ConfigurationInformationItem("Credentials and Keys", "ELBETOMobileAccessPageKey", viewModels["ELBETOMobileAccessPageKey"],
                     true,
                     null, "ic_chevron_right.png"));
            }
        }

        /// <summary>
        /// This method is used to load Reader/Hardware settings related Item Source.
        /// </summary>
        /// <param name="items"></param>
        /// <param name="viewModels"></param>
        /// <param name="softChargingProfile"></param>
        internal  static void LoadReaderSettings(ObservableRangeCollection<ConfigurationInformationItem> items, Dictionary<string, IConfigurationViewModel> viewModels, SoftChargingProfile softChargingProfile)
        {
            // A null profile adds the UID output entry unconditionally. A non-null profile adds it
            // only when CurrentSoftChargingProfile equals one of the two fixed strings exactly,
            // using case-sensitive ordinal string equality. Any other value, including a null
            // string, omits the entry.
            if (softChargingProfile != null)
            {
                if (softChargingProfile.CurrentSoftChargingProfile == "302D300E800485B392BCA1060A01020A0115300E80044C87F761A1060A01020A0115300B800487554C40A1030A0102" ||
                    softChargingProfile.CurrentSoftChargingProfile == "302A300E800485B392BCA1060A01020A0115300B80044C87F761A1030A0102300B800487554C40A1030A0102")
                {
                    items.Add(new ConfigurationInformationItem("ISO14443A UID Output Format", "CSNOutputConfigurationPageKey", viewModels["CSNOutputConfigurationPageKey"],
                    true,
                    null, "ic_chevron_right.png"));
                }
            }
            else
            {
                // On the null-profile path no comparison is made, so CSNOutputConfigurationPageKey
                // must be present in the dictionary.
                items.Add(new ConfigurationInformationItem("ISO14443A UID Output Format", "CSNOutputConfigurationPageKey", viewModels["CSNOutputConfigurationPageKey"],
                true,
                null, "ic_chevron_right.png"));
            }
            // These four entries are added whatever the UID decision was, so the list always ends
            // with Bluetooth, protocol, audio-visual and optional settings in that order, and all
            // four keys must exist.
            items.Add(new ConfigurationInformationItem("Bluetooth Modes, Ranges & Power", "OperationalSettingsPageKey", viewModels["OperationalSettingsPageKey"],
                   true
                   , null, "ic_chevron_right.png"));
            items.Add(new ConfigurationInformationItem("Communication Protocol", "HostProtocolPageKey", viewModels["HostProtocolPageKey"],
            true, null, "ic_chevron_right.png"));

            items.Add(new ConfigurationInformationItem("Audio & Visual", "AudioVisualListPageKey", viewModels["AudioVisualListPageKey"],
                      true, null, "ic_chevron_right.png"));

            items.Add(new ConfigurationInformationItem("Optional Settings", "OptionalSettingsListPageKey", viewModels["OptionalSettingsListPageKey"],
                      true, null, "ic_chevron_right.png"));

           
        }

        /// <summary>
        /// This method is used to load Optional Settings Related Options.
        /// </summary>
        /// <param name="items"></param>
        /// <param name="viewModels"></param>
        /// <param name="IsRevF"></param>
        internal static void LoadOptionalSettings(ObservableRangeCollection<ConfigurationInformationItem> items, Dictionary<string, IConfigurationViewModel> viewModels, bool IsRevF)
        {

            // Two unconditional entries whose keys must exist are followed by Metal Tuning, which
            // is added only when IsRevF is true. For example, IsRevF false yields two entries and
            // true yields three.
            items.Add(new ConfigurationInformationItem("Intelligent Power Management", "IntelligentPowerManagementPageKey", viewModels["IntelligentPowerManagementPageKey"],
                          true,
                          null, "ic_chevron_right.png"));
            items.Add(new ConfigurationInformationItem("Velocity checking", "VelocityCheckPageKey", viewModels["VelocityCheckPageKey"],
                         true,
                         null, "ic_chevron_right.png"));
            if (IsRevF)
            {
                items.Add(new ConfigurationInformationItem("Metal Tuning", "MetalTuningPageKey", viewModels["MetalTuningPageKey"],
                         true,
                         null, "ic_chevron_right.png"));
            }
        }

        /// <summary>
        /// This method is used to load customer Options related Item Source.
        /// </summary>
        /// <param name="items"></param>
        /// <param name="viewModels"></param>
        internal static void LoadAVViewModels(
          ObservableRangeCollection<ConfigurationInformationItem> items, Dictionary<string, IConfigurationViewModel> viewModels)
        {
            // Adds the two LED colour entries with no key checks, so both keys are required.
            items.Add(new ConfigurationInformationItem("Idle LED Color", "LedIdleColorPageKey", viewModels["LedIdleColorPageKey"],
                   true,
                   null,
                   "ic_chevron_right.png"));
            items.Add(new ConfigurationInformationItem("Credential Read LED Color", "CredentialReadPageKey", viewModels["CredentialReadPageKey"],
                    true,
                    null,
                    "ic_chevron_right.png"));

        }

        /// <summary>
        /// This method is used to load Credentials and keys related Item Source.
        /// </summary>
        /// <param name="items"></param>
        /// <param name="viewModels"></param>
        internal static void LoadCredentialDetailsViewModels(
           ObservableRangeCollection<ConfigurationInformationItem> items, Dictionary<string, IConfigurationViewModel> viewModels)
        {

            // The entry uses CSNOutputConfigurationPageKey both as its page key and for its view
            // model lookup, and throws KeyNotFoundException when that key is missing.
            items.Add(new ConfigurationInformationItem("Credentials and Keys", "CSNOutputConfigurationPageKey",
                viewModels["CSNOutputConfigurationPageKey"],
                     true,
                     null, "ic_chevron_right.png"));
           


        }

        /// <summary>
        /// This method is used to load BLE mode of communication settings related Item Source.
        /// </summary>
        /// <param name="items"></param>
        /// <param name="viewModels"></param>
        internal static void LoadBLEViewModels(ObservableRangeCollection<ConfigurationInformationItem> items, Dictionary<string, IConfigurationViewModel> viewModels)
        {
            // There are three outcomes. If the key is absent, nothing is added. If the key is
            // present with a null view model, the entry gets a null view model and the flag false.
            // Otherwise the entry carries the view model with the flag true.
            if (viewModels.ContainsKey("OperationalSettingsPageKey"))
            {
                if (viewModels["OperationalSettingsPageKey"] == null)
                {
                    items.Add(new ConfigurationInformationItem("Bluetooth Modes, Ranges & Power", "OperationalSettingsPageKey", null, false
                        , null, "ic_chevron_right.png"));
                }
                else
                {
                    items.Add(new ConfigurationInformationItem("Bluetooth Modes, Ranges & Power", "OperationalSettingsPageKey", viewModels["OperationalSettingsPageKey"],
                      true
                      , null, "ic_chevron_right.png"));
                }
            }
        }

        /// <summary>
        /// This method is used to load Other Configurations view model data source.
        /// </summary>
        /// <param name="items"></param>
        /// <param name="viewModels"></param>
        internal static void LoadOtherViewModels(
            ObservableRangeCollection<ConfigurationInformationItem> items, Dictionary<string, IConfigurationViewModel> viewModels)
        {
            // Each of the five pages is checked on its own, so any subset can appear, always in
            // this fixed order: Hold, HF Settings, IxrazoDebug, Illumination, OEM Board Operation
            // Mode. A dictionary with none of these keys leaves the list unchanged.
            if (viewModels.ContainsKey("HoldModePageKey"))

            {
                items.Add(new ConfigurationInformationItem("Hold", "HoldModePageKey", viewModels["HoldModePageKey"],
                    true,
                    null, "ic_chevron_right.png"));
            }

            if (viewModels.ContainsKey("HFSettingsPageKey"))
            {
                items.Add(new ConfigurationInformationItem("HF Settings", "HFSettingsPageKey", viewModels["HFSettingsPageKey"],
                    true,
                    null, "ic_chevron_right.png"));
            }

            if (viewModels.ContainsKey("IxrazoDebugPageKey"))
            {
                items.Add(new ConfigurationInformationItem("IxrazoDebug", "IxrazoDebugPageKey", viewModels["IxrazoDebugPageKey"],
                    true,
                    null, "ic_chevron_right.png"));
            }

            if (viewModels.ContainsKey("IlluminationPageKey"))
            {
                items.Add(new ConfigurationInformationItem("Illumination", "IlluminationPageKey", viewModels["IlluminationPageKey"],
                    true,
                    null, "ic_chevron_right.png"));
            }

            if (viewModels.ContainsKey("OemBoardOperationModePageKey"))
            {
                items.Add(new ConfigurationInformationItem("OEM Board Operation Mode", "OemBoardOperationModePageKey", viewModels["OemBoardOperationModePageKey"],
                    true,
                    null, "ic_chevron_right.png"));
            }

        }

    }
}
