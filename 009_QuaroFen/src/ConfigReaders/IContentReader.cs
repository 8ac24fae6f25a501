/*
 * Fetches a resource's text content asynchronously and reports which reader kind it is.
 */
using System.Threading.Tasks;

namespace QuaroFen.ConfigReaders
{
    public interface IContentReader
    {
        ConfigReaderType ConfigReaderType { get; }

        Task<string> GetContentAsync(string resourcePath);
    }
}
