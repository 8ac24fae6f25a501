/*
 * Builds the forgot-password popup page and binds it to a ForgotPasswordViewModel, which receives
 * the user management service, navigator and user dialogs resolved from the IoC container when the
 * page is constructed.
 */
using Acr.UserDialogs;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.ViewModel.User;

namespace QuaroFen.ArtemisManager.Forms.Views.User
{
    public partial class ForgotPasswordPage : BasePopupPage
    {
        public ForgotPasswordPage()
        {
            InitializeComponent();
            var navigator = IoC.Get<INavigator>();
            var userDialogs = IoC.Get<IUserDialogs>();
            var service = IoC.Get<IUserManagementService>();
            BindingContext = new ForgotPasswordViewModel(service, navigator, userDialogs);
        }
    }
}
