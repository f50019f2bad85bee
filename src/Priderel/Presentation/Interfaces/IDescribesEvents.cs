using Priderel.Core;

namespace Priderel.Presentation.Interfaces
{
    /// <summary>
    /// Story text of events and branches, with every token resolved for the character.
    /// </summary>
    public interface IDescribesEvents
    {
        string DescribeStoryText(string text, Character character);
    }
}
