using System.Collections.Generic;

namespace QuaroFen
{
    /// <summary>Extensions to IEnumerables</summary>
    public static class EnumerableSplitExtension
    {
        /// <summary>Splits a list into smaller lists.</summary>
        /// <param name="sequence">A list or enumerable to split.</param>
        /// <param name="length">The size of the lists to split into.</param>
        public static IEnumerable<IEnumerable<T>> Split<T>(this IEnumerable<T> sequence, int length)
        {
            // Because this is an iterator, nothing runs until enumeration starts. A negative
            // length therefore throws only on the first MoveNext.
            var list = new List<T>(length);

            foreach (var element in sequence)
            {
                list.Add(element);

                if (list.Count == length)
                {
                    // A fresh list follows each yield, so chunks already handed out are never
                    // modified afterwards.
                    yield return list;
                    list = new List<T>(length);
                }
            }

            // A short final chunk keeps the leftovers. For example, 7 items with length 3 give
            // chunks of 3, 3 and 1, and an empty sequence yields nothing.
            if (list.Count != 0) yield return list;
        }
    }
}
