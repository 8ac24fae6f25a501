// Stand-in for the Xamarin.Essentials preferences and secure storage (the served package only
// throws off a device): key/value pairs kept in files in the user's application data folder,
// read at first use and written on every change.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    internal class KeyValueFile
    {
        private readonly string m_fileName;
        private string m_path;
        private Dictionary<string, string> m_values;

        public KeyValueFile(string fileName)
        {
            m_fileName = fileName;
        }

        public string Get(string key)
        {
            lock (this)
            {
                string value;
                return Values.TryGetValue(key, out value) ? value : null;
            }
        }

        public void Set(string key, string value)
        {
            lock (this)
            {
                if (value == null)
                    Values.Remove(key);
                else
                    Values[key] = value;
                Directory.CreateDirectory(Path.GetDirectoryName(m_path));
                var lines = new List<string>();
                foreach (var pair in Values)
                    lines.Add(Escape(pair.Key) + "\t" + Escape(pair.Value));
                File.WriteAllLines(m_path, lines);
            }
        }

        private Dictionary<string, string> Values
        {
            get
            {
                var path = Path.Combine(FileSystem.AppDataDirectory, m_fileName);
                if (m_values == null || path != m_path)
                {
                    m_path = path;
                    m_values = new Dictionary<string, string>();
                    if (File.Exists(m_path))
                    {
                        foreach (var line in File.ReadAllLines(m_path))
                        {
                            var tab = line.IndexOf('\t');
                            if (tab > 0)
                                m_values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
                        }
                    }
                }
                return m_values;
            }
        }

        private static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

        private static string Unescape(string s)
        {
            var result = new System.Text.StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    var c = s[++i];
                    result.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
                }
                else
                {
                    result.Append(s[i]);
                }
            }
            return result.ToString();
        }
    }

    public static class Preferences
    {
        private static readonly KeyValueFile s_file = new KeyValueFile("preferences");

        public static bool Get(string key, bool defaultValue)
        {
            var value = s_file.Get(key);
            return value == null ? defaultValue : bool.Parse(value);
        }

        public static void Set(string key, bool value)
        {
            s_file.Set(key, value.ToString());
        }
    }

    public static class SecureStorage
    {
        /// <summary>
        /// Values are kept in this file as plain text, the same as Preferences; the library
        /// encrypts them with the platform's key store.
        /// </summary>
        private static readonly KeyValueFile s_file = new KeyValueFile("securestorage");

        public static Task<string> GetAsync(string key)
        {
            return Task.FromResult(s_file.Get(key));
        }

        public static Task SetAsync(string key, string value)
        {
            if (value == null)
                throw new ArgumentNullException(nameof(value));
            s_file.Set(key, value);
            return Task.FromResult(true);
        }
    }
}
