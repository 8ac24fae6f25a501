/*
 * Keeps a screen's list of device configuration history entries in step with the backend and lets
 * the user filter it and pick an entry. When the screen activates, the network and the backend are
 * checked before LoadDCID fetches the history into DeviceDCIDListItems. That collection is the
 * shared state: loading fills it, SearchAsync narrows it, and clearing FilterText refills it from
 * the cached deviceDCIDitems. Whenever the collection or IsBusy changes, the two visibility flags
 * and the search command's enabled state are raised again.
 */
namespace QuaroFen.ArtemisManager.Portable.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Acr.UserDialogs;
    using GalaSoft.MvvmLight.Command;
    using GalaSoft.MvvmLight.Messaging;
    using QuaroFen.ArtemisManager.Models;
    using QuaroFen.ArtemisManager.Mvvm;
    using QuaroFen.ArtemisManager.Portable.Exceptions;
    using QuaroFen.ArtemisManager.Portable.Interfaces;
    using QuaroFen.ArtemisManager.Portable.Models;
    using QuaroFen.ArtemisManager.Portable.ResX;

    public partial class DCIDListViewModel : BaseViewModel
    {
        AsyncRelayCommand selectDCIDCommand;
        RelayCommand<string> selectItemCmd;
        RelayCommand searchDCIDCommand;
        private readonly INavigator navigation;
        private readonly IUserDialogs userDialogs;
        private readonly IDistributedDeviceManagementService ddmService;
        private readonly IConnectivityService connectivityService;
        private List<OidValue> searchResult;
        private string filterText;
        private string loadingTxt;
        private string lastSelectedDcID;
        private readonly IMessenger messenger;
        /// <summary>
        /// The bound collection, whose contents are replaced in place, so the view keeps one
        /// instance while loads, searches and filter resets swap its items.
        /// </summary>
        public ObservableRangeCollection<DeviceConfigurationHistoryDTO> DeviceDCIDListItems => deviceDCIDListItems;
        /// <summary>
        /// The full result of the last fetch, and the source a cleared filter restores. It stays
        /// null until a load succeeds.
        /// </summary>
        private List<DeviceConfigurationHistoryDTO> deviceDCIDitems;

        /// <summary>
        /// True only when nothing is displayed and no load is running, so an empty list shown
        /// during a fetch does not count as "none found".
        /// </summary>
        public bool NoDCIDListFound
        {
            get
            {
                if (this.DeviceDCIDListItems.Count == 0 && !IsBusy)
                {
                    return true;
                }
                return false;
            }
        }

        public bool IsDCIDListVisible
        {
            get
            {
                return !IsBusy;
            }
        }

        readonly ObservableRangeCollection<DeviceConfigurationHistoryDTO> deviceDCIDListItems = new ObservableRangeCollection<DeviceConfigurationHistoryDTO>();
        public List<DeviceConfigurationHistoryDTO> searchItems = new List<DeviceConfigurationHistoryDTO>();

        public DCIDListViewModel(INavigator navService, IUserDialogs dialogService, DeviceContext globalInfo, IDistributedDeviceManagementService ddmService, IMessenger messenger, IConnectivityService connectivityService)
        {
            navigation = navService;
            userDialogs = dialogService;
            this.ddmService = ddmService;
            this.messenger = messenger;
            this.connectivityService = connectivityService;
            // The token is the value lastSelectedDcID holds when the constructor runs. Assigning
            // the field later does not change this registration. Only the "ApplyDCIDDone" message
            // acts, closing the screen.
            this.messenger.Register<string>(this, lastSelectedDcID, async (message) =>
            {
                switch (message)
                {
                    case "ApplyDCIDDone":
                        await navigation.PopAsync();
                        break;
                }
            });
            // Both flags depend on the item count, so each add, clear or replace re-raises them.
            this.DeviceDCIDListItems.CollectionChanged += (sender, e) =>
            {
                RaisePropertyChanged(nameof(NoDCIDListFound));
                RaisePropertyChanged(nameof(IsDCIDListVisible));
            };
        }

        public async Task LoadDCID()
        {
            try
            {
                IsBusy = true;
                // The list is cleared first, so stale entries are not shown while the fetch is
                // running.
                this.DeviceDCIDListItems.Clear();
                LoadingTxt = Strings.GettingDCIDDetails;
                deviceDCIDitems = await ddmService.GetDeviceConfigurationHistory();
                // Search results are built from this copy, so resetting the filter does not have
                // to fetch again.
                this.DeviceDCIDListItems.ReplaceRange(this.deviceDCIDitems);
            }
            catch (NetworkNotAvailableException noNetExceptions)
            {
                await userDialogs.AlertAsync(Strings.Network_is_unavailable, Strings.Error, Strings.OK);
            }
            catch (MicroServiceNotReachableException badBackend)
            {
                await userDialogs.AlertAsync(Strings.NotAbleToReachBackEnd, Strings.Error, Strings.OK);
            }
            catch (MicroServiceException microServiceException)
            {
                if (microServiceException.Status == MicroServiceStatus.ENDPOINT_INTERNAL_ERROR)
                {

                    await userDialogs.AlertAsync($"{Strings.InvalidMicroServiceHost} !!", Strings.Error, Strings.OK);
                }
                else if (microServiceException.Status == MicroServiceStatus.AUTHENTICATION_FAILED)
                {
                    await userDialogs.AlertAsync(Strings.AuthorizationFailed, Strings.Error, Strings.OK);
                }
                else
                {
                    await userDialogs.AlertAsync(Strings.UnexpectedBackendError, Strings.Error, Strings.OK);
                }
                // Leaving here still runs the finally block, so IsBusy is reset on every path.
                return;
            }
            catch (Exception ex)
            {
                await userDialogs.AlertAsync(Strings.AppNotWorking, Strings.Error, Strings.OK);
            }
            finally
            {
                IsBusy = false;
            }
        }

        public string FilterText
        {
            get { return filterText; }
            set
            {
                // Set returns false when the value is unchanged, so re-assigning the same text
                // does nothing.
                if (!Set(() => FilterText, ref filterText, value)) return;
                if (this.deviceDCIDitems == null) return;
                // A non-empty value is only stored here; filtering waits for SearchDCIDCommand.
                // Only clearing the text restores the full list.
                if (!string.IsNullOrEmpty(value))
                {
                    return;
                }
                this.DeviceDCIDListItems.ReplaceRange(this.deviceDCIDitems);
            }
        }

        public override void IsBusyChanged()
        {
            base.IsBusyChanged();
            RaisePropertyChanged(nameof(NoDCIDListFound));
            RaisePropertyChanged(nameof(IsDCIDListVisible));
            // The search command can execute only while not busy, so its enabled state has to be
            // re-read each time IsBusy flips.
            searchDCIDCommand?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// This is async void, so the caller does not wait for it and cannot observe failures. The
        /// network is checked before the backend, and either check failing sets IsErrored and skips
        /// the load.
        /// </summary>
        public override async void OnActivate()
        {
            base.OnActivate();
            if (!await connectivityService.IsNetworkAvailable())
            {
                IsErrored = true;
                await userDialogs.AlertAsync(Strings.Network_is_unavailable, null, null);
                return;
            }
            if (!await connectivityService.IsBackendReachable())
            {
                IsErrored = true;
                await userDialogs.AlertAsync(Strings.NotAbleToReachBackEnd, null, null);
                return;
            }
            await LoadDCID();
        }

        public RelayCommand<string> SelectDCIDCommand => selectItemCmd ?? (selectItemCmd = new RelayCommand<string>(async (item) => await SetDCID(item)));

        private async Task SetDCID(string item)
        {
            var result = string.Empty;
            // Only the exact Apply text counts as confirmation. Cancel or any other result leaves
            // lastSelectedDcID unchanged.
            result = await Prompt(Strings.SelectDCID, Strings.Cancel, null, null, Strings.Apply);
            if (result.CompareTo(Strings.Apply) == 0)
            {
                lastSelectedDcID = item;
            }
        }

        public string LoadingTxt
        {
            get { return loadingTxt; }
            set { Set(() => LoadingTxt, ref loadingTxt, value); }
        }

        /// <summary>
        /// The command is created on first access, and that instance is the one IsBusyChanged later
        /// refreshes.
        /// </summary>
        public RelayCommand SearchDCIDCommand => searchDCIDCommand ?? (searchDCIDCommand = new RelayCommand(()=>SearchAsync(), ()=>!IsBusy));

        /// <summary>
        /// The filter runs on the items currently displayed, not on the full list, so repeated
        /// searches narrow the result further. Matching ignores case: with items "AB1", "ab2" and
        /// "C3", the filter "Ab" keeps "AB1" and "ab2". An empty filter leaves the list as it is.
        /// </summary>
        private void SearchAsync()
        {
            if (!string.IsNullOrEmpty(FilterText))
            {
                searchItems = this.DeviceDCIDListItems.Where(d => d.DeviceConfigurationIdentifier.ToLowerInvariant().Contains(FilterText.ToLowerInvariant())).ToList();
                this.DeviceDCIDListItems.ReplaceRange(searchItems);
                return;
            }
        }
    }
}
