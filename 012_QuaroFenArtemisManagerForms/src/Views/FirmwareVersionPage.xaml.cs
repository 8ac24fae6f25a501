/*
 * Hosts the firmware-version list: it binds a FirmwareVersionsViewModel built from the loaded flag
 * and the shared DeviceContext.
 */
using QuaroFen.ArtemisManager.Forms.Controls;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.ViewModel;
using Xamarin.Forms.Xaml;

namespace QuaroFen.ArtemisManager.Forms.Views
{
    public partial class FirmwareVersionPage : BasePage
    {
        

        public FirmwareVersionPage(bool loaded)
        {
            InitializeComponent();
            var globalInfo = IoC.Get<DeviceContext>();
            BindingContext = new FirmwareVersionsViewModel(loaded, globalInfo);
            ListViewFirmwareVersions.ItemTapped += (sender, e) =>
            {
                // Clearing the selection after every tap keeps the tapped row from staying
                // highlighted.
                ListViewFirmwareVersions.SelectedItem = null;
            };
        }
    }
}
