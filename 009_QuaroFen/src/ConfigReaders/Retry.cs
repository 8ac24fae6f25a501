using System;
using System.Threading.Tasks;

namespace QuaroFen.ConfigReaders
{
    /// <summary>Runs an operation again after a pause while it fails.</summary>
    public class Retry
    {
        /// <summary>
        /// Awaits <paramref name="operation"/> up to <paramref name="attempts"/> times, waiting
        /// <paramref name="intervalMs"/> between attempts; the last failure is thrown.
        /// </summary>
        public async Task<T> RetryAsync<T>(Func<Task<T>> operation, int intervalMs, int attempts)
        {
            for (var attempt = 1; ; attempt++)
            {
                try
                {
                    return await operation();
                }
                catch (Exception) when (attempt < attempts)
                {
                    await Task.Delay(intervalMs);
                }
            }
        }
    }
}
