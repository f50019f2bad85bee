/*
 * How prominently a result line is shown; Headline marks the more prominent lines.
 */
namespace Priderel.Presentation.Enums
{
    public enum ResultMessagePriority
    {
        Standard,
        Headline
    }
}
