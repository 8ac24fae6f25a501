using QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.CustomerOptions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaroFen.ArtemisManager.Forms.Views.Configuration.CustomerOptions
{
    /// <summary>
    /// The output format and parity of EM proximity credentials.
    /// </summary>
    public partial class EMProximityOutputConfigurationPage : BasePage
    {
        public EMProximityOutputConfigurationPage(EMProximityOutputConfigurationViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
        }
    }
}
