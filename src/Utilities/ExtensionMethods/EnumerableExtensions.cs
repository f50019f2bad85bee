using System.Collections.Generic;
using System.Linq;

namespace Galdelio.Assets.Code.Galdelio.Utilities.ExtensionMethods
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// True when the two share an element; a null side shares nothing.
        /// </summary>
        public static bool AnyIntersect<T>(this IEnumerable<T> first, IEnumerable<T> second)
        {
            return first != null && second != null && first.Intersect(second).Any();
        }
    }
}
