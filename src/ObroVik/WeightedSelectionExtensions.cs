using System;
using System.Collections.Generic;
using System.Linq;

namespace ObroVik
{
    public static class WeightedSelectionExtensions
    {
        /// <summary>
        /// Picks one item with a chance proportional to its weight: weights 1 and 3 pick the second
        /// item three times as often, and weight 0 is never picked. With no weight above 0 the
        /// default value is returned.
        /// </summary>
        public static T SelectOneWeighted<T>(this List<T> items, Func<T, int> weight)
        {
            var roll = UnityEngine.Random.Range(0, items.Sum(weight));
            foreach (var item in items)
            {
                roll -= weight(item);
                if (roll < 0)
                {
                    return item;
                }
            }
            return default(T);
        }
    }
}
