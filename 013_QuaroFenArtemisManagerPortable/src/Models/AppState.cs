/*
 * Holds the app's shared runtime state: view models and BLE device tags keyed by string, Seos
 * admin data, the current asset, assets per release type, and user flags.
 */
using System.Collections.Generic;
using QuaroFen.ArtemisManager.Portable.Interfaces;

namespace QuaroFen.ArtemisManager.Portable.Models
{
    public class AppState
    {
        public Dictionary<string, IConfigurationViewModel> ViewModels { get; set; }
        public Dictionary<string, string> BLEDeviceTags { get; set; }
        public SeosAdminInfo SeosAdminInfo { get; set; }
        public AssetInfo AssetInfo { get; set; }
        public Dictionary<AssetReleaseType, AssetInfo> AllAssetInfo { get; set; }
        public bool FirstTimeAppUser { get; set; }
        public bool IsDowngradeFirmware { get; set; }
        /// <summary>
        /// The account whose key the express-mode settings were taken from.
        /// </summary>
        public AuthorizedAccountInfo AuthorizedAccountInfo { get; set; }

        public AppState()
        {
            // Only these two start non-null; every other reference property stays null until
            // something assigns it.
            AllAssetInfo = new Dictionary<AssetReleaseType, AssetInfo>();
            AssetInfo = new AssetInfo();
        }
    }
}
