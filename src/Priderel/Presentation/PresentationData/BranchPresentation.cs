/*
 * Builds a read-only snapshot of one event branch as one character sees it. Its texts go through
 * the formatter, its challenges and listed requirements are wrapped in their own presentations,
 * and it gets a lock flag. Every collection is built eagerly with ToList, so later changes to the
 * character do not show here.
 */
using System.Collections.Generic;
using System.Linq;
using Priderel.Core;
using Priderel.Core.QAssocExtensions;
using Priderel.Interfaces.Enums;
using Priderel.Presentation.Interfaces;

namespace Priderel.Presentation.PresentationData
{
    /// <summary>
    /// A choice of an event. Requirements on hidden qualities still lock it but are not listed.
    /// </summary>
    public class BranchPresentation
    {
        public BranchPresentation(Branch branch, Character character, IStoryFormatter formatter)
        {
            Id = branch.Id;
            Name = formatter.DescribeStoryText(branch.Name, character);
            Description = formatter.DescribeStoryText(branch.Description, character);
            Image = branch.Image;
            // A branch with no parent event reports 0.
            RootEventId = branch.ParentEvent == null ? 0 : branch.ParentEvent.Id;
            Challenges = branch.Challenges.Select(x => new ChallengePresentation(x, character, formatter)).ToList();
            // Requirements with no associated quality are also left out of this list, but they
            // still count towards IsLocked below.
            QualityRequirements = branch.QualitiesRequired
                .Where(x => x.AssociatedQuality != null && x.AssociatedQuality.Category != Category.Hidden)
                .Select(x => new QRequirementPresentation(x, character, formatter)).ToList();
            // Checks every requirement, so IsLocked can be true while no listed requirement is
            // locked.
            IsLocked = !branch.QualitiesRequired.OpenFor(character);
        }

        public int Id { get; private set; }
        public string Name { get; private set; }
        public string Description { get; private set; }
        public string Image { get; private set; }
        public int RootEventId { get; private set; }
        public ICollection<ChallengePresentation> Challenges { get; private set; }
        public IEnumerable<QRequirementPresentation> QualityRequirements { get; private set; }
        public bool IsLocked { get; private set; }
    }
}
