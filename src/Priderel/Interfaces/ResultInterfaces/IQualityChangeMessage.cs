/*
 * Read-only view of a quality change that formatters read to describe it.
 */
using Priderel.Core;

namespace Priderel.Interfaces.ResultInterfaces
{
    public interface IQualityChangeMessage : ICoreMessage
    {
        Quality Quality { get; }
        int LevelBefore { get; }
        int LevelAfter { get; }
    }
}
