/*
 * Builds the license screen by resolving its services from the IoC container, binding a
 * LicenseViewModel to them, and making two labels tappable so that each one opens a fixed external
 * document through the Xamarin.Essentials Launcher.
 */
using System;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.Models;
using Acr.UserDialogs;
using QuaroFen.ArtemisManager.Portable.ViewModel.User;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace QuaroFen.ArtemisManager.Forms.Views.User
{
	public partial class LicensePage : BasePage
	{
        public LicensePage ()
		{
            InitializeComponent();
            AppState appState = IoC.Get<AppState>();
            INavigator navigator = IoC.Get<INavigator>();
            IUserDialogs userDialogs = IoC.Get<IUserDialogs>();
            IUserManagementService userManagementService = IoC.Get<IUserManagementService>();
            IApplicationInfo info = IoC.Get<IApplicationInfo>();

            // BindingContext is set after InitializeComponent, so the controls that the XAML
            // created bind to this view model.
            BindingContext = new LicenseViewModel(userManagementService, navigator, userDialogs, appState);

            // Labels raise no click event, so a TapGestureRecognizer supplies one, and the Task
            // from OpenAsync is not awaited, so the tap handler returns at once.
            privacyPolicyLabel.GestureRecognizers.Add(
                new TapGestureRecognizer
                {
                    Command = new Command(() => Launcher.OpenAsync(new Uri("https://docs.example/RM_PrivacyPolicy.html")))
                });

            libraryCopyRight.GestureRecognizers.Add(
                new TapGestureRecognizer
                {
                    Command = new Command(() => Launcher.OpenAsync(new Uri("https://docs.example/RM_License.html")))
                });
        }

	}
}
