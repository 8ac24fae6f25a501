/*
 * Page for sharing a template with technicians. A ShareTemplateViewModel built from resolved
 * services and the given template info is the binding context. The technician list's height
 * follows the technician count, and each tap toggles one technician and makes the share command
 * re-check whether it can run.
 */
using System.Collections.Specialized;
using QuaroFen.ArtemisManager.Forms;
using QuaroFen.ArtemisManager.Forms.Controls;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Portable.ViewModel.Templates;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaroFen.ArtemisManager.Forms.Views.Templates
{
    public partial class ShareTemplatePage : BasePage
    {
        public ShareTemplatePage(ConfigurationTemplateInfo templateInfo)
        {
            InitializeComponent();
            QuaroFen.ArtemisManager.Mvvm.INavigator navigator = IoC.Get<QuaroFen.ArtemisManager.Mvvm.INavigator>();
            ITemplateManagementService templateService = IoC.Get<ITemplateManagementService>();
            ITechnicianManagementService techService = IoC.Get<ITechnicianManagementService>();
            Acr.UserDialogs.IUserDialogs dialog = IoC.Get<Acr.UserDialogs.IUserDialogs>();

            ShareTemplateViewModel viewModel = new ShareTemplateViewModel(navigator, dialog, techService, templateService, templateInfo);
            BindingContext = viewModel;

            viewModel.Technicians.CollectionChanged += (object sender, NotifyCollectionChangedEventArgs e) => 
            {
                // On Android separatorHeight is 1 - count, so 4 rows of height 50 give 200 + 3 =
                // 203; on other platforms they give 200 - 1 = 199.
                int separatorHeight = Device.RuntimePlatform == Device.Android ? -viewModel.Technicians.Count + 1 : 1;
                techniciansListView.HeightRequest = (viewModel.Technicians.Count * techniciansListView.RowHeight) - separatorHeight;
            };
        }

        #region Events

        void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            TechnicianItem item = (TechnicianItem)e.Item;
            var list = sender as ListView;
            // Clearing SelectedItem drops the list's own highlight, so the row does not stay
            // selected after the tap.
            list.SelectedItem = null;

            // Toggling Selected does not re-query the command by itself, so CanExecuteChanged is
            // raised next and controls bound to ShareCommand re-evaluate it.
            item.Selected = !item.Selected;

            (BindingContext as ShareTemplateViewModel).ShareCommand.RaiseCanExecuteChanged();
        }
        #endregion

    }
}
