using QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.CustomerOptions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaroFen.ArtemisManager.Forms.Views.Configuration.CustomerOptions
{
    /// <summary>
    /// The reader's tuning for a metal mounting.
    /// </summary>
    public partial class MetalTuningPage : BasePage
    {
        public MetalTuningPage(MetalTuningViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
        }
    }
}
