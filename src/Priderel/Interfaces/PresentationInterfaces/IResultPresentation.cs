namespace Priderel.Interfaces.PresentationInterfaces
{
    /// <summary>
    /// One formatted outcome message.
    /// </summary>
    public interface IResultPresentation
    {
        bool IsQualityMessage { get; }
        string Message { get; }
    }
}
