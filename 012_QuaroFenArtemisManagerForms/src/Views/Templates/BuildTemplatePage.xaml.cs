/*
 * Builds the page for composing a template: the constructor resolves the dialog, navigation,
 * messaging, settings and device-context services from IoC and hands them to a new
 * BuildTemplateViewModel, which becomes the binding context. List taps are not handled here but
 * passed on to the base page's OpenApplicableItemAsync.
 */
using QuaroFen.ArtemisManager.Forms;
using QuaroFen.ArtemisManager.Forms.Controls;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Portable.ViewModel.Templates;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaroFen.ArtemisManager.Forms.Views.Templates
{
    public partial class BuildTemplatePage : BasePage
    {
        public BuildTemplatePage()
        {
            InitializeComponent();
            // An empty back-button title means pages pushed on top of this one show the back
            // control without any text.
            NavigationPage.SetBackButtonTitle(this, string.Empty);

            Acr.UserDialogs.IUserDialogs dialog = IoC.Get<Acr.UserDialogs.IUserDialogs>();
            INavigator navigator = IoC.Get<INavigator>();
            GalaSoft.MvvmLight.Messaging.IMessenger messenger = IoC.Get<GalaSoft.MvvmLight.Messaging.IMessenger>();
            QuaroFen.ArtemisManager.Portable.Interfaces.IAppSettingsService applicationSettings = IoC.Get<QuaroFen.ArtemisManager.Portable.Interfaces.IAppSettingsService>();
            QuaroFen.ArtemisManager.Models.DeviceContext deviceContext = IoC.Get<QuaroFen.ArtemisManager.Models.DeviceContext>();

            BindingContext = new BuildTemplateViewModel(navigator, dialog, applicationSettings, messenger, deviceContext);
        }

        #region Events

        /// <summary>
        /// async void lets the method match the event handler signature while still awaiting the
        /// shared tap handling.
        /// </summary>
        async void OnItemTapped(object sender, ItemTappedEventArgs e)
            => await OpenApplicableItemAsync(sender, e);
        #endregion
    }
}
