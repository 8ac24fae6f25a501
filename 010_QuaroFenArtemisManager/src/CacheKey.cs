/*
 * Cache categories passed to ICacheManagementService, numbered 0 to 2 in declaration order.
 */
using System;
namespace QuaroFen.ArtemisManager
{
    public enum CacheKey : UInt32
    {
        CoreAndSamAndSmartModuleVersionInfo,
        AssembliesLoadingStatus,
        ResidentAssembliesList
    }
}
