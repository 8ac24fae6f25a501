using QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.CustomerOptions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaroFen.ArtemisManager.Forms.Views.Configuration.CustomerOptions
{
    /// <summary>
    /// How the reader outputs a card serial number.
    /// </summary>
    public partial class CSNOutputConfigurationPage : BasePage
    {
        public CSNOutputConfigurationPage(CSNOutputConfigurationViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
        }
    }
}
