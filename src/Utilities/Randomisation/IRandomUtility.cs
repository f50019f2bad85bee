/*
 * Contract for randomness: picking from, shuffling and weighted choice over collections, plus
 * random ints, bools, percentages, floats and values within a range.
 */
using System.Collections.Generic;

namespace Galdelio.Assets.Code.Galdelio.Utilities.Randomisation
{
    public interface IRandomUtility
    {
        T RandomTake<T>(IList<T> list);

        IEnumerable<T> OrderByRandom<T>(IEnumerable<T> items);

        /// <summary>
        /// T is restricted to reference types.
        /// </summary>
        T GetByRandomWeighted<T>(IEnumerable<IWeighted<T>> items) where T : class;

        int RandomInt(int range);

        bool RandomBool();

        int RandomPercent();

        float RandomFloat();

        int WithinRange(int min, int max);

        float WithinRange(float min, float max);
    }
}
