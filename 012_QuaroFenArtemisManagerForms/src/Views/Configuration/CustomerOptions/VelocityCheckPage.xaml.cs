/*
 * Binds the velocity check page, built from its XAML, to the view model it is handed by whoever
 * creates the page.
 */
using QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.CustomerOptions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaroFen.ArtemisManager.Forms.Views.Configuration.CustomerOptions
{
    /// <summary>
    /// The reader's velocity check setting.
    /// </summary>
    public partial class VelocityCheckPage : BasePage
    {
        public VelocityCheckPage(VelocityCheckViewModel viewModel)
        {
            InitializeComponent();
            // Set after InitializeComponent, so the bindings declared in XAML resolve against this
            // view model.
            BindingContext = viewModel;
        }
    }
}
