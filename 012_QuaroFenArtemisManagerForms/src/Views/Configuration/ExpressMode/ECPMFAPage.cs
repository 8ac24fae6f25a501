/*
 * Shows a list bound to the supplied view model. A tap on a row marks that row's BooleanItem as
 * selected, then clears the list's selection so no row stays highlighted.
 */
using QuaroFen.ArtemisManager.Forms.Controls;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.CustomerOptions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaroFen.ArtemisManager.Forms.Views.Configuration.ExpressMode
{
    public partial class ECPMFAPage : BasePage
    {
        public ECPMFAPage(ECPMFAViewModel eCPMFAViewModel)
        {
            InitializeComponent();
            // Any tap on this list clears its selection, so the highlight does not persist.
            ListViewECPMFA.ItemTapped += (sender,e) => { ListViewECPMFA.SelectedItem = null; };
            // Set after InitializeComponent so the XAML bindings resolve against this view model.
            BindingContext = eCPMFAViewModel;
        }

        /// <summary>
        /// Reads the row from SelectedItem rather than e.Item, so it needs the list's selection to
        /// be set when the tap arrives.
        /// </summary>
        private void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            (ListViewECPMFA.SelectedItem as BooleanItem).Selected = true;
            ListViewECPMFA.SelectedItem = null;
        }
    }
}
