// Stand-in for the Nini configuration library (no registry serves it): the members that
// 017's SettingsLoader calls, reading Nini's XML files
// (<Nini><Section Name=".."><Key Name=".." Value=".." /></Section></Nini>).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace Nini.Config
{
    /// <summary>A set of named configuration sections.</summary>
    public interface IConfigSource
    {
        ConfigCollection Configs { get; }
    }

    /// <summary>One section: named keys with string values.</summary>
    public interface IConfig
    {
        string Name { get; }

        string Get(string key, string defaultValue);

        int GetInt(string key, int defaultValue);

        bool GetBoolean(string key, bool defaultValue);
    }

    /// <summary>The sections of a source; an absent name gives null.</summary>
    public class ConfigCollection
    {
        private readonly Dictionary<string, IConfig> configs = new Dictionary<string, IConfig>();

        public IConfig this[string name] => name != null && configs.TryGetValue(name, out var config) ? config : null;

        internal void Add(IConfig config) => configs[config.Name] = config;

        /// <summary>Adds an empty section of that name and returns it.</summary>
        public IConfig Add(string name)
        {
            var config = new ConfigBase(name);
            Add(config);
            return config;
        }
    }

    /// <summary>A section read from an XML source.</summary>
    public class ConfigBase : IConfig
    {
        private readonly Dictionary<string, string> keys = new Dictionary<string, string>();

        public ConfigBase(string name)
        {
            Name = name;
        }

        public string Name { get; }

        internal void Set(string key, string value) => keys[key] = value;

        public string Get(string key, string defaultValue) => keys.TryGetValue(key, out var value) ? value : defaultValue;

        public int GetInt(string key, int defaultValue)
        {
            var value = Get(key, null);
            return value == null ? defaultValue : int.Parse(value, CultureInfo.InvariantCulture);
        }

        public bool GetBoolean(string key, bool defaultValue)
        {
            var value = Get(key, null);
            if (value == null)
                return defaultValue;

            switch (value.Trim().ToLowerInvariant())
            {
                case "true": case "yes": case "on": case "1":
                    return true;
                case "false": case "no": case "off": case "0":
                    return false;
                default:
                    throw new ArgumentException("Value is not a boolean: " + value);
            }
        }
    }

    /// <summary>Reads the sections of a Nini XML file.</summary>
    public class XmlConfigSource : IConfigSource
    {
        public XmlConfigSource(string path)
        {
            var document = new XmlDocument();
            document.Load(path);

            foreach (XmlElement section in document.SelectNodes("/Nini/Section"))
            {
                var config = new ConfigBase(section.GetAttribute("Name"));
                foreach (XmlElement key in section.SelectNodes("Key"))
                    config.Set(key.GetAttribute("Name"), key.GetAttribute("Value"));
                Configs.Add(config);
            }
        }

        public ConfigCollection Configs { get; } = new ConfigCollection();
    }
}
