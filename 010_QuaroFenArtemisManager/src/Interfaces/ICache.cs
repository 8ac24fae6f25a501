/*
 * Async key-value store with generic get, insert and remove by string key, and listing of all
 * stored objects of one type.
 */
using System.Threading.Tasks;
using System.Collections.Generic;

namespace QuaroFen.ArtemisManager.Interfaces
{
    public interface ICache
    {
        Task<T> GetObject<T>(string key);
        Task InsertObject<T>(string key, T value);
        Task RemoveObject(string key);
        Task<IEnumerable<T>> GetAllObjects<T>();
    }
}
