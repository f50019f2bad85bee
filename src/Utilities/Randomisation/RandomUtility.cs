/*
 * Hides System.Random behind IRandomUtility. Each instance creates one generator and every method
 * draws from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Galdelio.Assets.Code.Galdelio.Utilities.Randomisation
{
    /// <summary>
    /// System.Random behind IRandomUtility. WithinRange(int, int) includes both ends, RandomInt
    /// excludes range, RandomPercent is 1 to 100 and RandomTake removes the item it returns.
    /// </summary>
    public class RandomUtility : IRandomUtility
    {
        private readonly Random _random = new Random();

        public T RandomTake<T>(IList<T> list)
        {
            if (list == null || list.Count == 0)
            {
                return default(T);
            }
            // Next(Count) picks an index from 0 to Count-1. A null or empty list gives default(T),
            // which for value types looks like a real item.
            var index = _random.Next(list.Count);
            var item = list[index];
            list.RemoveAt(index);
            return item;
        }

        public IEnumerable<T> OrderByRandom<T>(IEnumerable<T> items)
        {
            // Each item gets one random key, and ToList fixes the order, so enumerating the result
            // again does not reshuffle it.
            return items.OrderBy(x => _random.Next()).ToList();
        }

        /// <summary>
        /// Items with no positive weight are never picked; null when nothing can be.
        /// </summary>
        public T GetByRandomWeighted<T>(IEnumerable<IWeighted<T>> items) where T : class
        {
            var weighted = items.Where(x => x.Weight > 0).ToList();
            // With weights 3 and 1, the roll is 0 to 3. Rolls 0 to 2 drop below 0 after the first
            // subtraction and pick the first item, and roll 3 picks the second, giving odds of 3
            // in 4 and 1 in 4. With nothing weighted, the sum is 0, Next(0) returns 0 and the loop
            // falls through to null.
            var roll = _random.Next(weighted.Sum(x => x.Weight));
            foreach (var item in weighted)
            {
                roll -= item.Weight;
                if (roll < 0)
                {
                    return item.Item;
                }
            }
            return null;
        }

        public int RandomInt(int range)
        {
            return _random.Next(range);
        }

        public bool RandomBool()
        {
            return _random.Next(2) == 1;
        }

        public int RandomPercent()
        {
            // Becomes Next(1, 101), which gives 1 to 100.
            return WithinRange(1, 100);
        }

        public float RandomFloat()
        {
            return (float)_random.NextDouble();
        }

        public int WithinRange(int min, int max)
        {
            return _random.Next(min, max + 1);
        }

        public float WithinRange(float min, float max)
        {
            // NextDouble is below 1, so the result runs from min up to, but not including, max.
            return min + (float)_random.NextDouble() * (max - min);
        }
    }
}
