/*
 * Lists the configuration templates held by the shared template management service, grouped by
 * their first category and optionally filtered by title. GroupedItems is rebuilt from scratch on
 * construction, on activation, when the service's collection changes while the handler is
 * attached, when the filter is cleared and when search runs. Loading goes through the service, and
 * the list updates through the change handler, not from the load call. Selecting a template opens
 * it, or first asks whether to view or apply it when applying is enabled.
 */
using Acr.UserDialogs;
using GalaSoft.MvvmLight.Command;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Exceptions;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.Models;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;

namespace QuaroFen.ArtemisManager.Portable.ViewModel.Templates
{

    public class TemplateListViewModel : BaseViewModel
    {
        private AsyncRelayCommand _refreshCommand;
        private RelayCommand<ConfigurationTemplateInfo> _selectTemplateCommand;
        private RelayCommand _searchTemplateCommand;
        private string _filterText;
        /// <summary>
        /// Set once by the constructor, and it decides both the selection action sheet and the
        /// OnBack result.
        /// </summary>
        private bool _enableApply;
        private readonly INavigator _navService;
        private readonly IUserDialogs _dialogService;
        private readonly ITemplateManagementService _templateManagementService;
        /// <summary>
        /// The handler is kept in a field so the same delegate instance can be removed and added
        /// again.
        /// </summary>
        private readonly NotifyCollectionChangedEventHandler _templatesChangedHandler;
        public string FilterText
        {
            get { return _filterText; }
            set
            {
                // Set returns true only when the value actually changes, so only clearing the
                // filter rebuilds at once, and typed text waits for SearchTemplateCommand.
                if (Set(() => FilterText, ref _filterText, value) && string.IsNullOrEmpty(value))
                {
                    BuildGroupedCollection();
                }
            }
        }

        /// <summary>
        /// These are computed properties with no change events of their own, so the code raises
        /// their notifications by hand after rebuilds and busy changes.
        /// </summary>
        public bool NoTemplatesFound => GroupedItems.Count == 0 && !IsBusy;
        public bool IsTemplateListVisible => !IsBusy;


        #region Grouped collection

        /// <summary>
        /// Groups appear in the order their first template is met, so templates A in X, B in Y and
        /// C in X give groups X with A and C, then Y with B.
        /// </summary>
        private void BuildGroupedCollection()
        {
            GroupedItems.Clear();
            List<ConfigurationTemplateInfo> tempCollection = _templateManagementService.ConfigurationTemplates.ToList();
            if (!string.IsNullOrEmpty(FilterText))
            {
                // ToLower on both sides makes the match a case-insensitive substring test, so the
                // filter "door" matches "Front Door".
                tempCollection = tempCollection.Where(t => t.Title.ToLower().Contains(FilterText.ToLower())).ToList();
            }

            foreach (var t in tempCollection)
            {
                var isGroupExist = false;
                foreach (var g in GroupedItems)
                {
                    // Only the first category decides the group. A template with no categories
                    // gets a null from FirstOrDefault and is grouped under a null key.
                    if (g.Key == t.Categories.FirstOrDefault()?.Name)
                    {
                        isGroupExist = true;
                        g.Add(t);
                        break;
                    }
                }
                if (!isGroupExist)
                {
                    var newGroup = new Grouping<string, ConfigurationTemplateInfo>(t.Categories.FirstOrDefault()?.Name, new[] { t });
                    GroupedItems.Add(newGroup);
                }
            }

            RaisePropertyChanged(nameof(NoTemplatesFound));
            RaisePropertyChanged(nameof(IsTemplateListVisible));
        }

        public ObservableRangeCollection<Grouping<string, ConfigurationTemplateInfo>> GroupedItems { get; } = new ObservableRangeCollection<Grouping<string, ConfigurationTemplateInfo>>();


        #endregion



        public TemplateListViewModel(INavigator navService, IUserDialogs dialogService, ITemplateManagementService templateManagementService, bool enableApply)
        {
            _navService = navService;
            _dialogService = dialogService;
            _enableApply = enableApply;
            _templateManagementService = templateManagementService;
            // The list is built at once from whatever the service already holds, before any load.
            BuildGroupedCollection();
            // Detached while the page is away, so the shared service does not keep this view model
            // alive; OnActivate attaches it again.
            _templatesChangedHandler = (sender, e) =>
            {
                BuildGroupedCollection();
                RaisePropertyChanged(nameof(NoTemplatesFound));
                RaisePropertyChanged(nameof(IsTemplateListVisible));
            };
            _templateManagementService.ConfigurationTemplates.CollectionChanged += _templatesChangedHandler;
        }

        #region Navigation

        public override async void OnActivate()
        {
            base.OnActivate();
            // Attached once, and rebuilt for changes made while the page was away.
            _templateManagementService.ConfigurationTemplates.CollectionChanged -= _templatesChangedHandler;
            _templateManagementService.ConfigurationTemplates.CollectionChanged += _templatesChangedHandler;
            BuildGroupedCollection();
            // Cached templates show at once, and the load that follows can raise change events
            // that rebuild the list again.
            await LoadConfigurationTemplates();
        }

        public override void OnDeactivate()
        {
            base.OnDeactivate();
            _templateManagementService.ConfigurationTemplates.CollectionChanged -= _templatesChangedHandler;
        }

        public override bool OnBack()
        {
            // Returns false when applying is enabled and true otherwise.
            return !_enableApply;
        }

        #endregion



        /// <summary>
        /// The refresh flag is passed through to the service. An IsBusy guard drops overlapping
        /// calls, and network and backend failures become alerts.
        /// </summary>
        public async Task LoadConfigurationTemplates(bool refresh = false)
        {
            if (IsBusy) { return; }
            IsBusy = true;
            try
            {
                await _templateManagementService.LoadAsync(refresh);
            }
            #region Exceptions Handling
            catch (NetworkNotAvailableException ex)
            {
                await _dialogService.AlertAsync(ErrorUtils.GetDescription(ex), "Error");
            }
            catch (BackendNotReachableException ex)
            {
                await _dialogService.AlertAsync(ErrorUtils.GetDescription(ex), "Error");
            }
            #endregion
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Busy changes affect both computed properties, so their notifications are raised again
        /// here.
        /// </summary>
        public override void IsBusyChanged()
        {
            base.IsBusyChanged();
            RaisePropertyChanged(nameof(NoTemplatesFound));
            RaisePropertyChanged(nameof(IsTemplateListVisible));
        }

        /// <summary>
        /// Turns the callback-based action sheet into an awaitable call: each button completes the
        /// task with its own label, and TrySetResult keeps only the first choice. If a token is
        /// given, cancelling it disposes the dialog.
        /// </summary>
        private async Task<string> ActionSheetAsync(string title, string cancel, string destructive, System.Threading.CancellationToken? cancelToken = null, params string[] buttons)
        {
            var tcs = new TaskCompletionSource<string>();

            var config = new ActionSheetConfig
            {
                UseBottomSheet = true
            };
            if (title != null) config.Title = title;
            config.SetCancel(cancel, () => tcs.TrySetResult(cancel));
            if (destructive != null) config.SetDestructive(destructive, () => tcs.TrySetResult(destructive));
            foreach (var btn in buttons)
                config.Add(btn, () => tcs.TrySetResult(btn));

            var ctRegistration = _dialogService.ActionSheet(config);

            using (cancelToken?.Register(ctRegistration.Dispose))
            {
                return await tcs.Task;
            }
        }

        private async Task SelectTemplate(ConfigurationTemplateInfo t)
        {
            string selectedOption = string.Empty;
            if (_enableApply)
            {
                // With no destructive button and no token, picking Cancel returns "Cancel", which
                // matches no case, so nothing happens.
                selectedOption = await ActionSheetAsync("Select Operation", "Cancel", null, null, new string[] { "View", "Apply" });
                switch (selectedOption)
                {
                    case "View":
                        await _navService.PushAsync("TemplatePageKey", t);
                        break;
                    case "Apply":
                        await _navService.PushPopupAsync("ApplyConfigurationTemplatePageKey", t, true);
                        break;
                }
            }
            else
                await _navService.PushAsync("TemplatePageKey", t);
        }


        #region Commands

        /// <summary>
        /// The async lambda is passed as a plain action, so the command does not wait for the
        /// selection to finish.
        /// </summary>
        public RelayCommand<ConfigurationTemplateInfo> SelectTemplateCommand => _selectTemplateCommand ?? (_selectTemplateCommand = new RelayCommand<ConfigurationTemplateInfo>(async (ConfigurationTemplateInfo t) => await SelectTemplate(t)));

        public AsyncRelayCommand RefreshCommand => _refreshCommand ?? (_refreshCommand = new AsyncRelayCommand(() => LoadConfigurationTemplates(true)));

        /// <summary>
        /// Searching is blocked while a load is running.
        /// </summary>
        public RelayCommand SearchTemplateCommand => _searchTemplateCommand ?? (_searchTemplateCommand = new RelayCommand(() => BuildGroupedCollection(), () => !IsBusy));

        #endregion
    }
}
