/*
 * Tracks every agent spawned into a scene with two records: a live count per Agent type and a map
 * from each AgentBehaviour to the scene it belongs to. Instantiate creates the prefab through the
 * DI container and places its controller at the spawn point. It then records the agent and
 * subscribes a despawn check that runs on the tick stream. Spawning, timed despawn, scene despawn
 * and explicit removal all change both records. AgentsAtMaxPopulation and AnySpawnedInScene read
 * them, which lets the spawn service cap populations and skip scenes that are still occupied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galdelio.Assets.Code.Galdelio.Game.Config;
using Galdelio.Assets.Code.Galdelio.Game.Helpers;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Classes;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.SceneBehaviourScripts;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Assets.Code.Galdelio.Utilities.Logging;
using UniRx;
using UnityEngine;
using Zenject;
using Random = UnityEngine.Random;

namespace Galdelio.Assets.Code.Galdelio.Game.Spawning
{
    public class AgentService : IAgentService
    {
        private readonly DiContainer _diContainer;
        private readonly ITime _time;
        private readonly IConfiguration _configuration;
        private readonly ILogger _logger;
        private bool _isLogging = false;
        private readonly MetaNodeGraph _metaNodeGraph;
        /// <summary>
        /// Live count per Agent type, compared with MaximumPopulation; raised at the end of
        /// Instantiate and lowered on each despawn or removal path.
        /// </summary>
        private readonly Dictionary<Agent, int> _agentCounts = new Dictionary<Agent, int>();
        /// <summary>
        /// Scene each live AgentBehaviour was spawned under; an agent present here counts as still
        /// tracked.
        /// </summary>
        private readonly Dictionary<AgentBehaviour, SceneBehaviour> _agentsInScenes;
        public AgentService(DiContainer diContainer, ITime time, IConfiguration configuration, ILogger logger, MetaNodeGraph metaNodeGraph)
        {
            _diContainer = diContainer;
            _time = time;
            _configuration = configuration;
            _logger = logger;
            _metaNodeGraph = metaNodeGraph;
            _agentsInScenes = new Dictionary<AgentBehaviour, SceneBehaviour>();
        }

        /// <summary>
        /// Types whose count has reached or passed their cap, so MaximumPopulation 3 with count 3
        /// is included; types never spawned have no entry and never appear.
        /// </summary>
        public IEnumerable<Agent> AgentsAtMaxPopulation => _agentCounts.Where(x => x.Value >= x.Key.MaximumPopulation).Select(x => x.Key);

        public bool AnySpawnedInScene(SceneBehaviour sceneBehaviour) => _agentsInScenes.Any(x => x.Value == sceneBehaviour);

        /// <summary>
        /// Always returns true after removing the agent, whether or not it was tracked; a tracked
        /// agent frees its type's place.
        /// </summary>
        public bool RemoveAgentFromFlockReturnIsLastAgentInFlock(AgentBehaviour agentToRemove)
        {
            // The count drops only when the agent was tracked, so removing the same agent twice
            // lowers it once.
            if (_agentsInScenes.Remove(agentToRemove)) _agentCounts[agentToRemove.AgentInfo]--;
            return true;
        }

        public void Instantiate(Agent agent, Transform transform, SceneBehaviour sceneBehaviour, string flockId)
        {
            //Cache the number of agents of each agent type that we've spawned.
            if (!_agentCounts.ContainsKey(agent))
            {
                // The entry is created up front so the later ++ and -- indexing never meets a
                // missing key.
                _agentCounts.Add(agent, 0);
            }

            

            //Instantiate

            AgentBehaviour script = _diContainer.InstantiatePrefabForComponent<AgentBehaviour>(agent.Prefab, sceneBehaviour.transform);
            // The root sits at the origin and the controller, found on the root or a child,
            // carries the world spawn position.
            script.transform.position = Vector3.zero;
            script.FlockUniqueId = flockId;

            AgentController controller = script.GetComponent<AgentController>() ?? script.GetComponentInChildren<AgentController>();
            controller.transform.position = transform.position;

            _agentsInScenes.Add(script, sceneBehaviour);
            script.RegisterConfiguration(agent, sceneBehaviour);
            // Buffer(n) emits once per n items of WhenTicks, so the despawn check runs every
            // AgentTimeoutCheckSeconds ticks; the subscription is kept on the agent as its Timer.
            script.Timer = _time.WhenTicks.Buffer(_configuration.AgentTimeoutCheckSeconds).Subscribe(x =>
            {
                if (_isLogging)
                {
                    _logger.Log("checking if agent " + script.AgentInfo.Name + " should despawn");
                }
                if (!script.ShouldDespawn()) return;
                
                if (_isLogging)
                {
                    _logger.Log("despawning " + script.AgentInfo.Name);
                }
                _agentCounts[script.AgentInfo]--;
                script.Despawn();
                if (_agentsInScenes.ContainsKey(script))
                {
                    _agentsInScenes.Remove(script);
                }
            });

            // The count rises only after the prefab, tracking and timer are set up, so an
            // exception earlier in this method leaves it unchanged.
            _agentCounts[agent]++;
        }

        /// <summary>
        /// Agents near the player are left to their own despawn checks and stay tracked.
        /// </summary>
        public void DespawnScene(SceneBehaviour sceneBehaviour)
        {
            // ToList takes a snapshot because the loop removes entries from _agentsInScenes, and
            // changing a dictionary while enumerating it throws InvalidOperationException.
            IEnumerable<KeyValuePair<AgentBehaviour, SceneBehaviour>> agentsInScenes =
                _agentsInScenes.Where(x => x.Value == sceneBehaviour).ToList();
            foreach (KeyValuePair<AgentBehaviour, SceneBehaviour> keyValuePair in agentsInScenes)
            {
                if (keyValuePair.Key.Despawn())
                {
                    _agentCounts[keyValuePair.Key.AgentInfo]--;
                    _agentsInScenes.Remove(keyValuePair.Key);
                }
            }
        }
    }
}
