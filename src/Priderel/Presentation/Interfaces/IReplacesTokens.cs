/*
 * Replaces tokens in text, either all of them using a character or only the simple ones without
 * one.
 */
using Priderel.Core;


namespace Priderel.Presentation.Interfaces
{
    public interface IReplacesTokens
    {
        string ReplaceAllTokens(string text, Character character);
        string ReplaceSimpleTokens(string text);
    }
}
