/*
 * Popup page for entering an invitation code. It builds an InvitationCodeViewModel from four
 * resolved services, presets InviteCode from the constructor argument and binds it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.ViewModel.Settings;
using Acr.UserDialogs;
using Plugin.SeosAdmin.Abstractions;

namespace QuaroFen.ArtemisManager.Forms.Views.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InvitationCodePage : BasePopupPage
	{
		public InvitationCodePage (string code)
		{
			InitializeComponent ();
            var userDialog = IoC.Get<IUserDialogs>();
            var navigator = IoC.Get<INavigator>();
            var mobileKeysService = IoC.Get<Plugin.SeosAdmin.Abstractions.IMobileKeysApi>();
            var seosAdminService = IoC.Get<ISeosAdminService>();
            var connectivityService = IoC.Get<IConnectivityService>();
            var appState = IoC.Get<Portable.Models.AppState>();
            var mixPanelApi = IoC.Get<IMixPanelApi>();
            var invitationCodeViewModel = new InvitationCodeViewModel(mobileKeysService, seosAdminService, userDialog, navigator);
            invitationCodeViewModel.InviteCode = code;
			BindingContext = invitationCodeViewModel;
		}
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Focus is requested on every appearance, not once in the constructor, so the code
            // entry is ready for typing each time the popup is shown.
            inviteCodeEntry.Focus();
        }
    }
}
