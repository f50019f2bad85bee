// Stand-in for ModestTree's LinqExtensions (the helpers src/ calls).
using System;
using System.Collections.Generic;

namespace ModestTree
{
    public static class LinqExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (T item in source)
            {
                action(item);
            }
        }

        public static IEnumerable<T> Reversed<T>(this IEnumerable<T> source)
        {
            var items = new List<T>(source);
            items.Reverse();
            return items;
        }
    }
}
