/*
 * Binds the page to a view model built from the device context taken from the IoC container, and
 * makes each of its three lists drop its selection after a tap.
 */
using Xamarin.Forms;

using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.ViewModel;
using QuaroFen.ArtemisManager.Forms.Views.Helpers;


namespace QuaroFen.ArtemisManager.Forms.Views
{
    public partial class ApplicationsPage : BasePage
    {
        #region Constructor
        public ApplicationsPage()
        {
            // Must run before the lines below, since it creates the named list views they use.
            InitializeComponent();

            var deviceContext = IoC.Get<DeviceContext>();

            BindingContext = new ApplicationsViewModel(deviceContext);

            ListViewLibraries.ItemTapped += (sender, e) => {
                // Clearing the selection keeps the tapped row from staying highlighted; the other
                // two lists do the same.
                ListViewLibraries.SelectedItem = null;
            };

            ListViewApplications.ItemTapped += (sender, e) => {
                ListViewApplications.SelectedItem = null;
            };

            ListViewCustomApplications.ItemTapped += (sender, e) => {
                ListViewCustomApplications.SelectedItem = null;
            };

        }
        #endregion
    }
}
