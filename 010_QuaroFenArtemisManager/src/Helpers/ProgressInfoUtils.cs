/*
 * Builds progress strings for a firmware transfer, including an estimate of the time remaining.
 */
using System;

namespace QuaroFen.ArtemisManager.Helpers
{
    public static class ProgressInfoUtils
    {
        public static string FromMsToMinSecString(long ellapsedTimeInMs)
        {
            // Integer division truncates, so 125999 ms gives 125 s, which is 2 min 5 s. Under a
            // minute, only seconds are shown.
            var ttrimestamp = ellapsedTimeInMs / 1000L;

            var minutes = ttrimestamp / 60L;
            var secondes = ttrimestamp % 60L;
            if (minutes > 0)
                return $"{minutes}{ResX.AppResources.Min} {secondes}{ResX.AppResources.Sec}";
            else
                return $"{secondes}{ResX.AppResources.Sec}";
        }

        public static string ComputeProgressInformationString(long transferStartTime, long currentTotalTransferedBytes, int remainingNumberOfBytesToTransfer, int currentRecordIndex, int firmwareRecordsCount)
        {

            if (currentTotalTransferedBytes > 0)
            {
                // Remaining time is the elapsed ms per byte so far times the bytes left. For
                // example, 2000 ms for 1000 bytes with 3000 left gives 6000 ms. transferStartTime
                // must be an Environment.TickCount reading.
                var computedEstimatedTransferTime = ((float)(Environment.TickCount - transferStartTime) / (float)currentTotalTransferedBytes) * remainingNumberOfBytesToTransfer;
                return $"{ResX.AppResources.Packet} {currentRecordIndex + 1} {ResX.AppResources.Of} {firmwareRecordsCount} ({FromMsToMinSecString((long)computedEstimatedTransferTime)})";
            }
            else
            {
                return $"{ResX.AppResources.Packet} {currentRecordIndex + 1} {ResX.AppResources.Of} {firmwareRecordsCount}";
            }
        }
    }
}
