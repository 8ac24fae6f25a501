/*
 * Sets up the Settings screen. Four option lists clear their selection whenever a row is tapped. A
 * SettingsViewModel built from nine services resolved through IoC becomes the binding context. The
 * tap handlers here do nothing beyond resetting selection.
 */
using Plugin.Logging.Abstractions;
using Acr.UserDialogs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GalaSoft.MvvmLight.Messaging;
using QuaroFen.ArtemisManager.Mvvm;
using FormsToolkit;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Portable.ViewModel.Settings;

namespace QuaroFen.ArtemisManager.Forms.Views.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : BasePage
    {
        public SettingsPage()
        {
            InitializeComponent();

            Title = "Settings";
            IconImageSource = "fa-cog";


            // Setting SelectedItem to null inside ItemTapped keeps a tapped row from staying
            // highlighted; each of the four lists repeats this.
            ListViewDeveloperOptions.ItemTapped += (sender, e) =>
            {
                ListViewDeveloperOptions.SelectedItem = null;
            };
            ListViewMyAccount.ItemTapped += (sender, e) =>
            {
                ListViewMyAccount.SelectedItem = null;
            };
            ListViewEnvironmentOptions.ItemTapped += (sender, e) =>
            {
                ListViewEnvironmentOptions.SelectedItem = null;
            };
            ListViewNFCOptions.ItemTapped += (sender, e) =>
            {
                ListViewNFCOptions.SelectedItem = null;
            };

            // Every dependency is fetched from IoC during construction, so all of them must be
            // registered before a SettingsPage is created.
            var appSettingsService = IoC.Get<Portable.Interfaces.IAppSettingsService>();
            var applicationManager = IoC.Get<Portable.Interfaces.IApplicationManager>();
            var credentialCache = IoC.Get<Portable.Interfaces.ICredentialCache>();
            var userMessage = IoC.Get<Acr.UserDialogs.IUserDialogs>();
            var navigator = IoC.Get<Mvvm.INavigator>();
            var metaInfo = IoC.Get<QuaroFen.ArtemisManager.Interfaces.IHostDeviceInfoService>();
            var userAuthenticationInfo = IoC.Get<Portable.Models.UserAuthenticationInfo>();
            var technicianManagementService = IoC.Get<ITechnicianManagementService>();
            var templateManagementService = IoC.Get<ITemplateManagementService>();
            // A new view model is created for each page instance, so every SettingsPage gets its
            // own SettingsViewModel over the services resolved above.
            var settingsViewModel = new SettingsViewModel(userAuthenticationInfo,appSettingsService, metaInfo, applicationManager, navigator, credentialCache, templateManagementService, technicianManagementService, userMessage);
           
            BindingContext = settingsViewModel;
        }
    }
}
