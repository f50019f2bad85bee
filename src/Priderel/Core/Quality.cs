using System.Collections.Generic;
using System.Linq;
using Priderel.Presentation;
using Priderel.Core.QAssoc;
using Priderel.Interfaces.Enums;

namespace Priderel.Core
{
    /// <summary>
    /// A stat, item, status, quest or slot a character possesses at a level.
    /// </summary>
    public class Quality : EntityWithName
    {
        public Quality()
        {
            Enhancements = new List<QEnhancement>();
            LevelDescriptions = new List<QualityLevelDescription>();
        }

        public Quality(int id) : this()
        {
            Id = id;
        }

        public string Image { get; set; }
        public Category Category { get; set; }
        public Nature Nature { get; set; }
        public string Tag { get; set; }
        public int? Cap { get; set; }
        public bool IsEquippable { get; set; }
        // Storylet opened by using the item; 0 when not usable.
        public int UseEventId { get; set; }
        // Slot quality an equippable goes into; the quest owning an objective.
        public Quality AssignToSlot { get; set; }
        public Quality ParentQuality { get; set; }
        // Bonuses to other qualities while this one is equipped.
        public List<QEnhancement> Enhancements { get; set; }
        public List<QualityLevelDescription> LevelDescriptions { get; set; }

        public IEnumerable<QualityLevelDescription> GetLevelDescriptions()
        {
            return LevelDescriptions;
        }

        /// <summary>
        /// Text of the band with the largest start not above level; empty when none applies.
        /// </summary>
        public string GetDescriptionForLevel(int level)
        {
            var band = LevelDescriptions.Where(x => x.DescriptionStartsAt <= level)
                .OrderByDescending(x => x.DescriptionStartsAt).FirstOrDefault();
            return band == null ? string.Empty : band.Description;
        }

        public string QualityLevelDescription(int level)
        {
            return GetDescriptionForLevel(level);
        }
    }
}
