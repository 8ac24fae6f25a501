using QuaroFen.ArtemisManager.Portable.ViewModel.Configuration;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaroFen.ArtemisManager.Forms.Views.Configuration.Advanced
{
    /// <summary>
    /// The optional settings, each opening its own editor.
    /// </summary>
    public partial class OptionalSettingsList : BasePage
    {
        public OptionalSettingsList(OptionalSettingsViewModel viewModel)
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
