/*
 * Shows the license text and routes the user on from it. Agreeing pushes the profile-update page
 * for a first-time user and the registration page otherwise. Disagreeing pops the page and clears
 * the first-time flag. The HTML is read once, at construction, from the IApplicationInfo resolved
 * through the IoC container. AppState carries the first-time flag it shares with the login flow.
 */
using System;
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

using Newtonsoft.Json;
using System.Reactive.Threading.Tasks;
using QuaroFen.ArtemisManager.Portable.Helpers.Json;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Portable.ViewModel.Device;



namespace QuaroFen.ArtemisManager.Portable.ViewModel.User
{
  public class LicenseViewModel : BaseViewModel
  {
    AsyncRelayCommand _closeCommand;
    AsyncRelayCommand _agreeCommand;
    IUserManagementService _userRegistrationService;
    INavigator _navigationService;
    IUserDialogs _dialogService;
    string _htmlContent;
    readonly AppState _appState;


    public AsyncRelayCommand CloseCommand => _closeCommand ?? (_closeCommand = new AsyncRelayCommand(() => DisAgreeAsync()));
    public AsyncRelayCommand AgreeCommand => _agreeCommand ?? (_agreeCommand = new AsyncRelayCommand(() => SignupAsync()));

    public LicenseViewModel(IUserManagementService userRegistrationService, INavigator navigationService, IUserDialogs dialogService, AppState appState)
    {
      _userRegistrationService = userRegistrationService;
      _navigationService = navigationService;
      _dialogService = dialogService;
      _appState = appState;

      var appInfo = QuaroFen.ArtemisManager.Mvvm.IoC.Get<IApplicationInfo>();
      _htmlContent = appInfo.LicenseData;
    }

    private async Task SignupAsync()
    {
      // The login view model sets FirstTimeAppUser when the service reports a first-time user, and
      // clears it when sign-up starts from the login page.
      if (_appState.FirstTimeAppUser)
        await _navigationService.PushAsync("UpdateProfilePageKey");
      else
        await _navigationService.PushAsync("RegistrationPageKey");
    }

    private async Task DisAgreeAsync()
    {
      // The flag is cleared after the pop, so the next visit to this page leads to registration
      // unless login sets it again.
      await _navigationService.PopAsync();
      _appState.FirstTimeAppUser = false;
    }

    public string HtmlContent
    {
      get
      {
        return _htmlContent;
      }
    }
  }
}
