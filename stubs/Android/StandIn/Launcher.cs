// The phone's launcher, the program's start: reads the app's AndroidManifest.xml, creates its
// Application, starts the activity marked MAIN/LAUNCHER on the main thread and drives OnCreate,
// OnStart and OnResume; the screen then takes typed lines until `quit`, end of input or the
// activity finishing, which drive OnPause, OnStop and OnDestroy; then the process ends.
//
// Arguments: [MANIFEST] [--data DIR] [--assets DIR]
//   MANIFEST  the app's AndroidManifest.xml (default: AndroidManifest.xml beside the program)
//   --data    the app's private folder, kept across starts (default: phone-data/PACKAGE beside the program)
//   --assets  the app's assets (default: the Assets folder beside the manifest, or beside its Properties folder)
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using Android.App;
using Android.OS;

namespace Android.StandIn
{
    public static class Launcher
    {
        sealed class ProcessKilled : Exception { }

        static Activity activity;
        static bool resumed;
        static int exitCode;

        /// <summary>
        /// Starts the app with the console as the phone's screen and keys. Once the app has ended,
        /// the process ends at once, as the phone's system ends an app's process: whatever its
        /// other threads are doing, and with no finalizers run.
        /// </summary>
        public static int Main(string[] args)
        {
            int code = Run(args, Console.In, Console.Out);
            Console.Out.Flush();
            Console.Error.Flush();
            _exit(code);
            return code;
        }

        [DllImport("libc")]
        static extern void _exit(int status);

        /// <summary>Starts the app and returns when it ends: 0, or 1 after a crash (printed as FATAL EXCEPTION).</summary>
        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            string manifestPath = null, dataDir = null, assetsDir = null;
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--data": dataDir = args[++i]; break;
                    case "--assets": assetsDir = args[++i]; break;
                    default: manifestPath = args[i]; break;
                }
            }
            string home = AppDomain.CurrentDomain.BaseDirectory;
            manifestPath = Path.GetFullPath(manifestPath ?? Path.Combine(home, "AndroidManifest.xml"));
            var manifest = AppManifest.Load(manifestPath);
            if (assetsDir == null)
            {
                string dir = Path.GetDirectoryName(manifestPath);
                if (Path.GetFileName(dir) == "Properties")
                    dir = Path.GetDirectoryName(dir);
                assetsDir = Path.Combine(dir, "Assets");
            }
            dataDir = Path.GetFullPath(dataDir ?? Path.Combine(home, "phone-data", manifest.Package));

            var screen = new Screen(input, output);
            Phone.Reset(manifest, dataDir, assetsDir, screen);
            activity = null;
            resumed = false;
            exitCode = 0;

            var main = new Thread(() => MainThread(manifest, screen, output)) { Name = "main" };
            main.Start();
            main.Join();
            screen.Stop();
            return exitCode;
        }

        static void MainThread(AppManifest manifest, Screen screen, TextWriter output)
        {
            Looper.PrepareMainLooper();
            SynchronizationContext.SetSynchronizationContext(Phone.MainContext);
            var mainHandler = new Handler(Looper.MainLooper);
            Looper.UncaughtException = e => mainHandler.Post(() => throw new AggregateException("Uncaught exception on thread " + Thread.CurrentThread.Name, e));
            mainHandler.Post(() => Start(manifest, screen));
            try
            {
                Looper.Loop();
            }
            catch (ProcessKilled)
            {
            }
            catch (Exception e)
            {
                exitCode = 1;
                lock (output)
                {
                    output.WriteLine("FATAL EXCEPTION: main");
                    output.WriteLine("Process: " + manifest.Package);
                    output.WriteLine(e);
                    output.Flush();
                }
            }
            finally
            {
                Looper.UncaughtException = null;
            }
        }

        static void Start(AppManifest manifest, Screen screen)
        {
            var appType = manifest.ApplicationName == null ? typeof(Application) : AppManifest.Resolve(manifest.ApplicationName, typeof(Application));
            var app = (Application)Create(appType);
            app.Attach(new Android.Content.AppContext());
            Phone.Application = app;
            app.OnCreate();

            var launcher = manifest.Launcher ?? throw new InvalidOperationException("The manifest marks no activity as MAIN/LAUNCHER");
            activity = (Activity)Create(AppManifest.Resolve(launcher.Name, typeof(Activity)));
            activity.Attach(app);
            activity.Intent = new Android.Content.Intent(Android.Content.Intent.ActionMain);

            activity.PerformCreate(null);
            activity.PerformStart();
            activity.PerformResume();
            resumed = true;
            screen.Start(activity);
        }

        static object Create(Type type)
        {
            var withHandle = type.GetConstructor(new[] { typeof(IntPtr), typeof(Android.Runtime.JniHandleOwnership) });
            if (withHandle != null && type.GetConstructor(Type.EmptyTypes) == null)
                return withHandle.Invoke(new object[] { IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer });
            return Activator.CreateInstance(type, true);
        }

        /// <summary>The activity finished: it is paused, stopped and destroyed, and the app ends.</summary>
        internal static void ActivityFinished(Activity finished)
        {
            new Handler(Looper.MainLooper).Post(() =>
            {
                if (finished != activity)
                    return;
                if (resumed)
                {
                    resumed = false;
                    activity.PerformPause();
                    activity.PerformStop();
                }
                activity.PerformDestroy();
                activity = null;
                Looper.MainLooper.QuitSafely();
            });
        }

        /// <summary>The process is killed: the app ends at once.</summary>
        internal static void Kill()
        {
            var main = Looper.MainLooper;
            main?.Quit();
            if (main != null && main.IsCurrentThread)
                throw new ProcessKilled();
        }
    }
}
