using Priderel.Interfaces.ResultInterfaces;

namespace Priderel.Interfaces.PresentationInterfaces
{
    /// <summary>
    /// Turns one core message into one presentation.
    /// </summary>
    public interface IResultFormatter
    {
        IResultPresentation FormatResult(ICoreMessage message);
    }
}
