using QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.CHUID;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaroFen.ArtemisManager.Forms.Views.Configuration.CHUID
{
    /// <summary>
    /// The CHUID output and FASC-N formats.
    /// </summary>
    public partial class ChuidConfigPage : BasePage
    {
        public ChuidConfigPage(CHUIDConfigViewmodel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
        }
    }
}
