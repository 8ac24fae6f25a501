/*
 * Builds one shared asynchronous Polly retry policy for micro service calls the first time it is
 * read, then returns that same instance on every later read.
 */
using QuaroFen.ArtemisManager.Portable.Exceptions;
using Polly;
using System;

namespace QuaroFen.ArtemisManager.Portable.Helpers
{
    public class PolicyUtilities
    {
        static Policy _microServiceConnectivityPolicy;

        public static Policy MicroServiceConnectivityPolicy
        {
            get
            {
                if (_microServiceConnectivityPolicy == null)
                {
                    // Only these two exceptions cause a retry. The three delays allow at most
                    // three retries, after waits of 1, 2 and then 3 seconds.
                    _microServiceConnectivityPolicy = Policy.Handle<NetworkNotAvailableException>()
                        .Or<MicroServiceNotReachableException>()
                        .WaitAndRetryAsync(new[] { TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(2), TimeSpan.FromSeconds(3) });
                }

                return _microServiceConnectivityPolicy;
            }
        }
    }
}
