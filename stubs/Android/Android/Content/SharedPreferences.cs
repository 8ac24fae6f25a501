// Stand-in for Android.Content ISharedPreferences and Android.Preferences.PreferenceManager of
// the phone: a named key-value file under the app's data folder (shared_prefs/NAME.xml, in
// Android's format), kept across starts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Android.Content
{
    public interface ISharedPreferences : Android.Runtime.IJavaObject
    {
        IDictionary<string, object> All { get; }
        bool Contains(string key);
        string GetString(string key, string defValue);
        bool GetBoolean(string key, bool defValue);
        int GetInt(string key, int defValue);
        long GetLong(string key, long defValue);
        float GetFloat(string key, float defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor : Android.Runtime.IJavaObject
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutLong(string key, long value);
        ISharedPreferencesEditor PutFloat(string key, float value);
        ISharedPreferencesEditor Remove(string key);
        ISharedPreferencesEditor Clear();
        bool Commit();
        void Apply();
    }

    internal sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        static readonly Dictionary<string, SharedPreferences> open = new Dictionary<string, SharedPreferences>();
        readonly object gate = new object();
        readonly string path;
        readonly Dictionary<string, object> values;

        SharedPreferences(string path)
        {
            this.path = path;
            values = Load(path);
        }

        internal static SharedPreferences Open(string name)
        {
            string file = Path.Combine(Android.StandIn.Phone.DataDir, "shared_prefs", name + ".xml");
            lock (open)
            {
                if (!open.TryGetValue(file, out var prefs))
                    open[file] = prefs = new SharedPreferences(file);
                return prefs;
            }
        }

        internal static void ForgetAll()
        {
            lock (open) open.Clear();
        }

        static Dictionary<string, object> Load(string path)
        {
            var result = new Dictionary<string, object>();
            if (!File.Exists(path))
                return result;
            foreach (var e in XDocument.Load(path).Root.Elements())
            {
                string key = (string)e.Attribute("name");
                string v = (string)e.Attribute("value");
                // Only these five element types are read. A string set, which Android stores as a
                // set element, is skipped here, so it is lost on the next save.
                switch (e.Name.LocalName)
                {
                    case "string": result[key] = e.Value; break;
                    case "boolean": result[key] = v == "true"; break;
                    case "int": result[key] = int.Parse(v, CultureInfo.InvariantCulture); break;
                    case "long": result[key] = long.Parse(v, CultureInfo.InvariantCulture); break;
                    case "float": result[key] = float.Parse(v, CultureInfo.InvariantCulture); break;
                }
            }
            return result;
        }

        void Save()
        {
            var root = new XElement("map");
            foreach (var kv in values.OrderBy(k => k.Key, StringComparer.Ordinal))
            {
                switch (kv.Value)
                {
                    case string s: root.Add(new XElement("string", new XAttribute("name", kv.Key), s)); break;
                    case bool b: root.Add(new XElement("boolean", new XAttribute("name", kv.Key), new XAttribute("value", b ? "true" : "false"))); break;
                    case int i: root.Add(new XElement("int", new XAttribute("name", kv.Key), new XAttribute("value", i.ToString(CultureInfo.InvariantCulture)))); break;
                    case long l: root.Add(new XElement("long", new XAttribute("name", kv.Key), new XAttribute("value", l.ToString(CultureInfo.InvariantCulture)))); break;
                    case float f: root.Add(new XElement("float", new XAttribute("name", kv.Key), new XAttribute("value", f.ToString("R", CultureInfo.InvariantCulture)))); break;
                }
            }
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, "<?xml version='1.0' encoding='utf-8' standalone='yes' ?>\n" + root + "\n", new System.Text.UTF8Encoding(false));
        }

        public IDictionary<string, object> All { get { lock (gate) return new Dictionary<string, object>(values); } }

        public bool Contains(string key) { lock (gate) return values.ContainsKey(key); }

        T Get<T>(string key, T defValue)
        {
            lock (gate)
            {
                if (!values.TryGetValue(key, out var v))
                    return defValue;
                if (v is T t)
                    return t;
                // A stored value of another type throws System.InvalidCastException here, where
                // Android throws a ClassCastException.
                throw new InvalidCastException(key + " is a " + v.GetType().Name + ", not a " + typeof(T).Name);
            }
        }

        public string GetString(string key, string defValue) => Get(key, defValue);
        public bool GetBoolean(string key, bool defValue) => Get(key, defValue);
        public int GetInt(string key, int defValue) => Get(key, defValue);
        public long GetLong(string key, long defValue) => Get(key, defValue);
        public float GetFloat(string key, float defValue) => Get(key, defValue);

        public ISharedPreferencesEditor Edit() => new Editor(this);

        sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly SharedPreferences prefs;
            readonly Dictionary<string, object> changes = new Dictionary<string, object>();
            readonly HashSet<string> removed = new HashSet<string>();
            bool clear;

            public Editor(SharedPreferences prefs) { this.prefs = prefs; }

            ISharedPreferencesEditor Put(string key, object value)
            {
                if (value == null)
                    return Remove(key);
                changes[key] = value;
                removed.Remove(key);
                return this;
            }

            public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);
            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);
            public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, value);
            public ISharedPreferencesEditor PutLong(string key, long value) => Put(key, value);
            public ISharedPreferencesEditor PutFloat(string key, float value) => Put(key, value);

            public ISharedPreferencesEditor Remove(string key)
            {
                changes.Remove(key);
                removed.Add(key);
                return this;
            }

            public ISharedPreferencesEditor Clear()
            {
                clear = true;
                return this;
            }

            public bool Commit()
            {
                lock (prefs.gate)
                {
                    if (clear)
                        prefs.values.Clear();
                    foreach (var k in removed)
                        prefs.values.Remove(k);
                    foreach (var kv in changes)
                        prefs.values[kv.Key] = kv.Value;
                    // Save writes synchronously, and a file error is thrown rather than returned
                    // as false as Android's commit does, so the result is otherwise always true.
                    prefs.Save();
                }
                return true;
            }

            /// <summary>
            /// Android's Apply updates memory at once and writes to disk in the background; here it
            /// writes synchronously through Commit.
            /// </summary>
            public void Apply() => Commit();
        }
    }
}

namespace Android.Preferences
{
    public static class PreferenceManager
    {
        /// <summary>The app's default preferences, named PACKAGE_preferences as on Android.</summary>
        public static Android.Content.ISharedPreferences GetDefaultSharedPreferences(Android.Content.Context context) =>
            context.GetSharedPreferences(context.PackageName + "_preferences", Android.Content.FileCreationMode.Private);
    }
}
