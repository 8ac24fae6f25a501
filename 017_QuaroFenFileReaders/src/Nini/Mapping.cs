/*
 * Holds the binding for one settings property: the config section, key and default value read for
 * the property named by Target, fixed once constructed.
 */
using System;
namespace QuaroFen.FileReaders.Nini {
    internal class Mapping {

        #region Properties

        internal string Section { get; private set; }
        internal string Key { get; private set; }
        internal object DefaultValue { get; private set; }
        internal string Target { get; private set; }

        #endregion

        #region Constructors

        internal Mapping(string target, string key = null, string section = "Global", object defaultValue = null) {
            Target = target;
            // A null or empty key falls back to the property name.
            Key = String.IsNullOrEmpty(key) ? target : key;
            Section = section;
            DefaultValue = defaultValue;
        }

        #endregion
    }
}
