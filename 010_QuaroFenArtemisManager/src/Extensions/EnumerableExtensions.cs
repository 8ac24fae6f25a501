using System;
using System.Collections;
using System.Collections.Generic;

namespace QuaroFen.ArtemisManager.Extensions
{
    /// <summary>
    /// Provides extensions to common data types
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Mimic the Lindex behaviour
        /// </summary>
        /// <returns>The index of the object, or -1 if it is not found.</returns>
        /// <param name="self">The sequence to search.</param>
        /// <param name="obj">The object to look for.</param>
        public static int IndexOf(this IEnumerable self, object obj)
        {
            int index = -1;
            var enumerator = self.GetEnumerator();

            int currentPosition = 0;

            while (enumerator.MoveNext())
            {

                if (Equals(enumerator.Current, obj))
                {
                    index = currentPosition;
                    break;
                }

                currentPosition ++;
            }

            return index;
        }

        /// <summary>
        /// This runs the action eagerly in sequence order. Null arguments fail before any element
        /// is visited.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            if (source == null) throw new ArgumentNullException("source");
            if (action == null) throw new ArgumentNullException("action");

            foreach (T element in source)
            {
                action(element);
            }
        }
    }
}
