/*
 * Builds the locate-device popup. The constructor pulls the shared device context, log service and
 * navigator from the IoC container, chains a new connector service into a new locate service, and
 * binds a view model over them.
 */
using QuaroFen.ArtemisManager.Interfaces;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.ViewModel;
using QuaroFen.ArtemisManager.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaroFen.ArtemisManager.Forms.Views
{
    public partial class LocateDevicePage : BasePopupPage
    {
        public LocateDevicePage()
        {
            this.InitializeComponent();
            DeviceContext ctx = IoC.Get<DeviceContext>();
            Plugin.Logging.Abstractions.ILogService logSvc = IoC.Get<Plugin.Logging.Abstractions.ILogService>();
            INavigator nav = IoC.Get<INavigator>();
            // Each page instance gets its own connector, built over the device context resolved
            // from IoC.
            ReaderConnectorService connSvc = new ReaderConnectorService(logSvc, ctx);
            LocateDeviceService ldSvc = new LocateDeviceService(logSvc, connSvc);
            this.BindingContext = new LocateDeviceViewModel(nav, ldSvc);
        }
    }
}
