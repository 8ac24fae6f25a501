// Stand-in for Android.Content.PM and Android.Content.Res of the phone: the package manager
// answers from the app's AndroidManifest.xml and the phone's features; assets are the files of
// the app's Assets folder; the display is a 6.3-inch 1080x2340 screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.StandIn;

namespace Android.Content.PM
{
    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1, User = 2, Behind = 3, Sensor = 4, Nosensor = 5 }

    public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2, SingleInstance = 3 }

    [Flags]
    public enum ConfigChanges
    {
        Mcc = 1, Mnc = 2, Locale = 4, Touchscreen = 8, Keyboard = 16, KeyboardHidden = 32, Navigation = 64,
        Orientation = 128, ScreenLayout = 256, UiMode = 512, ScreenSize = 1024, SmallestScreenSize = 2048,
        Density = 4096, LayoutDirection = 8192, FontScale = 1073741824,
    }

    public enum Permission { Denied = -1, Granted = 0 }

    public enum ComponentEnabledState { Default = 0, Enabled = 1, Disabled = 2, DisabledUser = 3 }

    [Flags]
    public enum ComponentEnableOption { DontKillApp = 1 }

    [Flags]
    public enum PackageInfoFlags { Activities = 1, Services = 4, MetaData = 128, Permissions = 4096 }

    public class ApplicationInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        internal string Label { get; set; }

        public string LoadLabel(PackageManager pm) => Label ?? PackageName;
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public string VersionName { get; set; }
        public int VersionCode { get; set; }
        public long LongVersionCode { get; set; }
    }

    public class PackageManager : Java.Lang.Object
    {
        public const string FeatureBluetoothLe = "android.hardware.bluetooth_le";
        public const string FeatureBluetooth = "android.hardware.bluetooth";
        public const string FeatureNfc = "android.hardware.nfc";
        public const string FeatureNfcHostCardEmulation = "android.hardware.nfc.hce";
        public const string FeatureUsbHost = "android.hardware.usb.host";
        public const string FeatureTelephony = "android.hardware.telephony";

        readonly Dictionary<string, ComponentEnabledState> componentStates = new Dictionary<string, ComponentEnabledState>();

        internal PackageManager() { }

        public class NameNotFoundException : Java.Lang.Exception
        {
            public NameNotFoundException(string name) : base(name) { }
        }

        public virtual PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            // Only the app's own package is known here and the flags are ignored; Android also
            // answers for other installed packages the app can see.
            var app = Phone.App;
            if (packageName != app.Package)
                throw new NameNotFoundException(packageName);
            return new PackageInfo
            {
                PackageName = app.Package,
                VersionName = app.VersionName,
                VersionCode = (int)app.VersionCode,
                LongVersionCode = app.VersionCode,
            };
        }

        public virtual bool HasSystemFeature(string name) => Phone.Features.Contains(name);

        public virtual void SetComponentEnabledSetting(ComponentName componentName, ComponentEnabledState newState, ComponentEnableOption flags)
        {
            if (componentName.PackageName != Phone.App.Package || Phone.App.Find(componentName.ClassName) == null)
                throw new Java.Lang.IllegalArgumentException("Unknown component: " + componentName);
            // The flags are ignored and the app keeps running, whereas Android kills the app on
            // such a change unless DontKillApp is set.
            lock (componentStates)
                componentStates[Phone.App.Find(componentName.ClassName).Name] = newState;
        }

        public virtual ComponentEnabledState GetComponentEnabledSetting(ComponentName componentName)
        {
            var c = Phone.App.Find(componentName.ClassName);
            if (componentName.PackageName != Phone.App.Package || c == null)
                throw new Java.Lang.IllegalArgumentException("Unknown component: " + componentName);
            lock (componentStates)
                return componentStates.TryGetValue(c.Name, out var s) ? s : ComponentEnabledState.Default;
        }

        /// <summary>Whether a declared component may run: its set state, else the manifest's enabled flag.</summary>
        internal bool IsEnabled(AppManifest.Component c)
        {
            lock (componentStates)
            {
                if (componentStates.TryGetValue(c.Name, out var s) && s != ComponentEnabledState.Default)
                    return s == ComponentEnabledState.Enabled;
            }
            return c.Enabled;
        }
    }
}

namespace Android.Content.Res
{
    public sealed class DisplayMetrics : Java.Lang.Object
    {
        public int WidthPixels { get; set; } = 1080;
        public int HeightPixels { get; set; } = 2340;
        public float Xdpi { get; set; } = 409.432f;
        public float Ydpi { get; set; } = 409.432f;
        public float Density { get; set; } = 2.625f;
        public int DensityDpi { get; set; } = 420;
        public float ScaledDensity { get; set; } = 2.625f;
    }

    public class Resources : Java.Lang.Object
    {
        static readonly Resources system = new Resources();

        Resources() { }

        public static Resources System => system;

        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();
    }

    public sealed class AssetManager : Java.Lang.Object
    {
        readonly string root;

        internal AssetManager(string root)
        {
            this.root = root;
        }

        /// <summary>Opens an asset of the app; a missing one throws Java.IO.FileNotFoundException.</summary>
        public Stream Open(string fileName)
        {
            string path = root == null ? null : Path.Combine(root, fileName.Replace('/', Path.DirectorySeparatorChar));
            if (path == null || !File.Exists(path))
                throw new Java.IO.FileNotFoundException(fileName);
            return File.OpenRead(path);
        }

        public string[] List(string path)
        {
            string dir = root == null ? null : Path.Combine(root, path);
            if (dir == null || !Directory.Exists(dir))
                return new string[0];
            return Directory.GetFileSystemEntries(dir).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal).ToArray();
        }
    }
}

namespace Java.IO
{
    public class IOException : Java.Lang.Exception
    {
        public IOException(string message) : base(message) { }
    }

    public class FileNotFoundException : IOException
    {
        public FileNotFoundException(string message) : base(message) { }
    }
}
