/*
 * Shows a template shared from elsewhere by reusing TemplateViewModel with the template taken from
 * a SharedTemplateInfo, and adds commands to save that shared template or delete it. Both
 * operations pass the whole SharedTemplateInfo to the template management service. Both show a
 * network or backend failure as an alert and then leave the page whatever the result. Saving shows
 * an activity popup while it runs, and deleting first asks the user to confirm.
 */
using Acr.UserDialogs;
using GalaSoft.MvvmLight.Messaging;
using QuaroFen.ArtemisManager.Interfaces;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Exceptions;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.Models;
using Plugin.Logging.Abstractions;
using System.Threading.Tasks;

namespace QuaroFen.ArtemisManager.Portable.ViewModel.Templates
{
    public class SharedTemplateViewModel : TemplateViewModel
    {
        private AsyncRelayCommand _addSharedTemplateCommand;
        private AsyncRelayCommand _deleteSharedTemplateCommand;

        private SharedTemplateInfo _sharedTemplateInfo;


        /// <summary>
        /// sharedTemplateInfo must not be null, because its Template is read while the base
        /// constructor is called.
        /// </summary>
        public SharedTemplateViewModel(AppState appState, ILogService logService, IAppSettingsService settingService, INavigator navigationService, IUserDialogs dialogService, ITemplateManagementService templateManagementService, IConfigurationService configurationService, SharedTemplateInfo sharedTemplateInfo, IMessenger messenger)
             : base(appState, logService, settingService, navigationService, dialogService, templateManagementService, sharedTemplateInfo.Template, messenger)
        {
            _sharedTemplateInfo = sharedTemplateInfo;
        }

        private async Task DeleteSharedTemplate()
        {
            // If the user declines, nothing is deleted and the page stays open.
            if (await _dialogService.ConfirmAsync("Are you sure that you want to delete this template ?"))
            {
                try
                {
                    await _templateManagementService.DeleteTemplateAsync(_sharedTemplateInfo);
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
                    // The page is popped after a success, after an alerted error, and before any
                    // other exception propagates.
                    await _navigationService.PopAsync();
                }
            }
        }

        private async Task AddSharedTemplate()
        {
            // The popup is pushed before the try, so if pushing it fails the save never runs and
            // nothing is popped.
            await _navigationService.PushPopupAsync("ActivityIndicatorPopupPageKey", null, true);
            try
            {
                await _templateManagementService.SaveTemplateAsync(_sharedTemplateInfo);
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
                // The activity popup is closed first and the template page is popped after it.
                await _navigationService.PopPopupAsync(true);
                await _navigationService.PopAsync();
            }
        }


        public override void OnActivate()
        {
            base.OnActivate();
            // Each activation runs the base activation and then reloads the configuration items.
            LoadConfigurationItems();
        }

        #region Commands
        /// <summary>
        /// Neither command has a can-execute condition, so both are always available.
        /// </summary>
        public AsyncRelayCommand DeleteSharedTemplateCommand => _deleteSharedTemplateCommand ?? (_deleteSharedTemplateCommand = new AsyncRelayCommand(() => DeleteSharedTemplate()));

        public AsyncRelayCommand AddSharedTemplateCommand => _addSharedTemplateCommand ?? (_addSharedTemplateCommand = new AsyncRelayCommand(() => AddSharedTemplate()));

        #endregion
    }
}
