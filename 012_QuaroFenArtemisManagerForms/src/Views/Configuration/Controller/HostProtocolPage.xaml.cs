/*
 * Sets up a page for a HostProtocolViewModel: after the XAML is built, each of the six list views
 * clears its selection on every tap, and the view model then becomes the binding context.
 */
using System.CodeDom.Compiler;

using QuaroFen.ArtemisManager.Portable.Services;
using QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.Controller;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaroFen.ArtemisManager.Forms.Views.Configuration.Controller
{
    public partial class HostProtocolPage : BasePage
    {
        public HostProtocolPage(HostProtocolViewModel viewModel)
        {
            // InitializeComponent must run first, because the named list views exist only after
            // the XAML is loaded.
            InitializeComponent();
            ListViewWiegand.ItemTapped += (sender, e) => ListViewWiegand.SelectedItem = null;
            ListViewOSDP.ItemTapped += (sender, e) => ListViewOSDP.SelectedItem = null;
            ListViewOSDPMode.ItemTapped += (sender, e) => ListViewOSDPMode.SelectedItem = null;
            ListViewOSDPUART.ItemTapped += (sender, e) => ListViewOSDPUART.SelectedItem = null;
            ListViewOSDPAddress.ItemTapped += (sender, e) => ListViewOSDPAddress.SelectedItem = null;
            ListViewSpecCompliance.ItemTapped += (sender, e) => ListViewSpecCompliance.SelectedItem = null;
            BindingContext = viewModel;
        }
    }
}
