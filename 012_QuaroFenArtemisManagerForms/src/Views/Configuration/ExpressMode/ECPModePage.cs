/*
 * Binds the output-format list to its view model. A tap on a row sets that row's
 * BooleanItem.Selected to true and then clears the list's selection.
 */
using QuaroFen.ArtemisManager.Forms.Controls;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.ExpressMode;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaroFen.ArtemisManager.Forms.Views.Configuration.ExpressMode
{
    public partial class ECPModePage : BasePage
    {
        public ECPModePage(ECPModeViewModel eCPModeViewModel)
        {
            InitializeComponent();
            BindingContext = eCPModeViewModel;
        }

        /// <summary>
        /// Only ever sets Selected to true, so tapping an already-selected row changes nothing.
        /// </summary>
        private void FormatItemTapped(object sender, ItemTappedEventArgs e)
        {
            (ListViewOutputFormats.SelectedItem as BooleanItem).Selected = true;
            // Without this reset the tapped row would remain highlighted.
            ListViewOutputFormats.SelectedItem = null;
        }
    }
}
