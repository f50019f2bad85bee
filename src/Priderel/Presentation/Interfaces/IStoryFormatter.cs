/*
 * Gathers eight description and formatting interfaces into one formatter contract and adds the
 * quality used for exceptional friendship.
 */
using Priderel.Core;
using Priderel.Interfaces.PresentationInterfaces;
using Galdelio.Assets.Code.Priderel.Presentation.Interfaces;


namespace Priderel.Presentation.Interfaces
{
    public interface IStoryFormatter : IDescribesRequirements, IDescribesChallenges, IDescribesQualities,
        IDescribesEvents, IDescribesResults, IResultFormatter, IReplacesTokens, IDescribesQuests
    {
        Quality ExceptionalFriendshipQuality { get; }
    }
}
