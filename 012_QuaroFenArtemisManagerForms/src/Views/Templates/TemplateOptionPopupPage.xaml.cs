/*
 * Sets up the template-options popup page. It resolves the navigator, messenger, device context
 * and app settings from the IoC container and passes them to a new view model, which becomes the
 * binding context. The keypad and soft-charging lists clear their selection after each tap so rows
 * don't stay highlighted.
 */
using QuaroFen.ArtemisManager.Interfaces;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Portable.ViewModel.Templates;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaroFen.ArtemisManager.Forms.Views.Templates
{
    public partial class TemplateOptionPopupPage : BasePage
    {
        public ObservableRangeCollection<BooleanItem> RevFReadersList { get; } = new ObservableRangeCollection<BooleanItem>();

        public TemplateOptionPopupPage()
        {
            InitializeComponent();

            var navigator = IoC.Get<INavigator>();
            var messenger = IoC.Get<GalaSoft.MvvmLight.Messaging.IMessenger>();
            var context = IoC.Get<DeviceContext>();
            var appSettings = IoC.Get<IAppSettingsService>();

            // ItemTapped fires on every tap, so resetting SelectedItem here keeps the list looking
            // unselected after each one.
            ListViewKeypad.ItemTapped += (sender, e) => {
                ListViewKeypad.SelectedItem = null;
            };

            ListViewSoftChargingTypes.ItemTapped += (sender, e) => {
                ListViewSoftChargingTypes.SelectedItem = null;
            };

            BindingContext = new TemplateOptionPopupViewModel(navigator, messenger, context, appSettings);
        }
    }
}
