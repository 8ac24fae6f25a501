using System.Threading.Tasks;

namespace QuaroFen.ArtemisManager.Portable.Interfaces
{

    /// <summary>
    /// Requests all the permissions the app needs in one call.
    /// </summary>
    public interface IRuntimePermissionService
    {
        /// <summary>
        /// Used to request runtime permissions to access Bluetooth, Fine location, Coarse location, Read Internal storage, Write External storage,
        /// Camera
        /// </summary>
        Task<bool> RequestRuntimePermission();
    }
}
