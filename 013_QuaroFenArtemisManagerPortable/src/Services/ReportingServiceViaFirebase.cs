/*
 * Reports inspection, template, firmware-upgrade and incident events to a storage backend,
 * stamping each with the device's position first. Incidents are stored inline, and the caller
 * waits until the store succeeds. The other three kinds each go onto their own blocking queue,
 * drained by one background worker started on the first event of that kind. All stores share one
 * policy that retries forever, one second apart, logging each failure.
 */
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using Polly;
using Plugin.Geolocator.Abstractions;
using Plugin.Connectivity.Abstractions;
using Plugin.Logging.Abstractions;
using QuaroFen.ArtemisManager.Portable.Models;

namespace QuaroFen.ArtemisManager.Portable.Services
{
    public class ReportingServiceViaFirebase: IReportingService
    {
        private readonly Policy _policy;
        private readonly IGeolocator _geoLocator;
        private readonly IStorageBackendService _storageService;
        /// <summary>
        /// The queues are never marked complete, so each worker's consuming loop keeps waiting for
        /// new items for the life of the service.
        /// </summary>
        private readonly BlockingCollection<AppliedTemplateInfo> _appliedTemplateInfoQueue;
        private readonly BlockingCollection<InspectionInfo> _readerInfoQueue;
        private readonly BlockingCollection<FirmwareUpgradeInfo> _upgradeInfoQueue;
        private bool _appliedTemplateInfoWorkerStarted;
        private bool _inspectionInfoWorkerStarted;
        private bool _firmwareUpgradeWorkerStarted;

        /// <summary>
        /// This position is reported when geolocation is off or unavailable, when the lookup
        /// throws, or when it returns no position.
        /// </summary>
        private readonly GeoLocationInfo _nullLocationInfo;

        public ReportingServiceViaFirebase(IStorageBackendService storageService, IGeolocator geoLocator, ILogService logService)
        {
            _nullLocationInfo = new GeoLocationInfo(0.0, 0.0);
            _storageService = storageService;
            _geoLocator = geoLocator;
            _appliedTemplateInfoQueue = new BlockingCollection<AppliedTemplateInfo>();
            _readerInfoQueue = new BlockingCollection<InspectionInfo>();
            _upgradeInfoQueue = new BlockingCollection<FirmwareUpgradeInfo>();

            // Retries any exception indefinitely with a fixed 1000 ms wait, so a store that keeps
            // failing never surfaces an error to the caller. Each failure is passed to the log
            // service before the wait.
            _policy = Policy
                         .Handle<Exception>()
                         .WaitAndRetryForeverAsync(
                              attempt =>
                             {
                                 return TimeSpan.FromMilliseconds(1000);
                             },
                               (exception, calculatedWaitDuration) =>
                               {
                                   logService.Exception(nameof(ReportingServiceViaFirebase), exception);
                               });
        }

        /// <summary>
        /// Reads the position only when geolocation is both enabled and available, waiting on the
        /// locator with a 2000 timeout.
        /// </summary>
        private async Task<GeoLocationInfo> GetGeolocation()
        {
            if (_geoLocator.IsGeolocationEnabled && _geoLocator.IsGeolocationAvailable)
            {
                try
                {
                    // A thrown error and a null position both fall through to the zero location,
                    // so callers never fail here.
                    var position = await _geoLocator.GetPositionAsync(2000);
                    if (position != null)
                    {
                        return new GeoLocationInfo(position.Longitude, position.Latitude);
                    }
                }
                catch (Exception)
                {
                    // Do nothing
                }
            }
            return _nullLocationInfo;
        }

        public async Task SendInspectionIncidentEventAsync(InspectionIncidentInfo incidentInfo)
        {
            // Manual event send
            var inspectionInfo = incidentInfo.InspectionInfo;

            var geoInfo = await GetGeolocation();

            inspectionInfo.GeoLocationInfo = geoInfo;

            // This await does not complete until a store attempt succeeds, because the policy
            // retries without limit.
            await _policy.ExecuteAsync(async () =>
            {
                await _storageService.AddTaskAsync(incidentInfo);
            });
        }

        public async Task SendTemplateAppliedEvent(AppliedTemplateInfo appliedEventInfo)
        {
            var geoInfo = await GetGeolocation();
            appliedEventInfo.GeoLocationInfo = geoInfo;
            // The event is queued only after its position lookup finishes, so queue order follows
            // lookup completion. The flag is set after the worker starts, and later calls only
            // enqueue.
            _appliedTemplateInfoQueue.Add(appliedEventInfo);
            if (!_appliedTemplateInfoWorkerStarted)
            {
                RunTemplateAppliedEventWorker();
                _appliedTemplateInfoWorkerStarted = true;
            }
        }

        public async Task SendInspectionEvent(InspectionInfo inspectionInfo)
        {
            var geoInfo = await GetGeolocation();
            inspectionInfo.GeoLocationInfo = geoInfo;
            _readerInfoQueue.Add(inspectionInfo);

            if (!_inspectionInfoWorkerStarted)
            {
                RunInspectionEventWorker();
                _inspectionInfoWorkerStarted = true;
            }
        }

        public async Task SendFirmwareUpgradeEvent(FirmwareUpgradeInfo upgradeInfo)
        {
            var geoInfo = await GetGeolocation();
            upgradeInfo.GeoLocationInfo = geoInfo;
            _upgradeInfoQueue.Add(upgradeInfo);

            if (!_firmwareUpgradeWorkerStarted)
            {
                RunUpgradeEventWorker();
                _firmwareUpgradeWorkerStarted = true;
            }
        }
        private void RunUpgradeEventWorker()
        {
            // The task from Task.Run is not kept, so nothing observes the worker finishing or
            // faulting.
            Task.Run(async () => {
                // Items are stored one at a time in queue order. While one item keeps failing, the
                // endless retry holds back everything queued behind it.
                foreach (var workItem in _upgradeInfoQueue.GetConsumingEnumerable())
                {
                    await _policy.ExecuteAsync(async () => {
                        await _storageService.AddTaskAsync(workItem);
                    });
                }
            });
        }
        private void RunInspectionEventWorker()
        {
            Task.Run(async () => {
                foreach (var workItem in _readerInfoQueue.GetConsumingEnumerable())
                {
                    await _policy.ExecuteAsync(async () => {
                        await _storageService.AddTaskAsync(workItem);
                    });
                }
            });
        }

        private void RunTemplateAppliedEventWorker()
        {
            Task.Run(async () => {
                // this will checks appliedevent info queue
                foreach (var workItem in _appliedTemplateInfoQueue.GetConsumingEnumerable())
                {
                    await _policy.ExecuteAsync(async () => {
                        await _storageService.AddTaskAsync(workItem);
                    });
                }
            });
        }
    }
}
