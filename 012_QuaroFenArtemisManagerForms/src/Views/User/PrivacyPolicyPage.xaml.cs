using QuaroFen.ArtemisManager.Forms.Views;
using QuaroFen.ArtemisManager.Interfaces;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.ViewModel.User;
using Acr.UserDialogs;
using Xamarin.Forms;

namespace QuaroFen.ArtemisManager.Forms.Views.User
{
    public partial class PrivacyPolicyPage : BasePage
    {
        /// <summary>
        /// The first-run screen: the bundled privacy policy with agree and disagree, whose
        /// behaviour lives in PrivacyPolicyViewModel. Its services are resolved from IoC here, so
        /// they must be registered before this page is constructed.
        /// </summary>
        public PrivacyPolicyPage()
        {
            InitializeComponent();
            var appManager = IoC.Get<IApplicationManager>();
            var deviceInfo = IoC.Get<IHostDeviceInfoService>();
            var connectivity = IoC.Get<IConnectivityService>();
            var dialog = IoC.Get<IUserDialogs>();
            var appInfo = IoC.Get<IApplicationInfo>();
            BindingContext = new PrivacyPolicyViewModel(appManager, deviceInfo, connectivity, dialog, appInfo);
        }
    }
}
