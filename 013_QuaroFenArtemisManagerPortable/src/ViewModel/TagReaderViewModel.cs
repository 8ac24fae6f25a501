/*
 * Lets the user give a name to the BLE device held in DeviceContext and remembers it per device
 * address. The name is read from and written to a cached dictionary under the "Tagged-Ble-Devices"
 * key. OnActivate prefills TaggedName from that dictionary. TagIt writes the name to three places
 * in order: the cached dictionary, the in-memory AppState.BLEDeviceTags map and the device's
 * BLEDeviceInfo. SaveCommand is enabled only when the view model is not busy and the name passes
 * RegexUtilities.IsValidTagName.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Acr.UserDialogs;
using QuaroFen.ArtemisManager.Interfaces;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Helpers;
using QuaroFen.ArtemisManager.Portable.Models;
using Plugin.BLE.Abstractions;

namespace QuaroFen.ArtemisManager.Portable.ViewModel
{
    public class TagReaderViewModel : BaseViewModel
    {
        private string _taggedName;
        private readonly DeviceContext _deviceContext;
        private readonly ICache _appCache;
        private readonly AppState _appState;
        private readonly INavigator _navService;
        private AsyncRelayCommand _saveCommand;
        private AsyncRelayCommand _closeCommand;

        public TagReaderViewModel(DeviceContext globalInfo, AppState appState, ICache appCache, INavigator navService)
        {
            _deviceContext = globalInfo;
            _appCache = appCache;
            _appState = appState;
            _navService = navService;
        }

        /// <summary>
        /// If no dictionary is cached yet, or the address has no entry, TaggedName keeps whatever
        /// value it already had.
        /// </summary>
        public override async void OnActivate()
        {
            base.OnActivate();

            var deviceAddress = _deviceContext.DeviceInfo.Address;

            var taggedDevices = await _appCache.GetObject<Dictionary<string, string>>("Tagged-Ble-Devices");

            if (taggedDevices != null && taggedDevices.ContainsKey(deviceAddress))
            {
                TaggedName = taggedDevices[deviceAddress];
            }

        }

        /// <summary>
        /// The whole dictionary is read, changed and written back, so tags for other device
        /// addresses are kept.
        /// </summary>
        public async Task TagIt()
        {
            IsBusy = true;
            IsDone = false;
            var deviceAddress = _deviceContext.DeviceInfo.Address;

            var taggedDevices = await _appCache.GetObject<Dictionary<string, string>>("Tagged-Ble-Devices");
            // On the first tag ever the cache holds no dictionary, so an empty one is created
            // here.
            if (taggedDevices == null)
            {
                taggedDevices = new Dictionary<string, string>();
            }

            // Update-or-add is used because Dictionary.Add throws on a key that already exists, as
            // happens when a device is re-tagged.
            if (taggedDevices.ContainsKey(deviceAddress))
            {
                taggedDevices[deviceAddress] = TaggedName;
            }
            else
            {
                taggedDevices.Add(deviceAddress, TaggedName);
            }

            await _appCache.InsertObject("Tagged-Ble-Devices", taggedDevices);

            // The in-memory AppState map is kept in step with the cache using the same
            // update-or-add pattern, so lookups elsewhere see the new name without reading the
            // cache again.
            if (_appState.BLEDeviceTags.ContainsKey(deviceAddress))
            {
                _appState.BLEDeviceTags[deviceAddress] = TaggedName;
            }
            else
            {
                _appState.BLEDeviceTags.Add(deviceAddress, TaggedName);
            }

            // Implicit Rule: DeviceInfo is always created by BLE Plugin. :)
            (_deviceContext.DeviceInfo as BLEDeviceInfo).TaggedName = TaggedName;
            IsDone = true;
            IsBusy = false;
        }
        #region Properties

        public string TaggedName
        {
            get { return _taggedName; }
            // Each change makes SaveCommand re-check the tag-name pattern.
            set { if (Set(() => TaggedName, ref _taggedName, value)) SaveCommand.RaiseCanExecuteChanged(); }
        }
        #endregion

        #region Commands
        public AsyncRelayCommand SaveCommand
        {
            get
            {
                return _saveCommand ?? (_saveCommand = new AsyncRelayCommand(() => TagIt(),
                           () => IsNotBusy && RegexUtilities.IsValidTagName(TaggedName)));
            }
        }

        public AsyncRelayCommand CloseCommand
        {
            get
            {
                // Closing pops the popup without saving, and any name typed but not saved is
                // dropped.
                return _closeCommand ?? (_closeCommand = new AsyncRelayCommand(() => _navService.PopPopupAsync(true)));
            }
        }
        #endregion
    }
}
