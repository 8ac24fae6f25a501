/*
 * Drives the login screen and what follows a successful sign-in. DoLoginAsync authenticates
 * through the user management service, turns failures into alert dialogs, saves or clears
 * remembered credentials, builds user info and hands over to ProceedToHome. ProceedToHome runs
 * ManageAssetsAsync, which picks a firmware release set from the app settings and clears cached
 * component entries. When the cached release identifiers do not match, it also downloads, then
 * optimizes assets and records the result in AppState. OnActivate can fill in remembered
 * credentials and start the login automatically.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading.Tasks;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Mvvm;
using GalaSoft.MvvmLight.Command;
using Plugin.Settings;
using Plugin.Connectivity;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using QuaroFen.ArtemisManager.Portable.Exceptions;
using Plugin.Geolocator.Abstractions;
using Plugin.Geolocator;
using Acr.UserDialogs;
using Polly;
using GalaSoft.MvvmLight;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Helpers;
using Plugin.AppInsights.Abstractions;
using Plugin.Logging.Abstractions;
using QuaroFen.ArtemisManager.Interfaces;
using Akavache;
using System.Net.Http;
using Newtonsoft.Json;
using System.Reactive.Threading.Tasks;
using QuaroFen.ArtemisManager.Portable.Helpers.Json;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Portable.ViewModel.Device;

namespace QuaroFen.ArtemisManager.Portable.ViewModel.User
{
  public class LoginViewModel : BaseViewModel
  {
    readonly IUserManagementService _microService;
    readonly IUserDialogs _dialogService;
    readonly IApplicationManager _appManager;
    readonly INavigator _navService;
    readonly ICache _cacheService;
    readonly ICredentialCache _credentialCacheService;
    readonly IAppInsights _appInsights;
    readonly IAppSettingsService _appSettings;
    readonly IAssetDownloadService _assetDownloadService;
    readonly IAssetOptimizationService _assetOptimizationService;
    readonly IStorageBackendService _backendService;
    readonly AppState _appState;

    double _downloadProgress;
    public double DownloadProgress
    {
      get { return _downloadProgress; }
      set { Set(() => DownloadProgress, ref _downloadProgress, value); }
    }

    /// <summary>
    /// Set true only at the end of ProceedToHome, after asset handling has finished.
    /// </summary>
    bool _isLoggedIn;
    public bool IsLoggedIn
    {
      get { return _isLoggedIn; }
      set { Set(() => IsLoggedIn, ref _isLoggedIn, value); }
    }

    string _email;
    public string Email
    {
      get { return _email; }
      set
      {
        if (Set(() => Email, ref _email, value))
          LoginCommand.RaiseCanExecuteChanged();
      }
    }

    string _progressMessage;
    public string ProgressMessage
    {
      get { return _progressMessage; }
      set { Set(() => ProgressMessage, ref _progressMessage, value); }
    }

    string _password;
    public string Password
    {
      get { return _password; }
      set
      {
        if (Set(() => Password, ref _password, value))
          LoginCommand.RaiseCanExecuteChanged();
      }
    }

    bool _processingAssets;
    public bool ProcessingAssets
    {
      get { return _processingAssets; }
      set { Set(() => ProcessingAssets, ref _processingAssets, value); }
    }

    /// <summary>
    /// LoginCommand's can-execute rule includes !IsBusy, so it is re-queried whenever the busy
    /// state changes.
    /// </summary>
    public override void IsBusyChanged()
    {
      base.IsBusyChanged();
      LoginCommand.RaiseCanExecuteChanged();
    }

    AsyncRelayCommand _loginCommand;
    /// <summary>
    /// Runnable only with a valid email, a non-empty password and no operation in progress. The
    /// Email and Password setters re-raise CanExecuteChanged so the button follows typing.
    /// </summary>
    public AsyncRelayCommand LoginCommand => _loginCommand ?? (_loginCommand = new AsyncRelayCommand(() => DoLoginAsync(), () => CanExecute(null)));

    AsyncRelayCommand _signupCommand;
    public AsyncRelayCommand SignupCommand => _signupCommand ?? (_signupCommand = new AsyncRelayCommand(() => SignupAsync()));

    private Task SignupAsync()
    {
      // Clearing the flag makes the license page push the registration page rather than the
      // profile update.
      _appState.FirstTimeAppUser = false;
      return _navService.PushAsync("UserValidationPageKey");
    }

    AsyncRelayCommand _forgotPasswordCommand;
    public AsyncRelayCommand ForgotPasswordCommand => _forgotPasswordCommand ?? (_forgotPasswordCommand = new AsyncRelayCommand(() => ForgotPasswordAsync()));

    private Task ForgotPasswordAsync()
    {
      return _navService.PushPopupAsync("ForgotPasswordPageKey", null, true);
    }

    private bool CanExecute(object param)
    {
      return Models.Email.IsValid(Email) && !string.IsNullOrEmpty(Password) && !IsBusy;
    }

    /// <summary>
    /// Resolved from the IoC container when the instance is created, rather than passed in like the
    /// other services.
    /// </summary>
    protected readonly ILogService m_log = QuaroFen.ArtemisManager.Mvvm.IoC.Get<ILogService>();

    public LoginViewModel(AppState appState, IStorageBackendService backendService, IApplicationManager appManager, IAppSettingsService appSettings, IAppInsights appInsights, ICache cacheService, ICredentialCache credentialCache,
      IUserManagementService microService, IUserDialogs dialogService, INavigator navService, IAssetDownloadService assetDownloadService, IAssetOptimizationService assetOptimizationService)
    {
      _appState = appState;
      _backendService = backendService;
      _appSettings = appSettings;
      _microService = microService;
      _dialogService = dialogService;
      _appManager = appManager;
      _navService = navService;
      _cacheService = cacheService;
      _credentialCacheService = credentialCache;
      _appInsights = appInsights;

      _assetDownloadService = assetDownloadService;
      _assetOptimizationService = assetOptimizationService;

      // Each new login view model starts with the first-time flag cleared. Only the
      // FIRST_TIME_APP_USER login status sets it again.
      _appState.FirstTimeAppUser = false;

      // Reports become a fraction for DownloadProgress; for example, PercentComplete 45 becomes
      // 0.45. Non-deterministic reports leave the value unchanged. Progress<T> posts callbacks to
      // the synchronization context captured at construction, when one exists.
      _downloadAssetProgress = new Progress<GenericProgress>(
        args =>
        {
          if (args.IsDeterministic)
          {
            DownloadProgress = args.PercentComplete/100d;
          }
        });
    }

    private readonly IProgress<GenericProgress> _downloadAssetProgress;

      private const string LOG_SENDER = "LoginViewModel";

      public async Task ManageAssetsAsync()
      {
          // availableRaptorRelease is assigned only from the all-releases list, so it stays null
          // in both upcoming modes.
          AssetInfo availableRelease = null;
          AssetInfo availableRaptorRelease = null;
          List<AssetInfo> allAvailableReaderFirmwareReleases = null;

          ProgressMessage = "Checking Assets..";

          // The two upcoming-release settings are checked in order, and each fetches a single
          // release. Otherwise both final release types are fetched together.
          if (_appSettings.DownloadNextUpcomingRelease)
          {
              availableRelease =
              await _assetDownloadService.RetrieveReleaseInfoAsync(progress: null, releaseType: AssetReleaseType.RevEUpcoming);
          }
          else if (_appSettings.DownloadNextUpcomingRolledRelease)
          {
              availableRelease =
                  await _assetDownloadService.RetrieveReleaseInfoAsync(progress: null, releaseType: AssetReleaseType.RevEUpcomingRolled);
          }
          else
          {
              allAvailableReaderFirmwareReleases =
                    await _assetDownloadService.RetrieveAllReleaseInfoAsync(progress: null, allreleaseType: new List<AssetReleaseType>() {AssetReleaseType.RevEFinal, AssetReleaseType.RaptorFinal});
          }

          // Index 0 is used as the main release and index 1 as the Raptor release, matching the
          // order of the requested types.
          if (allAvailableReaderFirmwareReleases != null)
          {
              availableRelease = allAvailableReaderFirmwareReleases[0];
              availableRaptorRelease = allAvailableReaderFirmwareReleases[1];
          }

          // Set before any cache work and cleared only at the end of the method, so an early
          // return leaves it true for ProceedToHome to detect.
          ProcessingAssets = true;
          var currentAssetInfo = await _cacheService.GetObject<AssetInfo>("Current-Asset-Release-Info");
          var currentAssetRaptorInfo = await _cacheService.GetObject<AssetInfo>("Current-Asset-Raptor-Release-Info");

          // In either upcoming mode the list is null, so this condition is always true and the
          // download always runs. For final releases it runs when either cached identifier is
          // missing or differs from the available one.
          if (allAvailableReaderFirmwareReleases  == null ||
              currentAssetInfo == null || availableRelease.ObjectId != currentAssetInfo.ObjectId ||
              currentAssetRaptorInfo == null || availableRaptorRelease.ObjectId != currentAssetRaptorInfo.ObjectId)
          {
              // Removes the cached per-component firmware entries, including the _revF variants,
              // before the new download.
              await _cacheService.RemoveObject("Assembly-PAC-Infos");
              await _cacheService.RemoveObject("Assembly-Other-Infos");
              await _cacheService.RemoveObject("Dispatcher-BLE-Firmware-Info");
              await _cacheService.RemoveObject("Dispatcher-NFC-Firmware-Info");
              await _cacheService.RemoveObject("Nordic-RF51-Firmware-Info");
              await _cacheService.RemoveObject("Nordic-RF52-Firmware-Info");
              await _cacheService.RemoveObject("Sam-Post-R8-BLE-Firmware-Info");
              await _cacheService.RemoveObject("Sam-Post-R8-NFC-Firmware-Info");
              await _cacheService.RemoveObject("Sam-Pre-R8-BLE-Firmware-Info");
              await _cacheService.RemoveObject("Sam-Pre-R8-NFC-Firmware-Info");
              await _cacheService.RemoveObject("Smartmodule-via-Sam-New-Write-Api-Firmware-Info");
              await _cacheService.RemoveObject("Smartmodule-via-Sam-Old-Write-Api-Firmware-Info");
              await _cacheService.RemoveObject("Smartmodule-via-Uart-New-Write-Api-Firmware-Info");

              await _cacheService.RemoveObject("Assembly-PAC-Infos_revF");
              await _cacheService.RemoveObject("Assembly-Other-Infos_revF");
              await _cacheService.RemoveObject("Nordic-RF51-Firmware-Info_revF");
              await _cacheService.RemoveObject("Nordic-RF52-Firmware-Info_revF");
              await _cacheService.RemoveObject("Nordic-RF52-Bootloader-Info_revF");
              await _cacheService.RemoveObject("Sam-Post-R8-BLE-Firmware-Info_revF");
              await _cacheService.RemoveObject("Sam-Post-R8-NFC-Firmware-Info_revF");

              ProgressMessage = "Downloading Assets..";

              if (allAvailableReaderFirmwareReleases != null)
              {
                  await _assetDownloadService.DownloadAllReleaseAsync(_downloadAssetProgress, allAvailableReaderFirmwareReleases);
              }
              else
              {
                  await _assetDownloadService.DownloadReleaseAsync(_downloadAssetProgress, availableRelease);
              }
              // Re-read from the cache after the download, so the values stored into AppState
              // below come from the cache as it is now.
              currentAssetInfo = await _cacheService.GetObject<AssetInfo>("Current-Asset-Release-Info");
              currentAssetRaptorInfo = await _cacheService.GetObject<AssetInfo>("Current-Asset-Raptor-Release-Info");
          }

          ProgressMessage = "Optimizing Assets..";
          try
          {
            await _assetOptimizationService.OptimizeAsync(_downloadAssetProgress);
          }
          catch (MicroServiceNotReachableException x)
          {
            await _dialogService.AlertAsync(ErrorUtils.GetDescription(x), "Error", "OK");
            return;
          }

          _appState.AssetInfo = currentAssetInfo;
          // The dictionary is rewritten when it is empty or when an upcoming release is in use.
          // For example, with entries present, upcoming mode and cached current info, RevEFinal is
          // removed and re-added, while an existing RaptorFinal entry is kept.
          if (_appState.AllAssetInfo.Count == 0 || _appSettings.DownloadNextUpcomingRelease || _appSettings.DownloadNextUpcomingRolledRelease)
          {
              if (currentAssetInfo != null && _appState.AllAssetInfo.Count > 0)
              {
                  _appState.AllAssetInfo.Remove(AssetReleaseType.RevEFinal);
              }
              _appState.AllAssetInfo.Add(AssetReleaseType.RevEFinal, currentAssetInfo);
              if (!_appState.AllAssetInfo.ContainsKey(AssetReleaseType.RaptorFinal))
              {
                  _appState.AllAssetInfo.Add(AssetReleaseType.RaptorFinal, currentAssetRaptorInfo);
              }
          }
          ProcessingAssets = false;
      }

    public async Task DoLoginAsync()
    {
      // IsBusy disables LoginCommand for the whole attempt, including asset handling in
      // ProceedToHome. The finally block clears it on every path.
      IsBusy = true;
      ProgressMessage = "Authenticating..";

      var email = new Email(Email);
      var password = new Password(Password, false);

      // The login call runs under the shared connectivity policy, and exceptions that escape it
      // are sorted by the catch blocks below.
      var policy = PolicyUtilities.MicroServiceConnectivityPolicy;

      try
      {
        bool resultedInUnknownException = false;
        MicroServiceException microSvcException = null;

        try
        {
          await policy.ExecuteAsync((async () => await _microService.LoginAsync(email, password)));
        }
        catch (NetworkNotAvailableException)
        {
          m_log.Error(LOG_SENDER,"NetworkNotAvailableException = There does not seem to be an internet connection !");
          await _dialogService.AlertAsync("There does not seem to be an internet connection !", "Error", "OK");
          return;
        }
        catch (MicroServiceNotReachableException)
        {
          m_log.Error(LOG_SENDER, "MicroServiceNotReachableException = Problem connecting to Zentrix Servers");
          await _dialogService.AlertAsync("Problem connecting to Zentrix Servers", "Error", "OK");
          return;
        }
        catch (MicroServiceException x)
        {
          microSvcException = x;
        }
        catch
        {
          resultedInUnknownException = true;
        }

        if (microSvcException != null)
        {
          // Every service status starts out counted as a failure. Only NOT_FIRST_TIME_APP_USER is
          // turned back into success, so any unlisted status reaches the generic alert.
          resultedInUnknownException = true;
          if (microSvcException.Status == MicroServiceStatus.AUTHENTICATION_FAILED)
          {
            await _dialogService.AlertAsync("Invalid Email or Password !", "Error", "OK");
            return;
          }
          else if (microSvcException.Status == MicroServiceStatus.ENDPOINT_INTERNAL_ERROR)
          {
            m_log.Error(LOG_SENDER, "MicroServiceStatus.ENDPOINT_INTERNAL_ERROR = Issues at Zentrix Servers, please try again !");
            await _dialogService.AlertAsync("Issues at Zentrix Servers, please try again !", "Error", "OK");
            return;
          }
          else if (microSvcException.Status == MicroServiceStatus.FIRST_TIME_APP_USER)
          {
            await _dialogService.AlertAsync("Welcome to Reader manager app, please update your profile to proceed", "Info", "OK");
            // The flag makes the license page push the profile-update page. The navigation below
            // is not awaited, so this method returns while it runs.
            _appState.FirstTimeAppUser = true;
            NavigateToUpdateProfileScreen();
            return;
          }
          else if (microSvcException.Status == MicroServiceStatus.NOT_FIRST_TIME_APP_USER)
          {
            resultedInUnknownException = false;
          }
        }

        if (resultedInUnknownException)
        {
          await _dialogService.AlertAsync("An unknown error has occurred !!", "Error", "OK");
          return;
        }

        // Runs only after authentication succeeded. With the setting off, stored credentials are
        // removed so none stay cached.
        if (_appSettings.RememberCredentials)
          await _credentialCacheService.SaveLoginCredentials(email, password);
        else
          await _credentialCacheService.RemoveLoginCredentials();

        // User info is built before ProceedToHome, so it exists before assets are handled and the
        // main page is shown.
        await _backendService.BuildUserInfoAsync();
        await ProceedToHome();
      }
      finally
      {
        IsBusy = false;
      }
    }

    private async Task ProceedToHome()
    {
      await ManageAssetsAsync();
      // ManageAssetsAsync leaves ProcessingAssets set when optimisation could not complete.
      if (ProcessingAssets)
      {
        ProcessingAssets = false;
        return;
      }

      // The identity is set and the main page shown only when asset handling has finished.
      IsLoggedIn = true;
      _appInsights.SetIdentity(Email);
      _appManager.ShowMainPage();
    }

    /// <summary>
    /// Declared async void, so DoLoginAsync cannot await it and returns before the push completes.
    /// </summary>
    private async void NavigateToUpdateProfileScreen()
    {
      await _navService.PushAsync("LicensePageKey");
    }

    public async override void OnActivate()
    {
      base.OnActivate();

      // Auto-login runs only when both fields are empty and remembering is enabled, so returning
      // to the page with typed values does not trigger it.
      if (string.IsNullOrEmpty(Email) && string.IsNullOrEmpty(Password) && _appSettings.RememberCredentials)
      {
        var creds = await _credentialCacheService.GetLoginCredentials();
        if (creds != null)
        {
          Email = creds.Item1.Value;
          Password = creds.Item2.Value;
          // Both fields are set first, so the command's can-execute rule already sees the stored
          // values when execution is tried.
          LoginCommand.TryExecute();
        }
      }
    }
  }
}
