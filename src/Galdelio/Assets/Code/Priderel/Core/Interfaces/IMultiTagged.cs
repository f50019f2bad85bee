/*
 * Exposes an object's tags as one string rather than as a collection.
 */
namespace Galdelio.Assets.Code.Priderel.Core.Interfaces
{
    public interface IMultiTagged
    {
        string Tags { get; }
    }
}
