/*
 * Fetches firmware release descriptions from a Firebase realtime database, downloads each listed
 * file as text into a local folder, and records the downloaded release in a cache. The retrieve
 * methods map an AssetReleaseType to a database node and turn the deserialized node into an
 * AssetInfo. That AssetInfo's url list then drives the download loops. ManageAssetsAsync chains
 * these steps: it fetches the Rev E and Raptor final releases, compares their ids with the cached
 * ones, downloads both when either differs, and then runs asset optimization. Cache keys are
 * chosen by list position, so the order of releases in the list matters.
 */
using QuaroFen.ArtemisManager.Interfaces;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using CommonServiceLocator;
using PCLStorage;
using Firebase.Xamarin.Database;

namespace QuaroFen.ArtemisManager.Portable.Services
{
    public class AssetDownloaderFromFirebaseService : IAssetDownloadService
    {
        /// <summary>
        /// Every downloaded file is written here, named from the release's url list, and existing
        /// files are replaced.
        /// </summary>
        private readonly IFolder folder;
        private readonly ICache cacheService;
        /// <summary>
        /// Root url of the database; a new FirebaseClient is built from it on each retrieval.
        /// </summary>
        private readonly string fbDbUrl;
        
        /// <summary>
        /// Positions in the release list that ManageAssetsAsync builds: 0 holds the Rev E final
        /// release and 1 the Raptor final release.
        /// </summary>
        private const int REV_E = 0;
        private const int RAPTOR = 1;

        private class Info
        {
            public string description { get; set; }
            public string notes { get; set; }
            public string tags { get; set; }
            public DateTime uploadedOn { get; set; }
        }

        private class Uploader
        {
            public string email { get; set; }
            public string name { get; set; }
        }

        /// <summary>
        /// Shape of a release node as deserialized from the database; the lower-case property names
        /// match the node's keys.
        /// </summary>
        private class ReleaseInfo
        {
            public bool isUpcoming { get; set; }
            public bool isUpcomingRolled { get; set; }
            public bool isFinal { get; set; }
            public bool isBaseline { get; set; }
            public Info info { get; set; }
            public Uploader uploader { get; set; }
            public List<AssetInfo.UrlInfo> urls { get; set; }
        }

        /// <summary>
        /// Adds the node's id, which becomes AssetInfo.ObjectId and is what ManageAssetsAsync
        /// compares to detect a new release.
        /// </summary>
        private class FinalReleaseInfo : ReleaseInfo
        {
            // Object's id
            public string id { get; set; }
        }

        public AssetDownloaderFromFirebaseService(string fbDbUrl, IFolder folder, ICache cacheService)
        {
            this.fbDbUrl = fbDbUrl;
            this.folder = folder;
            this.cacheService = cacheService;
        }

        /// <summary>
        /// Checks a relative path taken from release data and returns it unchanged. For example,
        /// "fw/boot.hex" passes, while "/boot.hex", "fw//boot.hex", "../boot.hex" and "C:boot.hex"
        /// throw InvalidOperationException.
        /// </summary>
        private static string GetLocalFileName(string name)
        {
            // A colon is rejected anywhere in the name, which excludes drive-qualified paths such
            // as "C:x".
            if (string.IsNullOrEmpty(name) || name.IndexOf(':') >= 0)
                throw new InvalidOperationException("Invalid file name: " + name);
            // Splitting on both separators catches empty segments from leading, trailing or
            // doubled slashes, as well as "." and ".." steps.
            foreach (var segment in name.Split('/', '\\'))
            {
                if (segment.Length == 0 || segment == "." || segment == "..")
                    throw new InvalidOperationException("Invalid file name: " + name);
            }
            return name;
        }

        /// <summary>
        /// Reads one release node and copies its id, flags, info description and urls into an
        /// AssetInfo; no progress is reported. ReleaseName comes from info.description, so the node
        /// is expected to carry an info object.
        /// </summary>
        async Task<AssetInfo> IAssetDownloadService.RetrieveReleaseInfoAsync(IProgress<GenericProgress> progress, AssetReleaseType releaseType)
        {
            var firebase = new FirebaseClient(this.fbDbUrl);
            // The default is the "finalRelease" node, and RaptorFinal is mapped explicitly.
            string releaseLabel = "finalRelease";
            switch (releaseType)
            {
                case AssetReleaseType.RevEUpcoming: releaseLabel = "upcomingRelease"; break;
                case AssetReleaseType.RevEUpcomingRolled: releaseLabel = "upcomingRolledRelease"; break;
                case AssetReleaseType.RaptorFinal: releaseLabel = "RaptorfinalRelease"; break;
            }

            
            FinalReleaseInfo release = null;
            // OnceSingleAsync reads the node a single time rather than subscribing to changes.
            release= await firebase.Child(releaseLabel)
                .OnceSingleAsync<FinalReleaseInfo>();
            
            var assetinfo = new AssetInfo()
            {
                ObjectId = release.id,
                IsFinal = release.isFinal,
                IsUpcoming = release.isUpcoming,
                IsUpcomingRolled = release.isUpcomingRolled,
                ReleaseName = release.info.description,
                FileUrls = release.urls
            };

            return assetinfo;
        }

        /// <summary>
        /// Applies the same type-to-node mapping as RetrieveReleaseInfoAsync to each requested type
        /// in turn, one read after another. Results come back in the order of the requested types,
        /// which callers rely on to tell releases apart by index. A failed read throws, and no
        /// partial list is returned.
        /// </summary>
        async Task<List<AssetInfo>> IAssetDownloadService.RetrieveAllReleaseInfoAsync(IProgress<GenericProgress> progress, List<AssetReleaseType> allreleaseType)
        {
            List<AssetInfo> allAssestInfo = new List<AssetInfo>();
            for (var j = 0; j < allreleaseType.Count; j++)
            {
                var firebase = new FirebaseClient(this.fbDbUrl);
                string releaseLabel = "finalRelease";
                switch (allreleaseType[j])
                {
                    case AssetReleaseType.RevEUpcoming: releaseLabel = "upcomingRelease"; break;
                    case AssetReleaseType.RevEUpcomingRolled: releaseLabel = "upcomingRolledRelease"; break;
                    case AssetReleaseType.RaptorFinal: releaseLabel = "RaptorfinalRelease"; break;
                }

                FinalReleaseInfo release = null;
                release = await firebase.Child(releaseLabel)
                    .OnceSingleAsync<FinalReleaseInfo>();

                var assetinfo = new AssetInfo()
                    {
                        ObjectId = release.id,
                        IsFinal = release.isFinal,
                        IsUpcoming = release.isUpcoming,
                        IsUpcomingRolled = release.isUpcomingRolled,
                        ReleaseName = release.info.description,
                        FileUrls = release.urls
                    };
                allAssestInfo.Add(assetinfo);
            }
            
            return allAssestInfo;
        }

        /// <summary>
        /// Downloads every file of one release, then stores the release under the Rev E cache key.
        /// It returns true once all files are written; any download or write failure propagates as
        /// an exception.
        /// </summary>
        public async Task<bool> DownloadReleaseAsync(IProgress<GenericProgress> progress, AssetInfo info)
        {
            var args = new GenericProgress();
            progress?.Report(args);

            // An empty url list skips the loop, so the percentage is never computed with a zero
            // count.
            int totalCount = info.FileUrls.Count;

            args.MainTitle = "Downloading files ..";
            args.PercentComplete = 0;
            args.IsDeterministic = true;

            int loaded = 0;
            for (int i = 0; i < info.FileUrls.Count; i++)
            {
                // The name is checked before the request, so a bad name throws before anything is
                // fetched or written.
                var fileName = GetLocalFileName(info.FileUrls[i].name);
                var fileContent = String.Empty;
                using (var httpClient = new HttpClient())
                {
                    fileContent = await httpClient.GetStringAsync(info.FileUrls[i].url);
                }

                // Content is read as a string and written back as text, replacing any file of the
                // same name.
                await (await folder.CreateFileAsync(fileName, CreationCollisionOption.ReplaceExisting))
                    .WriteAllTextAsync(fileContent);

                if (progress != null)
                {
                    // Uses integer division: with 3 files the reports are 33, 66 and 100 percent.
                    // The counter only advances when progress is non-null, which is also the only
                    // place it is read.
                    args.PercentComplete = (++loaded * 100) / totalCount;
                    progress.Report(args);
                }
            }

            // Stamped after all files are written and before the info is cached.
            info.DownloadedOn = DateTime.UtcNow;
            await cacheService.InsertObject<AssetInfo>("Current-Asset-Release-Info", info);
            await cacheService.GetAllObjects<AssetInfo>();
            return true;
        }
        /// <summary>
        /// Downloads the final releases whose ID differs from the cached ones, rebuilds the
        /// firmware records and sends "FWDownloadedDone"; a failure marks the download as
        /// interrupted on the device context, so that it can be retried.
        /// </summary>
        public async Task<bool> ManageAssetsAsync()
        {
            var deviceContext = QuaroFen.ArtemisManager.Mvvm.IoC.Get<DeviceContext>();
            try
            {
                // Requested as RevEFinal then RaptorFinal so that index REV_E is Rev E and the
                // next index is Raptor, matching the cache keys that DownloadAllReleaseAsync
                // chooses by index.
                var releases = await ((IAssetDownloadService)this).RetrieveAllReleaseInfoAsync(null,
                    new List<AssetReleaseType> { AssetReleaseType.RevEFinal, AssetReleaseType.RaptorFinal });
                var current = await cacheService.GetObject<AssetInfo>("Current-Asset-Release-Info");
                var currentRaptor = await cacheService.GetObject<AssetInfo>("Current-Asset-Raptor-Release-Info");
                // A missing cache entry gives a null id, which differs from any fetched id, so a
                // first run always downloads. Both releases are downloaded again even when only
                // one id changed.
                if (current?.ObjectId != releases[REV_E].ObjectId || currentRaptor?.ObjectId != releases[REV_E + 1].ObjectId)
                {
                    await DownloadAllReleaseAsync(null, releases);
                }
                // Runs on every pass that reaches this point, whether or not anything was
                // downloaded.
                await QuaroFen.ArtemisManager.Mvvm.IoC.Get<IAssetOptimizationService>().OptimizeAsync(null);
            }
            catch (Exception)
            {
                // The catch covers fetching, cache reads, downloading and optimization alike, and
                // "FWDownloadedDone" is not sent on this path.
                deviceContext.IsFWDownloadInterrupted = true;
                return false;
            }
            deviceContext.IsFWDownloadInterrupted = false;
            QuaroFen.ArtemisManager.Mvvm.IoC.Get<GalaSoft.MvvmLight.Messaging.IMessenger>().Send("FWDownloadedDone");
            return true;
        }

        /// <summary>
        /// Downloads the files of each release in list order and caches each release by its
        /// position: index 0 goes to the Rev E key and every other index to the Raptor key.
        /// </summary>
        public async Task<bool> DownloadAllReleaseAsync(IProgress<GenericProgress> progress, List<AssetInfo> infos)
        {
            var args = new GenericProgress();
            progress?.Report(args);

            for (int k = 0; k < infos.Count; k++)
            {
                AssetInfo info;
                info = infos[k];
                int totalCount = info.FileUrls.Count;

                // Progress restarts at 0 for each release, so the percentage describes only the
                // release currently being downloaded.
                args.MainTitle = "Downloading files ..";
                args.PercentComplete = 0;
                args.IsDeterministic = true;

                int loaded = 0;
                for (int i = 0; i < info.FileUrls.Count; i++)
                {
                    var fileName = GetLocalFileName(info.FileUrls[i].name);
                    var fileContent = String.Empty;
                    using (var httpClient = new HttpClient())
                    {
                        fileContent = await httpClient.GetStringAsync(info.FileUrls[i].url);
                    }

                    await (await folder.CreateFileAsync(fileName, CreationCollisionOption.ReplaceExisting))
                        .WriteAllTextAsync(fileContent);
                    if (progress != null)
                    {
                        args.PercentComplete = (++loaded * 100) / totalCount;
                        progress.Report(args);
                    }
                    // Updated after each file, so the stamp ends as the time of the last file
                    // written; a release with no urls keeps whatever DownloadedOn it already had.
                    info.DownloadedOn = DateTime.UtcNow;
                }
                if (k == REV_E)
                {
                    await cacheService.InsertObject<AssetInfo>("Current-Asset-Release-Info", info);
                }
                else
                {
                    await cacheService.InsertObject<AssetInfo>("Current-Asset-Raptor-Release-Info", info);
                }
            }
            await cacheService.GetAllObjects<AssetInfo>();
            return true;
        }

    }
}
