using System;
using System.Collections.Generic;
using System.Linq;

namespace QuaroFen.Smartcard.Reader.Artemis.Configuration.Readers
{
    /// <summary>
    /// Turns a data source into configuration items. Callers can check a source with IsSourceValid
    /// before calling Read, and can use SupportedExtensions to choose which reader to use for a
    /// given file type. The identifier is a plain string because the source need not be a file
    /// path.
    /// </summary>
    public interface IConfigReader
    {
        /// <summary>
        /// Reads a data source to turn it into a list of configuration items usable by the configuration framework.
        /// The source does not have to be a file.
        /// </summary>
        /// <param name="identifier">Data source to be read.</param>
        /// <returns>The enumeration of configuration items found in the data source.</returns>
        IEnumerable<ConfigurationItem> Read(String identifier);

        /// <summary>
        /// Provides the accepted extensions for conversion and their description.
        /// </summary>
        IDictionary<String, String> SupportedExtensions { get; }

        /// <summary>
        /// Allows to be sure the identifier is a valid data source for the reader.
        /// </summary>
        /// <param name="identifier">Identifier to be checked.</param>
        /// <returns>true if the reader is able to retrieve data from this identifier, false otherwise.</returns>
        Boolean IsSourceValid(String identifier);
    }
}
