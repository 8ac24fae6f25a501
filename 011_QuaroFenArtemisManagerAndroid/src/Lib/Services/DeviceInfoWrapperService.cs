using QuaroFen.ArtemisManager.Portable.Interfaces;

[assembly: Xamarin.Forms.Dependency(typeof(QuaroFen.ArtemisManager.Android.Lib.Services.DeviceInfoWrapperService))]

namespace QuaroFen.ArtemisManager.Android.Lib.Services
{
    /// <summary>
    /// The phone's make, model, name and Android version, as the device-management clients send
    /// them.
    /// </summary>
    public class DeviceInfoWrapperService : IDeviceInfoWrapper
    {
        public string Model => global::Android.OS.Build.Model;

        public string Manufacturer => global::Android.OS.Build.Manufacturer;

        public string Name => global::Android.OS.Build.Device;

        public string VersionString => global::Android.OS.Build.VERSION.Release;
    }
}
