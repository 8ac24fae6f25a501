/*
 * Shows the authorized keys list, bound to an AuthorizedKeysViewModel built from services resolved
 * through IoC. One constructor takes a flag and a string from the caller, passes both to the view
 * model, and adds a Close toolbar button when the flag is true. The parameterless constructor uses
 * false and an empty string, so no Close button appears. Tapping a key clears the row highlight
 * and hands the key to the view model's command only when selection is allowed.
 */
using System;
using Plugin.Logging.Abstractions;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using Acr.UserDialogs;
using QuaroFen.ArtemisManager.Portable.ViewModel.Settings;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Forms.Views.Helpers;

namespace QuaroFen.ArtemisManager.Forms.Views.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AuthorizedKeysPage : BasePage
    {
        /// <summary>
        /// parameters must not be null. Item1 is passed as the view model's first argument and also
        /// decides the Close button; Item2 is passed as its last argument.
        /// </summary>
        public AuthorizedKeysPage(Tuple<bool, string> parameters)
        {
            InitializeComponent();
            Title = "Authorized Keys";
          
            var appState = IoC.Get<Portable.Models.AppState>();
            var userAuthenticationInfo = IoC.Get<Portable.Models.UserAuthenticationInfo>();
            var messageHub = IoC.Get<IMessenger>();    
            var log = IoC.Get<ILogService>();
            var userDialog = IoC.Get<IUserDialogs>();
            var navigator = IoC.Get<INavigator>();
            var seosAdminService = IoC.Get<ISeosAdminService>();
            var deviceContext = IoC.Get<DeviceContext>();
            var authorizedKeysViewModel = new AuthorizedKeysViewModel(parameters.Item1, appState, seosAdminService, navigator, userAuthenticationInfo, log, userDialog, messageHub, parameters.Item2);
            if (parameters.Item1)
            {
                // The button's Command is the view model's CloseCommand, so closing is carried out
                // by the view model and not by page code.
                ToolbarItems.Add(new ToolbarItem
                {
                    Text = "Close",
                    IconImageSource = StaticResource.CloseIcon,
                    StyleId = "CloseButton",
                    Command = authorizedKeysViewModel.CloseCommand
                });
            }
            BindingContext = authorizedKeysViewModel;
        }

        public AuthorizedKeysPage()
        {
            InitializeComponent();
            Title = "Authorized Keys";
            var appState = IoC.Get<Portable.Models.AppState>();
            var userAuthenticationInfo = IoC.Get<Portable.Models.UserAuthenticationInfo>();
            var messageHub = IoC.Get<IMessenger>();
            var log = IoC.Get<ILogService>();
            var userDialog = IoC.Get<IUserDialogs>();
            var navigator = IoC.Get<INavigator>();
            var seosAdminService = IoC.Get<ISeosAdminService>();
            var deviceContext = IoC.Get<DeviceContext>();
            BindingContext = new AuthorizedKeysViewModel(false, appState, seosAdminService, navigator, userAuthenticationInfo, log, userDialog, messageHub,string.Empty);
        }

        void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The tapped item must be an AuthorizedAccountInfo, or the cast throws. BindingContext
            // must still be an AuthorizedKeysViewModel, which both constructors set, or viewModel
            // is null.
            var item = (Portable.Models.AuthorizedAccountInfo)e.Item;
            var viewModel = BindingContext as AuthorizedKeysViewModel;
            // The highlight is cleared before the selection check, so a row never stays selected
            // even when selection is not allowed.
            ListViewAuthorizedKeys.SelectedItem = null;
            if (viewModel.IsSelectionAllowed)
                viewModel.SelectedKeyReferenceCommand.Execute(item);
        }
    }
}
