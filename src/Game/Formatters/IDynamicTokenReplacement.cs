using Priderel.Core;

namespace Galdelio.Assets.Code.Galdelio.Game.Formatters
{
    /// <summary>
    /// Resolves story-text tokens whose value depends on the character.
    /// </summary>
    public interface IDynamicTokenReplacement
    {
        string ReplaceDynamicTokens(string text, Character character);
    }
}
