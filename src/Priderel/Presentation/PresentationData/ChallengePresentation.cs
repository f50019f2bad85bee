/*
 * Turns one challenge into what the view shows: the quality's name and image, the character's
 * target number, and the group that number falls in.
 */
using Priderel.Core;
using Priderel.Presentation.Enums;
using Priderel.Presentation.Interfaces;

namespace Priderel.Presentation.PresentationData
{
    /// <summary>
    /// One challenge of a branch; TargetNumber is the character's percent chance of success.
    /// </summary>
    public class ChallengePresentation
    {
        public ChallengePresentation(Challenge challenge, Character character, IStoryFormatter formatter)
        {
            var quality = challenge.AssociatedQuality;
            // A challenge with no quality gets an empty image name and the name "luck".
            ImageName = quality == null ? string.Empty : quality.Image;
            Name = quality == null ? "luck" : quality.Name;
            TargetNumber = formatter.GetChallengeTargetNumber(challenge, character);
            // Needs TargetNumber to be set first, because the group is derived from it.
            ChallengeLevel = formatter.GetChallengeGroup(TargetNumber);
        }

        public string ImageName { get; private set; }
        public string Name { get; private set; }
        public int TargetNumber { get; private set; }
        public ChallengeGroup ChallengeLevel { get; private set; }
    }
}
