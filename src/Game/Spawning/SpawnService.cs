/*
 * Decides whether a scene spawns, which group it gets, and where the agents go. TrySpawn first
 * calls ShouldSpawn, which needs a node graph, no tracked agents in the scene and a random roll
 * within the combined spawn rate. GetSpawnGroup then narrows the library through a chain of
 * filters and makes a weighted random pick. Spawning also needs one empty pathfinding node per
 * agent. SpawnAgents gives all agents one flock id and hands creation to IAgentService. For
 * transient groups it also sets a scene timer that calls TryDespawn to clear the scene once the
 * current character no longer meets the group's requirements.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Core.QAssocExtensions;
using ModestTree;
using Galdelio.Assets.Code.Galdelio.AI;
using Galdelio.Assets.Code.Galdelio.Game.Config;
using Galdelio.Assets.Code.Galdelio.Game.Data;
using Galdelio.Assets.Code.Galdelio.Game.Helpers;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Classes;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Interfaces;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.SceneBehaviourScripts;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Assets.Code.Galdelio.Utilities.ExtensionMethods;
using Galdelio.Assets.Code.Galdelio.Utilities.Logging;
using Galdelio.Assets.Code.Galdelio.Utilities.Randomisation;
using UniRx;
using UnityEngine;

namespace Galdelio.Assets.Code.Galdelio.Game.Spawning
{
    public class SpawnService : ISpawnService
    {
        /// <summary>
        /// The emptiness check's radius for a node with no connected nodes; other nodes derive
        /// theirs from their neighbours.
        /// </summary>
        public const int EMPTY_RADIUS = 5;
        /// <summary>
        /// A transient group's requirement check runs once per this many ticks of WhenTicks.
        /// </summary>
        public const int SPAWN_GROUP_DESPAWN_CHECK_SECONDS = 60;

        private readonly IConfiguration _configuration;
        private readonly ISpawnGroupLibrary _spawnGroupLibrary;
        private readonly IRandomUtility _randomUtility;
        private readonly IWorldDataRepository _worldDataRepository;
        private readonly ILogger _logger;
        private readonly ITime _time;
        private readonly ICharacterService _characterService;
        private readonly IAgentService _agentService;
        private bool _isLogging = false;

        public SpawnService(IConfiguration configuration, ISpawnGroupLibrary spawnGroupLibrary,
            IRandomUtility randomUtility, IWorldDataRepository worldDataRepository, IAgentService agentService, ILogger logger, ITime time, ICharacterService characterService)
        {
            _configuration = configuration;
            _spawnGroupLibrary = spawnGroupLibrary;
            _randomUtility = randomUtility;
            _worldDataRepository = worldDataRepository;
            _logger = logger;
            _time = time;
            _characterService = characterService;
            _agentService = agentService;
        }

        public bool ShouldSpawn(SceneBehaviour sceneBehaviour)
        {
            if (_isLogging) _logger.Log("trying to spawn scene " + sceneBehaviour.ScenesData.SceneName);
            if (sceneBehaviour.NodeGraph == null)
            {
                if(_isLogging) _logger.Log("Did not spawn - node graph null");
                return false;
            }

            // A scene that still holds tracked agents is never topped up, so it carries one
            // spawned group at a time.
            if (_agentService.AnySpawnedInScene(sceneBehaviour))
            {
                if(_isLogging) _logger.Log("Did not spawn - scene contains spawned agents");
                return false;
            }

            // The scene and global rates multiply, so a scene rate of one half and a global rate
            // of one half pass only rolls at or below one quarter; a roll equal to the threshold
            // still spawns.
            bool spawned = _randomUtility.RandomPercent().ToPercent()
                           <= sceneBehaviour.SpawnRate.ToPercent() * _configuration.GlobalSpawnRate.ToPercent();
            if (_isLogging) _logger.Log(spawned ? "Spawned" : "Did not spawn, random selection");
            return spawned;
        }
        public ISpawnGroup GetSpawnGroup(SceneBehaviour scene)
        {
            // The region comes from the scene's parent segment's parent region, and groups not
            // allowed there are dropped first.
            RegionData regionData = _worldDataRepository.GetRegion(scene.GaldelioScene.ParentSegment.ParentRegion);

            List<ISpawnGroup> spawnGroups = FilterByRegion(_spawnGroupLibrary.GetSpawnGroups(), regionData);
            spawnGroups = FilterByQualityRequirements(spawnGroups);
            spawnGroups = FilterBySceneTags(scene, spawnGroups);
            spawnGroups = FilterBySceneDifficultly(scene, spawnGroups);
            // Dominance is applied only after the other filters, so a dominant group already
            // excluded by quality, tag or difficulty cannot shut out the rest; population caps are
            // checked last.
            spawnGroups = IfDominantExistsRestrictToDominant(spawnGroups);
            spawnGroups = ExcludeWhereAnyAgentAtMaxPopulation(spawnGroups);

            // With nothing left the result comes from GetByRandomWeighted on an empty sequence;
            // TrySpawn treats a null result as no group available.
            return GetFirstOrderedByWeighting(spawnGroups);
        }

        private List<ISpawnGroup> FilterByQualityRequirements(List<ISpawnGroup> spawnGroups)
        {
            // Checked against whichever character is current at the moment of the call.
            return spawnGroups.Where(x => x.OpenFor(_characterService.CurrentCharacter)).ToList();
        }

        public void TryDespawn(SceneBehaviour sceneBehaviour, ISpawnGroup spawnGroup)
        {
            if (!spawnGroup.QualitiesRequired.OpenFor(_characterService.CurrentCharacter))
            {
                // Disposing the scene timer stops further checks after the first failure; agents
                // DespawnScene leaves behind stay tracked, so AnySpawnedInScene keeps blocking a
                // respawn until they go.
                _agentService.DespawnScene(sceneBehaviour);
                sceneBehaviour.Timer?.Dispose();
            }
        }

        public void TrySpawn(SceneBehaviour sceneBehaviour)
        {
            if (ShouldSpawn(sceneBehaviour))
            {
                ISpawnGroup spawnGroup = GetSpawnGroup(sceneBehaviour);
                if (spawnGroup == null)
                {
                    if (_isLogging) _logger.Log("No spawn group available for scene " + sceneBehaviour.ScenesData.SceneName);
                    return;
                }
                // Emptiness is measured once, before any agent of the group is placed.
                List<PathFindingNode> emptyNodes =
                    sceneBehaviour.NodeGraph.Nodes.Where(NodeIsEmpty).ToList();
                // One empty node per agent is required; three agents and two empty nodes spawn
                // nothing at all.
                if (emptyNodes.Count < spawnGroup.Agents.Count())
                {
                    if (_isLogging) _logger.Log("not enough empty nodes");
                    return;
                }
                SpawnAgents(spawnGroup, emptyNodes, sceneBehaviour);
            }
        }

        private List<ISpawnGroup> ExcludeWhereAnyAgentAtMaxPopulation(List<ISpawnGroup> spawnGroups)
        {
            // Logs each capped type's name on every call, regardless of _isLogging.
            _agentService.AgentsAtMaxPopulation.ForEach(x => _logger.Log(x.name));
            // A group is dropped if any one of its agent types is capped, even when its other
            // types are below their caps.
            return spawnGroups.Where(x => !x.Agents.Any(y => _agentService.AgentsAtMaxPopulation.Contains(y))).ToList();
        }

        private List<ISpawnGroup> FilterByRegion(IEnumerable<ISpawnGroup> spawns, RegionData regionData)
        {
            List<ISpawnGroup> spawnGroups = spawns.Where(
                x =>
                    x.RestrictToRegions == null || !x.RestrictToRegions.Any() ||
                    x.RestrictToRegions.Contains(regionData)).ToList();
            return spawnGroups;
        }

        private List<ISpawnGroup> FilterBySceneTags(SceneBehaviour scene, List<ISpawnGroup> spawnGroups)
        {
            // A tagged group passes when AnyIntersect reports an overlap between its tags and the
            // scene's tags.
            spawnGroups = spawnGroups.Where(x => x.RestrictToTags == null || !x.RestrictToTags.Any() || x.RestrictToTags.AnyIntersect(scene.Tags)).ToList();
            return spawnGroups;
        }

        private List<ISpawnGroup> FilterBySceneDifficultly(SceneBehaviour scene, List<ISpawnGroup> spawnGroups)
        {
            // Example: minimum 2 and maximum 0 accept difficulty 2 and above, while minimum 0 and
            // maximum 3 accept difficulty 3 and below.
            spawnGroups = spawnGroups.Where(x => x.MinimumDifficulty == 0 || x.MinimumDifficulty <= scene.ScenesData.Difficulty)
                .Where(x => x.MaximumDifficulty == 0 || x.MaximumDifficulty >= scene.ScenesData.Difficulty).ToList();
            return spawnGroups;
        }

        private ISpawnGroup GetFirstOrderedByWeighting(IEnumerable<ISpawnGroup> spawnGroups)
        {
            IEnumerable<Weighted<ISpawnGroup>> weightedSpawns = spawnGroups.Select(x =>
                new Weighted<ISpawnGroup>(x.Weighting, x));

            // Each group is wrapped with its own Weighting so the random utility can choose in
            // proportion to it.
            return _randomUtility.GetByRandomWeighted(weightedSpawns.Cast<IWeighted<ISpawnGroup>>());
        }

        private List<ISpawnGroup> IfDominantExistsRestrictToDominant(List<ISpawnGroup> spawnGroups)
        {
            // Example: from A (dominant), B and C only A remains; with no dominant group the list
            // passes through unchanged.
            if (spawnGroups.Any(x => x.Dominant))
            {
                spawnGroups = spawnGroups.Where(x => x.Dominant).ToList();
            }
            return spawnGroups;
        }

        /// <summary>
        /// A node counts as empty when no Agent-tagged collider lies within the distance to its
        /// nearest connected node, or EMPTY_RADIUS for a node with no connections.
        /// </summary>
        private bool NodeIsEmpty(PathFindingNode node)
        {
            // Neighbours at distances 3 and 4 give a radius of 3; DefaultIfEmpty supplies
            // EMPTY_RADIUS so Min never runs on an empty sequence.
            float emptyRadius =
                node.connectedNodes.Select(x => Vector2.Distance(node.transform.position, x.transform.position)).DefaultIfEmpty(EMPTY_RADIUS).Min();

            // Only colliders tagged Agent make the node occupied; other colliders inside the
            // circle are ignored.
            return !Physics2D.OverlapCircleAll(node.transform.position, emptyRadius)
                .Any(x => x.tag == Tags.Agent.ToString());
        }

        private void SpawnAgents(ISpawnGroup spawnGroup, IList<PathFindingNode> emptyNodes, SceneBehaviour sceneBehaviour)
        {
            // A new GUID is shared by every agent of this spawn as its flock id.
            string flockId = System.Guid.NewGuid().ToString();

            foreach (Agent agent in spawnGroup.Agents)
            {
                if (_isLogging) _logger.Log("Spawning Agent: " + agent.Name + " in " + sceneBehaviour.ScenesData.SceneName);

                // Each agent goes to a node drawn by RandomTake from the empty list.
                PathFindingNode node = _randomUtility.RandomTake(emptyNodes);
                _agentService.Instantiate(agent, node.transform, sceneBehaviour, flockId);
            }
            // The previous timer is disposed before any new one is set, so a scene has at most one
            // despawn check, and a non-transient group leaves it with none.
            sceneBehaviour.Timer?.Dispose();
            if (spawnGroup.Transient)
            {
                sceneBehaviour.Timer =
                    _time.WhenTicks.Buffer(SPAWN_GROUP_DESPAWN_CHECK_SECONDS)
                        .Subscribe(
                            x =>
                            {
                                TryDespawn(sceneBehaviour, spawnGroup);
                            });
            }
        }
    }
}
