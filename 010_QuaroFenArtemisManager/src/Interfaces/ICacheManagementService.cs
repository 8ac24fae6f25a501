/*
 * Per-reader cache keyed by a final engine ID plus a CacheKey category. Values are stored as a
 * params string array and read back as hex strings or as byte arrays. Bootload SNMP messages have
 * their own store and fetch pair.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using QuaroFen.ArtemisManager.Models;

namespace QuaroFen.ArtemisManager.Interfaces
{
    public interface ICacheManagementService
    {
        Task CacheBootloadSNMPMessages(string finalEngineId);
        Task<Dictionary<string, string>> GetBootloadSNMPMessages(string finalEngineId);

        Task<bool> SetCache(string finalEngineId, CacheKey cacheKey, params string[] values);
        Task<List<string>> GetCacheAsHexStringList(string finalEngineId, CacheKey cacheKey);
        Task<List<byte[]>> GetCacheAsByteArrayList(string finalEngineId, CacheKey cacheKey);
        Task<bool> DeleteCache(string finalEngineId, CacheKey cacheKey);
    }
}
