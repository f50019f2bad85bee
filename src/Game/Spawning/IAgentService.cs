/*
 * Tracks agents spawned into SceneBehaviours under a flock id. It instantiates an agent at a
 * transform, checks for or despawns a scene's agents, lists agents at maximum population, and
 * removes an agent while reporting whether it was its flock's last.
 */
using System.Collections.Generic;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.SceneBehaviourScripts;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Game.Spawning
{
	public interface IAgentService
	{
		void Instantiate(Agent agent, Transform transform, SceneBehaviour sceneBehaviour, string flockId);

		IEnumerable<Agent> AgentsAtMaxPopulation { get; }

		bool AnySpawnedInScene(SceneBehaviour sceneBehaviour);

		void DespawnScene(SceneBehaviour sceneBehaviour);

		bool RemoveAgentFromFlockReturnIsLastAgentInFlock(AgentBehaviour agentToRemove);
	}
}
