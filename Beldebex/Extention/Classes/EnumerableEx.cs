using System.Collections.Generic;
using System.Linq;

namespace Beldebex.Extention.Classes
{
    public static class EnumerableEx
    {
        /// <summary>
        /// Compares two sequences element by element; two nulls are equal, one null is not.
        /// </summary>
        public static bool SequenceEqual<T>(IEnumerable<T> first, IEnumerable<T> second)
        {
            if (first == null || second == null)
                return first == null && second == null;
            return Enumerable.SequenceEqual(first, second);
        }
    }
}
