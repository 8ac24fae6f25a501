/*
 * Declares an asynchronous string store keyed by string, with get, put and remove operations.
 */
using System.Threading.Tasks;

namespace QuaroFen.ArtemisManager.Interfaces
{
    public interface ICriticalInfoCache
    {
        Task<string> GetValueAsync(string key);
        Task PutValueAsync(string key, string value);
        Task RemoveValueAsync(string key);
    }
}
