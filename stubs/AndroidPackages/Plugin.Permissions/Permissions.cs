// Replacement for the Android part of the Plugin.Permissions library: asks the current activity for
// the Android permissions behind each permission group and keeps the phone's answers, which the
// activity hands back through OnRequestPermissionsResult.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.CurrentActivity;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        public static IPermissions Current => PermissionsImplementation.Current;
    }

    public class PermissionsImplementation : IPermissions
    {
        const int PermissionCode = 25;

        static readonly Lazy<PermissionsImplementation> current = new Lazy<PermissionsImplementation>(() => new PermissionsImplementation());

        readonly Dictionary<string, Android.Content.PM.Permission> answers = new Dictionary<string, Android.Content.PM.Permission>();
        TaskCompletionSource<Dictionary<Permission, PermissionStatus>> pending;
        Permission[] asked;

        public static PermissionsImplementation Current => current.Value;

        static string[] Names(Permission permission)
        {
            switch (permission)
            {
                case Permission.Location:
                case Permission.LocationAlways:
                case Permission.LocationWhenInUse:
                    return new[] { "android.permission.ACCESS_COARSE_LOCATION", "android.permission.ACCESS_FINE_LOCATION" };
                case Permission.Camera: return new[] { "android.permission.CAMERA" };
                case Permission.Storage: return new[] { "android.permission.READ_EXTERNAL_STORAGE", "android.permission.WRITE_EXTERNAL_STORAGE" };
                case Permission.Phone: return new[] { "android.permission.READ_PHONE_STATE" };
                case Permission.Microphone: return new[] { "android.permission.RECORD_AUDIO" };
                default: return new string[0];
            }
        }

        /// <summary>Granted once the phone granted every Android permission of the group; a group without any is granted.</summary>
        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
        {
            lock (answers)
                return Task.FromResult(Status(permission));
        }

        /// <summary>
        /// The status comes only from answers recorded by OnRequestPermissionsResult in this run,
        /// so a group reads Denied until it has been requested, even when the phone already granted
        /// it. The library asks Android for each permission's current grant.
        /// </summary>
        PermissionStatus Status(Permission permission)
        {
            foreach (var name in Names(permission))
            {
                if (!answers.TryGetValue(name, out var answer) || answer != Android.Content.PM.Permission.Granted)
                    return PermissionStatus.Denied;
            }
            return PermissionStatus.Granted;
        }

        /// <summary>A rationale is due once the user has refused the group.</summary>
        public Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission)
        {
            // Likewise only refusals recorded in this run count here, whereas the library asks
            // Android whether a rationale should be shown.
            lock (answers)
                return Task.FromResult(Names(permission).Any(n => answers.TryGetValue(n, out var a) && a == Android.Content.PM.Permission.Denied));
        }

        public async Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            if (pending != null && !pending.Task.IsCompleted)
                throw new InvalidOperationException("A permission request is already in progress");
            var activity = CrossCurrentActivity.Current.Activity ?? throw new InvalidOperationException("No activity to ask for permissions");
            var names = permissions.SelectMany(Names).Distinct().ToArray();
            if (names.Length == 0)
                return permissions.Distinct().ToDictionary(p => p, p => PermissionStatus.Granted);
            asked = permissions;
            pending = new TaskCompletionSource<Dictionary<Permission, PermissionStatus>>();
            activity.RequestPermissions(names, PermissionCode);
            return await pending.Task.ConfigureAwait(false);
        }

        public void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
            if (requestCode != PermissionCode)
                return;
            Dictionary<Permission, PermissionStatus> results;
            lock (answers)
            {
                for (int i = 0; i < permissions.Length && i < grantResults.Length; i++)
                    answers[permissions[i]] = grantResults[i];
                results = (asked ?? new Permission[0]).Distinct().ToDictionary(p => p, Status);
            }
            pending?.TrySetResult(results);
        }
    }
}
