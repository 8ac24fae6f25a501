/*
 * Popup bound to a TagReaderViewModel, which is built from the device context, app state, cache
 * and navigator resolved through IoC. Lifecycle forwarding and disposal come from BasePopupPage.
 */
using QuaroFen.ArtemisManager.Portable.ViewModel;
using QuaroFen.ArtemisManager.Forms.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Mvvm;
using Plugin.Logging.Abstractions;
using Plugin.SeosAdmin.Abstractions;
using QuaroFen.ArtemisManager.Interfaces;
using QuaroFen.ArtemisManager.Portable.Models;

namespace QuaroFen.ArtemisManager.Forms.Views
{
    public partial class TagReaderPage : BasePopupPage
    {
        public TagReaderPage()
        {
            InitializeComponent();

			var deviceContext = IoC.Get<DeviceContext>(); 
			var appState = IoC.Get<AppState>();
			var cache = IoC.Get<ICache>();
			var navigator = IoC.Get<INavigator>();

			BindingContext = new TagReaderViewModel(deviceContext, appState, cache, navigator);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Focus is set after the base call, so the view model has already been activated when
            // the entry takes input.
            readerTagEntry.Focus();
        }
    }
}
