/*
 * Sets up a popup that shows an ApplicationBrandViewModel: the popup body is sized per platform,
 * tapped brand rows are deselected, and the XAML bindings use the view model.
 */
using QuaroFen.ArtemisManager.Forms.Controls;
using QuaroFen.ArtemisManager.Portable.Services;
using QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.BLE;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaroFen.ArtemisManager.Forms.Views.Configuration.BLE
{
    public partial class ApplicationBrandPage : BasePopupPage
    {
        public ApplicationBrandPage(ApplicationBrandViewModel viewModel)
        {
            InitializeComponent();

            // Only iOS and Android get a fixed height; any other platform keeps the value from the
            // XAML.
            if (Device.RuntimePlatform == Device.iOS)
            {
                popupBodyView.HeightRequest = 220;               
            }
            else if (Device.RuntimePlatform == Device.Android)
            {
                popupBodyView.HeightRequest = 290;
            }

            brandListView.ItemTapped += (sender, e) => brandListView.SelectedItem = null;
            BindingContext = viewModel;
        }
    }
}
