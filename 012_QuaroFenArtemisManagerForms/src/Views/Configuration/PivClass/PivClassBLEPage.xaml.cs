/*
 * Binds the PIV class settings page, built from its XAML, to the view model passed to its
 * constructor.
 */
using QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.PivClass;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaroFen.ArtemisManager.Forms.Views.Configuration.PivClass
{
    /// <summary>
    /// The PIV class settings of the reader.
    /// </summary>
    public partial class PivClassBLEPage : BasePage
    {
        public PivClassBLEPage(PivClassConfigurationViewModel viewModel)
        {
            InitializeComponent();
            // Assigned after InitializeComponent, so the XAML bindings already exist and pick up
            // this view model.
            BindingContext = viewModel;
        }
    }
}
