// Stand-in for the Android platform of Xamarin.Forms (Xamarin.Forms.Platform.Android): Forms.Init
// gives Xamarin.Forms its platform services on the phone (main thread, timers, animation ticker,
// named sizes, hashes, streams, the app's storage, device info and system styles), and
// FormsAppCompatActivity loads the Forms Application and tells it of starts, sleeps and resumes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        /// <summary>The activity that initialised Forms.</summary>
        public static global::Android.Content.Context Context { get; private set; }

        public static bool IsInitialized { get; private set; }

        public static void Init(global::Android.Content.Context activity, Bundle bundle)
        {
            Context = activity;
            Device.PlatformServices = new Platform.Android.AndroidPlatformServices();
            Device.Info = new Platform.Android.AndroidDeviceInfo();
            // The idiom is fixed to Phone. Real Forms chooses Tablet on wide screens.
            Device.SetIdiom(TargetIdiom.Phone);
            Device.SetFlags(new List<string>());
            Ticker.SetDefault(null);
            DependencyService.Register<ISystemResourcesProvider, Platform.Android.SystemResourcesProvider>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute), typeof(ExportCellAttribute), typeof(ExportImageSourceHandlerAttribute), typeof(ExportFontAttribute) });
            Platform.Android.PopupManager.Subscribe(activity);
            IsInitialized = true;
        }
    }
}

namespace Xamarin.Forms
{
    /// <summary>Names the renderer of a Forms element type on this platform.</summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { }
        public ExportRendererAttribute(Type handler, Type target, Type[] supportedVisuals) : base(handler, target, supportedVisuals) { }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportCellAttribute : HandlerAttribute
    {
        public ExportCellAttribute(Type handler, Type target) : base(handler, target) { }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportImageSourceHandlerAttribute : HandlerAttribute
    {
        public ExportImageSourceHandlerAttribute(Type handler, Type target) : base(handler, target) { }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    internal sealed class AndroidPlatformServices : IPlatformServices
    {
        static Handler Main => new Handler(Looper.MainLooper);

        public bool IsInvokeRequired => !Looper.MainLooper.IsCurrentThread;

        /// <summary>
        /// Always Light. Android's platform reads the system's night mode.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => Main.Post(action);

        public Ticker CreateTicker() => new AndroidTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
            {
                var sb = new StringBuilder();
                foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(input)))
                    sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }

        /// <summary>Android's sizes in device-independent units.</summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using (var client = new HttpClient())
            {
                var response = await client.GetAsync(uri, cancellationToken).ConfigureAwait(false);
                if (!response.IsSuccessStatusCode)
                    return null;
                return await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
            }
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => new AppStorage(global::Android.StandIn.Phone.DataDir);

        /// <summary>
        /// Only a notice is shown. Real Forms starts a view intent for the link.
        /// </summary>
        public void OpenUriAction(Uri uri) => global::Android.StandIn.Phone.Notice("open " + uri);

        /// <summary>Runs the callback on the main thread every interval while it returns true.</summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            void Fire()
            {
                if (callback())
                    Main.PostDelayed(Fire, (long)interval.TotalMilliseconds);
            }
            Main.PostDelayed(Fire, (long)interval.TotalMilliseconds);
        }

        public void QuitApplication() => global::Android.StandIn.Launcher.Kill();

        /// <summary>A text's size estimated from its length and font size; other views ask for nothing.</summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            string text = null;
            double font = 14;
            switch (view)
            {
                case Label l: text = l.FormattedText?.ToString() ?? l.Text; font = l.FontSize; break;
                case Button b: text = b.Text; font = b.FontSize; break;
                case Entry e: text = string.IsNullOrEmpty(e.Text) ? e.Placeholder : e.Text; font = e.FontSize; break;
                case Editor ed: text = ed.Text; font = ed.FontSize; break;
                case SearchBar s: text = s.Text ?? s.Placeholder; font = s.FontSize; break;
            }
            if (text == null)
                return new SizeRequest(new Size(0, 0));
            double width = text.Length * font * 0.55;
            double lines = 1;
            if (!double.IsPositiveInfinity(widthConstraint) && widthConstraint > 0 && width > widthConstraint)
            {
                lines = Math.Ceiling(width / widthConstraint);
                width = widthConstraint;
            }
            var size = new Size(width, lines * font * 1.3);
            return new SizeRequest(size, size);
        }

        sealed class AndroidTicker : Ticker
        {
            Timer timer;

            protected override void EnableTimer()
            {
                // A thread-pool timer ticks about every 16 ms. Android's ticker follows the
                // display's frames.
                timer = new Timer(_ => Main.Post(() => SendSignals()), null, 0, 16);
            }

            protected override void DisableTimer()
            {
                timer?.Dispose();
                timer = null;
            }
        }

        sealed class AppStorage : IIsolatedStorageFile
        {
            readonly string root;

            public AppStorage(string root) { this.root = Path.Combine(root, "files"); }

            string P(string path) => Path.Combine(root, path);

            public Task CreateDirectoryAsync(string path) { Directory.CreateDirectory(P(path)); return Task.FromResult(true); }
            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(P(path)));
            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(P(path)));
            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(P(path))));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(P(path)));
                return Task.FromResult<Stream>(new FileStream(P(path), mode, access, share));
            }
        }
    }

    /// <summary>The phone's screen for Forms: 1080x2340 pixels at 2.625 pixels per unit, portrait.</summary>
    internal sealed class AndroidDeviceInfo : DeviceInfo
    {
        /// <summary>
        /// The screen is fixed. Real Forms reads the device's display metrics.
        /// </summary>
        public override Size PixelScreenSize => new Size(1080, 2340);

        public override Size ScaledScreenSize => new Size(1080 / ScalingFactor, 2340 / ScalingFactor);

        public override double ScalingFactor => 2.625;
    }

    /// <summary>The system styles behind Device.Styles: Android's text sizes.</summary>
    internal sealed class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var d = new ResourceDictionary();
            d[Device.Styles.TitleStyleKey] = Text(24);
            d[Device.Styles.SubtitleStyleKey] = Text(16);
            d[Device.Styles.BodyStyleKey] = Text(16);
            d[Device.Styles.CaptionStyleKey] = Text(12);
            d[Device.Styles.ListItemTextStyleKey] = Text(16);
            d[Device.Styles.ListItemDetailTextStyleKey] = Text(14);
            return d;
        }

        static Style Text(double size)
        {
            var s = new Style(typeof(Label));
            s.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = size });
            return s;
        }
    }

    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        Xamarin.Forms.Application application;
        bool started, stopped;

        public static int TabLayoutResource { get; set; }

        public static int ToolbarResource { get; set; }

        protected void LoadApplication(Xamarin.Forms.Application application)
        {
            if (!Forms.IsInitialized)
                throw new InvalidOperationException("Call Forms.Init (Activity, Bundle) before this");
            this.application = application ?? throw new ArgumentNullException(nameof(application));
            // Only the current application is set. Real Forms also builds the native views for the
            // main page and shows them.
            Xamarin.Forms.Application.SetCurrentApplication(application);
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (!started)
            {
                started = true;
                application?.SendStart();
            }
            else if (stopped)
            {
                application?.SendResume();
            }
            stopped = false;
        }

        protected override void OnStop()
        {
            base.OnStop();
            stopped = true;
            application?.SendSleep();
        }

        /// <summary>The back key goes to the top modal page, else the main page; unhandled, the activity finishes.</summary>
        public override void OnBackPressed()
        {
            var main = application?.MainPage;
            if (main != null)
            {
                var modals = main.Navigation.ModalStack;
                var top = modals.Count > 0 ? modals[modals.Count - 1] : main;
                if (top.SendBackButtonPressed())
                    return;
            }
            base.OnBackPressed();
        }
    }

    /// <summary>Shows the alerts, action sheets and prompts that pages ask for as Android dialogs.</summary>
    internal static class PopupManager
    {
        static readonly object subscriber = new object();

        internal static void Subscribe(global::Android.Content.Context context)
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(subscriber, "Xamarin.SendAlert");
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(subscriber, "Xamarin.ShowActionSheet");
            MessagingCenter.Unsubscribe<Page, PromptArguments>(subscriber, "Xamarin.SendPrompt");
            MessagingCenter.Subscribe<Page, AlertArguments>(subscriber, "Xamarin.SendAlert", (page, a) =>
            {
                var b = new global::Android.App.AlertDialog.Builder(context).SetTitle(a.Title).SetMessage(a.Message);
                if (a.Accept != null)
                    b.SetPositiveButton(a.Accept, (s, e) => a.SetResult(true));
                b.SetNegativeButton(a.Cancel, (s, e) => a.SetResult(false));
                var d = b.Create();
                d.CancelEvent += (s, e) => a.SetResult(false);
                d.Show();
            });
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(subscriber, "Xamarin.ShowActionSheet", (page, a) =>
            {
                var b = new global::Android.App.AlertDialog.Builder(context).SetTitle(a.Title);
                var items = new List<string>(a.Buttons ?? new string[0]);
                b.SetItems(items.ToArray(), (s, e) => a.SetResult(items[e.Which]));
                if (a.Cancel != null)
                    b.SetPositiveButton(a.Cancel, (s, e) => a.SetResult(a.Cancel));
                if (a.Destruction != null)
                    b.SetNegativeButton(a.Destruction, (s, e) => a.SetResult(a.Destruction));
                var d = b.Create();
                d.CancelEvent += (s, e) => a.SetResult(null);
                d.Show();
            });
            MessagingCenter.Subscribe<Page, PromptArguments>(subscriber, "Xamarin.SendPrompt", (page, a) =>
            {
                var field = new global::Android.Widget.EditText(context) { Hint = a.Placeholder, Text = a.InitialValue ?? "" };
                var b = new global::Android.App.AlertDialog.Builder(context).SetTitle(a.Title).SetMessage(a.Message).SetView(field);
                b.SetPositiveButton(a.Accept, (s, e) => a.SetResult(field.Text));
                b.SetNegativeButton(a.Cancel, (s, e) => a.SetResult(null));
                var d = b.Create();
                d.CancelEvent += (s, e) => a.SetResult(null);
                d.Show();
            });
        }
    }

    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Color self)
        {
            if (self.IsDefault)
                return global::Android.Graphics.Color.Transparent;
            return new global::Android.Graphics.Color((int)(self.R * 255), (int)(self.G * 255), (int)(self.B * 255), (int)(self.A * 255));
        }
    }
}
