/*
 * Presents the settings screen as account, admin, developer and environment option lists whose
 * toggles write straight through to the app settings service. The constructor builds every list
 * once and hooks each BooleanItem's PropertyChanged to copy its Selected value into the matching
 * setting; two release-asset toggles are kept mutually exclusive. Commands are created lazily on
 * first access and mostly push other pages through the navigator by page key. Choosing an
 * environment goes through an action sheet wrapped as a task. Logout resets services, clears the
 * shared authentication info and the cached credentials, and then returns to login.
 */
using QuaroFen.ArtemisManager.Interfaces;
using QuaroFen.ArtemisManager.Mvvm;
using System;
using System.Collections.Generic;
using Acr.UserDialogs;
using System.Threading.Tasks;
using System.Threading;
using QuaroFen.ArtemisManager.Portable.Models;
using GalaSoft.MvvmLight.Command;
using QuaroFen.ArtemisManager.Portable.Interfaces;

namespace QuaroFen.ArtemisManager.Portable.ViewModel.Settings
{
    public class SettingsViewModel : BaseViewModel
    {
        /// <summary>
        /// Backing field for IsNFCOptionsVisible; the constructor sets it to false, and other
        /// changes come only through the public setter.
        /// </summary>
        private bool _isNFCOptionsVisible = false;

        private readonly IApplicationManager _appManager;
        private readonly ICredentialCache _appCache;
        private readonly INavigator _navService;
        private readonly IUserDialogs _dialogService;
        private readonly IAppSettingsService _appSettings;
        /// <summary>
        /// Shared authentication state: Name and Email read through it and need UserInfo to be
        /// non-null, while LogoutUser sets UserInfo to null.
        /// </summary>
        private readonly UserAuthenticationInfo _userInfo;
        private readonly ITechnicianManagementService _technicianManagementService;
        private readonly ITemplateManagementService _templateManagementService;

        private RelayCommand _logoutCommand;
        private AsyncRelayCommand _showAuthorizedKeysCommand;
        private AsyncRelayCommand _changePasswordCommand;
        private AsyncRelayCommand _enterInvitationCommand;
        private AsyncRelayCommand _aboutCommand;
        private AsyncRelayCommand _changeEnvironmentCommand;

        /// <summary>
        /// Kept so ChangeEnvironmentAsync can rewrite the title of the single environment row after
        /// a choice.
        /// </summary>
        private MenuItem _backEndMenuItem;

        /// <summary>
        /// Reads the settings service on every access; this class raises no change notification for
        /// it, so a bound view sees a new value only when it reads again.
        /// </summary>
        public bool IsDeveloperOptionsVisible
        {
            get { return _appSettings.EnableDeveloperOptions; }
        }

        /// <summary>
        /// Filled once in the constructor and, being getter-only, never replaced; plain Lists do
        /// not notify a bound view of later additions.
        /// </summary>
        public List<BooleanItem> MyAccountOptions { get; } = new List<BooleanItem>();
        public List<MenuItem> EnvironmentOptions { get; } = new List<MenuItem>();

        public List<BooleanItem> DeveloperOptions { get; } = new List<BooleanItem>();
        public List<MenuItem> AdminKeys { get; } = new List<MenuItem>();

        public string Name
        {
            get
            {
                return _userInfo.UserInfo.Name;
            }
        }

        public string Email
        {
            get
            {
                return _userInfo.UserInfo.Email.Value;
            }
        }

        /// <summary>
        /// Each command property creates its command on first read and caches it in its field, so
        /// the constructor's menu items and any bindings share one instance.
        /// </summary>
        public AsyncRelayCommand AboutCommand
        {
            get
            {
                return _aboutCommand ?? (_aboutCommand = new AsyncRelayCommand(() =>
                {
                    return _navService.PushModalAsync("AboutPageKey", null, true, true);
                }));
            }
        }

        public AsyncRelayCommand ShowAuthorizedKeysCommand
        {
            get
            {
                return _showAuthorizedKeysCommand ?? (_showAuthorizedKeysCommand = new AsyncRelayCommand(() =>
                {
                    return _navService.PushAsync("AuthorizedKeysPageKey");
                }));
            }
        }

        public AsyncRelayCommand EnterInvitationCodeCommand
        {
            get {
                return _enterInvitationCommand ?? (_enterInvitationCommand = new AsyncRelayCommand(() =>
                {
                    return _navService.PushPopupAsync("KeyInvitationCodePageKey", string.Empty, true);
                }));
            }
        }

        public RelayCommand LogoutCommand
        {
            get {
                // The async lambda runs inside a plain RelayCommand, so Execute returns to its
                // caller before the logout steps complete.
                return _logoutCommand ?? (_logoutCommand = new RelayCommand(async () =>
                {
                    await LogoutUser();
                }));
            }
        }

        private Task ChangePasswordAsync()
        {
            return _navService.PushModalAsync("ChangePasswordPageKey", null, true, true);
        }

        public AsyncRelayCommand ChangePasswordCommand
        {
            get
            {
                return _changePasswordCommand ?? (_changePasswordCommand = new AsyncRelayCommand(() =>
                {
                    return ChangePasswordAsync();
                }));
            }
        }

        public AsyncRelayCommand ChangeEnvironmentCommand
        {
            get
            {
                return _changeEnvironmentCommand ?? (_changeEnvironmentCommand = new AsyncRelayCommand(() =>
                {
                    return ChangeEnvironmentAsync();
                }));
            }
        }
        

        public bool IsNFCOptionsVisible
        {
            get
            {
                return _isNFCOptionsVisible;
            }

            set
            {
                Set(() => IsNFCOptionsVisible, ref _isNFCOptionsVisible, value);
            }
        }

        public override bool OnBack()
        {
            return true;
        }


        public SettingsViewModel(UserAuthenticationInfo userInfo,
            IAppSettingsService appSettings,
            IHostDeviceInfoService mobDeviceInfoService,
            IApplicationManager appManager,
            INavigator navService, 
            ICredentialCache cacheService,
            ITemplateManagementService templateManagementService,
            ITechnicianManagementService technicianManagementService,
            IUserDialogs dialogs)
        {
            _userInfo = userInfo;
            _appSettings = appSettings;
            _appCache = cacheService;
            _appManager = appManager;
            _navService = navService;
            _dialogService = dialogs;
            _technicianManagementService = technicianManagementService;
            _templateManagementService = templateManagementService;

            // Each toggle starts from the current setting and writes its Selected value back on
            // any PropertyChanged from its item; the handlers capture the appSettings parameter,
            // the same instance stored in _appSettings.
            var rememberMe = new BooleanItem("Remember Me", true, appSettings.RememberCredentials);
            rememberMe.PropertyChanged += (sender, e) =>
           {
               appSettings.RememberCredentials = ((BooleanItem)sender).Selected;
               // The toast appears only when the option is turned on; turning it off writes false
               // silently.
               if (appSettings.RememberCredentials)
               {
                   dialogs.Toast(new ToastConfig("Your credentials will be cached after your next login !"));
               }
           };

            MyAccountOptions.AddRange(new[] { rememberMe });

            var showAuthenticatedKeys = new MenuItem("Show Authorized Keys", "AuthorizedKeysPageKey", ShowAuthorizedKeysCommand, null, null, "ic_chevron_right.png");

            AdminKeys.AddRange(new[] { showAuthenticatedKeys });

            // The four identical-version firmware toggles each map one-to-one to the setting of
            // the same name; their position in DeveloperOptions is fixed by the AddRange below.
            var allowIdenticalSamFwVersionUpgrade = new BooleanItem("Identical SAM FW Upgrade", true, appSettings.AllowIdenticalSamFwVersionUpgrade);
            var allowIdenticalCoreFwVersionUpgrade = new BooleanItem("Identical Core FW Upgrade", true, appSettings.AllowIdenticalCoreFwVersionUpgrade);
            var allowIdenticalSmartModuleFwVersionUpgrade = new BooleanItem("Identical Module FW Upgrade", true, appSettings.AllowIdenticalSmartModuleFwVersionUpgrade);
            var allowIdenticalNordicFwVersionUpgradeOrDowngrade = new BooleanItem("Identical Nordic FW Upgrade", true, appSettings.AllowIdenticalNordicFwVersionUpgradeOrDowngrade);

            allowIdenticalSamFwVersionUpgrade.PropertyChanged += (sender, e) =>
            {
                appSettings.AllowIdenticalSamFwVersionUpgrade = ((BooleanItem)sender).Selected;
            };

            allowIdenticalCoreFwVersionUpgrade.PropertyChanged += (sender, e) =>
            {
                appSettings.AllowIdenticalCoreFwVersionUpgrade = ((BooleanItem)sender).Selected;
            };

            allowIdenticalSmartModuleFwVersionUpgrade.PropertyChanged += (sender, e) =>
            {
                appSettings.AllowIdenticalSmartModuleFwVersionUpgrade = ((BooleanItem)sender).Selected;
            };

            allowIdenticalNordicFwVersionUpgradeOrDowngrade.PropertyChanged += (sender, e) =>
            {
                appSettings.AllowIdenticalNordicFwVersionUpgradeOrDowngrade = ((BooleanItem)sender).Selected;
            };

            var enableOSDPConfiguration = new BooleanItem("OSDP Configuration", true, appSettings.EnableOSDPConfiguration);
            enableOSDPConfiguration.PropertyChanged += (sender, e) =>
            {
                appSettings.EnableOSDPConfiguration = ((BooleanItem)sender).Selected;
            };

            var enableRemoteLogging = new BooleanItem("Remote Logging", true, appSettings.EnableRemoteLogging);
            enableRemoteLogging.PropertyChanged += (sender, e) =>
            {
                appSettings.EnableRemoteLogging = ((BooleanItem)sender).Selected;
            };

            var downloadNextUpcomingReleaseOption = new BooleanItem("Use 8.7.0.10 Assets", true, appSettings.DownloadNextUpcomingRelease);
            var downloadNextUpcomingRolledReleaseOption = new BooleanItem("Use 8.7.Rolled Assets", true, appSettings.DownloadNextUpcomingRolledRelease);

            downloadNextUpcomingReleaseOption.Enabled = true;
            downloadNextUpcomingRolledReleaseOption.Enabled = true;

            // Turning this option on clears the other in both the settings and its item. For
            // example, if the rolled option is on and the user turns this one on,
            // DownloadNextUpcomingRelease becomes true and DownloadNextUpcomingRolledRelease
            // false. Turning this one off leaves the other untouched, so after any toggle at most
            // one of the two is true.
            downloadNextUpcomingReleaseOption.PropertyChanged += (sender, e) =>
            {
                appSettings.DownloadNextUpcomingRelease = (((BooleanItem)sender).Selected);

                if (appSettings.DownloadNextUpcomingRelease)
                {
                    appSettings.DownloadNextUpcomingRolledRelease = false;
                    downloadNextUpcomingRolledReleaseOption.Selected = false;
                }
            };

            // Mirror of the handler above with the roles swapped; if clearing the other item
            // raises that item's handler, it sees false and only writes false, so the two do not
            // re-trigger each other.
            downloadNextUpcomingRolledReleaseOption.PropertyChanged += (sender, e) =>
            {
                appSettings.DownloadNextUpcomingRolledRelease = (((BooleanItem)sender).Selected);

                if (appSettings.DownloadNextUpcomingRolledRelease)
                {
                    appSettings.DownloadNextUpcomingRelease = false;
                    downloadNextUpcomingReleaseOption.Selected = false;
                }
            };

            var enableAppInsights = new BooleanItem("App Insights", true, appSettings.EnableAppInsights);
            enableAppInsights.PropertyChanged += (sender, e) =>
            {
                appSettings.EnableAppInsights = ((BooleanItem)sender).Selected;
            };

            var requirePowerCycleForInspection = new BooleanItem("Inspection PowerCycle", true, appSettings.RequirePowerCycleForInspection);
            requirePowerCycleForInspection.PropertyChanged += (sender, e) =>
            {
                appSettings.RequirePowerCycleForInspection = ((BooleanItem)sender).Selected;
            };

            DeveloperOptions.AddRange(new[] { enableAppInsights, enableOSDPConfiguration, enableRemoteLogging, downloadNextUpcomingReleaseOption, downloadNextUpcomingRolledReleaseOption, requirePowerCycleForInspection, allowIdenticalSamFwVersionUpgrade, allowIdenticalCoreFwVersionUpgrade, allowIdenticalSmartModuleFwVersionUpgrade, allowIdenticalNordicFwVersionUpgradeOrDowngrade});

            IsNFCOptionsVisible = false;

            // The row title is the current back-end enum name; ChangeEnvironmentAsync refreshes it
            // after each choice.
            _backEndMenuItem = new MenuItem(appSettings.BackEndType.ToString(), null, ChangeEnvironmentCommand, null, null, "ic_chevron_right.png");
            EnvironmentOptions.Add(_backEndMenuItem);
        }

        /// <summary>
        /// Wraps the callback-based action sheet in a task: every button, including cancel and the
        /// optional destructive one, completes the same TaskCompletionSource with its own label,
        /// and the caller gets that label back.
        /// </summary>
        private async Task<string> ActionSheetAsync(
            string title,
            string cancel,
            string destructive,
            CancellationToken? cancelToken = null,
            params string[] buttons)
        {
            var tcs = new TaskCompletionSource<string>();
            var config = new ActionSheetConfig();

            config.UseBottomSheet = true;

            if (title != null)
                config.Title = title;

            // TrySetResult lets a later callback be ignored instead of throwing; only the first
            // label becomes the result.
            config.SetCancel(cancel, () => tcs.TrySetResult(cancel));

            if (destructive != null)
                config.SetDestructive(destructive, () => tcs.TrySetResult(destructive));

            foreach (var btn in buttons)
                config.Add(btn, () => tcs.TrySetResult(btn));

            var subscription = _dialogService.ActionSheet(config);

            // With no token the using statement receives null, which C# allows; with a token, the
            // registration that would dispose the sheet is released once a result arrives.
            using (cancelToken?.Register(subscription.Dispose))
            {
                var sheetResult = await tcs.Task;

                return sheetResult;
            }
        }

        private async Task ChangeEnvironmentAsync()
        {
            // The returned label is matched against the switch cases, so the button text and case
            // strings must stay identical.
            var result = await ActionSheetAsync("Select Environment", "Cancel", null, null, "Dev", "PreProd", "Prod");

            // Cancel returns "Cancel", which matches no case, so the back-end type stays
            // unchanged; the title below is still rewritten from the current value.
            switch (result)
            {
                case "Dev":

                    _appSettings.BackEndType = BackEndType.DEV;

                    break;

                case "PreProd":

                    _appSettings.BackEndType = BackEndType.PREPROD;

                    break;

                case "Prod":

                    _appSettings.BackEndType = BackEndType.PROD;

                    break;
            }

            _backEndMenuItem.Title = _appSettings.BackEndType.ToString();
        }

        private async Task LogoutUser()
        {
            // The order is: reset service state, clear the shared authentication info, remove the
            // cached credentials, and only after that awaited removal show the login page.
            _templateManagementService.Reset();
            _technicianManagementService.Reset();

            _userInfo.UserInfo = null;
            _userInfo.AuthenticationToken = null;
            _userInfo.FBAuthenticationToken = null;
            _userInfo.References = null;
            _userInfo.SISAuthenticationToken = null;

            await _appCache.RemoveLoginCredentials();

            _appManager.ShowLoginPage();
        }
    }
}
