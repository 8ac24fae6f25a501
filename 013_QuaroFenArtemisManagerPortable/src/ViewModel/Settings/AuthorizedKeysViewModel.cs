/*
 * Lists the signed-in user's authorized keys for the current endpoint and lets the view filter,
 * refresh, pick or close them. UpdateDisplay is the single place that rebuilds AuthorizedAccounts:
 * the constructor, a successful refresh, the search command and clearing the filter text all call
 * it. A refresh first asks the Seos admin service to reload its data and then rebuilds the list
 * from _userInfo.References. When the view is opened for selection, choosing an entry sends its
 * Reference through the messenger under the caller's token instead of changing any state here.
 */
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
using QuaroFen.ArtemisManager.Portable.Helpers;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.Models;
using Plugin.Logging.Abstractions;
using Plugin.SeosAdmin.Abstractions;

namespace QuaroFen.ArtemisManager.Portable.ViewModel.Settings
{
    public class AuthorizedKeysViewModel : BaseViewModel
    {
        // RelayCommands
        private RelayCommand<AuthorizedAccountInfo> _selectedKeyReferenceCommand;
        public bool IsSelectionAllowed { get; set; }
        public RelayCommand<AuthorizedAccountInfo> SelectedKeyReferenceCommand
        {
            get
            {
                return _selectedKeyReferenceCommand ?? (_selectedKeyReferenceCommand = new RelayCommand<AuthorizedAccountInfo>(
                           accountInfo =>
                           {
                               // The token limits delivery to recipients registered with the same
                               // token, which lets the opener of this view receive the choice.
                               _messenger.Send(accountInfo.Reference, _messengerToken);
                           }));
            }
        }

        string _filterText;
        public string FilterText
        {
            get
            {
                return _filterText;
            }
            set
            {
                // Typing does not refilter the list; only clearing the text, for example from
                // "abc" to "", rebuilds the full list. A non-empty filter is applied when
                // SearchReferencesCommand runs.
                if (Set(() => FilterText, ref _filterText, value) && string.IsNullOrEmpty(value))
                {
                    UpdateDisplay();
                }
            }
        }

        /// <summary>
        /// Only one refresh runs at a time. A call made while IsBusy is true returns at once
        /// without refreshing.
        /// </summary>
        async Task DoRefresh()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                // UpdateDisplay runs only if the service call completes, so a failed refresh
                // leaves the previous list on screen.
                await _seosAdminService.RefreshAsync(true);
                UpdateDisplay();
            }
            catch (NetworkNotAvailableException e)
            {
                // Network and unreachable-service failures are shown to the user, while aggregate
                // and Mobile Keys failures are only logged. Any other exception type propagates to
                // the caller.
                await _dialogService.AlertAsync(e.GetDescription(), "Error");
            }
            catch (MicroServiceNotReachableException e)
            {
                await _dialogService.AlertAsync(e.GetDescription(), "Error");
            }
            catch (AggregateException e)
            {
                _logService.Exception("AuthorizedKeysViewModel", e);
            }
            catch (MobileKeysException e)
            {
                _logService.Exception("AuthorizedKeysViewModel", e);
            }
            finally
            {
                // Cleared in finally so a thrown exception cannot leave the view stuck in the busy
                // state.
                IsBusy = false;
            }
        }

        AsyncRelayCommand _refreshCommand;
        public AsyncRelayCommand RefreshCommand
        {
            get
            {
                return _refreshCommand ?? (_refreshCommand = new AsyncRelayCommand(
                           () => DoRefresh()));
            }
        }

        /// <summary>
        /// Matches case-insensitively on Reference.Name as a substring. With the filter "lab", a
        /// key named "Main Lab Door" matches. With no filter, the user's reference list itself is
        /// returned unchanged.
        /// </summary>
        private List<AuthorizedAccountInfo> FilteredReferences()
        {
            var references = _userInfo.References;

            if (!string.IsNullOrEmpty(_filterText))
            {
                references = references
                             .Where(r => r.Reference.Name.ToLower().Contains(_filterText.ToLower()))
                             .ToList();
            }

            return references;
        }

        /// <summary>
        /// Rebuilds from scratch, so an entry that no longer passes the filter, endpoint or expiry
        /// checks disappears. If SeosAdminInfo is null, the list ends up empty.
        /// </summary>
        private void UpdateDisplay()
        {
            AuthorizedAccounts.Clear();

            if (_appState.SeosAdminInfo != null)
            {
                foreach (var accountInfo in FilteredReferences())
                {
                    // Keeps only keys issued to this device's endpoint that have not yet expired.
                    // Because the comparison is strict, a key whose ExpiresOn equals the current
                    // UTC time is already hidden.
                    if (_appState.SeosAdminInfo.EndpointInfo.EndpointId == accountInfo.EndpointId 
                        && DateTime.UtcNow < accountInfo.ExpiresOn) 
                    {
                        AuthorizedAccounts.Add(accountInfo);
                    }
                }
            }
        }

        public ObservableRangeCollection<AuthorizedAccountInfo> AuthorizedAccounts { get; } = new ObservableRangeCollection<AuthorizedAccountInfo>();

        RelayCommand _searchReferencesCommand;
        public RelayCommand SearchReferencesCommand
        {
            get
            {
                return _searchReferencesCommand ?? (_searchReferencesCommand = new RelayCommand(
                           UpdateDisplay,
                           () => { return !IsBusy; }));
            }
        }

        RelayCommand _closeCommand;
        public RelayCommand CloseCommand
        {
            get
            {
                return _closeCommand ?? (_closeCommand = new RelayCommand(
                           async () => await _navService.PopModalAsync(true),
                           () => { return !IsBusy; }));
            }
        }

        private readonly IMessenger _messenger;
        private readonly string _messengerToken;
        private readonly AppState _appState;
        private readonly UserAuthenticationInfo _userInfo;
        private readonly ILogService _logService;
        private readonly IUserDialogs _dialogService;
        private readonly INavigator _navService;
        private readonly ISeosAdminService _seosAdminService;

        public AuthorizedKeysViewModel(
            bool forSelection,
            AppState appState,
            ISeosAdminService seosAdminService,
            INavigator navService,
            UserAuthenticationInfo userInfo,
            ILogService logService,
            IUserDialogs dialogService,
            IMessenger messenger,
            string messengerToken)
        {
            IsSelectionAllowed = forSelection;
            _seosAdminService = seosAdminService;
            _navService = navService;
            _messenger = messenger;
            _messengerToken = messengerToken;
            _userInfo = userInfo;
            _appState = appState;
            _logService = logService;
            _dialogService = dialogService;

            // Must come after the field assignments, because UpdateDisplay reads _appState and
            // _userInfo.
            UpdateDisplay();
        }
    }
}
