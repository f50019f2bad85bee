using Priderel.Core;
using Priderel.Core.Interfaces;
using Priderel.Presentation.Enums;

namespace Priderel.Presentation.Interfaces
{
    /// <summary>
    /// Odds and difficulty band of a challenge for a given character.
    /// </summary>
    public interface IDescribesChallenges
    {
        int GetChallengeTargetNumber(Challenge challenge, IPossessesQualities possessor);
        ChallengeGroup GetChallengeGroup(int targetNumber);
    }
}
