using System;
namespace QuaroFen.FileReaders.Nini {
    /// <summary>
    /// Custom Attribute Class. Allows you to specify key/value pairs for Config Source files.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ConfigPathAttribute : Attribute {

        /// <summary>
        /// Section used when an attribute gives none.
        /// </summary>
        private const string DEFAULT_SECTION = "Global";

        /// <summary>
        /// Gets or sets the file name section.
        /// Defaults to Global.
        /// </summary>
        public string Section { get; set; }

        /// <summary>
        /// Gets or sets the file key.
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// Gets or sets the default value of the setting.
        /// </summary>
        public object DefaultValue { get; set; }

        /// <summary>
        /// Base constructor.
        /// </summary>
        public ConfigPathAttribute() {
            // Key is left null so the loader falls back to the property name.
            Section = DEFAULT_SECTION;
        }
    }
}
