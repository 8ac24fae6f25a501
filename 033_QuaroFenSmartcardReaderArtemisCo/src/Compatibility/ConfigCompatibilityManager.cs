using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace QuaroFen.Smartcard.Reader.Artemis.Configuration.Compatibility
{
    /// <summary>
    /// Holds the process-wide list of handlers that rewrite configuration entries for a target
    /// release.
    /// </summary>
    public static class ConfigCompatibilityManager
    {
        private static readonly System.Object lockObject = new System.Object();
        private static List<IConfigCompatibility> compatibilityHandlers = new List<IConfigCompatibility>();
        private static bool keepOldEntries = false;

        static ConfigCompatibilityManager()
        {
            // Fills the list by reflection the first time the class is used, so handlers must
            // already be loaded in the AppDomain by then.
            LoadDefaultCompatibility();
        }

        /// <summary>
        /// Defines if the installer also generates the old entries (to be used with the previous lib version, or if configuration file does not erase values)
        /// </summary>
        public static bool KeepOldEntries
        {
            get { return ConfigCompatibilityManager.keepOldEntries; }
            set { ConfigCompatibilityManager.keepOldEntries = value; }
        }

        #region List of Compatibilities Management

        /// <summary>
        /// Returns or sets (erases) the full list of IConfigCompatibilities used when processing configuration entries
        /// Setting a new, empty list will clear all configuration entries and can be used to create specific compatibility handling
        /// when loading certain configuration sources
        /// </summary>
        public static List<IConfigCompatibility> CompatibilityHandlers
        {
            // The getter returns the live list without locking, so callers that change it bypass
            // lockObject.
            get
            {
                return ConfigCompatibilityManager.compatibilityHandlers;
            }
            set
            {
                lock (lockObject)
                {
                    ConfigCompatibilityManager.compatibilityHandlers = value;
                }
            }
        }

        /// <summary>
        /// Removes a compatibility entry, which will not be applied upon adding MIB(s)
        /// </summary>
        /// <param name="compatibilityHandler"></param>
        public static void RemoveHandler(IConfigCompatibility compatibilityHandler)
        {
            // List.Contains uses the handler's own Equals, while the loop below uses the
            // IConfigCompatibility overload that compares descriptions.
            if (!ConfigCompatibilityManager.compatibilityHandlers.Contains(compatibilityHandler))
                return;

            lock (lockObject)
            {
                for (int i = 0; i < ConfigCompatibilityManager.compatibilityHandlers.Count; ++i)
                {
                    if (ConfigCompatibilityManager.compatibilityHandlers[i].Equals(compatibilityHandler))
                    {
                        ConfigCompatibilityManager.compatibilityHandlers.RemoveAt(i);
                        // Only the first matching handler is removed.
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Erases the internal compatibility list
        /// </summary>
        public static void ClearHandlers()
        {
            lock (lockObject)
            {
                ConfigCompatibilityManager.compatibilityHandlers.Clear();
            }
        }

        /// <summary>
        /// Adds a compatibility entry to the list, which will be applied upon adding MIB(s)
        /// </summary>
        /// <param name="compatibilityHandler"></param>
        public static void AddHandler(IConfigCompatibility compatibilityHandler)
        {
            // The duplicate check runs outside the lock and is repeated inside it, so a race adds
            // nothing twice but also does not throw.
            if (ConfigCompatibilityManager.compatibilityHandlers.Contains(compatibilityHandler))
                throw new Exception("Compatibility handler already present in list");

            lock (lockObject)
            {
                if (!ConfigCompatibilityManager.compatibilityHandlers.Contains(compatibilityHandler))
                    ConfigCompatibilityManager.compatibilityHandlers.Add(compatibilityHandler);
            }
        }

        #endregion

        /// <summary>
        /// Checks all entries to match the targetRelease and returns true if the list was changed
        /// </summary>
        /// <param name="cfgEntries"></param>
        /// <param name="targetRelease"></param>
        /// <returns></returns>
        public static bool Process(ref List<ConfigurationItem> cfgEntries, Release targetRelease)
        {
            bool ret = false;
            List<ConfigurationItem> newEntries = new List<ConfigurationItem>();

            foreach (ConfigurationItem entry in cfgEntries)
            {
                // Only the first handler that matches is used for each entry, so list order
                // decides which rewrite wins.
                IConfigCompatibility compatibilityHandler = MatchEntry(entry.Oid, targetRelease);
                if (compatibilityHandler == null)
                {
                    newEntries.Add(entry);
                    continue;
                }

                List<ConfigurationItem> newEntry = compatibilityHandler.Process(entry, targetRelease, KeepOldEntries);
                // A null result drops the entry from the output list and counts as a change.
                if (newEntry != null)
                {
                    // The list counts as changed when a handler returns no entry, several entries or
                    // one entry that differs from the input.
                    if (!ret && (newEntry.Count != 1 || !entry.AreEqual(newEntry[0])))
                        ret = true;
                    newEntries.AddRange(newEntry);
                }
                else
                    ret = true;
            }

            // The caller's list is replaced with a new list, not changed in place.
            cfgEntries = newEntries;
            return ret;
        }

        /// <summary>
        /// Checks all entries to match the targetRelease and returns true if the list was changed (Simple Config Entries based)
        /// </summary>
        /// <param name="cfgEntries"></param>
        /// <param name="targetRelease"></param>
        /// <returns></returns>
        public static bool Process(ref List<SimpleConfigEntry> cfgEntries, Release targetRelease)
        {
            bool ret = false;
            List<SimpleConfigEntry> newEntries = new List<SimpleConfigEntry>();

            foreach (SimpleConfigEntry entry in cfgEntries)
            {
                IConfigCompatibility handler = MatchEntry(entry.OID, targetRelease);
                if (handler == null)
                {
                    newEntries.Add(entry);
                    continue;
                }

                List<SimpleConfigEntry> newEntry = handler.Process(entry, targetRelease, KeepOldEntries);
                // Here any matching handler marks the list as changed, even if it returns the
                // entry unchanged.
                ret = true;
                if (newEntry != null)
                    newEntries.AddRange(newEntry);
            }

            cfgEntries = newEntries;
            return ret;
        }

        /// <summary>
        /// Retrieves a matching configuration handling entry. Returns null if no compatibility handler can be found
        /// </summary>
        /// <param name="OID"></param>
        /// <returns></returns>
        public static IConfigCompatibility MatchEntry(string OID, Release targetRelease)
        {
            // Iterates without taking the lock, so a concurrent change to the list can make
            // enumeration throw.
            foreach (IConfigCompatibility compatibilityEntry in ConfigCompatibilityManager.compatibilityHandlers)
            {
                if (compatibilityEntry.Matches(OID, targetRelease))
                    return compatibilityEntry;
            }
            return null;
        }

        /// <summary>
        /// Loads the default compatibility classes (all namespace MIB.Compatibility) that implemented the IConfigCompatibilities interface
        /// </summary>
        public static void LoadDefaultCompatibility()
        {
            lock (lockObject)
            {
                // Existing handlers, including ones added by hand, are discarded before the
                // reload.
                compatibilityHandlers.Clear();
                Type LibType = typeof(IConfigCompatibility);
                Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
                foreach (Assembly assembly in assemblies)
                {
                    // An assembly with types that cannot be loaded contributes the types that can.
                    Type[] types;
                    try
                    {
                        types = assembly.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        types = e.Types.Where(t => t != null).ToArray();
                    }
                    foreach (Type type in types)
                    {
                        // Only concrete classes in a namespace containing "Configuration.Compatibility" are
                        // picked up; each needs a public parameterless constructor.
                        if (type.Namespace != null && type.Namespace.Contains("Configuration.Compatibility") && type.IsClass == true && LibType.IsAssignableFrom(type) == true)
                            compatibilityHandlers.Add((IConfigCompatibility)Activator.CreateInstance(type));
                    }
                }
            }
        }

    }
}
