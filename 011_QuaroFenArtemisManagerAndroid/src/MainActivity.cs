/*
 * Hosts the Xamarin.Forms app in a single portrait activity and ties its lifecycle to an NFC
 * background service and an NFC broadcast receiver. OnCreate initialises the UI plugins, builds
 * the service connection and the receiver, and loads the app. OnStart and OnStop enable and bind
 * the service, then unbind and disable it, while the connection passes the service's Messenger to
 * the shared NFC channel. OnResume and OnPause register and unregister the receiver on a
 * background looper. A startup check reports rooted or test-key devices by toast and log.
 */
using System;
using QuaroFen.ArtemisManager.Android.Lib.Services;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using QuaroFen.ArtemisManager.Mvvm;
using Plugin.AppInsights;
using Plugin.NFC;
using Plugin.NFC.Abstractions;
using Xamarin.Forms.Platform.Android;
using QuaroFen.ArtemisManager.Forms;
using Plugin.Logging;

namespace QuaroFen.ArtemisManager.Android
{
    /// <summary>
    /// SingleInstance keeps one task for this activity, and handling orientation and screen-size
    /// changes stops the activity from being recreated on those changes.
    /// </summary>
    [Activity (Label = "ELBETO Reader Manager", Exported = false, LaunchMode = LaunchMode.SingleInstance, 
        ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges=ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class MainActivity : FormsAppCompatActivity
    {
        /// <summary>
        /// Connects the bound NFC service to the NFC channel by handing the channel a Messenger
        /// while the service is bound and null once it drops.
        /// </summary>
        private class NfcMessengerServiceConnection : Java.Lang.Object, IServiceConnection
        {
            readonly INFCChannel m_nfcChannel;

            public NfcMessengerServiceConnection()
            {
                // Runs when OnCreate builds the connection, which is after Forms.Init, so the
                // feedback service is looked up after Forms has started.
                CrossNFC.Init (Xamarin.Forms.DependencyService.Get<INFCActivityFeedback> ());
                m_nfcChannel = CrossNFC.Current;
                
                // Registers the same channel instance that this connection later gives the
                // Messenger, so other users of the channel see the binding.
                IoC.RegisterIfNotPresent<INFCChannel>(() => m_nfcChannel); 
            }

            public void OnServiceConnected (ComponentName name, IBinder binder)
            {
                // Only a component whose class name ends in NFCService is accepted; other services
                // bound through this connection are ignored.
                if( name.ClassName.EndsWith("NFCService") )
                {
                    var messenger = new Messenger (binder);
                    m_nfcChannel.SetNfcMessenger(messenger);
                }
            }

            public void OnServiceDisconnected (ComponentName name)
            {
                if( name.ClassName.EndsWith("NFCService") )
                {
                    // Clears the Messenger so the channel stops sending to a service that is gone
                    // until OnServiceConnected runs again.
                    m_nfcChannel.SetNfcMessenger(null); 
                }
            }
        }

        /// <summary>
        /// Handler on a dedicated HandlerThread, so the NFC receiver's OnReceive runs off the UI
        /// thread.
        /// </summary>
        private Handler  receiverHandler;
        protected BroadcastReceiver nfcBroadcastReceiver;
        protected IServiceConnection serviceConnection;
        private bool hasSuperuser;
        private bool isTestKey;

        protected override void OnCreate(Bundle savedInstanceState)
        {

             // Set before base.OnCreate because FormsAppCompatActivity reads these layouts while
             // it creates the activity.
             TabLayoutResource = Resource.Layout.Tabbar;
             ToolbarResource = Resource.Layout.Toolbar;

            base.OnCreate (savedInstanceState);

            Rg.Plugins.Popup.Popup.Init(this);
            global::Xamarin.Forms.Forms.Init (this, savedInstanceState);
            var logService = Plugin.Logging.CrossLogging.Current;

            logService.Info("MainActivity", "OnCreate()-Start");

            Acr.UserDialogs.UserDialogs.Init(this);
            FormsToolkit.Droid.Toolkit.Init(); 
            FormsPlugin.Iconize.Droid.IconControls.Init(Resource.Layout.Toolbar, Resource.Layout.Tabbar);
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);

            // Built once per activity and reused for every bind in OnStart and unbind in OnStop.
            serviceConnection = new NfcMessengerServiceConnection();

            nfcBroadcastReceiver = new Plugin.NFC.NFCBroadcastReceiver();

            // The thread is started before its Looper is read; a thread that has not started has
            // no looper to give.
            var thread = new HandlerThread("MyReceiverThread");
            thread.Start();
            var looper = thread.Looper;
            receiverHandler = new Handler(looper);

            //Required for NFC
            var activityFeedbackService = (NfcActivityFeedbackService)Xamarin.Forms.DependencyService.Get<INFCActivityFeedback>();
            activityFeedbackService.Init(this, true, true);

            // Keep the phone in awake and do not let to turndown
            Window.AddFlags(WindowManagerFlags.KeepScreenOn);

            Microsoft.AppCenter.AppCenter.Start("<app-center-app-secret>",
                            typeof (Microsoft.AppCenter.Analytics.Analytics),
                            typeof(Microsoft.AppCenter.Crashes.Crashes));
            
            AppInsightsInit.Configure("<app-insights-key>");

            // Called after every plugin and service above is initialised, so the Forms app can use
            // them from its first page.
            LoadApplication(new App());

            // Check to inform isRooted true or false
            hasSuperuser = HasSuperuserApk();
            isTestKey = IsTestKeyBuild();
            // Either signal counts: the Superuser.apk file existing under /system/app, or build
            // tags containing test-keys. A device that shows either gets only a toast and a log
            // entry, and startup goes on.
            if (hasSuperuser || isTestKey)
            {
                var toastMessage = Toast.MakeText(this, "Rooted device", ToastLength.Short);
                toastMessage.Show();
                logService.Info("MainActivity", "Rooted device");
            }
            else
            {
                logService.Info("MainActivity", "UnRooted device");
            }
            logService.Info("MainActivity", "OnCreate()-End");
        }

        //Not using this method in our current release as we want to slow down the adversary by informing to change for
        //further mitigation so we are not using this.
        private void ValidateChecks(bool isCheckDetected)
        {
            if (isCheckDetected == true)
            {
                var builder = new AlertDialog.Builder(this);
                builder.SetTitle("Security alert");
                builder.SetMessage("Your device has been compromised. Please contact your Administrator for further technical support.");
                builder.SetPositiveButton("OK", (senderAlert, args) => {
                    FinishAndRemoveTask();
                    return;
                });

                //run the alert in UI thread to display in the screen
                Dialog dialog = builder.Create();
                dialog.SetCanceledOnTouchOutside(false);
                dialog.Show();
                isCheckDetected = false;
            }
            else
            {
                Console.WriteLine("This application has not been tampered or the device is not rooted!");
            }
        }

        protected override void OnStart()
        {
            base.OnStart();
            var logService = Plugin.Logging.CrossLogging.Current;
            logService.Info("MainActivity", "OnStart()");

            // The service is enabled before binding because binding cannot reach a disabled
            // component; OnStop disables it again once it is unbound.
            var intent = new Intent (this, typeof(NFCService));

            var cmpName = new ComponentName(BaseContext, Java.Lang.Class.FromType(typeof(NFCService)).Name);
            this.PackageManager.SetComponentEnabledSetting (cmpName, ComponentEnabledState.Enabled, ComponentEnableOption.DontKillApp);

            // AutoCreate starts the service if it is not already running, and OnServiceConnected
            // follows asynchronously once it is up.
            BindService (intent, serviceConnection, Bind.AutoCreate);
        }

        protected override void OnResume()
        {
            base.OnResume();
            var logService = Plugin.Logging.CrossLogging.Current;
            logService.Info("MainActivity", "OnResume()");

            var filter = new IntentFilter ();

            // Only these two actions reach the receiver while the activity is in the foreground.
            filter.AddAction( "ArtemisManager.NFC.ACTION_DATA_AVAILABLE");
            filter.AddAction( "ArtemisManager.NFC.LINK_LOSS_NOTIFICATION");

            // The null permission lets any sender deliver these actions. The handler makes
            // OnReceive run on the receiver thread rather than the main thread.
            RegisterReceiver (nfcBroadcastReceiver, filter, null, receiverHandler);
        }

        protected override void OnPause()
        {
            base.OnPause();
            var logService = Plugin.Logging.CrossLogging.Current;
            logService.Info("MainActivity", "OnPause()");

            // Pairs with the registration in OnResume; Android throws if a receiver is
            // unregistered without having been registered.
            UnregisterReceiver (nfcBroadcastReceiver);
        }

        public override void OnLowMemory()
        {
            base.OnLowMemory();
            var logService = Plugin.Logging.CrossLogging.Current;
            logService.Info("MainActivity", "OnLowMemory()");
        }

        protected override void OnStop()
        {
            base.OnStop();
            var logService = Plugin.Logging.CrossLogging.Current;
            logService.Info("MainActivity", "OnStop()");

            // Pairs with BindService in OnStart, so every start and stop cycle binds and unbinds
            // exactly once.
            UnbindService (serviceConnection);

            // Disables the service component while the activity is stopped, and DontKillApp keeps
            // the app process alive during the change.
            var cmpName = new ComponentName(BaseContext, Java.Lang.Class.FromType(typeof(NFCService)).Name);
            this.PackageManager.SetComponentEnabledSetting (cmpName, ComponentEnabledState.Disabled, ComponentEnableOption.DontKillApp);
        }

        protected override void OnDestroy() {
            base.OnDestroy();
            var logService = Plugin.Logging.CrossLogging.Current;
            logService.Info("MainActivity", "OnDestroy()");
        }

        protected override void OnRestart()
        {
            base.OnRestart();
            var logService = Plugin.Logging.CrossLogging.Current;
            logService.Info("MainActivity", "OnRestart()");
        }

        // Summary:
        //     Called when you have received the requested permissions.
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, global::Android.Content.PM.Permission[] grantResults)
        {
            // Forwards the result to both permission helpers so that pending requests from either
            // one complete, then passes it to the base class.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            Plugin.Permissions.PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// Also stores the result in the hasSuperuser field, so the field is already set before
        /// OnCreate assigns it.
        /// </summary>
        private bool HasSuperuserApk()
        {
            hasSuperuser = new Java.IO.File("/system/app/Superuser.apk").Exists();
            return hasSuperuser;
        }

        private bool IsTestKeyBuild()
        {
            // Build.Tags can be null, so the null check comes first; for example, tags of
            // "release-keys" return false and "test-keys" returns true.
            string tags = Build.Tags;
            if (tags != null && tags.Contains("test-keys"))
                return true;

            return false;
        }
    }
}
