#pragma warning disable 1591 //disables warnings for xml-documentation being missing.

using System;
using System.IO;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Nini.Config;

namespace QuaroFen.FileReaders.Nini {

    /// <summary>
    /// A static utility class for providing settings loading from file.
    /// </summary>
    public class SettingsLoader {

        #region Properties

        // cache for faster explicit mapping retrieval
        private static Hashtable propertyCache = new Hashtable();
        #endregion

        #region Methods

        /// <summary>
        /// Loads a new instance of a settings type from the provided file.
        /// </summary>
        /// <typeparam name="T">The type to create from source data.</typeparam>
        /// <param name="filePath">The source xml file to read from.</param>
        /// <returns>Returns an instance of the specified type.</returns>
        public static T Load<T>(string filePath) {
            // A missing path falls back to a file of the same name beside this assembly.
            if (!File.Exists(filePath)) {
                filePath = Path.Combine(SettingsLoader.GetBaseDirectory(), new FileInfo(filePath).Name);
            }
            // An unnamed map for the type takes precedence over its attributes.
            if (QuaroFen.FileReaders.Nini.NiniMapper.IsMapped(typeof(T))) {
                return LoadFromMap<T>(filePath);
            }
            IConfigSource source = new XmlConfigSource(filePath);

            // T needs a public parameterless constructor.
            object settings = Activator.CreateInstance<T>();
            IEnumerable<PropertyInfo> matches = SettingsLoader.FindValidProperties(typeof(T));

            foreach (PropertyInfo prop in matches) {
                // Indexing [0] is safe because FindValidProperties only returns properties
                // carrying the attribute.
                ConfigPathAttribute attrib = (ConfigPathAttribute)prop.GetCustomAttributes(typeof(ConfigPathAttribute), true)[0];

                string keyName = String.IsNullOrEmpty(attrib.Key) ? prop.Name : attrib.Key;

                // Configs[...] returns null when the section is absent, so an empty section is
                // added and the default values apply.
                SetSettingsProperty(settings, prop, source.Configs[attrib.Section] ?? source.Configs.Add(attrib.Section), keyName, attrib.DefaultValue);
            }
            return (T)settings;
        }

        /// <summary>
        /// Loads a new instance of a settings type from the provided file.
        /// </summary>
        /// <typeparam name="T">The type to create from source data.</typeparam>
        /// <param name="filePath">The source xml file to read from.</param>
        /// <param name="name">An optional mapping name to match to, for multi-mapped properties.</param>
        /// <returns>Returns an instance of the specified type.</returns>
        public static T LoadFromMap<T>(string filePath, string name = null) {
            if (!File.Exists(filePath)) {
                filePath = Path.Combine(SettingsLoader.GetBaseDirectory(), new FileInfo(filePath).Name);
            }
            SettingsMap map = QuaroFen.FileReaders.Nini.NiniMapper.GetMap(typeof(T), name);
            IConfigSource source = new XmlConfigSource(filePath);

            object settings = Activator.CreateInstance<T>();
            // Properties are cached per map, so each named map keeps its own property list.
            IEnumerable<PropertyInfo> matches = SettingsLoader.FindMappedProperties(typeof(T), map);

            foreach(PropertyInfo prop in matches){
                Mapping mapping = map.GetMapping(prop);
               
                SetSettingsProperty(settings, prop, source.Configs[mapping.Section] ?? source.Configs.Add(mapping.Section), mapping.Key, mapping.DefaultValue);
            }

            return (T)settings;
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Supports int, bool, string and enum properties; any other type is left at its
        /// constructed value.
        /// </summary>
        private static void SetSettingsProperty(object settings, PropertyInfo property, IConfig config, string key, object defaultValue) {
            object value = null;

            if (property.PropertyType.Equals(typeof(int))) {
                // The default must already be of the property's type; a mismatched boxed value
                // throws InvalidCastException.
                int typedDefault = defaultValue == null ? 0 : (int)defaultValue;
                value = config.GetInt(key, typedDefault);
            } else
                if (property.PropertyType.Equals(typeof(bool))) {
                    bool typedDefault = defaultValue == null ? false : (bool)defaultValue;
                    value = config.GetBoolean(key, typedDefault);
                } else
                    if (property.PropertyType.Equals(typeof(string))) {
                        string typedDefault = defaultValue == null ? String.Empty : (string)defaultValue;
                        value = config.Get(key, typedDefault);
                    } else
                    if (property.PropertyType.IsEnum) {
                        string typedDefault = defaultValue == null ? String.Empty : (string)defaultValue;
                        // Enums are read as description text and converted back; the default is
                        // also given as that text.
                        value = Convert.ChangeType(Util.GetEnumFromDescription(config.Get(key, typedDefault), property.PropertyType), property.PropertyType);
                    }

            if (value != null) {
                property.SetValue(settings, value, null);
            }
        }

        /// <summary>
        /// Caches properties carrying ConfigPathAttribute per type name.
        /// </summary>
        private static IEnumerable<PropertyInfo> FindValidProperties(Type t) {

            // FindMappedProperties shares this cache but keys its entries by map, so the two
            // lists stay apart.
            if(!(propertyCache.Contains(t.ToString()))) {
                var valids = new List<PropertyInfo>();
                var properties = t.GetProperties();

                foreach (PropertyInfo prop in properties) {
                    if (prop.GetCustomAttributes(typeof(ConfigPathAttribute), true).Length > 0) {
                        valids.Add(prop);
                    }
                }
                propertyCache.Add(t.ToString(), valids);
            }

            return (IEnumerable<PropertyInfo>)propertyCache[t.ToString()];
        }

        private static IEnumerable<PropertyInfo> FindMappedProperties(Type t, SettingsMap map) {

            if (!(propertyCache.Contains(map))) {
                var valids = new List<PropertyInfo>();
                var properties = t.GetProperties();

                foreach (PropertyInfo prop in properties) {
                    if (map.IsMapped(prop)) {
                        valids.Add(prop);
                    }
                }
                propertyCache.Add(map, valids);
            }

            return (IEnumerable<PropertyInfo>)propertyCache[map];
        }

        private static string GetBaseDirectory() {
            string codebase = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().CodeBase);
            // CodeBase is a URI; after GetDirectoryName it begins "file:\", which the six removed
            // characters strip.
            if (codebase.StartsWith(@"file:\")) {
                codebase = codebase.Remove(0, 6);
            }
            return codebase;
        }

        #endregion
    }
}
