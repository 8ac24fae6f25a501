using System;
using System.Collections.Generic;

namespace QuaroFen.Smartcard.Reader.Artemis.Configuration.Writers
{
    /// <summary>
    /// Writes configuration items to a destination named by a string. Save replaces any existing
    /// content rather than appending to it. SupportedExtensions maps each extension to its
    /// description, so a caller can pick the writer for a target file type.
    /// </summary>
    public interface IConfigWriter
    {
        /// <summary>
        /// Saves the supported configuration items to a data source, be it a file or something else. 
        /// Will overwrite the file if it already exists.
        /// </summary>
        /// <param name="items">Enumeration of configuration items to be saved.</param>
        /// <param name="filename">Path to the file or data source where to save.</param>
        void Save(IEnumerable<ConfigurationItem> items, String filename);

        /// <summary>
        /// Provides the accepted extensions for conversion and their description.
        /// </summary>
        IDictionary<String, String> SupportedExtensions { get; }
    }
}
