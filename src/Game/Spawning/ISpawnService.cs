/*
 * For a SceneBehaviour, decides whether to spawn, picks an ISpawnGroup and attempts a spawn.
 */
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.SceneBehaviourScripts;

namespace Galdelio.Assets.Code.Galdelio.Game.Spawning
{
	public interface ISpawnService
	{
		bool ShouldSpawn(SceneBehaviour sceneBehaviour);

		ISpawnGroup GetSpawnGroup(SceneBehaviour scene);

		void TrySpawn(SceneBehaviour sceneBehaviour);
	}
}
