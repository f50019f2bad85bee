/*
 * Exposes a single Initialise call with no arguments and no result.
 */
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Classes;
using UniRx;

namespace Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Interfaces
{
    public interface IWorldManager
    {
        void Initialise();
    }
}
