/*
 * Change-password form. It builds a ChangePasswordViewModel from resolved services and binds it.
 * It chains the three password entries so that Return moves focus from the current password to the
 * new one and then to its confirmation. Return on the confirmation entry submits the form.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.ViewModel.User;
using Acr.UserDialogs;

namespace QuaroFen.ArtemisManager.Forms.Views.User
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangePasswordPage : BasePage
    {
        public ChangePasswordPage()
        {
            InitializeComponent();
            var appSettingsService = IoC.Get<Portable.Interfaces.IAppSettingsService>();
            var credentialCache = IoC.Get<Portable.Interfaces.ICredentialCache>();
            var userAuthenticationInfo = IoC.Get<Portable.Models.UserAuthenticationInfo>();
            var navigator = IoC.Get<Mvvm.INavigator>();
            var userDialogs = IoC.Get<Acr.UserDialogs.IUserDialogs>();
            var userMangementService = IoC.Get<IUserManagementService>();
            var changePasswordViewModel = new ChangePasswordViewModel(userAuthenticationInfo, appSettingsService, credentialCache, userMangementService, navigator, userDialogs);
            passwordEntry.Focus();
            // The handlers capture changePasswordViewModel directly instead of reading
            // BindingContext, so they keep using this instance even if the context is later
            // replaced.
            passwordEntry.Completed += (sender, e) =>
            {
                 newPasswordEntry.Focus();
            };
            newPasswordEntry.Completed += (sender, e) =>
            {
              newPasswordEntryAgain.Focus();
            };
            newPasswordEntryAgain.Completed += (sender, e) =>
            {
                // The command runs only while CanExecute is true, so Return on the confirmation
                // entry does nothing when the view model reports that it cannot execute.
                if (changePasswordViewModel.ChangePasswordCommand.CanExecute)
                    changePasswordViewModel.ChangePasswordCommand.TryExecute();
            };
            BindingContext = changePasswordViewModel;
        }
    }
}
