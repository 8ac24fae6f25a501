// Stand-in for Android.Content Intent, IntentFilter, BroadcastReceiver, ComponentName and
// IServiceConnection, and Android.Net.Uri, of the phone.
using System;
using System.Collections.Generic;
using Android.OS;

namespace Android.Net
{
    public sealed class Uri : Java.Lang.Object
    {
        readonly string text;

        Uri(string text) { this.text = text; }

        public static Uri Parse(string uriString) => new Uri(uriString ?? throw new ArgumentNullException(nameof(uriString)));

        public string Scheme => text.IndexOf(':') > 0 ? text.Substring(0, text.IndexOf(':')) : null;

        public override string ToString() => text;
    }
}

namespace Android.Content
{
    public class Intent : Java.Lang.Object
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionView = "android.intent.action.VIEW";
        public const string CategoryLauncher = "android.intent.category.LAUNCHER";

        Bundle extras;

        public Intent() { }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public Intent(Context packageContext, Type type)
        {
            Component = new ComponentName(packageContext, Java.Lang.Class.FromType(type).Name);
            ComponentType = type;
        }

        public Intent(Intent other)
        {
            Action = other.Action;
            Package = other.Package;
            Component = other.Component;
            ComponentType = other.ComponentType;
            Data = other.Data;
            Flags = other.Flags;
            if (other.extras != null)
                extras = new Bundle(other.extras);
        }

        public string Action { get; set; }

        public string Package { get; private set; }

        public Android.Net.Uri Data { get; set; }

        public ActivityFlags Flags { get; set; }

        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent SetData(Android.Net.Uri data) { Data = data; return this; }

        public ComponentName Component { get; set; }

        internal Type ComponentType { get; }

        public Bundle Extras => extras == null ? null : new Bundle(extras);

        Bundle Put() => extras ?? (extras = new Bundle());

        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetPackage(string packageName) { Package = packageName; return this; }
        public Intent SetComponent(ComponentName component) { Component = component; return this; }

        public Intent PutExtra(string name, byte[] value) { Put().PutByteArray(name, value); return this; }
        public Intent PutExtra(string name, string value) { Put().PutString(name, value); return this; }
        public Intent PutExtra(string name, int value) { Put().PutInt(name, value); return this; }
        public Intent PutExtra(string name, long value) { Put().PutLong(name, value); return this; }
        public Intent PutExtra(string name, bool value) { Put().PutBoolean(name, value); return this; }

        public bool HasExtra(string name) => extras != null && extras.ContainsKey(name);
        public byte[] GetByteArrayExtra(string name) => extras?.GetByteArray(name);
        public string GetStringExtra(string name) => extras?.GetString(name);
        public int GetIntExtra(string name, int defaultValue) => extras == null ? defaultValue : extras.GetInt(name, defaultValue);
        public long GetLongExtra(string name, long defaultValue) => extras == null ? defaultValue : extras.GetLong(name, defaultValue);
        public bool GetBooleanExtra(string name, bool defaultValue) => extras == null ? defaultValue : extras.GetBoolean(name, defaultValue);

        /// <summary>
        /// Android's text also shows the data, the flags and whether there are extras; this one
        /// gives only the action, package and component.
        /// </summary>
        public override string ToString() => "Intent { act=" + Action + (Package != null ? " pkg=" + Package : "") + (Component != null ? " cmp=" + Component.FlattenToString() : "") + " }";
    }

    [Flags]
    public enum ActivityFlags { NoHistory = 1073741824, SingleTop = 536870912, NewTask = 268435456, ClearTop = 67108864, ClearTask = 32768 }

    public class ActivityNotFoundException : Java.Lang.RuntimeException
    {
        public ActivityNotFoundException(string message) : base(message) { }
    }

    public class IntentFilter : Java.Lang.Object
    {
        readonly List<string> actions = new List<string>();
        readonly List<string> categories = new List<string>();

        public IntentFilter() { }

        public IntentFilter(string action)
        {
            AddAction(action);
        }

        public void AddAction(string action)
        {
            if (!actions.Contains(action))
                actions.Add(action);
        }

        public void AddCategory(string category)
        {
            if (!categories.Contains(category))
                categories.Add(category);
        }

        public int CountActions() => actions.Count;
        public string GetAction(int index) => actions[index];
        public bool HasAction(string action) => action != null && actions.Contains(action);
        public bool HasCategory(string category) => categories.Contains(category);
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    public interface IServiceConnection : Android.Runtime.IJavaObject
    {
        void OnServiceConnected(ComponentName name, IBinder service);
        void OnServiceDisconnected(ComponentName name);
    }

    public sealed class ComponentName : Java.Lang.Object
    {
        public ComponentName(string pkg, string cls)
        {
            PackageName = pkg;
            ClassName = cls;
        }

        public ComponentName(Context pkg, string cls) : this(pkg.PackageName, cls) { }

        public ComponentName(Context pkg, Java.Lang.Class cls) : this(pkg.PackageName, cls.Name) { }

        public string PackageName { get; }

        /// <summary>The class name; one starting with '.' is relative to the package.</summary>
        public string ClassName { get; }

        public string ShortClassName => ClassName.StartsWith(PackageName + ".", StringComparison.Ordinal) ? ClassName.Substring(PackageName.Length) : ClassName;

        public string FlattenToString() => PackageName + "/" + ClassName;

        public override bool Equals(object obj) => obj is ComponentName c && c.PackageName == PackageName && c.ClassName == ClassName;

        public override int GetHashCode() => (PackageName + "/" + ClassName).GetHashCode();

        public override string ToString() => "ComponentInfo{" + FlattenToString() + "}";
    }
}
