using System;
using System.Threading.Tasks;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.SupplyChain;
using System.Collections.Generic;


namespace QuaroFen.ArtemisManager.Portable.Interfaces
{
    /// <summary>
    /// Fetches release information and firmware assets from the backend.
    /// </summary>
    public interface IAssetDownloadService
    {
        /// <summary>
        /// Returns false when the download does not complete.
        /// </summary>
        Task<bool> DownloadReleaseAsync(IProgress<GenericProgress> progress, AssetInfo info);

        Task<AssetInfo> RetrieveReleaseInfoAsync(IProgress<GenericProgress> progress, AssetReleaseType releaseType);

        /// <summary>
        /// Returns release information for each requested release type.
        /// </summary>
        Task<List<AssetInfo>> RetrieveAllReleaseInfoAsync(IProgress<GenericProgress> progress, List<AssetReleaseType> allreleaseType);

        

        Task<bool> DownloadAllReleaseAsync(IProgress<GenericProgress> progress, List<AssetInfo> info);

        /// <summary>
        /// Brings the firmware assets up to date (download when the release changed, then the
        /// firmware records) and records on the device context whether that was done or interrupted.
        /// </summary>
        Task<bool> ManageAssetsAsync();
    }
}
