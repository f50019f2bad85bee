/*
 * Docks the player at a PortBehaviour or undocks, each with a major flag, and marks a port
 * available for warp.
 */
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.SceneBehaviourScripts;

namespace Galdelio.Assets.Code.Galdelio.Game.Services
{
    public interface IDockingService
    {
        void DockPlayer(PortBehaviour dock, bool major);
        void UndockPlayer(bool major);
        void SetPortAvailableForWarp();
    }
}
