/*
 * Flattens a quality the character holds into display fields: names, formatted descriptions,
 * levels, status flags, a group tag and summed enhancements. The possession must have an
 * associated quality, because the constructor reads its members without a null check. Level is the
 * stored level, while the level description and quest completion use EffectiveLevel.
 */
using System.Collections.Generic;
using System.Linq;
using Galdelio.Assets.Code.Priderel.Presentation.Constants;
using Priderel.Core;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Interfaces.Enums;
using Priderel.Presentation.Enums;
using Priderel.Presentation.ExtensionMethods;
using Priderel.Presentation.Interfaces;

namespace Priderel.Presentation.PresentationData
{
    /// <summary>
    /// A quality the character possesses, with its texts formatted for that character.
    /// </summary>
    public class PossessionPresentation
    {
        public PossessionPresentation(BaseQPossession possession, Character character, IStoryFormatter formatter)
        {
            var quality = possession.AssociatedQuality;
            Id = quality.Id;
            BaseName = quality.Name;
            // A possession named "Old Coat" on the quality "Coat" gives NameWithoutSuffix "Old
            // Coat", Name "Old Coat (Coat)" and BaseName "Coat". With no possession name, all
            // three are "Coat".
            NameWithoutSuffix = string.IsNullOrEmpty(possession.Name) ? quality.Name : possession.Name;
            Name = string.IsNullOrEmpty(possession.Name) ? quality.Name : possession.Name + " (" + quality.Name + ")";
            Description = formatter.DescribeStoryText(quality.Description, character);
            ImageName = quality.Image;
            Level = possession.Level;
            LevelAndModifier = formatter.GetQualityLevelAndModifier(possession);
            LevelDescription = formatter.GetQualityLevelDescription(possession);
            // Quest tokens are stripped from the level text first, then all tokens are replaced
            // for the character, then formatting tokens are replaced; the result is the level
            // description on its own.
            LevelDescriptionOnly = formatter.ReplaceFormattingTokens(
                formatter.ReplaceAllTokens(quality.GetDescriptionForLevel(possession.EffectiveLevel).RemoveQuestTokens(), character));
            Nature = quality.Nature;
            Category = quality.Category;
            EquipmentStatus = formatter.GetEquipmentStatus(possession);
            UsableStoryId = quality.UseEventId;
            // Usable only when the quality has a use event id above 0; UsableStoryId carries that
            // id.
            ItemUseStatus = quality.UseEventId > 0 ? ItemUseStatus.Usable : ItemUseStatus.NotUsable;
            // Qualities without a tag fall into the default group, so the group is never empty.
            QualityGroup = string.IsNullOrEmpty(quality.Tag) ? PresentationConstants.DEFAULT_QUALITY_GROUP_TAG : quality.Tag;
            QuestCompleted = formatter.HasBeenCompleted(quality, possession.EffectiveLevel);
            // Enhancements with no quality are skipped, which also keeps a null key out of the
            // dictionary. The rest are summed per quality, so two enhancements of one quality at
            // levels 2 and 3 give 5.
            Enhancements = quality.Enhancements.Where(x => x.AssociatedQuality != null)
                .GroupBy(x => x.AssociatedQuality)
                .ToDictionary(x => x.Key, x => x.Sum(y => y.Level));
        }

        public int Id { get; private set; }
        public string Name { get; private set; }
        public string NameWithoutSuffix { get; private set; }
        public string BaseName { get; private set; }
        public string Description { get; private set; }
        public string ImageName { get; private set; }
        public int Level { get; private set; }
        public string LevelAndModifier { get; private set; }
        public string LevelDescription { get; private set; }
        public string LevelDescriptionOnly { get; private set; }
        public Nature Nature { get; private set; }
        public Category Category { get; private set; }
        public EquipmentStatus EquipmentStatus { get; private set; }
        public ItemUseStatus ItemUseStatus { get; private set; }
        public int UsableStoryId { get; private set; }
        public string QualityGroup { get; private set; }
        public bool QuestCompleted { get; private set; }
        public IDictionary<Quality, int> Enhancements { get; private set; }
    }
}
