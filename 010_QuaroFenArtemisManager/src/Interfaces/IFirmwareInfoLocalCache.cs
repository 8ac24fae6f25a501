/*
 * Declares asynchronous save, get and remove operations for cached firmware and board information,
 * one group per model type: SAM info, resident SAM version, core firmware, smart module firmware
 * and core board info. Core firmware and smart module firmware have only save and get, with no
 * remove declared for them.
 */
using QuaroFen.ArtemisManager.Models;
using System.Threading.Tasks;

namespace QuaroFen.ArtemisManager.Interfaces
{
    public interface IFirmwareInfoLocalCache
    {
        Task SaveSamFirmwareInfoInLocalCache(CachedSamInfo cachedSamInfo);
        Task<CachedSamInfo> GetSamFirmwareInfoFromLocalCache();
        Task RemoveSamFirmwareInfoFromLocalCache();
        Task SaveResidentSAMVersionInfoInLocalCache(ResidentSAMVersionInfo residentSamVersion);
        Task<ResidentSAMVersionInfo> GetResidentSAMVersionInfoFromLocalCache();
        Task RemoveResidentSAMVersionInfoFromLocalCache();
        Task SaveCoreFirmwareInfoInLocalCache(CachedCoreInfo cachedCoreInfo);
        Task<CachedCoreInfo> GetCoreFirmwareInfoFromLocalCache();
        Task SaveSmartModuleFirmwareInfoInLocalCache(CachedSmartModuleInfo cachedSmartModuleInfo);
        Task<CachedSmartModuleInfo> GetSmartModuleFirmwareInfoFromLocalCache();
        Task SaveCoreBoardInfoInLocalCache(CachedCoreBoardInfo cachedCoreBoardInfo);
        Task<CachedCoreBoardInfo> GetCoreBoardInfoFromLocalCache();
        Task RemoveCoreBoardInfoFromLocalCache();
    }
}
