/*
 * Builds a popup page for adding a technician. The constructor resolves the user authentication
 * info, dialogs, navigator and technician management service from the IoC container. It passes
 * them to an AddNewTechnicianViewModel and binds that view model as the page's BindingContext.
 */
namespace QuaroFen.ArtemisManager.Forms.Views
{
    using QuaroFen.ArtemisManager.Models;
    using QuaroFen.ArtemisManager.Mvvm;
    using QuaroFen.ArtemisManager.Portable.Interfaces;
    using QuaroFen.ArtemisManager.Portable.Models;
    using QuaroFen.ArtemisManager.Portable.ViewModel;
    using Acr.UserDialogs;
    using QuaroFen.ArtemisManager.Services;
    using GalaSoft.MvvmLight.Messaging;
    using Plugin.AppInsights.Abstractions;
    using Plugin.Logging.Abstractions;
    using Plugin.SeosAdmin.Abstractions;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public partial class AddNewTechnicianPopupPage : BasePopupPage
    {
        public AddNewTechnicianPopupPage()
        {
            InitializeComponent();
            // Dependencies are resolved after InitializeComponent, so the XAML elements already
            // exist by the time the view model is attached.
            var authUserContext = IoC.Get<UserAuthenticationInfo>();
            var userDialogs = IoC.Get<IUserDialogs>();
            var navigator = IoC.Get<INavigator>();
            var technicianManagementService = IoC.Get<ITechnicianManagementService>();

            // Setting BindingContext last makes the bindings declared in XAML resolve against this
            // view model.
            BindingContext = new AddNewTechnicianViewModel(authUserContext, navigator, userDialogs, technicianManagementService);
        }
    }
}
