/*
 * Lets the user pick technicians and share one configuration template with them. The Technicians
 * list mirrors the technician service's own collection as selectable items. A handler on that
 * collection's CollectionChanged event rebuilds the list; the constructor attaches it, OnActivate
 * reattaches it and OnDeactivate removes it. Sharing sends the selected technicians' user records,
 * together with the template, to the template service while an activity popup is shown.
 */
using System;
using System.Collections.Specialized;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Exceptions;
using QuaroFen.ArtemisManager.Portable.Helpers;
using QuaroFen.ArtemisManager.Portable.Models;

namespace QuaroFen.ArtemisManager.Portable.ViewModel.Templates
{
    public class ShareTemplateViewModel: BaseViewModel
    {
        readonly INavigator _navService;
        readonly IUserDialogs _dialogService;
        readonly ITechnicianManagementService _technicianManagementService;
        readonly ITemplateManagementService _templateManagementService;
        readonly ConfigurationTemplateInfo _templateInfo;
        readonly NotifyCollectionChangedEventHandler _techniciansChangedHandler;

        public ObservableRangeCollection<TechnicianItem> Technicians { get; } = new ObservableRangeCollection<TechnicianItem>();

        /// <summary>
        /// Both are false while busy; otherwise exactly one is true, NoTechniciansFound for an
        /// empty list and IsTechniciansListVisible for a non-empty one. They are computed, so the
        /// change handler raises them after each rebuild.
        /// </summary>
        public Boolean NoTechniciansFound => (Technicians.Count == 0) && !IsBusy;
        public Boolean IsTechniciansListVisible => !IsBusy && !NoTechniciansFound;

        public ShareTemplateViewModel(INavigator navService, IUserDialogs dialogService, ITechnicianManagementService technicianManagementService, ITemplateManagementService templateManagementService, ConfigurationTemplateInfo templateInfo)
        {
            _navService = navService;
            _templateInfo = templateInfo;
            _dialogService = dialogService;
            _technicianManagementService = technicianManagementService;
            _templateManagementService = templateManagementService;

            ReloadTechnicians();
            // Detached while the page is away, so the service does not keep this view model alive;
            // OnActivate attaches it again.
            _techniciansChangedHandler = (sender, e) =>
            {
                ReloadTechnicians();
                RaisePropertyChanged(nameof(NoTechniciansFound));
                RaisePropertyChanged(nameof(IsTechniciansListVisible));
            };
            technicianManagementService.Technicians.CollectionChanged += _techniciansChangedHandler;
            Title = templateInfo.Title;
        }

        /// <summary>
        /// Rebuilds from scratch with a new TechnicianItem for each service entry, so selections
        /// held by the old items are dropped.
        /// </summary>
        void ReloadTechnicians()
        {
            Technicians.Clear();
            foreach (UserInfo userInfo in _technicianManagementService.Technicians)
            {
                Technicians.Add(new TechnicianItem(userInfo));
            }
        }

        /// <summary>
        /// Load the technicians
        /// </summary>
        public override async void OnActivate()
        {
            base.OnActivate();
            // Attached once, and rebuilt only for changes made while the page was away, so the
            // selection is otherwise kept.
            _technicianManagementService.Technicians.CollectionChanged -= _techniciansChangedHandler;
            _technicianManagementService.Technicians.CollectionChanged += _techniciansChangedHandler;
            // SequenceEqual compares the held UserInfo values with the service's, in order; any
            // difference, such as an added or removed technician, triggers one rebuild through the
            // same handler, which ignores its Reset argument.
            if (!Technicians.Select(technician => technician.UserInfo).SequenceEqual(_technicianManagementService.Technicians))
            {
                _techniciansChangedHandler(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
            // The load runs after the rebuild check; if it changes the service's collection, the
            // attached handler rebuilds the list again.
            await LoadTechnicians();
        }

        public override void OnDeactivate()
        {
            base.OnDeactivate();
            _technicianManagementService.Technicians.CollectionChanged -= _techniciansChangedHandler;
        }

        /// <summary>
        /// IsBusy is cleared in finally on every path. Network-unavailable and backend-unreachable
        /// errors are shown in an alert and end the load, and any other exception propagates to the
        /// caller.
        /// </summary>
        public async Task LoadTechnicians(Boolean refresh = false)
        {
            IsBusy = true;
            try
            {
                await _technicianManagementService.LoadAsync(refresh);
            }
            catch (NetworkNotAvailableException e)
            {
                await _dialogService.AlertAsync(e.GetDescription(), "Error", "OK");
                return;
            }
            catch (BackendNotReachableException e)
            {
                await _dialogService.AlertAsync(e.GetDescription(), "Error", "OK");
                return;
            }
            finally
            {
                IsBusy = false;
            }
        }

        async Task ShareAsync()
        {
            // A deferred query, materialised by ToList at the share call, so it reflects the
            // selections at that moment.
            var selectedTechs = Technicians
                .Where(technician => technician.Selected)
                .Select(technician => technician.UserInfo);

            // The popup is pushed before the try so that the finally pops it only when it was
            // shown: after success, after an error alert, or before an unhandled exception
            // propagates.
            await _navService.PushPopupAsync("ActivityIndicatorPopupPageKey");
            try
            {
                await _templateManagementService.ShareTemplateAsync(selectedTechs.ToList(), _templateInfo);
                // Shown only when sharing returns without an exception.
                _dialogService.Toast("Your template was successfully shared !");
            }
            catch (NetworkNotAvailableException e)
            {
                await _dialogService.AlertAsync(e.GetDescription(), "Error", "OK");
            }
            catch (BackendNotReachableException e)
            {
                await _dialogService.AlertAsync(e.GetDescription(), "Error", "OK");
            }
            finally
            {
                await _navService.PopPopupAsync();
            }
        }

        /// <summary>
        /// True when at least one technician is selected; serves as ShareCommand's can-execute
        /// check.
        /// </summary>
        bool CanShare()
        {
            return Technicians
                .Where(technician => technician.Selected)
                .Count() > 0;
        }

        AsyncRelayCommand _shareCommand;
        public AsyncRelayCommand ShareCommand =>
            _shareCommand ?? (_shareCommand = new AsyncRelayCommand(() => ShareAsync(), () => CanShare()));

        AsyncRelayCommand _refreshCommand;
        /// <summary>
        /// Passes refresh as true to the service load, unlike activation, which uses the default
        /// false.
        /// </summary>
        public AsyncRelayCommand RefreshCommand => _refreshCommand ?? (_refreshCommand = new AsyncRelayCommand(() => LoadTechnicians(refresh: true)));

        AsyncRelayCommand _addTechnicianCommand;
        /// <summary>
        /// Only opens the add-technician popup; the list here changes only if the service's
        /// collection changes and the attached handler rebuilds it.
        /// </summary>
        public AsyncRelayCommand AddTechnicianCommand => _addTechnicianCommand ?? (_addTechnicianCommand = new AsyncRelayCommand(() => _navService.PushPopupAsync("AddNewTechnicianPopupPageKey")));
    }
}
