/*
 * Builds a one-row list for a settings screen that shows the Google Wallet AID. The constructor
 * searches the device context's AID order list for the entry whose customer ID equals a fixed
 * string, then shows that entry's customer ID joined with its TCI value.
 */
using QuaroFen.ArtemisManager.Configuration;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Models;
using System.Collections.Specialized;

namespace QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.CustomerOptions
{
    public class GoogleWalletViewModel : ConfigurationViewModelBase
    {
        private readonly ObservableRangeCollection<StringItem> _googleWalletAIDItems = new();
        private QuaroFen.ArtemisManager.Models.DeviceContext _deviceContext;
        
        public GoogleWalletViewModel(bool isEditable, INavigator navService, QuaroFen.ArtemisManager.Configuration.ECPTCIValueConfiguration eCPTCIValueConfiguration, QuaroFen.ArtemisManager.Models.DeviceContext globalInfo) : base(isEditable, navService)
        {
            _deviceContext = globalInfo;
            AidOrderListconfiguration.AID  googleWalletAID = null;

                // The lookup matches only non-null customer IDs, and Find returns the first entry
                // that matches; with no match, googleWalletAID stays null.
                if (_deviceContext.ReaderInfo.aidOrderListconfiguration.AIDOrderList.Exists(_ => _.customerID?.Equals("000047") == true))
                {
                    googleWalletAID = _deviceContext.ReaderInfo.aidOrderListconfiguration.AIDOrderList.Find(_ => _.customerID?.Equals("000047") == true);
                }
            // With no matching entry, both null parts concatenate as empty, so the row shows an
            // empty value.
            var googleWaletAIDItem = new StringItem(Portable.ResX.AppResources.GoogleWalletAID(), googleWalletAID?.customerID + googleWalletAID?.tcivalue);
            GoogleWalletAIDItems.AddRange(new[] { googleWaletAIDItem } , NotifyCollectionChangedAction.Add);
                }
        /// <summary>
        /// Exposes the same collection instance, which is filled once in the constructor.
        /// </summary>
        public ObservableRangeCollection<StringItem> GoogleWalletAIDItems => _googleWalletAIDItems;
    }
}
