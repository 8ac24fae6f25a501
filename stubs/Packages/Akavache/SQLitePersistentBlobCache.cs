// Stand-in for Akavache's persistent blob cache: the entries (key, type, data) are kept in memory
// and written to the cache's file after every change; the file is read when the cache opens.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reactive;
using System.Reactive.Linq;
using Newtonsoft.Json;

namespace Akavache.Sqlite3
{
    public class SQLitePersistentBlobCache : Akavache.IBlobCache
    {
        private class Entry
        {
            public string TypeName { get; set; }
            public byte[] Data { get; set; }
        }

        private readonly string m_path;
        private readonly Dictionary<string, Entry> m_entries;

        /// <summary>
        /// The file's own format: keys and fields as they are, whatever default settings the
        /// application gave Json.NET.
        /// </summary>
        private static readonly JsonSerializerSettings FileFormat = new JsonSerializerSettings
        {
            ContractResolver = new Newtonsoft.Json.Serialization.DefaultContractResolver(),
        };

        public SQLitePersistentBlobCache(string databaseFile)
        {
            m_path = databaseFile;
            m_entries = File.Exists(databaseFile)
                ? JsonConvert.DeserializeObject<Dictionary<string, Entry>>(File.ReadAllText(databaseFile), FileFormat) ?? new Dictionary<string, Entry>()
                : new Dictionary<string, Entry>();
        }

        public IObservable<Unit> Insert(string key, byte[] data, string typeName)
        {
            if (key == null)
                throw new ArgumentNullException(nameof(key));
            lock (m_entries)
            {
                m_entries[key] = new Entry { TypeName = typeName, Data = data };
                Save();
            }
            return Observable.Return(Unit.Default);
        }

        public IObservable<byte[]> Get(string key)
        {
            lock (m_entries)
            {
                Entry entry;
                if (key == null || !m_entries.TryGetValue(key, out entry))
                    return Observable.Throw<byte[]>(new KeyNotFoundException("Key not found: " + key));
                return Observable.Return(entry.Data);
            }
        }

        public IObservable<IEnumerable<byte[]>> GetAllOfType(string typeName)
        {
            var result = new List<byte[]>();
            lock (m_entries)
            {
                foreach (var entry in m_entries.Values)
                {
                    if (entry.TypeName == typeName)
                        result.Add(entry.Data);
                }
            }
            return Observable.Return((IEnumerable<byte[]>)result);
        }

        public IObservable<Unit> Invalidate(string key)
        {
            lock (m_entries)
            {
                if (m_entries.Remove(key))
                    Save();
            }
            return Observable.Return(Unit.Default);
        }

        /// <summary>
        /// Dispose does nothing in this stub, and the cache goes on working after it. Akavache's
        /// SQLite cache closes its database connection when disposed.
        /// </summary>
        public void Dispose()
        {
        }

        private void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(m_path));
            File.WriteAllText(m_path, JsonConvert.SerializeObject(m_entries, FileFormat));
        }
    }
}
