using System.Collections.Generic;

namespace ObroVik.Core.Utilities
{
    public static class ListExtensions
    {
        /// <summary>
        /// A random item; an empty list gives the default value (null for objects).
        /// </summary>
        public static T GetRandom<T>(this List<T> list)
        {
            return list.Count == 0 ? default(T) : list[UnityEngine.Random.Range(0, list.Count)];
        }

        /// <summary>
        /// Removes the item at index and returns it.
        /// </summary>
        public static T Pop<T>(this List<T> list, int index)
        {
            var item = list[index];
            list.RemoveAt(index);
            return item;
        }
    }
}
