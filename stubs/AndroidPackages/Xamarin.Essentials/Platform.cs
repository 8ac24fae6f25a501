// Replacement for the Android part of Xamarin.Essentials: Platform.Init takes the app's activity
// (its files folder becomes the app data folder, where preferences are kept), and the runtime
// permissions, asked of the activity and answered by the phone through OnRequestPermissionsResult.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.OS;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        internal const int RequestCode = 24;

        public static Activity CurrentActivity { get; private set; }

        /// <summary>
        /// Only the activity and the app data folder are taken, and the bundle is ignored. Unlike
        /// the library, no activity lifecycle tracking is set up, so CurrentActivity stays the
        /// activity given here.
        /// </summary>
        public static void Init(Activity activity, Bundle bundle)
        {
            CurrentActivity = activity;
            FileSystem.PlatformAppDataDirectory = activity.FilesDir.AbsolutePath;
        }

        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, global::Android.Content.PM.Permission[] grantResults)
        {
            if (requestCode == RequestCode)
                Permissions.OnRequestPermissionsResult(permissions, grantResults);
        }
    }

    public enum PermissionStatus
    {
        Unknown,
        Denied,
        Disabled,
        Granted,
        Restricted,
    }

    public static class Permissions
    {
        static readonly Dictionary<string, global::Android.Content.PM.Permission> answers = new Dictionary<string, global::Android.Content.PM.Permission>();
        static TaskCompletionSource<bool> pending;

        public abstract class BasePermission
        {
            public abstract Task<PermissionStatus> CheckStatusAsync();
            public abstract Task<PermissionStatus> RequestAsync();
            public abstract bool ShouldShowRationale();
        }

        /// <summary>A permission made of Android permissions; the runtime ones are asked of the activity.</summary>
        public abstract class BasePlatformPermission : BasePermission
        {
            public virtual (string androidPermission, bool isRuntime)[] RequiredPermissions => new (string, bool)[0];

            IEnumerable<string> Runtime => RequiredPermissions.Where(p => p.isRuntime).Select(p => p.androidPermission);

            /// <summary>
            /// The status comes only from answers recorded in this run, so it is Unknown before a
            /// runtime permission is asked, even when the phone already granted it. The library
            /// reads the phone's current grant, and the same holds for ShouldShowRationale.
            /// </summary>
            public override Task<PermissionStatus> CheckStatusAsync()
            {
                lock (answers)
                {
                    foreach (var name in Runtime)
                    {
                        if (!answers.TryGetValue(name, out var a))
                            return Task.FromResult(PermissionStatus.Unknown);
                        if (a != global::Android.Content.PM.Permission.Granted)
                            return Task.FromResult(PermissionStatus.Denied);
                    }
                }
                return Task.FromResult(PermissionStatus.Granted);
            }

            public override async Task<PermissionStatus> RequestAsync()
            {
                var status = await CheckStatusAsync().ConfigureAwait(false);
                if (status == PermissionStatus.Granted)
                    return status;
                var activity = Platform.CurrentActivity ?? throw new InvalidOperationException("Platform.Init was not called");
                var tcs = new TaskCompletionSource<bool>();
                lock (answers)
                {
                    if (pending != null && !pending.Task.IsCompleted)
                        throw new InvalidOperationException("A permission request is already in progress");
                    pending = tcs;
                }
                activity.RequestPermissions(Runtime.ToArray(), Platform.RequestCode);
                await tcs.Task.ConfigureAwait(false);
                return await CheckStatusAsync().ConfigureAwait(false);
            }

            /// <summary>A rationale is due once the user has refused one of its permissions.</summary>
            public override bool ShouldShowRationale()
            {
                lock (answers)
                    return Runtime.Any(n => answers.TryGetValue(n, out var a) && a == global::Android.Content.PM.Permission.Denied);
            }
        }

        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new() => new TPermission().CheckStatusAsync();

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new() => new TPermission().RequestAsync();

        public static bool ShouldShowRationale<TPermission>() where TPermission : BasePermission, new() => new TPermission().ShouldShowRationale();

        internal static void OnRequestPermissionsResult(string[] permissions, global::Android.Content.PM.Permission[] grantResults)
        {
            TaskCompletionSource<bool> done;
            lock (answers)
            {
                for (int i = 0; i < permissions.Length && i < grantResults.Length; i++)
                    answers[permissions[i]] = grantResults[i];
                done = pending;
                pending = null;
            }
            done?.TrySetResult(true);
        }
    }
}
