/*
 * Saves, reads and removes cached firmware and board details in the local blob cache. Each public
 * method passes its fixed key to one of three private helpers, so each component is a single entry
 * that a new save overwrites. The constructor sets the static BlobCache.ApplicationName before
 * taking BlobCache.LocalMachine. AppCacheService sets the same static, so constructing either
 * class with a different name changes it for both.
 */
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Akavache;
using QuaroFen.ArtemisManager.Interfaces;
using QuaroFen.ArtemisManager.Models;

namespace QuaroFen.ArtemisManager.Portable.Services
{
    /// <summary>
    /// Keeps the firmware and board details read from the last reader in the persistent blob cache
    /// of the application named in the constructor, one entry per component. A component with no
    /// entry reads as null.
    /// </summary>
    public class FirmwareInfoLocalCache : IFirmwareInfoLocalCache
    {
        /// <summary>
        /// The keys must stay distinct and unchanged, or entries saved earlier can no longer be
        /// found.
        /// </summary>
        private const string SamFirmwareInfoKey = "Cached-Sam-Firmware-Info";
        private const string ResidentSamVersionInfoKey = "Cached-Resident-Sam-Version-Info";
        private const string CoreFirmwareInfoKey = "Cached-Core-Firmware-Info";
        private const string SmartModuleFirmwareInfoKey = "Cached-Smart-Module-Firmware-Info";
        private const string CoreBoardInfoKey = "Cached-Core-Board-Info";

        private readonly IBlobCache _cache;

        public FirmwareInfoLocalCache(string applicationName)
        {
            // Set first because the location of LocalMachine depends on the application name.
            BlobCache.ApplicationName = applicationName;
            _cache = BlobCache.LocalMachine;
        }

        public Task SaveSamFirmwareInfoInLocalCache(CachedSamInfo cachedSamInfo) => Save(SamFirmwareInfoKey, cachedSamInfo);

        public Task<CachedSamInfo> GetSamFirmwareInfoFromLocalCache() => Get<CachedSamInfo>(SamFirmwareInfoKey);

        public Task RemoveSamFirmwareInfoFromLocalCache() => Remove(SamFirmwareInfoKey);

        public Task SaveResidentSAMVersionInfoInLocalCache(ResidentSAMVersionInfo residentSamVersion) => Save(ResidentSamVersionInfoKey, residentSamVersion);

        public Task<ResidentSAMVersionInfo> GetResidentSAMVersionInfoFromLocalCache() => Get<ResidentSAMVersionInfo>(ResidentSamVersionInfoKey);

        public Task RemoveResidentSAMVersionInfoFromLocalCache() => Remove(ResidentSamVersionInfoKey);

        public Task SaveCoreFirmwareInfoInLocalCache(CachedCoreInfo cachedCoreInfo) => Save(CoreFirmwareInfoKey, cachedCoreInfo);

        public Task<CachedCoreInfo> GetCoreFirmwareInfoFromLocalCache() => Get<CachedCoreInfo>(CoreFirmwareInfoKey);

        public Task SaveSmartModuleFirmwareInfoInLocalCache(CachedSmartModuleInfo cachedSmartModuleInfo) => Save(SmartModuleFirmwareInfoKey, cachedSmartModuleInfo);

        public Task<CachedSmartModuleInfo> GetSmartModuleFirmwareInfoFromLocalCache() => Get<CachedSmartModuleInfo>(SmartModuleFirmwareInfoKey);

        public Task SaveCoreBoardInfoInLocalCache(CachedCoreBoardInfo cachedCoreBoardInfo) => Save(CoreBoardInfoKey, cachedCoreBoardInfo);

        public Task<CachedCoreBoardInfo> GetCoreBoardInfoFromLocalCache() => Get<CachedCoreBoardInfo>(CoreBoardInfoKey);

        public Task RemoveCoreBoardInfoFromLocalCache() => Remove(CoreBoardInfoKey);

        private async Task Save<T>(string key, T value)
        {
            // Replaces any entry under the same key.
            await _cache.InsertObject(key, value);
        }

        /// <summary>
        /// The class constraint lets null stand for a missing entry.
        /// </summary>
        private async Task<T> Get<T>(string key) where T : class
        {
            try
            {
                // An entry that was never saved or was removed throws KeyNotFoundException, which
                // is turned into null below.
                return await _cache.GetObject<T>(key);
            }
            catch (KeyNotFoundException)
            {
                return null;
            }
        }

        private async Task Remove(string key)
        {
            // After invalidation, Get on this key returns null.
            await _cache.Invalidate(key);
        }
    }
}
