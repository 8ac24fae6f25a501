using GalaSoft.MvvmLight.Messaging;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.ExpressMode;
using Xamarin.Forms.Xaml;

namespace QuaroFen.ArtemisManager.Forms.Views.Configuration.ExpressMode
{
    /// <summary>
    /// Takes a custom TCI value; OK sends it to the express mode TCI editor.
    /// </summary>
    public partial class ECPTCIPopupPage : BasePopupPage
    {
        public ECPTCIPopupPage()
        {
            InitializeComponent();
            BindingContext = new ECPTCIPopupViewModel(IoC.Get<INavigator>(), IoC.Get<IAppSettingsService>(), IoC.Get<IMessenger>());
        }
    }
}
