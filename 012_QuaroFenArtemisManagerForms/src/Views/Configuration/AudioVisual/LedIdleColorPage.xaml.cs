using QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.AudioVisual;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaroFen.ArtemisManager.Forms.Views.Configuration.AudioVisual
{
    /// <summary>
    /// The colour the reader LED shows while idle.
    /// </summary>
    public partial class LedIdleColorPage : BasePage
    {
        public LedIdleColorPage(LedIdleColorViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
        }
    }
}
