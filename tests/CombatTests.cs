using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Galdelio.Assets.Code.Galdelio.AI;
using Galdelio.Assets.Code.Galdelio.Art.Managers;
using Galdelio.Assets.Code.Galdelio.Game.Config;
using Galdelio.Assets.Code.Galdelio.Game.Enums;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.SceneBehaviourScripts;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Assets.Code.Galdelio.Game.Spawning;
using Galdelio.Assets.Code.Galdelio.Game.Weapons;
using Galdelio.Assets.Code.Galdelio.UI.Enums;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using Galdelio.Assets.Code.Galdelio.UI.Presenters.HUD;
using Galdelio.Hosting;
using Priderel.Core.Provider;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;
using ManifestEffect = Galdelio.Assets.Code.Galdelio.Game.Player.HeatQualitativeConsequence.ManifestEffect;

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

        /// <summary>The agents of a scene the locomotive entered (the nearest, or farthest, that has not spawned, the spawn service tried until its group spawns;
        /// when the population is full, one that spawned and whose agent is still in it).</summary>
        private static (SceneBehaviour Scene, AgentController[] Agents) Spawn(DiContainer container, bool farthest = false)
        {
            var player = UnityEngine.Object.FindObjectOfType<PlayerController>().transform.position;
            var agents = container.Resolve<IAgentService>();
            // Agents follow their passions from the start: a fresh spawn is still on its scene's graph. Each agent type has a population cap.
            var full = agents.AgentsAtMaxPopulation.Any();
            var reach = container.Resolve<IConfiguration>().SpawnDistance;
            var scene = UnityEngine.Object.FindObjectsOfType<SceneBehaviour>()
                .Where(s => s.NodeGraph != null && s.GaldelioScene != null && Vector2.Distance(s.transform.position, player) < reach + s.ScenesData.Radius)
                .OrderBy(s => agents.AnySpawnedInScene(s) != full)
                .ThenBy(s => full && !UnityEngine.Object.FindObjectsOfType<AgentBehaviour>().Any(a => a.SceneBehaviour == s && s.NodeGraph.Contains(a.transform.position)))
                .ThenBy(s => Vector2.Distance(s.transform.position, player) * (farthest ? -1 : 1)).First();
            for (var i = 0; i < 50 && !agents.AnySpawnedInScene(scene); i++) container.Resolve<ISpawnService>().TrySpawn(scene);
            Host.Execute("wait 2");
            return (scene, UnityEngine.Object.FindObjectsOfType<AgentBehaviour>().Where(a => a.SceneBehaviour == scene).Select(a => a.GetComponent<AgentController>()).ToArray());
        }

        [Fact]
        public void EnteringASceneSpawnsItsGroupOnFreeNodes()
        {
            var container = NewGame();
            var (scene, agents) = Spawn(container);

            // The only group (Marauders, one Marauder) fits every scene; its agent moves on the scene's graph (or, hunting from an exit, on a neighbouring one).
            var agent = Assert.Single(agents);
            Assert.Equal("Marauder", agent.GetComponent<AgentBehaviour>().AgentInfo.Name);
            var graph = agent.GetCurrentNodeGraph();
            Assert.True(graph == scene.NodeGraph || scene.NodeGraph.connectedNodes.Contains(graph));
            Assert.True(scene.NodeGraph.Contains(agent.transform.position));

            // Far from the player (beyond twice the scene's radius and the spawn distance) it despawns as its wander ends.
            var start = graph.Nodes.OrderBy(n => Vector2.Distance(n.transform.position, agent.transform.position)).Last();
            graph.transform.position = UnityEngine.Object.FindObjectOfType<PlayerController>().transform.position + Vector3.up * 5000;
            agent.CurrentPassion = container.Resolve<IPassionLibrary>().GetWanderPassion();
            agent._passionLocus = null;
            agent.transform.position = start.transform.position;
            Host.Execute("wait 600");
            Assert.True(agent == null);
            Assert.False(container.Resolve<IAgentService>().AnySpawnedInScene(scene));
        }

        [Fact]
        public void AnAgentPicksATacticAndPathsTowardsThePlayer()
        {
            var container = NewGame();
            // The neighbouring segments' scenes take the place of their stand-in graphs first.
            Host.Execute("wait 300");
            Spawn(container, true);
            var player = UnityEngine.Object.FindObjectOfType<PlayerController>();
            // The agent farthest from the player. While it hunts, the wrath of nearness reaches no one, and a wander that ends
            // far from the locomotive despawns no agent.
            var agent = UnityEngine.Object.FindObjectsOfType<AgentController>().Where(a => a.CurrentOpponent == null && a.GetCurrentNodeGraph().Nodes.Any())
                .OrderBy(a => Vector2.Distance(a.transform.position, player.transform.position)).Last();
            var near = container.Resolve<IWrathLibrary>().GetProvocitations(ProvocationEvent.Periodic).Single();
            var wrathDistance = near.Distance;
            near.Distance = 0;
            container.Resolve<IPassionLibrary>().GetWanderPassion().DespawnOnFinish = false;
            // The others go, lest they shoot the locomotive down meanwhile, and so do the rocks, lest one stand in its path.
            foreach (var other in UnityEngine.Object.FindObjectsOfType<AgentController>().Where(a => a != agent)) UnityEngine.Object.Destroy(other.gameObject);
            foreach (var rock in UnityEngine.Object.FindObjectsOfType<CircleCollider2D>().Where(c => c.name == "Obstacle")) UnityEngine.Object.Destroy(rock.gameObject);
            // With no opponent the agent follows a passion. Hunting, setting out from another node, it picks a node of a
            // neighbouring graph, paths to its exit and moves onto that graph.
            var start = agent.GetCurrentNodeGraph();
            // From an exit the path to that exit is the node alone; a round trip through a neighbour would hand the agent back
            // and forth between two exits.
            var exit = start.ExitNodes.First();
            Assert.Same(exit, Assert.Single(container.Resolve<MetaNodeGraph>().LongDistancePathFind(exit, exit)));
            // To a graph linked to none there is no path.
            var island = new GameObject("Island").AddComponent<NodeGraph>();
            island.connectedNodes = new List<AStarNode>();
            var lone = new GameObject("Lone").AddComponent<PathFindingNode>();
            lone.connectedNodes = new List<AStarNode>();
            lone.transform.SetParent(island.transform);
            Assert.Empty(container.Resolve<MetaNodeGraph>().LongDistancePathFind(exit, island.Nodes.Single()));
            UnityEngine.Object.Destroy(island.gameObject);
            agent.CurrentPassion = container.Resolve<IPassionLibrary>().GetPassions().Single(p => p.LeaveGraph);
            agent._passionLocus = null;
            agent.transform.position = start.Nodes.OrderBy(n => Vector2.Distance(n.transform.position, agent.transform.position)).Last().transform.position;
            for (var i = 0; i < 900 && agent.GetCurrentNodeGraph() == start; i++) Host.Execute("wait 1");
            var graph = agent.GetCurrentNodeGraph();
            Assert.NotSame(start, graph);
            Assert.Same(graph, agent._passionLocus.parent);
            var position = agent.transform.position;
            Host.Execute("wait 180");
            Assert.True(Vector2.Distance(agent.transform.position, position) > 100);

            // Kept near the player, its wrath grows each provocation period; wrath for an object since destroyed counts no more.
            var rival = new GameObject("Rival");
            agent.GetComponent<WrathBehaviour>().AddWrath(rival, 100, 100);
            UnityEngine.Object.Destroy(rival);
            near.Distance = wrathDistance;
            agent.enabled = false;
            agent.ActorRb.velocity = Vector2.zero;
            agent.transform.position = player.transform.position + new Vector3(0, 800);
            Host.Execute("wait 660");
            agent.enabled = true;
            Host.Execute("wait 1");

            Assert.Same(player.gameObject, agent.CurrentOpponent);
            Assert.Contains(agent.CurrentTactic.Name, new[] { "Close In", "Flee" });
            // It heads for the next node of its A* path on its graph.
            Assert.Contains(agent.GetCurrentNodeGraph().Nodes, n => Vector2.Distance(n.transform.position, agent.TargetPosition) < 1f);

            // Beyond the aggro range it is no more one of the locomotive's hostile agents, nor does going take one away.
            var locomotive = container.Resolve<ILocomotiveService>();
            var hostile = locomotive.HostileAgents;
            agent.transform.position = player.transform.position + new Vector3(0, 5000);
            Host.Execute("wait 1");
            UnityEngine.Object.Destroy(agent.gameObject);
            Host.Execute("wait 1");
            Assert.Equal(hostile - 1, locomotive.HostileAgents);
        }

        [Fact]
        public void AnAgentDespawnsFarFromThePlayerAndFreesItsPlace()
        {
            var container = NewGame();
            var (scene, agents) = Spawn(container);
            var agent = Assert.Single(agents);
            var service = container.Resolve<IAgentService>();
            var player = UnityEngine.Object.FindObjectOfType<PlayerController>();
            // The marauders at their maximum population, as many as there are; the others go, lest they shoot the locomotive down meanwhile.
            var info = agent.GetComponent<AgentBehaviour>().AgentInfo;
            info.MaximumPopulation = UnityEngine.Object.FindObjectsOfType<AgentBehaviour>().Count(a => a.AgentInfo == info);
            foreach (var other in UnityEngine.Object.FindObjectsOfType<AgentController>().Where(a => a != agent)) UnityEngine.Object.Destroy(other.gameObject);
            Assert.Contains(info, service.AgentsAtMaxPopulation);

            // Near the locomotive, with no passion (held still, it picks none), it stays through its despawn check, in its scene and counted.
            agent.enabled = false;
            agent.ActorRb.velocity = Vector2.zero;
            agent.CurrentPassion = null;
            Host.Execute("wait 1830");
            Assert.True(service.AnySpawnedInScene(scene));
            Assert.Contains(info, service.AgentsAtMaxPopulation);

            // Far from it, its scene's despawn takes it and frees its place.
            agent.transform.position = player.transform.position + Vector3.up * 5000;
            service.DespawnScene(scene);
            Host.Execute("wait 1");
            Assert.True(agent == null);
            Assert.DoesNotContain(info, service.AgentsAtMaxPopulation);

            // The scene spawns again, a node of its graph linked to none counting as free.
            var lone = new GameObject("Lone").AddComponent<PathFindingNode>();
            lone.connectedNodes = new List<AStarNode>();
            lone.transform.SetParent(scene.NodeGraph.transform, false);
            scene.NodeGraph.RefreshNodes();
            for (var i = 0; i < 50 && !service.AnySpawnedInScene(scene); i++) container.Resolve<ISpawnService>().TrySpawn(scene);
            Assert.True(service.AnySpawnedInScene(scene));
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
            // The marauders at their maximum population, as many as there are.
            var info = agent.GetComponent<AgentBehaviour>().AgentInfo;
            info.MaximumPopulation = UnityEngine.Object.FindObjectsOfType<AgentBehaviour>().Count(a => a.AgentInfo == info);
            // A target that holds still (but for the hits' push), alone.
            foreach (var other in UnityEngine.Object.FindObjectsOfType<AgentController>().Where(a => a != agent)) UnityEngine.Object.Destroy(other.gameObject);
            agent.enabled = false;
            agent.transform.position = player.transform.position + player.transform.up * 300;
            Host.Execute("hold Fire1");
            Host.Execute("wait 30");

            // A hit damages the agent and, being shot at, it takes the player as its opponent; firing heats the locomotive.
            Assert.True(agent.CurrentHull < agent.MaxHull);
            Assert.Same(player.gameObject, agent.CurrentOpponent);
            Assert.True(character.Heat > 0);
            for (var i = 0; i < 10 && !agent.Dying; i++)
            {
                agent.transform.position = player.transform.position + player.transform.up * 300;
                Host.Execute("wait 30");
            }
            // At zero hull, its reward tier's experience and its loot and its place; its death animation removes it.
            Assert.True(agent.Dying);
            Assert.DoesNotContain(info, container.Resolve<IAgentService>().AgentsAtMaxPopulation);
            Assert.Equal(experience + AgentTierReward.GetRewardExperience(agent.Experience), container.Resolve<ICharacterProgressionService>().CurrentExperience());
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<DiscoveryBehaviour>(), d => d.name.StartsWith("LootDiscovery"));
            Host.Execute("release Fire1");
            Host.Execute("wait 60");
            Assert.True(agent == null);
            // Flown into, the loot prompts with the Interact key; interacting plays the agent's loot storylet.
            Host.Execute("hold Move_Vertical 1");
            Host.Execute("wait 40");
            Host.Execute("release Move_Vertical");
            var screen = "";
            for (var i = 0; i < 20 && !(screen = Host.Execute("wait 10")).Contains("> Loot\n"); i++) { }
            Assert.Contains("Title: <sprite name=\"key_f\"> Loot\n", screen);
            Host.Execute("press Interact");
            Assert.Contains("Title: A Drifting Wreck\n", Host.Execute("wait 60"));
        }
    
        [Fact]
        public void AHomingShellSeeksAnAgentWithTwoColliders()
        {
            var container = NewGame();
            var agent = Spawn(container).Agents.Single();
            foreach (var other in UnityEngine.Object.FindObjectsOfType<AgentController>().Where(a => a != agent)) UnityEngine.Object.Destroy(other.gameObject);
            agent.enabled = false;
            var player = UnityEngine.Object.FindObjectOfType<PlayerController>();
            agent.transform.position = player.transform.position + player.transform.up * 300;
            // Two colliders on the agent's layer share its transform, and so its angle from the shell.
            agent.gameObject.AddComponent<CircleCollider2D>().radius = 20;
            var shell = (Projectile)player.PrimaryWeapon.Projectile;
            shell.Arcing = 50;
            try
            {
                Host.Execute("hold Fire1");
                Host.Execute("wait 30");
            }
            finally
            {
                shell.Arcing = 0;
                Host.Execute("release Fire1");
            }

            Assert.True(agent.CurrentHull < agent.MaxHull);
        }

        [Fact]
        public void HeatPastItsThresholdsBurnsTheHullAndSeizesTheThrustersUntilCooled()
        {
            var container = NewGame();
            var character = container.Resolve<ICharacterService>().CurrentCharacter;
            var hull = container.Resolve<IWellKnownQualityProvider>().Hull();
            var whole = character.GetEffectiveQualityLevel(hull);
            List<ManifestEffect> effects = null;
            container.Resolve<ICharacterObservable>().WhenManifestEffectsChange.Subscribe(x => effects = x);

            // Held at full throttle, with no agent to shoot the locomotive down nor rock in its way meanwhile, heat passes the hull-damage threshold:
            // the hull burns, on the HUD and the locomotive's animation, until a failed heat check manifests a consequence: Thrusters Seize (Guns Jam needs Terror).
            Host.Execute("hold Move_Vertical 1");
            for (var i = 0; i < 120 && (effects == null || !effects.Any()); i++)
            {
                foreach (var agent in UnityEngine.Object.FindObjectsOfType<AgentBehaviour>()) UnityEngine.Object.Destroy(agent.gameObject);
                foreach (var rock in UnityEngine.Object.FindObjectsOfType<CircleCollider2D>().Where(c => c.name == "Obstacle")) UnityEngine.Object.Destroy(rock.gameObject);
                Host.Execute("wait 60");
            }
            Assert.Equal(new[] { ManifestEffect.ThrusterOff }, effects);
            Assert.True(UnityEngine.Object.FindObjectOfType<PlayerAnimationManager>().Animator.GetBool("HeatDamageOn"));
            // The HUD's heat warning glows.
            var glow = UnityEngine.Object.FindObjectOfType<SurvivalHudPresenter>().TerrorGlow;
            Assert.True(glow.Animator.GetBool(glow.OnTrigger));
            Host.Execute("wait 120");
            Assert.Equal(PlayerMomentum.None, UnityEngine.Object.FindObjectOfType<PlayerController>().CurrentMomentum);
            var burnt = character.GetEffectiveQualityLevel(hull);
            Assert.InRange(burnt, 1, whole - 1);
            Assert.Contains("HullValueText: " + burnt + "/" + whole + "\n", Host.Execute("show"));
            // Cooled to the recovery level, it clears; the hull burnt no more.
            Host.Execute("release Move_Vertical");
            Host.Execute("wait 600");
            Assert.Empty(effects);
            Assert.Equal(burnt, character.GetEffectiveQualityLevel(hull));
            Assert.True(glow.Animator.GetBool(glow.OffTrigger));
        }

        [Fact]
        public void BeingRammedDamagesTheHull()
        {
            var container = NewGame();
            var character = container.Resolve<ICharacterService>().CurrentCharacter;
            var hull = container.Resolve<IWellKnownQualityProvider>().Hull();
            var agent = Spawn(container).Agents.Single();
            foreach (var other in UnityEngine.Object.FindObjectsOfType<AgentController>().Where(a => a != agent)) UnityEngine.Object.Destroy(other.gameObject);
            agent.enabled = false;
            var player = UnityEngine.Object.FindObjectOfType<PlayerController>();

            // An agent in a ramming tactic with a ramming armament, nose first into its opponent: one hit of the armament's damage.
            var ram = ScriptableObject.CreateInstance<Tactic>();
            ram.WeaponRamming = true;
            agent.PrimaryWeapon.Category = ArmamentCategory.Ramming;
            agent.transform.position = player.transform.position + new Vector3(0, 300);
            agent.ActorRb.rotation = 180;
            agent.ActorRb.velocity = Vector2.zero;
            agent.ActorRb.angularVelocity = 0;
            agent.enabled = true;
            agent.SetOpponent(player.gameObject);
            agent.CurrentTactic = ram;
            var before = character.GetEffectiveQualityLevel(hull);
            Host.Execute("wait 180");
            Assert.Equal(before - agent.PrimaryWeapon.Damage, character.GetEffectiveQualityLevel(hull));

            // A hostile agent within aggro range puts the captain in combat; once it is gone, out of it.
            var inCombat = container.Resolve<IWellKnownQualityProvider>().InCombat();
            Assert.Equal(1, character.GetQualityLevel(inCombat));
            UnityEngine.Object.Destroy(agent.gameObject);
            Host.Execute("wait 1");
            Assert.Equal(0, character.GetQualityLevel(inCombat));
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
            Assert.Contains("Title: The Maiden Voyage\n", Calmly("wait 300"));
            Assert.False(container.Resolve<IGameState>().InDeathScreen);
            Assert.True(SceneManager.GetSceneByName("Init Game").isLoaded);
            Assert.Equal(whole, container.Resolve<ICharacterService>().CurrentCharacter.GetEffectiveQualityLevel(hull));

            // Dying again, the other choice goes back to the title screen.
            Calmly("click Cast off", "wait 40", "click Onwards!", "wait 40", "click CloseButton", "wait 40");
            FliesFromTheStart(container);
            UnityEngine.Object.FindObjectOfType<PlayerController>().ReceivedDamage(1000);
            foreach (var step in new[] { "wait 40", "click Abandon ship", "wait 40", "click End game...", "wait 300", "click Quit to Title Screen" }) Host.Execute(step);
            Host.Execute("wait 300");
            Assert.False(SceneManager.GetSceneByName("Init Game").isLoaded);
            Assert.True(SceneManager.GetSceneByName("Title Screen").isLoaded);
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<PlayerController>());

            // A new game from there plays on as the first did; its date moves once a game minute.
            Calmly("click New Game", "wait 300", "click Cast off", "wait 40", "click Onwards!", "wait 40", "click CloseButton", "wait 40");
            var date = FliesFromTheStart(container);
            Calmly("wait 3600");
            Assert.Equal(date + 1, container.Resolve<ICharacterService>().CurrentCharacter.GetEffectiveQualityLevel(container.Resolve<IWellKnownQualityProvider>().Date()));
        }

        /// <summary>Runs the commands a frame at a time, with no marauder about to knock the locomotive off the start or shoot it down; returns the last screen.</summary>
        private static string Calmly(params string[] steps)
        {
            var screen = "";
            foreach (var step in steps)
            {
                var frames = step.StartsWith("wait ") ? int.Parse(step.Substring(5)) : 1;
                for (var i = 0; i < frames; i++)
                {
                    foreach (var agent in UnityEngine.Object.FindObjectsOfType<AgentController>()) UnityEngine.Object.Destroy(agent.gameObject);
                    screen = Host.Execute(frames == 1 ? step : "wait 1");
                }
            }
            return screen;
        }

        /// <summary>One locomotive, at the start, flies and its supplies drain; returns the date it set out on.</summary>
        private static int FliesFromTheStart(DiContainer container)
        {
            var player = UnityEngine.Object.FindObjectsOfType<PlayerController>().Single();
            var start = container.Resolve<IConfiguration>().PlayerStartLocation;
            Assert.Equal(start, (Vector2)player.transform.position);
            var captain = container.Resolve<ICharacterService>().CurrentCharacter;
            var qualities = container.Resolve<IWellKnownQualityProvider>();
            var supplies = captain.GetEffectiveQualityLevel(qualities.Supplies()) + captain.PercentageThroughSupply;

            foreach (var step in new[] { "hold Move_Vertical 1", "wait 60", "release Move_Vertical", "wait 120" }) Host.Execute(step);
            Assert.True(player.transform.position.y > start.y + 50f);
            Assert.True(captain.GetEffectiveQualityLevel(qualities.Supplies()) + captain.PercentageThroughSupply < supplies);
            return captain.GetEffectiveQualityLevel(qualities.Date());
        }
    }
}
