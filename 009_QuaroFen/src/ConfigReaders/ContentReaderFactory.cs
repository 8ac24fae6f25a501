/*
 * Hands out the reader matching a ConfigReaderType from a per-instance list of one file reader and
 * one web reader.
 */
using System.Collections.Generic;
using System.Linq;

namespace QuaroFen.ConfigReaders
{
    public class ContentReaderFactory : IContentReaderFactory
    {
        private readonly IList<IContentReader> _contentReaders = new List<IContentReader>
        {
            new FileConfigReader(),
            new WebConfigReader()
        };

        /// <summary>
        /// Single throws unless exactly one reader in the list has the requested type.
        /// </summary>
        public IContentReader GetContentReader(ConfigReaderType configReaderType) 
            => _contentReaders.Single(cr => cr.ConfigReaderType == configReaderType);
    }
}
