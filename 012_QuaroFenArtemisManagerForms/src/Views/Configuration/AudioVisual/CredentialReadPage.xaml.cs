using QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.AudioVisual;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaroFen.ArtemisManager.Forms.Views.Configuration.AudioVisual
{
    /// <summary>
    /// The LED colour and beep the reader gives when it reads a credential.
    /// </summary>
    public partial class CredentialReadPage : BasePage
    {
        public CredentialReadPage(CredentialReadViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
        }
    }
}
