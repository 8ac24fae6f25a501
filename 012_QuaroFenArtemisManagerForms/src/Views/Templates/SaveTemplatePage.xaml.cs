/*
 * Page for saving a template. The caller passes a pair of a string and a reader configuration
 * list, and both go with the resolved services into a SaveTemplateViewModel that becomes the
 * binding context. Any tap in the page's list runs that view model's category-selection command.
 */
using System;
using System.Collections.Generic;
using QuaroFen.ArtemisManager.Configuration;
using QuaroFen.ArtemisManager.Forms;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Portable.ViewModel.Templates;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaroFen.ArtemisManager.Forms.Views.Templates
{
    public partial class SaveTemplatePage : BasePage
    {
        /// <summary>
        /// parameters must not be null, because both Item1 and Item2 are read from it; Item1 is
        /// passed unchanged to the view model beside the configuration list.
        /// </summary>
        public SaveTemplatePage(Tuple<string, List<IReaderConfiguration>> parameters)
        {
            InitializeComponent();
            Title = "Save Template";
            INavigator navigator = IoC.Get<INavigator>();
            List<IReaderConfiguration> configuration = parameters.Item2;
            UserAuthenticationInfo userInfo = IoC.Get<UserAuthenticationInfo>();
            GalaSoft.MvvmLight.Messaging.IMessenger messenger = IoC.Get<GalaSoft.MvvmLight.Messaging.IMessenger>();
            Acr.UserDialogs.IUserDialogs dialogService = IoC.Get<Acr.UserDialogs.IUserDialogs>();
            QuaroFen.ArtemisManager.Models.DeviceContext deviceContext = IoC.Get<QuaroFen.ArtemisManager.Models.DeviceContext>();
            ITemplateManagementService templateService =  IoC.Get<ITemplateManagementService>();

            BindingContext = new SaveTemplateViewModel(userInfo, navigator, dialogService, messenger, templateService, parameters.Item1, configuration);
        }

        /// <summary>
        /// The tapped item is ignored, so every tap runs the same command; the cast relies on the
        /// binding context that the constructor set.
        /// </summary>
        public void OnItemTapped(object sender, ItemTappedEventArgs args)
        {
            (BindingContext as SaveTemplateViewModel).SelectCategoryCommand.TryExecute();
        }
    }
}
