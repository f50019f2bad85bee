/*
 * Answers whether a quest quality is completed at a level, strips quest tokens from text and names
 * a quality's objective.
 */
using Priderel.Core;


namespace Galdelio.Assets.Code.Priderel.Presentation.Interfaces
{
    public interface IDescribesQuests
    {
        bool HasBeenCompleted(Quality quality, int level);
        string RemoveQuestTokens(string text);
        string GetObjectiveName(Quality quality);
    }
}
