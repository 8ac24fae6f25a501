// Stand-in for Android.Content Context and ContextWrapper of the phone: every context of the app
// shares the phone's state (package, receivers, services, system services, files).
using System;
using Android.Content.PM;
using ApplicationInfo = Android.Content.PM.ApplicationInfo;
using Android.Content.Res;
using Android.OS;
using Android.StandIn;

namespace Android.Content
{
    [Flags]
    public enum Bind
    {
        None = 0,
        AutoCreate = 1,
        DebugUnbind = 2,
        NotForeground = 4,
        AboveClient = 8,
        AllowOomManagement = 16,
        WaivePriority = 32,
        Important = 64,
        AdjustWithActivity = 128,
    }

    public enum FileCreationMode
    {
        Private = 0,
        Append = 32768,
    }

    public abstract class Context : Java.Lang.Object
    {
        public const string BluetoothService = "bluetooth";
        public const string TelephonyService = "phone";
        public const string NfcService = "nfc";
        public const string UsbService = "usb";
        public const string VibratorService = "vibrator";
        public const string AudioService = "audio";

        public virtual string PackageName => Phone.App.Package;

        public virtual PackageManager PackageManager => Phone.PackageManager;

        public virtual AssetManager Assets => Phone.Assets;

        /// <summary>
        /// Unlike Android, which gives the app's own resources here, this stub always gives the
        /// shared system Resources object.
        /// </summary>
        public virtual Resources Resources => Resources.System;

        public virtual Context ApplicationContext => Phone.Application;

        public virtual Looper MainLooper => Looper.MainLooper;

        public virtual ApplicationInfo ApplicationInfo => new ApplicationInfo { PackageName = Phone.App.Package, Label = Phone.App.Label };

        public virtual Java.IO.File FilesDir => Phone.Dir("files");

        public virtual Java.IO.File CacheDir => Phone.Dir("cache");

        public virtual Java.IO.File DataDir => new Java.IO.File(Phone.DataDir);

        public virtual Java.Lang.Object GetSystemService(string name) => Phone.GetSystemService(name);

        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => SharedPreferences.Open(name);

        public virtual void SendBroadcast(Intent intent) => Phone.SendBroadcast(this, intent);

        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) => RegisterReceiver(receiver, filter, null, null);

        /// <summary>OnReceive runs on the scheduler's looper, or on the main thread when none is given.</summary>
        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter, string broadcastPermission, Handler scheduler)
        {
            // The broadcast permission is ignored and null is always returned, while Android
            // limits senders to those holding the permission and returns the first matching sticky
            // broadcast, if there is one.
            Phone.RegisterReceiver(this, receiver, filter, scheduler);
            return null;
        }

        public virtual void UnregisterReceiver(BroadcastReceiver receiver) => Phone.UnregisterReceiver(receiver);

        public virtual bool BindService(Intent service, IServiceConnection conn, Bind flags) => Phone.BindService(this, service, conn, flags);

        public virtual void UnbindService(IServiceConnection conn) => Phone.UnbindService(conn);

        /// <summary>Only viewing a link is answered: the phone shows it as opened.</summary>
        public virtual void StartActivity(Intent intent) => Phone.StartActivity(intent);
    }



    /// <summary>
    /// Android's ContextWrapper forwards every call to its base context, but this one overrides
    /// nothing, so each call goes to the phone-wide state in Context, whatever the base context is.
    /// </summary>
    public class ContextWrapper : Context
    {
        Context baseContext;

        public ContextWrapper(Context baseContext)
        {
            this.baseContext = baseContext;
        }

        public Context BaseContext => baseContext;

        protected virtual void AttachBaseContext(Context @base)
        {
            if (baseContext != null)
                throw new Java.Lang.IllegalStateException("Base context already set");
            baseContext = @base;
        }

        internal void Attach(Context @base) => AttachBaseContext(@base);
    }

    /// <summary>The base context of the app: the phone's own state.</summary>
    internal sealed class AppContext : Context
    {
    }
}
