using Priderel.Core;
using Priderel.Core.Provider;

namespace Galdelio.Assets.Code.Galdelio.Game.Repositories
{
    /// <summary>
    /// Galdelio has a single story world, shared by every character.
    /// </summary>
    public class WorldProvider : IWorldProvider
    {
        private static readonly World GaldelioWorld = new World { Id = 1, Name = "Galdelio" };

        public World CurrentWorld()
        {
            return GaldelioWorld;
        }
    }
}
