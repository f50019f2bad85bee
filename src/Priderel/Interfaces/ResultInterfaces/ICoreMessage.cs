namespace Priderel.Interfaces.ResultInterfaces
{
    /// <summary>
    /// A message produced by the story engine; Message is plain text for messages that carry no
    /// quality.
    /// </summary>
    public interface ICoreMessage
    {
        string Message { get; }
    }
}
