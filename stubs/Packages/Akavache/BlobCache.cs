// Stand-in for the Akavache library: a persistent key/value blob cache. Each cache is one file
// in the application's data folder (Xamarin.Essentials' FileSystem.AppDataDirectory), named after
// BlobCache.ApplicationName; objects
// are stored as JSON together with their type, as Akavache's object cache does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reactive;
using System.Reactive.Linq;
using Newtonsoft.Json;
using Akavache.Sqlite3;

namespace Akavache
{
    /// <summary>
    /// Akavache's IBlobCache declares more members than this, such as key listing, flushing and
    /// shutdown. Its Insert takes an optional absolute expiration, not a type name, so entries in
    /// this stub never expire.
    /// </summary>
    public interface IBlobCache : IDisposable
    {
        IObservable<Unit> Insert(string key, byte[] data, string typeName);
        IObservable<byte[]> Get(string key);
        IObservable<IEnumerable<byte[]>> GetAllOfType(string typeName);
        IObservable<Unit> Invalidate(string key);
    }

    public static class BlobCache
    {
        private static string s_applicationName;
        private static IBlobCache s_localMachine;
        private static string s_localMachinePath;

        public static string ApplicationName
        {
            get { return s_applicationName ?? "Akavache"; }
            set { s_applicationName = value; }
        }

        public static IBlobCache LocalMachine
        {
            get
            {
                var path = Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, ApplicationName, "blobs.db");
                if (s_localMachine == null || (s_localMachinePath != null && s_localMachinePath != path))
                {
                    s_localMachine = new SQLitePersistentBlobCache(path);
                    s_localMachinePath = path;
                }
                return s_localMachine;
            }
            set { s_localMachine = value; s_localMachinePath = null; }
        }
    }

    public static class JsonSerializationMixin
    {
        public static IObservable<Unit> InsertObject<T>(this IBlobCache cache, string key, T value)
        {
            var data = System.Text.Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value));
            return cache.Insert(key, data, typeof(T).FullName);
        }

        /// <summary>The object stored under key; KeyNotFoundException when there is none.</summary>
        public static IObservable<T> GetObject<T>(this IBlobCache cache, string key)
        {
            return cache.Get(key).Select(Deserialize<T>);
        }

        public static IObservable<IEnumerable<T>> GetAllObjects<T>(this IBlobCache cache)
        {
            return cache.GetAllOfType(typeof(T).FullName).Select(all =>
            {
                var result = new List<T>();
                foreach (var data in all)
                    result.Add(Deserialize<T>(data));
                return (IEnumerable<T>)result;
            });
        }

        public static IObservable<Unit> InvalidateObject<T>(this IBlobCache cache, string key)
        {
            return cache.Invalidate(key);
        }

        private static T Deserialize<T>(byte[] data)
        {
            return JsonConvert.DeserializeObject<T>(System.Text.Encoding.UTF8.GetString(data));
        }
    }
}
