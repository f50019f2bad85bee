/*
 * Checks RandomUtility's bounds and removal: WithinRange includes both ends, equal bounds return
 * that bound, RandomPercent stays within 1 to 100, and RandomTake removes the element it returns.
 */
using System.Collections.Generic;
using System.Linq;
using Galdelio.Assets.Code.Galdelio.Utilities.Randomisation;
using Xunit;

namespace Galdelio.Tests
{
    public class GameServicesTests
    {
        [Fact]
        public void RandomUtility_WithinRange_IncludesBothEnds_AndRandomTakeRemoves()
        {
            var random = new RandomUtility();
            var seen = new HashSet<int>();
            // With 2000 draws over four values, the chance that some value never shows is about 4
            // × 0.75^2000, far too small to make the check flaky.
            for (var i = 0; i < 2000; i++)
            {
                seen.Add(random.WithinRange(1, 4));
            }
            Assert.Equal(new[] { 1, 2, 3, 4 }, seen.OrderBy(x => x));
            Assert.Equal(7, random.WithinRange(7, 7));
            Assert.All(Enumerable.Range(0, 500).Select(x => random.RandomPercent()), x => Assert.InRange(x, 1, 100));

            var list = new List<string> { "a", "b", "c" };
            var taken = random.RandomTake(list);
            Assert.Equal(2, list.Count);
            Assert.DoesNotContain(taken, list);
        }
    }
}
