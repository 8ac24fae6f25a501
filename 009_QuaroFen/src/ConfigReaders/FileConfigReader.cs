/*
 * Reads a local file's full text synchronously and returns it as an already completed task.
 */
using System.IO;
using System.Threading.Tasks;

namespace QuaroFen.ConfigReaders
{
    public class FileConfigReader : IContentReader
    {
        public ConfigReaderType ConfigReaderType => ConfigReaderType.File;

        /// <summary>
        /// Read errors throw from the call itself, not from the returned task.
        /// </summary>
        public Task<string> GetContentAsync(string resourcePath) => Task.FromResult(File.ReadAllText(resourcePath));
    }
}
