// The phone's state shared by every context of the app: its package, data folder, assets,
// broadcast receivers, bound services, system services, and the screen it shows.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Android.Content;
using Android.OS;

namespace Android.StandIn
{
    public static class Phone
    {
        sealed class Registration
        {
            public BroadcastReceiver Receiver;
            public IntentFilter Filter;
            public Handler Scheduler;
            public Context Context;
        }

        sealed class Binding
        {
            public IServiceConnection Connection;
            public Android.App.Service Service;
            public Intent Intent;
        }

        static readonly List<Registration> receivers = new List<Registration>();
        static readonly List<Binding> bindings = new List<Binding>();
        static readonly Dictionary<Type, Android.App.Service> running = new Dictionary<Type, Android.App.Service>();
        static Dictionary<string, Java.Lang.Object> systemServices;

        public static AppManifest App { get; private set; }

        /// <summary>The app's private folder (files, shared_prefs, cache), kept across starts.</summary>
        public static string DataDir { get; private set; }

        public static Screen Screen { get; private set; }

        public static Android.App.Application Application { get; internal set; }

        public static ISet<string> Features { get; } = new HashSet<string>
        {
            Android.Content.PM.PackageManager.FeatureBluetooth,
            Android.Content.PM.PackageManager.FeatureBluetoothLe,
            Android.Content.PM.PackageManager.FeatureNfc,
            Android.Content.PM.PackageManager.FeatureNfcHostCardEmulation,
            Android.Content.PM.PackageManager.FeatureUsbHost,
            Android.Content.PM.PackageManager.FeatureTelephony,
        };

        internal static Android.Content.PM.PackageManager PackageManager { get; private set; }

        internal static Android.Content.Res.AssetManager Assets { get; private set; }

        internal static SynchronizationContext MainContext { get; private set; }

        internal static void Reset(AppManifest app, string dataDir, string assetsDir, Screen screen)
        {
            App = app;
            DataDir = dataDir;
            Directory.CreateDirectory(dataDir);
            Screen = screen;
            Application = null;
            PackageManager = new Android.Content.PM.PackageManager();
            Assets = new Android.Content.Res.AssetManager(assetsDir);
            MainContext = new LooperSynchronizationContext();
            SharedPreferences.ForgetAll();
            lock (receivers) receivers.Clear();
            lock (bindings) { bindings.Clear(); running.Clear(); }
            systemServices = new Dictionary<string, Java.Lang.Object>
            {
                [Context.BluetoothService] = new Android.Bluetooth.BluetoothManager(),
                [Context.TelephonyService] = new Android.Telephony.TelephonyManager(),
                [Context.NfcService] = new Android.Nfc.NfcManager(),
                [Context.UsbService] = new Android.Hardware.Usb.UsbManager(),
                [Context.VibratorService] = new Vibrator(),
            };
        }

        /// <summary>Shows a passing message (toast, sound, vibration) on the screen.</summary>
        public static void Notice(string text) => Screen?.Notice(text);

        internal static Java.IO.File Dir(string name)
        {
            var f = new Java.IO.File(Path.Combine(DataDir, name));
            f.Mkdirs();
            return f;
        }

        internal static Java.Lang.Object GetSystemService(string name) => name != null && systemServices.TryGetValue(name, out var s) ? s : null;

        internal static void RegisterReceiver(Context context, BroadcastReceiver receiver, IntentFilter filter, Handler scheduler)
        {
            lock (receivers)
                receivers.Add(new Registration { Receiver = receiver, Filter = filter, Scheduler = scheduler, Context = context });
        }

        internal static void UnregisterReceiver(BroadcastReceiver receiver)
        {
            lock (receivers)
            {
                if (receivers.RemoveAll(r => r.Receiver == receiver) == 0)
                    throw new Java.Lang.IllegalArgumentException("Receiver not registered: " + receiver);
            }
        }

        /// <summary>Delivers the intent to each receiver whose filter has its action, on the receiver's thread.</summary>
        internal static void SendBroadcast(Context sender, Intent intent)
        {
            // Any intent aimed at another package is dropped, because this phone holds no app but
            // this one.
            if (intent.Package != null && intent.Package != App.Package)
                return;
            List<Registration> targets;
            lock (receivers)
                targets = receivers.Where(r => r.Filter.HasAction(intent.Action)).ToList();
            foreach (var r in targets)
            {
                var copy = new Intent(intent);
                (r.Scheduler ?? new Handler(Looper.MainLooper)).Post(() => r.Receiver.OnReceive(r.Context, copy));
            }
        }

        /// <summary>
        /// Binds a declared, enabled service of the app: creates it if needed, and hands its binder
        /// to the connection on the main thread.
        /// </summary>
        internal static bool BindService(Context context, Intent intent, IServiceConnection conn, Bind flags)
        {
            if (intent.Component == null)
                throw new Java.Lang.IllegalArgumentException("Service Intent must be explicit: " + intent);
            var declared = App.Find(intent.Component.ClassName);
            if (declared == null || declared.Kind != "service" || !PackageManager.IsEnabled(declared))
                return false;
            Type type = intent.ComponentType ?? AppManifest.Resolve(declared.Name, typeof(Android.App.Service));
            Android.App.Service service;
            lock (bindings)
            {
                if (!running.TryGetValue(type, out service))
                {
                    // The connection is not recorded here, so it never hears of a service started
                    // later. Android would connect it once the service is created.
                    if ((flags & Bind.AutoCreate) == 0)
                        return true;
                    service = (Android.App.Service)Activator.CreateInstance(type, true);
                    service.Attach(new Android.Content.AppContext());
                    running[type] = service;
                    // The service is created and told OnCreate on the calling thread. Android does
                    // this on the main thread.
                    service.OnCreate();
                }
                bindings.Add(new Binding { Connection = conn, Service = service, Intent = intent });
            }
            // OnBind runs on every bind. Android calls it once per intent and hands the cached
            // binder to later clients.
            IBinder binder = service.OnBind(intent);
            var name = new ComponentName(App.Package, Java.Lang.Class.JavaName(type));
            if (binder != null)
                new Handler(Looper.MainLooper).Post(() => conn.OnServiceConnected(name, binder));
            return true;
        }

        /// <summary>Viewing a link shows it as opened; the phone has no other app to start.</summary>
        internal static void StartActivity(Intent intent)
        {
            // No browser or other activity exists, so viewing a link only shows a notice, where
            // Android would start another app.
            if (intent.Action == Intent.ActionView && intent.Data != null)
                Notice("open " + intent.Data);
            else
                throw new ActivityNotFoundException("No Activity found to handle " + intent);
        }

        internal static void UnbindService(IServiceConnection conn)
        {
            Binding b;
            bool last;
            lock (bindings)
            {
                b = bindings.FirstOrDefault(x => x.Connection == conn);
                if (b == null)
                    throw new Java.Lang.IllegalArgumentException("Service not registered: " + conn);
                bindings.Remove(b);
                last = !bindings.Any(x => x.Service == b.Service);
                if (last)
                    running.Remove(b.Service.GetType());
            }
            if (last)
            {
                b.Service.OnUnbind(b.Intent);
                b.Service.OnDestroy();
            }
        }

        sealed class LooperSynchronizationContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => new Handler(Looper.MainLooper).Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state)
            {
                if (Looper.MainLooper.IsCurrentThread)
                {
                    d(state);
                    return;
                }
                using (var done = new ManualResetEventSlim())
                {
                    Exception error = null;
                    new Handler(Looper.MainLooper).Post(() =>
                    {
                        try { d(state); }
                        catch (Exception e) { error = e; }
                        finally { done.Set(); }
                    });
                    done.Wait();
                    if (error != null)
                        throw new System.Reflection.TargetInvocationException(error);
                }
            }

            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
