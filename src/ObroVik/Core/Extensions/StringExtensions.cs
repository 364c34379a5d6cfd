using System.Collections.Generic;
using System.Linq;

namespace ObroVik.Core.Extensions
{
    public static class StringExtensions
    {
        public static int CountChar(this string value, char c)
        {
            return value.Count(element => element == c);
        }

        /// <summary>
        /// Returns a copy with the character at index replaced; the string itself is unchanged.
        /// </summary>
        public static string ReplaceAt(this string value, int index, char c)
        {
            var chars = value.ToCharArray();
            chars[index] = c;
            return new string(chars);
        }

        /// <summary>
        /// Every position where the character occurs: "b-e--" with '-' gives 1, 3, 4.
        /// </summary>
        public static List<int> GenerateIndexList(this string value, char c)
        {
            return Enumerable.Range(0, value.Length).Where(index => value[index] == c).ToList();
        }
    }
}
