using QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.AudioVisual;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaroFen.ArtemisManager.Forms.Views.Configuration.AudioVisual
{
    /// <summary>
    /// The audio and visual settings, each opening its own editor.
    /// </summary>
    public partial class AudioVisualListPage : BasePage
    {
        public AudioVisualListPage(AudioVisualListViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
        }

        /// <summary>
        /// Opens the editor of the tapped setting with its view model; settings that do not apply
        /// stay closed.
        /// </summary>
        async void OnItemTapped(object sender, ItemTappedEventArgs e)
            => await OpenApplicableItemAsync(sender, e);
    }
}
