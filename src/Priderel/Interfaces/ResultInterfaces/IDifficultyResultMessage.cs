using Priderel.Core;

namespace Priderel.Interfaces.ResultInterfaces
{
    /// <summary>
    /// The roll of one challenge. Chance is the success percent (0..100) that was rolled against.
    /// </summary>
    public interface IDifficultyResultMessage : ICoreMessage
    {
        Quality Quality { get; }
        bool Succeeded { get; }
        int Chance { get; }
        int Difficulty { get; }
    }
}
