/*
 * Popup page for saving a category: it resolves the navigator, dialog service and template service
 * from IoC and passes them to a new SaveCategoryViewModel, which becomes the binding context and
 * carries all of the page's behaviour.
 */
using QuaroFen.ArtemisManager.Forms;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.ViewModel.Templates;
using Xamarin.Forms.Xaml;

namespace QuaroFen.ArtemisManager.Forms.Views.Templates
{
    public partial class SaveCategoryPage : BasePopupPage
    {
        public SaveCategoryPage()
        {
            InitializeComponent();
            INavigator navigator = IoC.Get<INavigator>();
            Acr.UserDialogs.IUserDialogs dialogService = IoC.Get<Acr.UserDialogs.IUserDialogs>();
            ITemplateManagementService templateService = IoC.Get<ITemplateManagementService>();

            BindingContext = new SaveCategoryViewModel(navigator, dialogService, templateService);
        }
    }
}
