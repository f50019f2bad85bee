using System;
using System.IO;
using System.Linq;
using Galdelio.Assets.Code.Galdelio.AI;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.SceneBehaviourScripts;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Assets.Code.Galdelio.Game.Spawning;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using Galdelio.Hosting;
using Priderel.Core.Provider;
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
            // The opening Must storylet pauses the game until it is played through and closed.
            foreach (var step in new[] { "click Cast off", "wait 40", "click Onwards!", "wait 40", "click CloseButton", "wait 40" }) Host.Execute(step);
            return ProjectContext.Instance.Container;
        }

        /// <summary>The agents of a scene the locomotive entered (the nearest that spawned, else the nearest, the spawn service tried until its group spawns).</summary>
        private static (SceneBehaviour Scene, AgentController[] Agents) Spawn(DiContainer container)
        {
            var player = UnityEngine.Object.FindObjectOfType<PlayerController>().transform.position;
            var agents = container.Resolve<IAgentService>();
            // Scenes that spawned already come first: each agent type has a population cap.
            var scene = UnityEngine.Object.FindObjectsOfType<SceneBehaviour>().Where(s => s.NodeGraph != null && s.GaldelioScene != null)
                .OrderBy(s => !agents.AnySpawnedInScene(s)).ThenBy(s => Vector2.Distance(s.transform.position, player)).First();
            for (var i = 0; i < 50 && !agents.AnySpawnedInScene(scene); i++) container.Resolve<ISpawnService>().TrySpawn(scene);
            Host.Execute("wait 2");
            return (scene, UnityEngine.Object.FindObjectsOfType<AgentBehaviour>().Where(a => a.SceneBehaviour == scene).Select(a => a.GetComponent<AgentController>()).ToArray());
        }

        [Fact]
        public void EnteringASceneSpawnsItsGroupOnFreeNodes()
        {
            var container = NewGame();
            var (scene, agents) = Spawn(container);

            // The only group (Marauders, one Marauder) fits every scene; its agent moves on the scene's graph.
            var agent = Assert.Single(agents);
            Assert.Equal("Marauder", agent.GetComponent<AgentBehaviour>().AgentInfo.Name);
            Assert.Same(scene.NodeGraph, agent.GetCurrentNodeGraph());
            Assert.True(scene.NodeGraph.Contains(agent.transform.position));
        }

        [Fact]
        public void AnAgentPicksATacticAndPathsTowardsThePlayer()
        {
            var container = NewGame();
            var (scene, agents) = Spawn(container);
            var agent = agents.Single();
            var player = UnityEngine.Object.FindObjectOfType<PlayerController>();
            // With no opponent the agent follows a passion; near the player its wrath grows each provocation period.
            Assert.NotNull(agent.CurrentPassion);
            agent.transform.position = player.transform.position + new Vector3(0, 800);
            Host.Execute("wait 660");

            Assert.Same(player.gameObject, agent.CurrentOpponent);
            Assert.Contains(agent.CurrentTactic.Name, new[] { "Close In", "Flee" });
            // It heads for the next node of its A* path on the scene's graph.
            Assert.Contains(scene.NodeGraph.Nodes, n => Vector2.Distance(n.transform.position, agent.TargetPosition) < 1f);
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

            // A hit damages the agent and, being shot at, it takes the player as its opponent; firing heats the locomotive.
            Assert.True(agent.CurrentHull < agent.MaxHull);
            Assert.Same(player.gameObject, agent.CurrentOpponent);
            Assert.True(character.Heat > 0);
            Host.Execute("wait 300");
            Assert.True(agent.Dying);
            Assert.True(container.Resolve<ICharacterProgressionService>().CurrentExperience() > experience);
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<DiscoveryBehaviour>(), d => d.name.StartsWith("LootDiscovery"));
        }
    
        [Fact]
        public void AtZeroHullThePlayerDiesAndTheDeathScreenResumesOrQuits()
        {
            var container = NewGame();
            var player = UnityEngine.Object.FindObjectOfType<PlayerController>();
            var hull = container.Resolve<IWellKnownQualityProvider>().Hull();
            var whole = container.Resolve<ICharacterService>().CurrentCharacter.GetEffectiveQualityLevel(hull);

            player.ReceivedDamage(1000);
            Assert.Contains("Title: Wrecked\n", Host.Execute("wait 40"));
            Host.Execute("click Abandon ship");
            Host.Execute("wait 40");
            Host.Execute("click End game...");
            var screen = Host.Execute("wait 300");
            Assert.Contains("Resume from last autosave", screen);
            Assert.Contains("Quit to Title Screen", screen);

            Host.Execute("click Resume from last autosave");
            // The last autosave was made as the new game began: its opening storylet comes back, the hull is whole.
            Assert.Contains("Title: The Maiden Voyage\n", Host.Execute("wait 300"));
            Assert.False(container.Resolve<IGameState>().InDeathScreen);
            Assert.True(SceneManager.GetSceneByName("Init Game").isLoaded);
            Assert.Equal(whole, container.Resolve<ICharacterService>().CurrentCharacter.GetEffectiveQualityLevel(hull));

            // Dying again, the other choice goes back to the title screen.
            foreach (var step in new[] { "click Cast off", "wait 40", "click Onwards!", "wait 40", "click CloseButton", "wait 40" }) Host.Execute(step);
            UnityEngine.Object.FindObjectOfType<PlayerController>().ReceivedDamage(1000);
            foreach (var step in new[] { "wait 40", "click Abandon ship", "wait 40", "click End game...", "wait 300", "click Quit to Title Screen" }) Host.Execute(step);
            Host.Execute("wait 300");
            Assert.False(SceneManager.GetSceneByName("Init Game").isLoaded);
            Assert.True(SceneManager.GetSceneByName("Title Screen").isLoaded);
        }
    }
}
