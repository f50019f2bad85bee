/*
 * Opens the jettison view from hold and occupied-hold values; the PortBehaviour is optional and
 * defaults to null.
 */
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.SceneBehaviourScripts;

namespace Galdelio.Assets.Code.Galdelio.UI.Interfaces
{
	public interface IJettisonController : IController
	{
		void OpenJettison(int hold, int occupiedHold, PortBehaviour dockBehaviour = null);
	}
}
