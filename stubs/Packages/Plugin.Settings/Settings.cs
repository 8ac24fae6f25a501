// Stand-in for the Plugin.Settings library (2.x API with generic values): application settings
// kept in a file in the user's local application data, read at first use and written on every
// change.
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
        private static readonly Lazy<ISettings> s_current = new Lazy<ISettings>(() => new FileSettings(DefaultPath()));

        public static ISettings Current => s_current.Value;

        private static string DefaultPath()
        {
            var root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            if (string.IsNullOrEmpty(root))
                root = Path.GetTempPath();
            var name = (System.Reflection.Assembly.GetEntryAssembly() ?? typeof(CrossSettings).Assembly).GetName().Name;
            return Path.Combine(root, name, "settings");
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

        public T GetValueOrDefault<T>(string key, T defaultValue = default(T))
        {
            lock (this)
            {
                string text;
                if (!Values.TryGetValue(key, out text))
                    return defaultValue;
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
