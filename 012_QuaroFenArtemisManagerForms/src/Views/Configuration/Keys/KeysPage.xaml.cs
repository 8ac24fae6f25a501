using QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.Keys;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaroFen.ArtemisManager.Forms.Views.Configuration.Keys
{
    /// <summary>
    /// The key references the reader is given.
    /// </summary>
    public partial class KeysPage : BasePage
    {
        public KeysPage(KeysViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
        }
    }
}
