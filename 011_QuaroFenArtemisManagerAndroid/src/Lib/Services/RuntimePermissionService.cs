/*
 * Asks the user for the Bluetooth scan and connect permissions where Android demands them at
 * runtime, and reports whether they are granted.
 */
using System.Threading.Tasks;
using Acr.UserDialogs;
using Android.OS;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using Xamarin.Essentials;

namespace QuaroFen.ArtemisManager.Android.Lib.Services
{
    public class RuntimePermissionService : IRuntimePermissionService
    {
        public async Task<bool> RequestRuntimePermission()
        {
            var userDialogs = IoC.Get<IUserDialogs>();

            // Below API 31 these permissions are not requested at runtime, so the method returns
            // true.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.S)
            {
                var permissionStatus = await Permissions.CheckStatusAsync<BluetoothPermission>();

                bool shouldShowRationale = Permissions.ShouldShowRationale<BluetoothPermission>();

                // Requests again when a rationale should be shown or the status is Denied or
                // Unknown; an already granted status skips the prompt.
                if (shouldShowRationale || permissionStatus == PermissionStatus.Denied ||
                                           permissionStatus == PermissionStatus.Unknown)
                {
                    permissionStatus = await Permissions.RequestAsync<BluetoothPermission>();
                }

                return permissionStatus == PermissionStatus.Granted;
            }

            return true;
        }
    }
}
