// Stand-in for the Plugin.Settings library (2.x API with generic values): application settings
// kept in a file in the application's data folder (Xamarin.Essentials' FileSystem.AppDataDirectory,
// on the phone the app's files folder), read at first use and written on every change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        T GetValueOrDefault<T>(string key, T defaultValue = default(T));
        bool AddOrUpdateValue<T>(string key, T value);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        private static readonly object s_lock = new object();
        private static FileSettings s_current;

        /// <summary>The settings of the application's data folder (a new one when that folder changed).</summary>
        public static ISettings Current
        {
            get
            {
                var path = Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, "settings");
                lock (s_lock)
                {
                    if (s_current == null || s_current.FilePath != path)
                        s_current = new FileSettings(path);
                    return s_current;
                }
            }
        }
    }

    public class FileSettings : ISettings
    {
        private readonly string m_path;
        private Dictionary<string, string> m_values;

        public FileSettings(string path)
        {
            m_path = path;
        }

        internal string FilePath => m_path;

        public T GetValueOrDefault<T>(string key, T defaultValue = default(T))
        {
            lock (this)
            {
                string text;
                if (!Values.TryGetValue(key, out text))
                    return defaultValue;
                // This reads any type Convert.ChangeType accepts, as well as enums and Guid; the
                // library handles only a fixed set of value types and throws ArgumentException for
                // any other.
                var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
                if (type.IsEnum)
                    return (T)Enum.Parse(type, text);
                if (type == typeof(Guid))
                    return (T)(object)Guid.Parse(text);
                if (type == typeof(DateTime))
                    return (T)(object)DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
                return (T)Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            }
        }

        public bool AddOrUpdateValue<T>(string key, T value)
        {
            lock (this)
            {
                string text = value is DateTime ? ((DateTime)(object)value).ToString("o", CultureInfo.InvariantCulture)
                    : Convert.ToString(value, CultureInfo.InvariantCulture);
                string old;
                if (Values.TryGetValue(key, out old) && old == text)
                    return false;
                Values[key] = text;
                Directory.CreateDirectory(Path.GetDirectoryName(m_path));
                var lines = new List<string>();
                foreach (var pair in Values)
                    lines.Add(pair.Key + "=" + Uri.EscapeDataString(pair.Value ?? string.Empty));
                File.WriteAllLines(m_path, lines);
                return true;
            }
        }

        private Dictionary<string, string> Values
        {
            get
            {
                if (m_values == null)
                {
                    m_values = new Dictionary<string, string>();
                    if (File.Exists(m_path))
                    {
                        foreach (var line in File.ReadAllLines(m_path))
                        {
                            var eq = line.IndexOf('=');
                            if (eq > 0)
                                m_values[line.Substring(0, eq)] = Uri.UnescapeDataString(line.Substring(eq + 1));
                        }
                    }
                }
                return m_values;
            }
        }
    }
}
