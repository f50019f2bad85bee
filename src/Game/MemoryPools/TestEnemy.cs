/*
 * A pooled test object that takes a sequential Id from a static counter and fills a list of 10,000
 * integers when it is constructed.
 */
using System.Collections.Generic;
using System.Linq;
using Zenject;

namespace Galdelio.Assets.Code.Galdelio.Game.MemoryPools
{
    public class TestEnemy
    {
        public int Id { get; set; }
        public class Pool : MemoryPool<TestEnemy> { }
        private List<int> _data;
        /// <summary>
        /// Static and incremented in the constructor, so each newly constructed instance gets the
        /// next value.
        /// </summary>
        public static int CurrentId = 0;

        public TestEnemy()
        {
            Id = CurrentId++;
            _data = Enumerable.Range(0, 10000).ToList();
        }
        public string Name { get; set; }
    }
}
