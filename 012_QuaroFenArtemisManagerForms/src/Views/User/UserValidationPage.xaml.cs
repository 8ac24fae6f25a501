/*
 * Builds the user-validation page: after the XAML loads, it resolves the user service, navigator
 * and dialog service and passes them to a UserValidationViewModel, which becomes the
 * BindingContext.
 */
using QuaroFen.ArtemisManager.Forms.Views;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.ViewModel.User;
using Acr.UserDialogs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaroFen.ArtemisManager.Forms.Views.User
{
    public partial class UserValidationPage : BasePage
    {
        public UserValidationPage()
        {
            InitializeComponent();
            var navigator = IoC.Get<INavigator>();
            var service = IoC.Get<IUserManagementService>();
            var dialog = IoC.Get<IUserDialogs>();
            // The argument order here is service, navigator, dialog, while UpdateProfileViewModel
            // takes the navigator first.
            BindingContext = new UserValidationViewModel(service, navigator, dialog);
        }
    }
}
