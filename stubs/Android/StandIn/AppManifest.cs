// The app's AndroidManifest.xml as the phone reads it: package, version, application class,
// activities (one marked MAIN/LAUNCHER) and services. A component's name is matched to a .NET
// type by the [Activity]/[Service]/[Application] Name, by the binding's Java name (namespace in
// lower case + type name), by the full .NET name, or by the class name after the last dot.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Android.StandIn
{
    public sealed class AppManifest
    {
        static readonly XNamespace A = "http://schemas.android.com/apk/res/android";

        public sealed class Component
        {
            public string Kind { get; internal set; }
            /// <summary>The absolute class name as declared.</summary>
            public string Name { get; internal set; }
            public bool Enabled { get; internal set; } = true;
            public bool Exported { get; internal set; }
            public IList<string> Actions { get; } = new List<string>();
            public IList<string> Categories { get; } = new List<string>();
            public bool IsLauncher => Actions.Contains(Android.Content.Intent.ActionMain) && Categories.Contains(Android.Content.Intent.CategoryLauncher);
        }

        public string Package { get; private set; }
        public long VersionCode { get; private set; }
        public string VersionName { get; private set; }
        public string ApplicationName { get; private set; }
        public string Label { get; private set; }
        public IList<Component> Components { get; } = new List<Component>();

        public static AppManifest Load(string path)
        {
            var doc = XDocument.Load(path);
            var root = doc.Root;
            if (root == null || root.Name.LocalName != "manifest")
                throw new InvalidDataException(path + " is not an Android manifest");
            var m = new AppManifest
            {
                Package = (string)root.Attribute("package") ?? throw new InvalidDataException("The manifest has no package"),
                VersionCode = long.TryParse((string)root.Attribute(A + "versionCode"), out long code) ? code : 1,
                VersionName = (string)root.Attribute(A + "versionName") ?? "1.0",
            };
            var app = root.Element("application");
            if (app != null)
            {
                m.ApplicationName = m.Absolute((string)app.Attribute(A + "name"));
                m.Label = (string)app.Attribute(A + "label");
                // Only activity and service elements are read; receivers, providers and activity
                // aliases, which Android also registers, are skipped.
                foreach (var e in app.Elements().Where(x => x.Name.LocalName == "activity" || x.Name.LocalName == "service"))
                {
                    var c = new Component
                    {
                        Kind = e.Name.LocalName,
                        Name = m.Absolute((string)e.Attribute(A + "name")) ?? throw new InvalidDataException("A " + e.Name.LocalName + " has no name"),
                        Enabled = (string)e.Attribute(A + "enabled") != "false",
                        Exported = (string)e.Attribute(A + "exported") == "true",
                    };
                    // Actions and categories of all the component's filters share one list, so
                    // MAIN in one filter and LAUNCHER in another make a launcher here, unlike
                    // Android, which matches each filter alone.
                    foreach (var f in e.Elements("intent-filter"))
                    {
                        foreach (var a in f.Elements("action"))
                            c.Actions.Add((string)a.Attribute(A + "name"));
                        foreach (var a in f.Elements("category"))
                            c.Categories.Add((string)a.Attribute(A + "name"));
                    }
                    m.Components.Add(c);
                }
            }
            return m;
        }

        string Absolute(string name)
        {
            if (name == null)
                return null;
            if (name.StartsWith(".", StringComparison.Ordinal))
                return Package + name;
            return name.Contains('.') ? name : Package + "." + name;
        }

        /// <summary>
        /// The first MAIN/LAUNCHER activity is taken even if disabled; Android's home screen lists
        /// each enabled one.
        /// </summary>
        public Component Launcher => Components.FirstOrDefault(c => c.Kind == "activity" && c.IsLauncher);

        /// <summary>The declared component with this class name (absolute or relative to the package).</summary>
        public Component Find(string className)
        {
            string name = Absolute(className);
            return Components.FirstOrDefault(c => c.Name == name)
                   ?? Components.FirstOrDefault(c => ResolveOrNull(c.Name, typeof(object)) is Type t && Java.Lang.Class.JavaName(t) == className);
        }

        /// <summary>Finds the loaded .NET type that a declared class name stands for.</summary>
        public static Type Resolve(string name, Type baseType)
        {
            return ResolveOrNull(name, baseType) ?? throw new TypeLoadException("No class " + name + " (a " + baseType.Name + ") in the app");
        }

        static Type ResolveOrNull(string name, Type baseType)
        {
            var candidates = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic)
                .SelectMany(Types)
                .Where(t => t.Assembly != typeof(AppManifest).Assembly && IsComponent(t, baseType))
                .ToList();
            string simple = name.Substring(name.LastIndexOf('.') + 1);
            return candidates.FirstOrDefault(t => DeclaredName(t) == name)
                   ?? candidates.FirstOrDefault(t => Java.Lang.Class.JavaName(t) == name)
                   ?? candidates.FirstOrDefault(t => string.Equals(t.FullName, name, StringComparison.OrdinalIgnoreCase))
                   ?? (candidates.Count(t => t.Name == simple) == 1 ? candidates.First(t => t.Name == simple) : null);
        }

        /// <summary>A concrete class of the base type; a type that cannot be loaded on this runtime is none.</summary>
        static bool IsComponent(Type t, Type baseType)
        {
            try
            {
                return t.IsClass && !t.IsAbstract && baseType.IsAssignableFrom(t);
            }
            catch (TypeLoadException)
            {
                return false;
            }
        }

        static string DeclaredName(Type t)
        {
            foreach (var a in t.GetCustomAttributes(false))
            {
                switch (a)
                {
                    case Android.App.ActivityAttribute x: return x.Name;
                    case Android.App.ServiceAttribute x: return x.Name;
                    case Android.App.ApplicationAttribute x: return x.Name;
                }
            }
            return null;
        }

        static IEnumerable<Type> Types(Assembly a)
        {
            try
            {
                return a.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }
    }
}
