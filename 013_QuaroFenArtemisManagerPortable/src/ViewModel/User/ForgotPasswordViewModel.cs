/*
 * Backs a password-reset popup. The user types an email, and ResetPasswordCommand becomes runnable
 * once the address is valid and nothing is running. DoReset then sends the address to the user
 * management service under the shared connectivity policy. The busy, done and errored flags feed
 * RequestInput, which tells the view whether to keep asking for input. Every failure ends in an
 * alert dialog, and CloseCommand pops the popup.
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
using QuaroFen.ArtemisManager.Portable.Helpers;
using Akavache;

namespace QuaroFen.ArtemisManager.Portable.ViewModel.User
{
  public class ForgotPasswordViewModel : BaseViewModel
  {
    readonly IUserManagementService _microService;
    readonly IUserDialogs _dialogService;
    readonly INavigator _navigationService;

    string _email;
    public string Email
    {
      get { return _email; }
      set
      {
        // Set returns true only when the value actually changed, so the command re-checks its
        // can-execute rule only on real edits.
        if (Set(() => Email, ref _email, value))
          ResetPasswordCommand.RaiseCanExecuteChanged();
      }
    }

    AsyncRelayCommand _resetCommand;
    public AsyncRelayCommand ResetPasswordCommand => _resetCommand ?? (_resetCommand = new AsyncRelayCommand(() => DoReset(), () => Models.Email.IsValid(Email) && !IsBusy));

    AsyncRelayCommand _closeCommand;
    public AsyncRelayCommand CloseCommand => _closeCommand ?? (_closeCommand = new AsyncRelayCommand(() => _navigationService.PopPopupAsync(true)));

    public ForgotPasswordViewModel(IUserManagementService microService, INavigator navigationService, IUserDialogs dialogService)
    {
      _microService = microService;
      _dialogService = dialogService;
      _navigationService = navigationService;
    }

    /// <summary>
    /// True when idle and either no reset has succeeded or the last one errored. For example, after
    /// a success IsDone is true and IsErrored false, so input is no longer requested.
    /// </summary>
    public bool RequestInput => (!IsBusy) && (!IsDone || IsErrored);

    public override void IsBusyChanged()
    {
      base.IsBusyChanged();
      RaisePropertyChanged("RequestInput");
      // The reset command's can-execute rule reads IsBusy, so it is re-queried here as well as
      // from the Email setter.
      ResetPasswordCommand.RaiseCanExecuteChanged();
    }

    private async Task DoReset()
    {
      // All three flags are reset first so that a retry after a failure starts from a neutral
      // state.
      IsBusy = true;
      IsDone = false;
      IsErrored = false;

      try
      {
        bool resultedInUnknownException = false;
        MicroServiceException microSvcException = null;

        var policy = PolicyUtilities.MicroServiceConnectivityPolicy;
        try
        {
          await policy.ExecuteAsync(async () => await _microService.ResetPasswordAsync(new Email(Email)));
        }
        catch (NetworkNotAvailableException)
        {
          await _dialogService.AlertAsync("There does not seem to be an internet connection !", "Error", "OK");
          // Network and reachability failures return without setting IsErrored. IsDone stays
          // false, so RequestInput still turns true once IsBusy clears.
          return;
        }
        catch (MicroServiceNotReachableException)
        {
          await _dialogService.AlertAsync("Problem connecting to Zentrix Servers", "Error", "OK");
          return;
        }
        catch (MicroServiceException x)
        {
          microSvcException = x;
          IsErrored = true;
        }
        catch
        {
          resultedInUnknownException = true;
          IsErrored = true;
        }

        // Only the authentication-failed and internal-error statuses get their own messages. Any
        // other status falls through to the generic unknown-error alert.
        if (microSvcException != null)
        {
          if (microSvcException.Status == MicroServiceStatus.AUTHENTICATION_FAILED)
          {
            await _dialogService.AlertAsync("Invalid Email !", "Error", "OK");
            return;
          }
          else if (microSvcException.Status == MicroServiceStatus.ENDPOINT_INTERNAL_ERROR)
          {
            await _dialogService.AlertAsync("Issues at Zentrix Servers, please try again !", "Error", "OK");
            return;
          }
          else resultedInUnknownException = true;
        }

        if (resultedInUnknownException)
        {
          await _dialogService.AlertAsync("An unknown error has occurred !!", "Error", "OK");
          return;
        }
        // Reached only when the call returned without an exception. The finally block clears
        // IsBusy on every path, including the early returns.
        IsDone = true;
      }
      finally
      {
        IsBusy = false;
      }
    }
  }
}
