/*
 * Presents one branch requirement: an icon, the quality's nature, a tooltip and whether this
 * character fails the requirement.
 */
using Priderel.Core;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Interfaces.Enums;
using Priderel.Presentation.Interfaces;

namespace Priderel.Presentation.PresentationData
{
    /// <summary>
    /// One requirement of a branch, locked when the character does not meet it.
    /// </summary>
    public class QRequirementPresentation
    {
        public QRequirementPresentation(BaseQRequirement requirement, Character character, IStoryFormatter formatter)
        {
            ImageName = formatter.GetRequirementIcon(requirement);
            // A requirement with no quality reports Nature.Unspecified.
            Nature = requirement.AssociatedQuality == null ? Nature.Unspecified : requirement.AssociatedQuality.Nature;
            Tooltip = formatter.GetRequirementTooltip(requirement, character, false);
            // Judged on this requirement alone, unlike the branch's IsLocked, which combines all
            // of its requirements.
            IsLocked = !requirement.SatifiesRequirements(character);
        }

        public string ImageName { get; private set; }
        public Nature Nature { get; private set; }
        public string Tooltip { get; private set; }
        public bool IsLocked { get; private set; }
    }
}
