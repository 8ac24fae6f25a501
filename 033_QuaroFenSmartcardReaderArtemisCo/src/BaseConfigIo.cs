using System;
using System.Collections.Generic;
using System.IO;
using QuaroFen;

namespace QuaroFen.Smartcard.Reader.Artemis.Configuration
{
    /// <summary>
    /// Defines the interface for configuration Input/Output
    /// </summary>
    public abstract class BaseConfigIo
    {
        /// <summary>
        /// Configuration version Contains a valid configuration version
        /// </summary>
        /// <summary>Folder of the configuration files: the folder of this assembly.</summary>
        protected static readonly string DATA_FOLDER = Path.GetDirectoryName(typeof(BaseConfigIo).Assembly.Location);

        private string version;

        /// <summary>
        /// When true, validateMib accepts any MIB identifier.
        /// </summary>
        private bool ignoreVersion;

        protected List<string> supportedVersions;

        protected Dictionary<string, string> supportedExtensions;

        /// <summary>
        /// Only VERSION_MIB_4_1 is registered here, so Version can be set only to that value unless
        /// a subclass adds more to supportedVersions before setting it.
        /// </summary>
        internal BaseConfigIo()
        {
            supportedVersions = new List<string>();
            supportedVersions.Add(MobileIdConfigurator.VERSION_MIB_4_1);
            supportedExtensions = new Dictionary<string, string>();

            this.Version = MobileIdConfigurator.VERSION_MIB_4_1;
        }

        public string Version
        {
            get
            {
                // Reading Version throws if no version has been stored; the constructor sets one,
                // so this fires only if the field is cleared.
                Guard.Against<System.InvalidOperationException>(string.IsNullOrEmpty(version), "Invalid Configurator version");
                return version;
            }
            set
            {
                // Rejects any value not in supportedVersions, so subclasses must register a
                // version before assigning it.
                Guard.Against<System.ArgumentException>(!supportedVersions.Contains(value), string.Format("Unsupported configurator version: {0}", value));
                this.version = value;
            }
        }

        /// <summary>
        /// Dictionary of supported extensions. The keys are not case 
        /// sensitive and should start with a dot (E.G. "xml", ".idz" ...)
        /// <example>Add(".xcf", string description)</example>
        /// <remarks>See <see cref="Dictionary{TKey,TValue}"/></remarks>
        /// </summary>
        public virtual IDictionary<string, string> SupportedExtensions
        {
            get
            {
                return supportedExtensions;
            }
        }

        /// <summary>
        /// Controls whether or not the version system will be used or ignored
        /// True - ignore version, False - Use version
        /// </summary>
        public bool IgnoreVersion
        {
            get { return ignoreVersion; }
            set { ignoreVersion = value; }
        }

        /// <summary>
        /// Checks if the identified source is a configuration file that can be handled.
        /// This default implementation checks if the identifier is pointing to an existing file and if its extension is supported by
        /// the <see cref="BaseConfigIo"/>.
        /// For more exotic implementations, please override this function and perform all validation(s) for the source type.
        /// </summary>
        /// <param name="identifier">Identifier of the configuration source. It can be a path to a file, an URL...</param>
        /// <returns>true if the source extension is supported</returns>
        public virtual bool IsSourceValid(string identifier)
        {
            // The extension from FileInfo includes the leading dot, so dictionary keys must
            // include it too. The dictionary is built with the default comparer, so the match is
            // case sensitive.
            FileInfo fi = new FileInfo(identifier);
            return fi.Exists && supportedExtensions.ContainsKey(fi.Extension);
        }

        /// <summary>
        /// Compares the provided MIB identifier with the actual one.
        /// Throws NotSupportedException if they do not match
        /// </summary>
        /// <param name="actualMib"></param>
        protected void validateMib(string actualMib)
        {
            // The comparison is ordinal and exact; a null actualMib also fails unless versions are
            // ignored.
            if (!ignoreVersion && actualMib != this.Version)
                throw new NotSupportedException("MIB Version Mismatch");
        }

    }
}
