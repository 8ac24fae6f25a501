/*
 * Drives the home screen: it exposes the shared template list and two menus, and it reloads
 * templates whenever the page is activated or refreshed. Loading is guarded by IsBusy so only one
 * load runs at a time, and the view's loading flags are reset in a finally block. Scanning for
 * readers first obtains location permission, then pushes the BLE reader page. Invitation codes
 * from InvitationCodeManager open a popup while the user info is set, until Dispose ends the
 * subscription.
 */
using System;
using GalaSoft.MvvmLight.Command;
using QuaroFen.ArtemisManager.Portable.Models;
using Plugin.Settings.Abstractions;
using QuaroFen.ArtemisManager.Settings;
using QuaroFen.ArtemisManager.Portable.Localize;
using QuaroFen.ArtemisManager.Portable.Views;
using QuaroFen.ArtemisManager.Portable.Services;
using QuaroFen.ArtemisManager.Portable.Exceptions;
using System.Threading.Tasks;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Interfaces;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using Plugin.Logging.Abstractions;
using QuaroFen.ArtemisManager.Portable.ViewModel;
using System.Reactive.Linq;
using QuaroFen.ArtemisManager.Portable.Helpers;
using System.Collections.Generic;
using Plugin.Permissions.Abstractions;
using Acr.UserDialogs;
using System.Diagnostics;

namespace QuaroFen.ArtemisManager.Portable.ViewModel
{
  public class HomeViewModel : BaseViewModel
  {
    private readonly INavigator _navService;
    private readonly IUserDialogs _dialogService;
    private readonly IPermissions _permissions;
    private readonly ITemplateManagementService _templateManagementService;
    /// <summary>
    /// Kept only so Dispose can end the invitation-code subscription started in the constructor.
    /// </summary>
    private IDisposable _invitationCodeSubscription;
    private bool _loadingTemplates = false;
    private bool _noSharedTemplates = false;
    private bool _isNFCSupported = false;

    public bool IsNFCSupported
    {
      get { return _isNFCSupported; }
      set { Set(() => IsNFCSupported,ref _isNFCSupported,value); }
    }

    public bool LoadingTemplates
    {
      get { return _loadingTemplates; }
      set { Set(() => LoadingTemplates, ref _loadingTemplates, value); }
    }

    public bool NoSharedTemplates
    {
      get { return _noSharedTemplates; }
      set { Set(() => NoSharedTemplates, ref _noSharedTemplates, value); }
    }

    /// <summary>
    /// The constructor replaces this initializer's collection with the service's own collection. As
    /// a result, the view shows whatever the service holds, and LoadSharedTemplatesAsync clears
    /// that same collection.
    /// </summary>
    public ObservableRangeCollection<SharedTemplateInfo> SharedTemplates { get;  } = new ObservableRangeCollection<SharedTemplateInfo>();
    public ObservableRangeCollection<MenuItem> ManageReaderOptions { get; } = new ObservableRangeCollection<MenuItem>();
    public ObservableRangeCollection<MenuItem> LearnOptions { get; } = new ObservableRangeCollection<MenuItem>();

    public HomeViewModel(INavigator navService,
      UserAuthenticationInfo userInfo,
      ITemplateManagementService templateManagementService,
      IHostDeviceInfoService mobInfoService, IPermissions permissions, IUserDialogs dialogService)
    {
      _navService = navService;
      _dialogService = dialogService;
      _permissions = permissions;
      _templateManagementService = templateManagementService;
      logService = IoC.Get<ILogService>();

      SharedTemplates = _templateManagementService.SharedTemplates;


      // Reading ManageBLEReadersCommand here builds the lazy command, so the menu item and the
      // property share one instance.
      ManageReaderOptions.AddRange(new[] {
                new MenuItem("Scan For iCLASS SE Readers", string.Empty, ManageBLEReadersCommand, null, null, "ic_chevron_right.png")
            });

      // Every learn item uses the same page key and differs only by its title.
      LearnOptions.AddRange(new[]
        {
                new MenuItem("Northwind Reader Manager Overview", "LearnContentPageKey", null, "LearnContentPageKey", null, "ic_chevron_right.png"),
                new MenuItem("Bluetooth and OSDP Upgrade Kit - Installation Guide", "LearnContentPageKey", null, "LearnContentPageKey", null, "ic_chevron_right.png"),
                new MenuItem("Reader Configuration and Inspection", "LearnContentPageKey", null, "LearnContentPageKey", null, "ic_chevron_right.png"),
                new MenuItem("Reader Firmware Update", "LearnContentPageKey", null, "LearnContentPageKey", null, "ic_chevron_right.png"),
                new MenuItem("Full User Guide", "LearnContentPageKey", null, "LearnContentPageKey", null, "ic_chevron_right.png")
                
            });

      // userInfo.UserInfo is checked when each code arrives, not at subscribe time, so a code that
      // arrives while it is null opens no popup.
      _invitationCodeSubscription = InvitationCodeManager.InviteCodeObservable().Subscribe(newCode =>
      {
        if ( userInfo.UserInfo!=null )
        {
          _navService.PushPopupAsync("KeyInvitationCodePageKey", newCode, true);
        }
      });
    }

    /// <summary>
    /// Checks location permission, and if it is not granted, shows the rationale alert when asked
    /// to and then requests it. Granted opens the reader page modally, Unknown does nothing, and
    /// any other status tells the user to enable location in Settings. Any exception, including a
    /// missing key in the request results, is only written to Debug output.
    /// </summary>
    async Task ManageBLEReadersAsync()
    {
      try
      {
        var locationStatus = await _permissions.CheckPermissionStatusAsync(Permission.Location);
        if (locationStatus != PermissionStatus.Granted)
        {
        if (await _permissions.ShouldShowRequestPermissionRationaleAsync(Permission.Location))
        {
           await _dialogService.AlertAsync("Required permission to access Readers", "Need location");
        }

        var results = await _permissions.RequestPermissionsAsync(new[] { Permission.Location });
        locationStatus = results[Permission.Location];
        }
        if (locationStatus == PermissionStatus.Granted)
            await _navService.PushModalAsync("ManagerBLEReadersPageKey", null, true, true);
        else if (locationStatus != PermissionStatus.Unknown)
        {
        //location denied
          await _dialogService.AlertAsync("To re-enable, please go to Settings and turn on Location Service for this app.", "App Permission Denied");
        }
      }
      catch (Exception ex)
      {
        Debug.WriteLine("Unable to get location: " + ex);
      }
    }

    /// <summary>
    /// The command is created on first read and then reused, so every binding gets the same
    /// instance.
    /// </summary>
    AsyncRelayCommand _manageBLEReadersCommand;
    public AsyncRelayCommand ManageBLEReadersCommand
    {
      get
      {
        return _manageBLEReadersCommand
                ?? (_manageBLEReadersCommand = new AsyncRelayCommand(
                    () => ManageBLEReadersAsync()));
      }
    }

    RelayCommand _notSupportedCommand;
    public RelayCommand NotSupportedCommand
    {
      get
      {
        return _notSupportedCommand
                ?? (_notSupportedCommand = new RelayCommand(
                    () =>
                    {
                      _dialogService.Alert("Managing using NFC is not supported right now !", "Not Supported");
                    }));
      }
    }

    /// <summary>
    /// Because this is async void, callers do not await the reload, and base activation always runs
    /// before it starts.
    /// </summary>
    public override async void OnActivate()
    {
      base.OnActivate();

      await LoadSharedTemplatesAsync();
    }

    public override bool OnBack()
    {
      return true;
    }

    /// <summary>
    /// Returns at once while another load holds IsBusy, so activation and RefreshCommand never
    /// overlap. The list is cleared first so that old rows do not stay if the load fails.
    /// </summary>
    public async Task LoadSharedTemplatesAsync()
    {
      if (IsBusy)
        return;

      try
      {
        IsBusy = true;
        LoadingTemplates = true;
        NoSharedTemplates = false;
        SharedTemplates.Clear();
        await _templateManagementService.LoadSharedTemplatesAsync();
      }
      catch (NetworkNotAvailableException e)
      {
        // Network and backend errors are logged and shown in an alert. Other exception types
        // propagate after the finally block has reset the flags.
        logService.Exception(LOG_SENDER, e);
        logService.Error(LOG_SENDER, e.StackTrace);
        await _dialogService.AlertAsync(e.GetDescription(), "Error", "OK");
      }
      catch (BackendNotReachableException e)
      {
        logService.Exception(LOG_SENDER, e);
        logService.Error(LOG_SENDER, e.StackTrace);
        await _dialogService.AlertAsync(e.GetDescription(), "Error", "OK");
      }
      finally
      {
        // Runs after success or a handled failure, so an empty list from either path shows the
        // no-templates state.
        NoSharedTemplates = SharedTemplates.Count==0;
        LoadingTemplates = false;
        IsBusy = false;
      }
    }

    AsyncRelayCommand _refreshCommand;
    public AsyncRelayCommand RefreshCommand
    {
      get
      {
        return _refreshCommand
                ?? (_refreshCommand = new AsyncRelayCommand(
                    () => LoadSharedTemplatesAsync()));
      }
    }

    /// <summary>
    /// Setting the field to null makes a repeated Dispose skip the subscription.
    /// </summary>
    public override void Dispose()
    {
      base.Dispose();
      _invitationCodeSubscription?.Dispose();
      _invitationCodeSubscription = null;
    }

    /// <summary>
    /// Assigned from IoC in the constructor, and LOG_SENDER tags each entry with the class name.
    /// </summary>
    protected readonly ILogService logService;
    const string LOG_SENDER = nameof(HomeViewModel);
  }
}
