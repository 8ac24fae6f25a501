using System;
using System.Reflection;

namespace QuaroFen.FileReaders.Nini {

    /// <summary>
    /// Exception to be thrown when a type that has not been mapped, is attempted.
    /// </summary>
    public class UnmappedTypeException : Exception {

        /// <summary>
        /// Base Constructor.
        /// </summary>
        /// <param name="T">The type that triggered the exception.</param>
        public UnmappedTypeException(Type T)
            : base(String.Format("The type {0} has not been mapped.", T)) {

        }

        /// <summary>
        /// Secondary Constructor.
        /// </summary>
        /// <param name="mapName">The non-existent map.</param>
        public UnmappedTypeException(string mapName)
            : base(String.Format("The {0} is not a recognized map.", mapName)) {

        }
    }

    /// <summary>
    /// Exception to be thrown when a property has not been mapped.
    /// </summary>
    public class UnmappedPropertyException : Exception {

        /// <summary>
        /// Base Constructor.
        /// </summary>
        /// <param name="p">The unmapped property trigger for the exception.</param>
        /// <param name="mapName">The map that the property was valid in.</param>
        public UnmappedPropertyException(PropertyInfo p, string mapName)
            : base(String.Format("The Property {0} on map {1} has not been mapped.", p.Name, mapName)) {

        }
    }
}
