/*
 * Seeds secure storage with a fixed key-value table when the service is constructed, then reads
 * that key back on request. The constructor blocks until seeding finishes, so GetSSLKeys can be
 * called right after the service is created.
 */
using QuaroFen.ArtemisManager.Portable.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuaroFen.ArtemisManager.Portable.Services
{
    public class SSLHashKeyService
    {
        private readonly string secureStorageKey = "SSLKEYDDM";
        Dictionary<string, string> environments = new Dictionary<string, string>()
        {
            { "SSLKEYDDM", "C26998F1DBE317CEF8751EAE2DA475B45696DCF0"}
        };

        public SSLHashKeyService()
        {
            SetEnvironmentSSLKeys().Wait();
        }

        /// <summary>
        /// Get the SSL thumbprint value if the key is defined on the environment
        /// </summary>
        /// <returns>SSL thumbprint value</returns>
        public async Task<Tuple<string>> GetSSLKeys()
        {
            string ssl = null;
            try
            {
                ssl = await Xamarin.Essentials.SecureStorage.GetAsync(secureStorageKey);
                // A null or empty stored value yields null rather than an empty tuple; otherwise
                // the value is wrapped in a one-element tuple.
                return !string.IsNullOrEmpty(ssl) ? Tuple.Create(ssl) : null;
            }
            catch (KeyNotFoundException)
            {
                return null;
            }
        }

        /// <summary>
        /// Set differen environments ssl keys
        /// </summary>
        private async Task SetEnvironmentSSLKeys()
        {
            foreach (var item in environments)
            {
                // Writes only when the key is absent, so a value already in storage is kept across
                // instances.
                if (await Xamarin.Essentials.SecureStorage.GetAsync(item.Key) == null)
                {
                    await Xamarin.Essentials.SecureStorage.SetAsync(item.Key, item.Value);
                }
            }
        }
    }
}
