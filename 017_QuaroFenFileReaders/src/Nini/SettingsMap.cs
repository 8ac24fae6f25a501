using System;
using System.Collections;
using System.Reflection;
using QuaroFen.Exceptions;

namespace QuaroFen.FileReaders.Nini {
    /// <summary>
    /// Manages and stores a specific set of mappings between SettingsType
    /// properties, and attached config files.
    /// </summary>
    public class SettingsMap {

        #region Data Members

        // runtime storage of property to setting mappings
        private Hashtable mappings;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the unique name of the map.
        /// </summary>
        internal string MapName { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Internal ctor, instances of this type are created through the
        /// <see cref="NiniMapper"/>.
        /// </summary>
        /// <param name="name">The unique name of the map.</param>
        internal SettingsMap(string name) {
            // Keys are property names, so lookups are case-sensitive and each property maps at
            // most once.
            mappings = new Hashtable();
            // A null name is stored as an empty string.
            MapName = String.IsNullOrEmpty(name) ? string.Empty : name;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Starts the configuration of a <see cref="SettingsMap"/> for a specific
        /// settings property.
        /// </summary>
        /// <param name="target">The property name.</param>
        /// <param name="key">The config file key name (if different from the property's).</param>
        /// <param name="section">The config file section name (defaults to Global).</param>
        /// <param name="defaultValue">An optional default value to supply with the mapping.</param>
        /// <returns>Returns an instance of the map, for further ForMember/ForMembers calls.</returns>
        public SettingsMap ForMember(string target, string key = null, string section = "Global", object defaultValue = null) {  
            // Hashtable.Add throws ArgumentException if the property was already mapped in this
            // map.
            mappings.Add(target, new Mapping(target, key, section, defaultValue));
            // Returning the map lets calls be chained.
            return this;
        }

        #endregion

        #region Internals

        /// <summary>
        /// Whether a mapping exists for a given property.
        /// </summary>
        /// <param name="property">The property to check for.</param>
        /// <returns>Returns true if the map has a mapping set. False otherwise.</returns>
        internal bool IsMapped(PropertyInfo property) {
            // Matches by name only, so properties of the same name on any type count as mapped.
            return mappings.ContainsKey(property.Name);
        }

        /// <summary>
        /// Gets the actual mapping details that correspond to a property name.
        /// </summary>
        /// <param name="property">The property to check for.</param>
        /// <returns>Returns the mapping if it exists, otherwise throws.</returns>
        internal Mapping GetMapping(PropertyInfo property) {
            if (IsMapped(property)) {
                return (Mapping)mappings[property.Name];
            }
            // Callers are expected to check IsMapped first; asking for an unmapped property
            // throws.
            throw new UnmappedPropertyException(property, MapName);
        }

        #endregion

    }
}
