using System;
using System.Collections;
using System.Collections.Generic;

namespace RSG.Promises
{
    // puts empty functions onto IEnumerable. Because why not
    public static class EnumerableExt
    {
        /// <summary>
        /// Returns a new empty array, so enumerating it yields nothing.
        /// </summary>
        public static IEnumerable<T> Empty<T>()
        {
            return new T[0];
        }

        /// <summary>
        /// Deferred. fn runs for each element only as the result is enumerated, and runs again on
        /// each new enumeration.
        /// </summary>
        public static IEnumerable<T> LazyEach<T>(this IEnumerable<T> source, Action<T> fn)
        {
            foreach (var elem in source)
            {
                fn(elem);
                yield return elem;
            }
        }

        /// <summary>
        /// Invoke the callback for each element in the collection
        /// </summary>
        public static void Each<T>(this IEnumerable<T> source, Action<T> fn)
        {
            foreach (var elem in source)
            {
                fn(elem);
            }
        }

        /// <summary>
        /// Invoke the callback for each element in the collection with a consecutive index
        /// </summary>
        public static void Each<T>(this IEnumerable<T> source, Action<T, int> fn)
        {
            // The index counts from 0 in enumeration order.
            int index = 0;
            foreach (var elem in source)
            {
                fn(elem, index);
                index += 1;
            }
        }
    }
}
