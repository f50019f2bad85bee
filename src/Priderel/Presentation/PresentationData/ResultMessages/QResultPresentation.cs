/*
 * Carries one quality change for a result screen: the message and tooltip, the quality's identity
 * and kind, its level before and after, quest progress and two XP percentages. IsQualityMessage is
 * always true, so consumers of IResultPresentation can tell it apart without a type check.
 */
using Priderel.Interfaces.Enums;
using Priderel.Interfaces.PresentationInterfaces;
using Priderel.Presentation.Enums;

namespace Priderel.Presentation.PresentationData.ResultMessages
{
    /// <summary>
    /// One quality change of a result. QuestId is the quest a quest or objective belongs to
    /// (0 for anything else).
    /// </summary>
    public class QResultPresentation : IResultPresentation
    {
        public bool IsQualityMessage
        {
            get { return true; }
        }

        public string Message { get; set; }
        public string Tooltip { get; set; }
        public string ImageName { get; set; }
        public string QualityName { get; set; }
        public int QualityId { get; set; }
        public Nature Nature { get; set; }
        public Category Category { get; set; }
        /// <summary>
        /// Priority and ChangeType are filled in by whoever builds the message; this class enforces
        /// no rules on any field.
        /// </summary>
        public ResultMessagePriority Priority { get; set; }
        public QualityChangeType ChangeType { get; set; }
        public int QuestId { get; set; }
        public int LevelBefore { get; set; }
        public int LevelAfter { get; set; }
        public bool QuestCompleted { get; set; }
        public double StartingXpPercent { get; set; }
        public double EndXpPercent { get; set; }
    }
}
