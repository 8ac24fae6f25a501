/*
 * Implements ICriticalInfoCache over an ICache, storing, reading and removing string values by
 * key. Each method only awaits the matching cache call, so behaviour for missing keys comes from
 * that cache.
 */
using System;
using System.Threading.Tasks;
using QuaroFen.ArtemisManager.Interfaces;

namespace QuaroFen.ArtemisManager.Services
{
    public class LocalCriticalInfoCacheService : ICriticalInfoCache
    {
        /// <summary>
        /// Set once in the constructor and used by all three methods.
        /// </summary>
        ICache _cacheService;

        public LocalCriticalInfoCacheService(ICache cacheService)
        {
            _cacheService = cacheService;
        }

        public async Task<String> GetValueAsync(String key)
        {
            return await _cacheService.GetObject<String>(key);
        }

        public async Task PutValueAsync(String key, String value)
        {
            await _cacheService.InsertObject<String>(key, value);
        }

        public async Task RemoveValueAsync(String key)
        {
            await _cacheService.RemoveObject(key);
        }
    }
}
