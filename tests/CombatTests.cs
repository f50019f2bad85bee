using System;
using System.IO;
using System.Linq;
using Galdelio.Assets.Code.Galdelio.AI;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.SceneBehaviourScripts;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Assets.Code.Galdelio.Game.Spawning;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using Galdelio.Hosting;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;

namespace Galdelio.Tests
{
    /// <summary>Combat, enemies and death through the host: a new game, a scene's spawn group, firing and the death screen.</summary>
    [Collection("Engine")]
    public class CombatTests
    {
        private static DiContainer NewGame()
        {
            Environment.SetEnvironmentVariable("GALDELIO_DATA_PATH", Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
            Host.Start();
            Host.Execute("click New Game");
            Host.Execute("wait 300");
            return ProjectContext.Instance.Container;
        }

        /// <summary>Tries the spawn service on the scene nearest the locomotive until its group spawns.</summary>
        private static (SceneBehaviour Scene, AgentController[] Agents) Spawn(DiContainer container)
        {
            var player = UnityEngine.Object.FindObjectOfType<PlayerController>().transform.position;
            var scene = UnityEngine.Object.FindObjectsOfType<SceneBehaviour>().Where(s => s.NodeGraph != null && s.GaldelioScene != null)
                .OrderBy(s => Vector2.Distance(s.transform.position, player)).First();
            var agents = container.Resolve<IAgentService>();
            for (var i = 0; i < 50 && !agents.AnySpawnedInScene(scene); i++) container.Resolve<ISpawnService>().TrySpawn(scene);
            Host.Execute("wait 2");
            return (scene, UnityEngine.Object.FindObjectsOfType<AgentController>());
        }

        [Fact]
        public void EnteringASceneSpawnsItsGroupOnFreeNodes()
        {
            var container = NewGame();
            var (scene, agents) = Spawn(container);

            // The only group (Marauders, one Marauder) fits every scene; its agent stands on a node of the scene's graph.
            var agent = Assert.Single(agents);
            Assert.Equal("Marauder", agent.GetComponent<AgentBehaviour>().AgentInfo.Name);
            Assert.Contains(scene.NodeGraph.Nodes, n => Vector2.Distance(n.transform.position, agent.transform.position) < 1f);
            Assert.Same(scene.NodeGraph, agent.GetCurrentNodeGraph());
        }

        [Fact]
        public void AnAgentPicksATacticAndPathsTowardsThePlayer()
        {
            var container = NewGame();
            var (scene, agents) = Spawn(container);
            var agent = agents.Single();
            var player = UnityEngine.Object.FindObjectOfType<PlayerController>();
            agent.transform.position = player.transform.position + new Vector3(0, 900);
            agent.SetOpponent(player.gameObject);
            var start = Vector2.Distance(agent.transform.position, player.transform.position);
            Host.Execute("wait 120");

            Assert.Contains(agent.CurrentTactic.Name, new[] { "Close In", "Flee" });
            Assert.True(Vector2.Distance(agent.transform.position, player.transform.position) < start);
        }

        [Fact]
        public void FiringDamagesAndKillsAnAgent()
        {
            var container = NewGame();
            var (scene, agents) = Spawn(container);
            var agent = agents.Single();
            var player = UnityEngine.Object.FindObjectOfType<PlayerController>();
            var character = container.Resolve<ICharacterService>().CurrentCharacter;
            var experience = container.Resolve<ICharacterProgressionService>().CurrentExperience();
            agent.transform.position = player.transform.position + player.transform.up * 300;
            Host.Execute("hold Fire1");
            Host.Execute("wait 30");

            Assert.True(agent.CurrentHull < agent.MaxHull);
            Assert.True(character.Heat > 0);
            Host.Execute("wait 300");
            Assert.True(agent == null);
            Assert.True(container.Resolve<ICharacterProgressionService>().CurrentExperience() > experience);
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<DiscoveryBehaviour>(), d => d.name.StartsWith("LootDiscovery"));
        }
    }
}
