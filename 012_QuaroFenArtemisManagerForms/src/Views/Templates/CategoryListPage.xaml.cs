/*
 * Popup page that lists configuration categories. The constructor builds a CategoryListViewModel
 * from services resolved through IoC and the given message token. It resizes the list to fit its
 * rows whenever the collection changes, and forwards taps and the add action to the view model's
 * commands.
 */
using GalaSoft.MvvmLight.Messaging;
using QuaroFen.ArtemisManager.Forms.Controls;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Portable.ViewModel.Templates;
using System;
using System.Collections.Specialized;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XamarinGenericDataTemplate.Views;

namespace QuaroFen.ArtemisManager.Forms.Views.Templates
{
    public partial class CategoryListPage : BasePopupPage
    {
        public CategoryListPage(string messageToken)
        {
            InitializeComponent();

            Title = "Categories";

            var messenger = IoC.Get<IMessenger>();
            var navigator = IoC.Get<INavigator>();
            
            var dialogService = IoC.Get<Acr.UserDialogs.IUserDialogs>();
            var service = IoC.Get<ITemplateManagementService>();

            var categoryListViewModel = new CategoryListViewModel(navigator, service, dialogService, messenger, messageToken);

            categoryListViewModel.ConfigurationCategories.CollectionChanged += (object sender, NotifyCollectionChangedEventArgs e) =>
            {
                // Worked example with 4 categories and RowHeight 50: on Android, addOnHeight is
                // -3, so the height is 200 + 3 = 203. On other platforms it is 200 - 1 = 199. The
                // height is only recomputed when the collection changes, so items present before
                // this handler is attached do not size the list.
                var addOnHeight = Device.RuntimePlatform == Device.Android ? -categoryListViewModel.ConfigurationCategories.Count + 1 : 1;

                categoryListView.HeightRequest = categoryListViewModel.ConfigurationCategories.Count * categoryListView.RowHeight - addOnHeight;
            };

            BindingContext = categoryListViewModel;
        }

        public void OnItemTapped(object sender, ItemTappedEventArgs args)
        {
            // If the tapped item is not a ConfigurationCategory, this cast throws. A null item
            // simply returns.
            var selectedItem = (ConfigurationCategory)args.Item;
            if(selectedItem == null)
            {
                return;
            }

            //Deselect selected item
            categoryListView.SelectedItem = null;

            //Call view model select command
            (BindingContext as CategoryListViewModel).SelectCommand.Execute(selectedItem);
        }

        /// <summary>
        /// Relies on BindingContext still being the CategoryListViewModel set in the constructor.
        /// </summary>
        void OnAddClicked(object sender, EventArgs e)
        {
            //Call view model add new command
            (BindingContext as CategoryListViewModel).AddNewCommand.Execute(null);
        }
    }
}
