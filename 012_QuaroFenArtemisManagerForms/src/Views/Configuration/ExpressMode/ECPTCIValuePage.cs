/*
 * Builds a page with three lists bound to the given view model. Each list's tap handler only
 * clears that list's selection, so a tap removes the highlight without changing any item. A
 * navigator is resolved from the IoC container at construction and kept in a field.
 */
using QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.CustomerOptions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using QuaroFen.ArtemisManager.Mvvm;

namespace QuaroFen.ArtemisManager.Forms.Views.Configuration.ExpressMode
{
    public partial class ECPTCIValuePage : BasePage
    {
        /// <summary>
        /// Filled once in the constructor through IoC.Get.
        /// </summary>
        private INavigator navService;

        public ECPTCIValuePage(ECPTCIValueViewModel eCPTCIValueViewModel)
        {
            InitializeComponent();
            navService = IoC.Get<INavigator>();
            ListViewECPTCI.ItemTapped += (sender, e) => { ListViewECPTCI.SelectedItem = null; };
            ListViewECPMFA.ItemTapped += (sender, e) => { ListViewECPMFA.SelectedItem = null; };
            // This lambda is marked async but awaits nothing, so it runs synchronously, like the
            // other two handlers.
            ListViewECPTCIValue.ItemTapped += async (sender, e) => {
                ListViewECPTCIValue.SelectedItem = null;
            };
            BindingContext = eCPTCIValueViewModel;
        }

        private void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
        }
    }
}
