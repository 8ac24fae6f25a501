// Stand-in for Android.App Application, Activity and Service of the phone: the launcher creates
// them and drives their lifecycle; each lifecycle override must call its base, as on Android.
using System;
using System.Collections.Generic;
using System.Threading;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.StandIn;

namespace Android.App
{
    public class SuperNotCalledException : Java.Lang.RuntimeException
    {
        public SuperNotCalledException(string message) : base(message) { }
    }

    public class Application : ContextWrapper
    {
        public interface IActivityLifecycleCallbacks : IJavaObject
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);
            void OnActivityStarted(Activity activity);
            void OnActivityResumed(Activity activity);
            void OnActivityPaused(Activity activity);
            void OnActivityStopped(Activity activity);
            void OnActivitySaveInstanceState(Activity activity, Bundle outState);
            void OnActivityDestroyed(Activity activity);
        }

        readonly List<IActivityLifecycleCallbacks> callbacks = new List<IActivityLifecycleCallbacks>();

        public Application() : base(null) { }

        /// <summary>
        /// Both arguments are ignored here, unlike Xamarin.Android, where this constructor wraps
        /// the given Java object reference; the instance is a plain managed object with no Java
        /// peer.
        /// </summary>
        public Application(IntPtr javaReference, JniHandleOwnership transfer) : base(null) { }

        /// <summary>Posts to the main thread's looper.</summary>
        public static SynchronizationContext SynchronizationContext => Phone.MainContext;

        /// <summary>The application's context.</summary>
        public static Context Context => Phone.Application;

        public virtual void OnCreate() { }

        public virtual void OnTerminate() { }

        public virtual void OnLowMemory() { }

        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback)
        {
            lock (callbacks) callbacks.Add(callback);
        }

        public void UnregisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback)
        {
            lock (callbacks) callbacks.Remove(callback);
        }

        internal void Dispatch(Action<IActivityLifecycleCallbacks> call)
        {
            IActivityLifecycleCallbacks[] list;
            lock (callbacks) list = callbacks.ToArray();
            foreach (var c in list)
                call(c);
        }
    }

    public class Activity : ContextWrapper
    {
        bool superCalled;

        public Activity() : base(null) { }

        /// <summary>
        /// As with Application, the Java reference and ownership arguments are ignored and no Java
        /// peer is bound.
        /// </summary>
        public Activity(IntPtr javaReference, JniHandleOwnership transfer) : base(null) { }

        public Application Application => Phone.Application;

        public Android.Views.Window Window { get; } = new Android.Views.Window();

        public Intent Intent { get; set; }

        public bool IsFinishing { get; private set; }

        public bool IsDestroyed { get; private set; }

        public string Title { get; set; }

        public void RunOnUiThread(Action action)
        {
            if (Looper.MainLooper.IsCurrentThread)
                action();
            else
                new Handler(Looper.MainLooper).Post(action);
        }

        void Called() => superCalled = true;

        internal void Perform(string name, Action call)
        {
            superCalled = false;
            call();
            if (!superCalled)
                throw new SuperNotCalledException("Activity " + GetType().FullName + " did not call through to super." + name + "()");
        }

        // As on Android, the base methods tell the application's lifecycle callbacks.
        protected virtual void OnCreate(Bundle savedInstanceState) { Called(); Application?.Dispatch(c => c.OnActivityCreated(this, savedInstanceState)); }
        protected virtual void OnStart() { Called(); Application?.Dispatch(c => c.OnActivityStarted(this)); }
        protected virtual void OnRestart() => Called();
        protected virtual void OnResume() { Called(); Application?.Dispatch(c => c.OnActivityResumed(this)); }
        protected virtual void OnPostResume() => Called();
        protected virtual void OnPause() { Called(); Application?.Dispatch(c => c.OnActivityPaused(this)); }
        protected virtual void OnStop() { Called(); Application?.Dispatch(c => c.OnActivityStopped(this)); }
        protected virtual void OnDestroy() { Called(); Application?.Dispatch(c => c.OnActivityDestroyed(this)); }
        public virtual void OnLowMemory() => Called();

        internal void PerformCreate(Bundle b) => Perform("onCreate", () => OnCreate(b));
        internal void PerformStart() => Perform("onStart", OnStart);
        internal void PerformRestart() => Perform("onRestart", OnRestart);
        internal void PerformResume() { Perform("onResume", OnResume); Perform("onPostResume", OnPostResume); }
        internal void PerformPause() => Perform("onPause", OnPause);
        internal void PerformStop() => Perform("onStop", OnStop);
        internal void PerformDestroy() { Perform("onDestroy", OnDestroy); IsDestroyed = true; }
        internal void PerformLowMemory() => Perform("onLowMemory", OnLowMemory);

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
        }

        /// <summary>Asks for runtime permissions; the phone grants them and answers on the main thread.</summary>
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            var results = new Android.Content.PM.Permission[permissions.Length];
            new Handler(Looper.MainLooper).Post(() => OnRequestPermissionsResult(requestCode, permissions, results));
        }

        /// <summary>The back key: without an override the activity finishes.</summary>
        public virtual void OnBackPressed() => Finish();

        public void Finish()
        {
            if (IsFinishing)
                return;
            IsFinishing = true;
            Launcher.ActivityFinished(this);
        }

        /// <summary>
        /// Only this activity finishes, unlike Android, where this also removes the activity's
        /// task.
        /// </summary>
        public void FinishAndRemoveTask() => Finish();

        /// <summary>
        /// Only this activity finishes, unlike Android, where FinishAffinity also finishes the
        /// activities below it in the task that share its affinity.
        /// </summary>
        public void FinishAffinity() => Finish();
    }

    public abstract class Service : ContextWrapper
    {
        protected Service() : base(null) { }

        /// <summary>
        /// The Java reference and ownership arguments are ignored, as in Application and Activity.
        /// </summary>
        protected Service(IntPtr javaReference, JniHandleOwnership transfer) : base(null) { }

        public Application Application => Phone.Application;

        public virtual void OnCreate() { }

        public abstract IBinder OnBind(Intent intent);

        public virtual bool OnUnbind(Intent intent) => false;

        public virtual void OnDestroy() { }
    }
}
