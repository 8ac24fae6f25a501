using System;
using System.Collections.Generic;
using QuaroFen.Exceptions;

namespace QuaroFen.FileReaders.Nini {
    /// <summary>
    /// Provides a static utility class to create and retrieve config mappings
    /// based on Types.
    /// </summary>
    public class NiniMapper {

        #region Data Members

        /// <summary>
        /// Maps live for the life of the process and cannot be removed.
        /// </summary>
        private static Dictionary<string, SettingsMap> store = new Dictionary<string, SettingsMap>();

        #endregion

        #region Public Methods

        /// <summary>
        /// Creates a new mapping based on the provided type.
        /// </summary>
        /// <typeparam name="T">The type to create the mapping for.</typeparam>
        /// <param name="name">An optional unique name, so multiple maps may exist for a type.</param>
        /// <returns>Returns the newly created mapping.</returns>
        public static SettingsMap CreateMap<T>(string name = null) {
            string mapName = CreateName(typeof(T), name);

            // Each type-and-name pair can be registered only once; a second CreateMap throws
            // DuplicateRegistrationException.
            if (!store.ContainsKey(mapName)) {
                SettingsMap map = new SettingsMap(mapName);
                store.Add(mapName, map);
                return map;
            }
            throw new QuaroFen.Exceptions.DuplicateRegistrationException(String.Format("Mapping {0} already exists.", mapName));
        }

        #endregion

        #region Internals

        /// <summary>
        /// Retrieves an existing mapping for a given type.
        /// Throws an exception if a map for the type is not found.
        /// </summary>
        /// <typeparam name="T">The type to retrieve a mapping for.</typeparam>
        /// <param name="name">An optional unique name, if multiple maps exist for a type.</param>
        /// <returns>Returns a mapping of the specified type.</returns>
        internal static SettingsMap GetMap<T>(string name = null) {
            return GetMap(typeof(T), name);
        }

        /// <summary>
        /// Retrieves an existing mapping for the given type.
        /// Throws an exception if a map for the type is not found.
        /// </summary>
        /// <param name="t">The type of map to retrieve.</param>
        /// <param name="name">An optional unique name, if multiple maps exist for a type.</param>
        /// <returns>Returns the mapping if it exists, otherwise throws.</returns>
        internal static SettingsMap GetMap(Type t, string name = null) {
            string mapName = CreateName(t, name);

            if (store.ContainsKey(mapName)) {
                return store[mapName];
            }
            // Reports the composed map name, not the bare type.
            throw new UnmappedTypeException(mapName);
        }

        /// <summary>
        /// Determines if a mapping exists for the provided type.
        /// </summary>
        /// <param name="t">The type to check for a mapping.</param>
        /// <param name="name">An optional unique name, if multiple maps exist for a type.</param>
        /// <returns>Returns true if the map exists, else false.</returns>
        internal static bool IsMapped(Type t, string name = null) {
            // Checks only the unnamed key when name is omitted, so a type mapped only under a name
            // reads as unmapped.
            return store.ContainsKey(CreateName(t, name));
        }

        /// <summary>
        /// An empty or null name gives the full type name; otherwise "name__Type", e.g.
        /// "Dev__My.Settings".
        /// </summary>
        private static string CreateName(Type T, string name) {
            if (String.IsNullOrEmpty(name))
                return T.ToString();
            return String.Format("{0}__{1}", name, T);
        }

        #endregion
    }
}
