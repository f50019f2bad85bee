/*
 * Runs game logic in the engine loop: a player ship is injected from a Zenject container of real
 * services and DispatchProxy-made interface implementations, then flown by stepping EngineLoop
 * with held input; A* paths are found over hand-built node graphs; and tactics are drawn by
 * weight. The Fake helper answers only the members it is given, so each test names just the values
 * its code reads. EngineLoop and HostInput are reset first so nothing carries over from an earlier
 * test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Galdelio.Assets.Code.Galdelio.AI;
using Galdelio.Assets.Code.Galdelio.Game.Config;
using Galdelio.Assets.Code.Galdelio.Game.Data;
using Galdelio.Assets.Code.Galdelio.Game.Player;
using Galdelio.Assets.Code.Galdelio.Game.PlayerInput;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.SceneBehaviourScripts;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Assets.Code.Galdelio.Game.Weapons;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using Galdelio.Assets.Code.Galdelio.Utilities.Randomisation;
using Galdelio.Assets.Code.Priderel.Core.Provider;
using Galdelio.Game.Data;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Core.Provider;
using Priderel.Data.Repositories;
using Rewired;
using UnityEngine;
using Xunit;
using Zenject;
using IInstantiator = Galdelio.Assets.Code.Galdelio.Game.Services.IInstantiator;
using Time = Galdelio.Assets.Code.Galdelio.Game.Services.Time;

namespace Galdelio.Tests
{
    /// <summary>
    /// xUnit runs the tests of one collection one at a time, so these never step the engine loop
    /// while PortsAndStoryletsTests, in the same collection, is running.
    /// </summary>
    [Collection("Engine")]
    public class PlayerAndAITests
    {
        /// <summary>
        /// A stand-in for services outside the test: named members answer, the rest return defaults.
        /// </summary>
        public class Fake<T> : DispatchProxy where T : class
        {
            /// <summary>
            /// Maps member names to the values they answer; it is set right after the proxy is made
            /// in With.
            /// </summary>
            private Dictionary<string, object> _members;

            public static T With(params (string Name, object Value)[] members)
            {
                // DispatchProxy.Create returns an object that implements T and whose class derives
                // from Fake<T>, so the double cast reaches this proxy's own field.
                var fake = Create<T, Fake<T>>();
                ((Fake<T>)(object)fake)._members = members.ToDictionary(x => x.Name, x => x.Value);
                return fake;
            }

            protected override object Invoke(MethodInfo method, object[] args)
            {
                // Property getters are compiled as get_Name methods, so removing that text lets a
                // property be named by its plain property name.
                var name = method.Name.Replace("get_", "");
                if (_members.TryGetValue(name, out var value)) return value;
                // Unnamed members get a default: a zeroed value type such as 0, false or
                // Vector3.zero, and null for reference types and void.
                return method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
            }
        }

        [Fact]
        public void Player_burns_fuel_only_while_thrusting_and_flies_forward()
        {
            EngineLoop.Reset();
            HostInput.Reset();
            var fuel = new Quality(1) { Name = "Fuel" };
            var qualities = new QualityRepository();
            qualities.Load(new[] { fuel, new Quality(2) { Name = "Hull" } });
            // PercentageThroughFuel starts at 1, a whole unit, so burning shows as that fraction
            // falling while the held level of 3 stays put.
            var character = new GaldelioCharacter { FuelConsumption = 6, PercentageThroughFuel = 1f };
            character.AcquireQualityAtExplicitLevel(fuel, 3);
            var characterService = Fake<ICharacterService>.With(("CurrentCharacter", character));

            var container = new DiContainer();
            // FuelConsumptionModifier is read as a percentage, and the heat values are given so
            // the handler's heat checks see real thresholds instead of the proxy's default of 0.
            container.Bind<IConfiguration>().FromInstance(Fake<IConfiguration>.With(("FuelConsumptionModifier", 10f),
                ("HeatDissipation", 10), ("TerrorUpdatePeriod", 60), ("HeatThreshold", 100), ("HeatHullDamageThreshold", 110), ("HeatRecoveryLevel", 50)));
            container.Bind<ICharacterService>().FromInstance(characterService);
            container.Bind<IQualityRepository>().FromInstance(qualities);
            container.Bind<IWellKnownQualityProvider>().To<GaldelioWellKnownQualityProvider>().AsSingle();
            container.Bind<IGameState>().To<GameState>().AsSingle();
            container.Bind<ITime>().To<Time>().AsSingle();
            container.Bind<IUnityTime>().To<UnityTime>().AsSingle();
            container.Bind<ICharacterObservable>().To<CharacterObservable>().AsSingle();
            container.Bind<ICharacterUpdateHandler>().To<CharacterUpdateHandler>().AsSingle();
            container.Bind<IPlayerInput>().To<RewiredPlayerInput>().AsSingle();
            container.Bind<IRandomUtility>().To<RandomUtility>().AsSingle();
            container.Bind<IInstantiator>().To<Instantiator>().AsSingle();
            // HeatConsequenceLibrary is a ScriptableObject, so it has to be made with
            // CreateInstance rather than new.
            container.Bind<IHeatConsequenceLibrary>().FromInstance(ScriptableObject.CreateInstance<HeatConsequenceLibrary>());
            container.Bind<IAvailableDiscoveries>().FromInstance(Fake<IAvailableDiscoveries>.With(("Discoveries", new List<KeyValuePair<DiscoveryBehaviour, int>>())));
            container.Bind<IInteractionPrompt>().FromInstance(Fake<IInteractionPrompt>.With());
            container.Bind<IEquipmentLibrary>().FromInstance(Fake<IEquipmentLibrary>.With());
            // Components added to an inactive GameObject get no Awake or Update, so the graph and
            // camera can be bound without running.
            var offStage = new GameObject("Off stage");
            offStage.SetActive(false);
            container.Bind<MetaNodeGraph>().FromInstance(offStage.AddComponent<MetaNodeGraph>());
            container.Bind<PlayerCamera>().FromInstance(offStage.AddComponent<PlayerCamera>());
            // The handler gets the same character service the container hands out, so the burn it
            // applies lands on the character checked below.
            container.Resolve<ICharacterUpdateHandler>().Initialise(characterService, Fake<IEquipmentService>.With());

            var go = new GameObject("Player");
            // Kept inactive so PlayerController's Awake doesn't run before container.Inject fills
            // its dependencies.
            go.SetActive(false);
            var player = go.AddComponent<PlayerController>();
            player.ForwardThrust = 5f;
            player.MaxSpeed = 1000f;
            player.Mass = 1f;
            // AddComponent<PlayerController> leaves a Rigidbody2D on the object; with gravity off
            // only thrust moves it, so x staying near 0 while y rises tests thrust alone.
            go.GetComponent<Rigidbody2D>().gravityScale = 0f;
            container.Inject(player);
            player.AddLocomotive(new GameObject("Model").AddComponent<LocomotiveProperties>());
            player.EnablePlayer(Vector3.zero);

            // Ten steps with no input must leave both fuel and position untouched: nothing burns
            // and nothing moves while idle.
            for (var i = 0; i < 10; i++) EngineLoop.Step();
            Assert.Equal(1f, character.PercentageThroughFuel);
            Assert.Equal(Vector3.zero, player.Trans.position);

            // Move_Vertical at 1 is full forward thrust, held through the next sixty steps.
            HostInput.Hold(RewiredConsts.Action.Move_Vertical, 1f);
            for (var i = 0; i < 60; i++) EngineLoop.Step();

            // 6 consumption x 10 % modifier = 0.6 of a fuel unit a second.
            Assert.InRange(character.PercentageThroughFuel, 0.35f, 0.45f);
            // From 1, losing 0.6 leaves 0.4, the middle of the asserted range; the unit isn't used
            // up, so the Fuel level stays at 3.
            Assert.Equal(3, character.GetEffectiveQualityLevel(fuel));
            Assert.True(player.Trans.position.y > 10f);
            Assert.InRange(player.Trans.position.x, -0.01f, 0.01f);
        }

        [Fact]
        public void AStar_takes_the_shorter_way_over_a_node_graph()
        {
            EngineLoop.Reset();
            var graph = new GameObject("Graph").AddComponent<NodeGraph>();
            PathFindingNode Node(string name, float x, float y)
            {
                var node = new GameObject(name).AddComponent<PathFindingNode>();
                node.connectedNodes = new List<AStarNode>();
                node.transform.SetParent(graph.transform);
                node.transform.position = new Vector3(x, y);
                return node;
            }
            // Links are added both ways, so the graph is undirected.
            void Link(AStarNode a, AStarNode b) { a.connectedNodes.Add(b); b.connectedNodes.Add(a); }
            var a = Node("A", 0, 0);
            var b = Node("B", 100, 0);
            var c = Node("C", 0, 100);
            var d = Node("D", 100, 100);
            var e = Node("E", -100, 200);
            var island = Node("Island", 500, 500);
            // There are two ways from A to D: A–B–D is 100 + 100 = 200 long, A–C–E–D is 100 +
            // 141.4 + 223.6 ≈ 465, and Island has no links at all.
            Link(a, b);
            Link(b, d);
            Link(a, c);
            Link(c, e);
            Link(e, d);

            // (90, 120) is about 22.4 from D but about 92.2 from C and 120.4 from B, so D is the
            // closest.
            Assert.Same(d, graph.GetClosestNode(new Vector3(90, 120)));
            Assert.All(graph.Nodes, x => Assert.Same(graph, x.parent));

            var nodes = graph.Nodes.Cast<AStarNode>().ToList();
            // The start (5, -5) is nearest A and the goal (95, 105) nearest D, so the search runs
            // from A to D and takes the 200-long way.
            var path = AStarPathfinding.FindPath(new Vector2(5, -5), new Vector2(95, 105), null, nodes, null);
            Assert.Equal(new[] { "A", "B", "D" }, path.Select(x => x.name));
            // A node that can't be reached gives an empty path, not null or an exception.
            Assert.Empty(AStarPathfinding.AStar(nodes, a, island, null, null));

            // Of two equal ways, a tactic that favours nodes near the opponent takes the one past it.
            var from = Node("From", 0, -500);
            // From–Far–To and From–Near–To are both 2 × √(100² + 100²) ≈ 282.8 long; with the
            // opponent at (-150, -400), Near is 50 away and Far 250, both inside the range of 300,
            // so only the weighting breaks the tie.
            var far = Node("Far", 100, -400);
            var near = Node("Near", -100, -400);
            var to = Node("To", 0, -300);
            Link(from, far);
            Link(from, near);
            Link(far, to);
            Link(near, to);
            var tactic = ScriptableObject.CreateInstance<Tactic>();
            tactic.NodeWeighting = new List<Score> { new Score { Type = ConditionType.DistanceFromOpponent, Range = 300 } };
            var opponent = new GameObject("Opponent");
            opponent.transform.position = new Vector3(-150, -400);
            var context = new AgentContext { Opponent = opponent };
            Assert.Equal(new[] { "From", "Near", "To" }, AStarPathfinding.AStar(nodes, from, to, tactic, context).Select(x => x.name));
        }

        [Fact]
        public void Agent_tactic_is_picked_by_weighted_chance_among_tactics_sharing_its_tags()
        {
            Tactic Tactic(string name, AgentTag tag)
            {
                var tactic = ScriptableObject.CreateInstance<Tactic>();
                tactic.Name = name;
                tactic.Tags = new[] { tag };
                return tactic;
            }
            // Both Marauder tactics share the agent's tag, while Ram is Rammer only, so it stays
            // out of the draw.
            var flee = Tactic("Flee", AgentTag.Marauder);
            // Three times as likely when the hull is at half or less.
            flee.Multipliers.Add(new WeightingMultiplier { Multiplier = 3, Condition = new Test { Type = ConditionType.HullRemaining, Min = -1, Max = 50 } });
            var strafe = Tactic("Strafe", AgentTag.Marauder);
            var ram = Tactic("Ram", AgentTag.Rammer);
            var library = ScriptableObject.CreateInstance<TacticLibrary>();
            library.Tactics = new[] { flee, strafe, ram };
            var random = new RandomUtility();
            // Swaps the private _random for a seeded System.Random, so the 2000 picks come out the
            // same on every run.
            typeof(RandomUtility).GetField("_random", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(random, new System.Random(7));
            var service = new TacticService(library, random);
            var wounded = new AgentContext { Tags = new[] { AgentTag.Marauder }, PercentageHullRemaining = 40 };

            // Each tactic starts at weight 10: at 40% hull the flee condition (hull between -1 and
            // 50) holds, giving 10 × 3 = 30; Strafe stays at 10, and Ram, sharing no tag, gets 0.
            Assert.Equal(new[] { 30, 10, 0 }, service.GetAllForAgent(wounded).Select(x => x.Weight));
            var picks = Enumerable.Range(0, 2000).Select(_ => service.GetForAgent(wounded)).ToList();
            Assert.DoesNotContain(ram, picks);
            // Flee holds 30 of every 40 weight, so it should take about 0.75 of the picks.
            Assert.InRange(picks.Count(x => x == flee) / 2000f, 0.7f, 0.8f);

            var healthy = new AgentContext { Tags = new[] { AgentTag.Marauder }, PercentageHullRemaining = 90 };
            // At 90% hull the condition fails and Flee falls back to 10.
            Assert.Equal(new[] { 10, 10, 0 }, service.GetAllForAgent(healthy).Select(x => x.Weight));
        }
    }
}
