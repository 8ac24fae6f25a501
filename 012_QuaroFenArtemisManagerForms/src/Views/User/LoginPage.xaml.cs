/*
 * Sets up the sign-in screen. It resolves services from the IoC container and hands them to a
 * LoginViewModel, which becomes the page's binding context. It also chains the keyboard, so that
 * finishing the email field moves focus to the password field and finishing the password field
 * starts login. On the first appearance, the page hides its main elements and then reveals them in
 * staged animations. Later appearances leave the elements as they are.
 */
using System;
using System.Threading.Tasks;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Mvvm.Services;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Models;
using Xamarin.Forms;
using Xamarin.Essentials;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Portable.ViewModel.User;
using GalaSoft.MvvmLight.Messaging;
using QuaroFen.ArtemisManager.Shared.Interfaces;
using Plugin.AppInsights.Abstractions;
using Plugin.Logging.Abstractions;
using QuaroFen.ArtemisManager.Interfaces;

namespace QuaroFen.ArtemisManager.Forms.Views.User
{
	
	public partial class LoginPage: BasePage
	{
        /// <summary>
        /// This flag stays false until an OnAppearing call runs through to its end, and it decides
        /// whether the intro animation is hidden and played.
        /// </summary>
        private Boolean _haveAppearedOnce;

        public LoginPage () 
		{
            InitializeComponent ();
            
            AppState appState = IoC.Get<AppState> ();
            IUserDialogs userDialogs = IoC.Get<IUserDialogs> ();
            IApplicationManager applicationManager = IoC.Get<IApplicationManager> ();
            INavigator navigator = IoC.Get<INavigator> ();
            ICache cache = IoC.Get<ICache> ();
            ICredentialCache cachedCredentials = IoC.Get<ICredentialCache>();
            IAppInsights appInsights = IoC.Get<IAppInsights> ();
            IAppSettingsService appSettings = IoC.Get<IAppSettingsService> ();
            IUserManagementService userManagementService = IoC.Get<IUserManagementService> ();
            IDistributedDeviceManagementService distributedDeviceManagementService = IoC.Get<IDistributedDeviceManagementService> ();
			IAssetOptimizationService assetOptimizationService = IoC.Get<IAssetOptimizationService> ();
            IAssetDownloadService assetDownloadService = IoC.Get<IAssetDownloadService> ();
			IStorageBackendService storageBackendService = IoC.Get<IStorageBackendService> ();
            ILogService logService = IoC.Get<ILogService> ();
            IoC.Get<QuaroFen.ArtemisManager.Portable.Interfaces.ISeosAdminService>();
            DeviceContext deviceContext = IoC.Get<DeviceContext>();

            IMessenger messenger = IoC.Get<IMessenger>();


            // The view model gets its dependencies through its constructor and does not resolve
            // them itself.
            var vm = new LoginViewModel (appState, storageBackendService, applicationManager, appSettings,
                                         appInsights, cache, cachedCredentials, 
                                         userManagementService,
                                         userDialogs, navigator, assetDownloadService, assetOptimizationService);
            
            emailEntry.Completed += (sender, e) => 
                                   passwordEntry.Focus ();

            // Pressing return in the password field runs login only when the command reports it
            // can execute; otherwise the key press does nothing.
            passwordEntry.Completed += (sender, e) => { 
                if (vm.LoginCommand.CanExecute) 
                {
                    vm.LoginCommand.TryExecute (); 
                }
            };

            // The binding context is assigned after the entry handlers are attached, and both
            // capture the same vm instance.
            BindingContext = vm;
        }

        /// <summary>
        /// The method is async void because it overrides a void lifecycle method, so control
        /// returns to the caller at the first await while the animations continue on the UI thread.
        /// </summary>
        protected async override void OnAppearing ()
        {
            // Elements are made invisible before the base handler runs and before any await, so
            // they start hidden instead of showing at full opacity and then fading in.
            if (!_haveAppearedOnce) 
            {
                signUpInfoLabel.Opacity = 0;
                signUpLabel.Opacity = 0;
                textBoxesLayout.Opacity = 0;
                buttonsLayout.Opacity = 0;
                signInInfoLabel.Opacity = 0;
            }

            base.OnAppearing ();

            if (!_haveAppearedOnce) 
            {
                // Each WhenAll runs a scale and a fade together and waits for both, so the stages
                // play in order: sign-in info, then fields and buttons, then a 250 ms pause, then
                // the sign-up text, about 1000 ms in all.
                await Task.WhenAll(
                    signInInfoLabel.ScaleTo(1, 250),
                    signInInfoLabel.FadeTo (1, 250));
                
                await Task.WhenAll(
                    textBoxesLayout.ScaleTo(1, 250),
                    textBoxesLayout.FadeTo (1, 250),
                    buttonsLayout.ScaleTo(1, 250),
                    buttonsLayout.FadeTo (1, 250));

                await Task.Delay(250);

                await Task.WhenAll(
                    signUpInfoLabel.ScaleTo (1, 250),
                    signUpInfoLabel.FadeTo (1, 250),
                    signUpLabel.ScaleTo (1, 250),
                    signUpLabel.FadeTo (1, 250));
            }

            // This line runs only after every awaited animation has finished, so an OnAppearing
            // call that arrives mid-sequence still sees false, hides the elements again and
            // restarts the sequence.
            _haveAppearedOnce = true;
        }
    }
}
