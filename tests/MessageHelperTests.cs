/*
 * Checks that GetInGameTime turns a day count into a calendar date with English ordinal suffixes.
 */
using System.Globalization;
using System.Threading;
using Galdelio.Assets.Code.Galdelio.Game.Helpers;
using Xunit;

namespace Galdelio.Tests
{
    public class MessageHelperTests
    {
        [Fact]
        public void InGameDateTakesTheRightOrdinal()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            // Day 1 is March 15th, so day n is March 14 + n: day 28 is March 42, which rolls over
            // to April 11th, and eleven takes th, not st.
            Assert.Equal("March 15th, 1905", MessageHelper.GetInGameTime(1));
            Assert.Equal("March 21st, 1905", MessageHelper.GetInGameTime(7));
            Assert.Equal("March 22nd, 1905", MessageHelper.GetInGameTime(8));
            Assert.Equal("April 11th, 1905", MessageHelper.GetInGameTime(28));
        }
    }
}
