using QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.CustomerOptions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaroFen.ArtemisManager.Forms.Views.Configuration.CustomerOptions
{
    /// <summary>
    /// Whether the reader saves power between reads.
    /// </summary>
    public partial class IntelligentPowerManagementPage : BasePage
    {
        public IntelligentPowerManagementPage(IntelligentPowerManagementViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
        }
    }
}
