using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Akavache;
using QuaroFen.ArtemisManager.Interfaces;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.Models;

namespace QuaroFen.ArtemisManager.Portable.Services
{
    /// <summary>
    /// The app's local cache: objects by key, and the login credentials kept for the
    /// remember-credentials option, in the persistent blob cache of the application named in the
    /// constructor.
    /// </summary>
    public class AppCacheService : ICache, ICredentialCache
    {
        private const string LoginCredentialsKey = "Login-Credentials";

        private readonly IBlobCache _cache;

        private class LoginCredentials
        {
            public string Email { get; set; }
            public string Password { get; set; }
        }

        public AppCacheService(string applicationName)
        {
            BlobCache.ApplicationName = applicationName;
            _cache = BlobCache.LocalMachine;
        }

        /// <summary>
        /// The object stored under key, or the default value of T when there is none.
        /// </summary>
        public async Task<T> GetObject<T>(string key)
        {
            try
            {
                return await _cache.GetObject<T>(key);
            }
            catch (KeyNotFoundException)
            {
                return default(T);
            }
        }

        public async Task InsertObject<T>(string key, T value)
        {
            await _cache.InsertObject(key, value);
        }

        public async Task RemoveObject(string key)
        {
            await _cache.Invalidate(key);
        }

        public async Task<IEnumerable<T>> GetAllObjects<T>()
        {
            return await _cache.GetAllObjects<T>();
        }

        public Task SaveLoginCredentials(Email email, Password password)
        {
            return InsertObject(LoginCredentialsKey, new LoginCredentials { Email = email.Value, Password = password.Value });
        }

        /// <summary>
        /// The saved e-mail and password, or null when none are saved.
        /// </summary>
        public async Task<Tuple<Email, Password>> GetLoginCredentials()
        {
            var credentials = await GetObject<LoginCredentials>(LoginCredentialsKey);
            if (credentials == null)
            {
                return null;
            }
            return Tuple.Create(new Email(credentials.Email), new Password(credentials.Password, false));
        }

        public Task RemoveLoginCredentials()
        {
            return RemoveObject(LoginCredentialsKey);
        }
    }
}
