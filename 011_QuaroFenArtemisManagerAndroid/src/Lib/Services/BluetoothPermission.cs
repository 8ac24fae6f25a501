/*
 * Declares a Xamarin.Essentials permission made of the Bluetooth scan and connect permissions,
 * both flagged as runtime permissions, so that checking or requesting it covers the pair together.
 */
using System.Collections.Generic;
using Xamarin.Essentials;
using static Xamarin.Essentials.Permissions;

namespace QuaroFen.ArtemisManager.Android.Lib.Services
{
    class BluetoothPermission : BasePlatformPermission
    {
        public override (string androidPermission, bool isRuntime)[] RequiredPermissions
        {
            get
            {
                var permissions = new List<(string androidPermission, bool isRuntime)>();

                permissions.Add((global::Android.Manifest.Permission.BluetoothScan, true));
                permissions.Add((global::Android.Manifest.Permission.BluetoothConnect, true));

                return permissions.ToArray();
            }
        }
    }
}
