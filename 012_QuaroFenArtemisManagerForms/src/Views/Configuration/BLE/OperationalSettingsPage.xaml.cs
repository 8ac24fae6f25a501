using QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.BLE;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaroFen.ArtemisManager.Forms.Views.Configuration.BLE
{
    /// <summary>
    /// The Bluetooth modes, their ranges and the transmit power.
    /// </summary>
    public partial class OperationalSettingsPage : BasePage
    {
        public OperationalSettingsPage(OperationalSettingsViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
        }
    }
}
