using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Galdelio.Assets.Code.Galdelio.AI;
using Galdelio.Assets.Code.Galdelio.Game.BehaviourScripts;
using Galdelio.Assets.Code.Galdelio.Game.Enums;
using Galdelio.Assets.Code.Galdelio.Game.Config;
using Galdelio.Assets.Code.Galdelio.Game.Data.ScriptableObjects;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Classes;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Enums;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.Interfaces;
using Galdelio.Assets.Code.Galdelio.Game.Procedural_Generation.SceneBehaviourScripts;
using Galdelio.Assets.Code.Galdelio.Game.Services;
using Galdelio.Game.Data;
using Galdelio.Assets.Code.Galdelio.UI.Interfaces;
using Galdelio.Hosting;
using Priderel.Core.Provider;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Xunit.Abstractions;
using Zenject;

namespace Galdelio.Tests
{
    /// <summary>Flight and survival in the world, after New Game through the host.</summary>
    [Collection("Engine")]
    public class FlightTests
    {
        private readonly ITestOutputHelper _out;
        private PlayerController _player;
        private GaldelioCharacter _captain;
        private IWellKnownQualityProvider _qualities;

        public FlightTests(ITestOutputHelper output) { _out = output; }

        private DiContainer NewGame(Action<IConfiguration> beforeNewGame = null)
        {
            Environment.SetEnvironmentVariable("GALDELIO_DATA_PATH", Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
            Host.Start();
            beforeNewGame?.Invoke(ProjectContext.Instance.Container.Resolve<IConfiguration>());
            Host.Execute("click New Game");
            Host.Execute("wait 300");
            // The opening storylet pauses the game until it is played through and closed.
            foreach (var step in new[] { "click Cast off", "click Onwards!", "click CloseButton" })
            {
                Host.Execute(step);
                Host.Execute("wait 60");
            }
            var container = ProjectContext.Instance.Container;
            Assert.False(container.Resolve<IGameState>().TimeStopped);
            // No marauder about to push or shoot the locomotive.
            foreach (var agent in UnityEngine.Object.FindObjectsOfType<AgentController>()) UnityEngine.Object.Destroy(agent.gameObject);
            _player = UnityEngine.Object.FindObjectOfType<PlayerController>();
            _captain = (GaldelioCharacter)container.Resolve<ICharacterService>().CurrentCharacter;
            _qualities = container.Resolve<IWellKnownQualityProvider>();
            return container;
        }

        private int Level(Priderel.Core.Quality quality) => _captain.GetEffectiveQualityLevel(quality);

        /// <summary>Runs the frames a second at a time, with no rock of the scenery nor marauder in the locomotive's way.</summary>
        private static string Fly(int frames)
        {
            var screen = "";
            for (var i = 0; i < frames; i += 60)
            {
                foreach (var rock in UnityEngine.Object.FindObjectsOfType<CircleCollider2D>().Where(c => c.name == "Obstacle")) UnityEngine.Object.Destroy(rock.gameObject);
                foreach (var agent in UnityEngine.Object.FindObjectsOfType<AgentController>()) UnityEngine.Object.Destroy(agent.gameObject);
                screen = Host.Execute("wait " + Math.Min(60, frames - i));
            }
            return screen;
        }

        [Fact]
        public void Thrust_turn_and_strafe_move_the_locomotive_and_the_camera_follows()
        {
            NewGame();
            var start = _player.transform.position;
            Host.Execute("hold Move_Vertical 1");
            Host.Execute("wait 120");
            Assert.True(_player.transform.position.y - start.y > 200f);
            Assert.Equal(PlayerMomentum.Fast, _player.CurrentMomentum);
            var camera = UnityEngine.Object.FindObjectOfType<PlayerCamera>().transform.position;
            Assert.True(camera.y - start.y > 150f);

            Host.Execute("release Move_Vertical");
            Host.Execute("hold Move_Horizontal 1");
            Host.Execute("wait 30");
            // Turning right is clockwise.
            Assert.InRange(_player.transform.eulerAngles.z, 180f, 359f);
            Host.Execute("release Move_Horizontal");
            Host.Execute("wait 180");
            Assert.Equal(PlayerMomentum.None, _player.CurrentMomentum);

            var before = _player.transform.position;
            Host.Execute("hold LateralThrustRight");
            Host.Execute("wait 20");
            Assert.True(Vector3.Dot(_player.transform.position - before, _player.transform.right) > 5f);
        }

        [Fact]
        public void Time_away_from_port_advances_the_date_and_drains_supplies_fuel_heat_and_nerve()
        {
            var container = NewGame();
            int date = Level(_qualities.Date()), fuel = Level(_qualities.Fuel());
            var supply = _captain.PercentageThroughSupply;
            // Thrusting heats the locomotive (short of its threshold here); the HUD reads the heat once a tick.
            Host.Execute("hold Move_Vertical 1");
            var screen = Fly(1200);
            // The heat rises and falls by a point between the readings: half a tick after a new one, it has risen past it.
            int Shown() => int.Parse(System.Text.RegularExpressions.Regex.Match(screen, @"OtherValueText: (\d+)%").Groups[1].Value);
            var reading = Shown();
            for (var i = 0; i < 60 && Shown() == reading; i++) screen = Fly(1);
            screen = Fly(30);
            var heat = _captain.Heat;
            Assert.True(heat > 50);
            var shown = Shown();
            Assert.InRange(shown, 50, heat);

            Host.Execute("release Move_Vertical");
            screen = Host.Execute("wait 2500");
            Assert.True(_captain.Heat < heat);
            Assert.Equal(date + 1, Level(_qualities.Date()));
            // Supplies drain a little each tick (a whole one lasts 2000 ticks).
            Assert.True(_captain.PercentageThroughSupply < supply);
            Assert.True(Level(_qualities.Fuel()) < fuel);
            Assert.Contains("FuelValueText: " + Level(_qualities.Fuel()) + "\n", screen);
            Assert.Contains("SuppliesValueText: " + Level(_qualities.Supplies()) + "\n", screen);

            _captain.AcquireQualityAtExplicitLevel(_qualities.Supplies(), 0);
            _captain.PercentageThroughSupply = 0f;
            Host.Execute("wait 180");
            Assert.True(Level(_qualities.Hunger()) >= 2);

            // Terror past 100 spills over into condition.
            _captain.AcquireQualityAtExplicitLevel(_qualities.Terror(), 100);
            container.Resolve<ICharacterUpdateHandler>().TerrorIncrease();
            screen = Host.Execute("wait 1");
            Assert.Equal(1, Level(_qualities.Terror()));
            Assert.Equal(1, Level(_qualities.Condition()));
            Assert.Contains("ConditionValueText: 1\n", screen);
        }

        [Fact]
        public void Flying_out_of_the_centre_streams_scenes_discovers_the_segment_and_shows_the_entrance_message()
        {
            var container = NewGame();
            var world = _captain.GeneratedWorld;
            var generator = container.Resolve<IWorldGenerator>();
            Assert.Equal("Center", world.CurrentSegmentPosition.ToString());
            var loadedBefore = generator.LoadedSegments.ToList();
            Host.Execute("hold Move_Vertical 1");
            Fly(1440);
            Assert.Equal("InnerNorth", world.CurrentSegmentPosition.ToString());
            Assert.True(world.GetCurrentSegment().Discovered);
            Assert.NotEqual(loadedBefore, generator.LoadedSegments.ToList());
            var scenes = Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name).ToList();
            Assert.Contains("Weeping Arch", scenes);
            // Each streamed-in scene holds its own data, placed where it says.
            Assert.All(UnityEngine.Object.FindObjectsOfType<SceneBehaviour>().Where(x => x.GaldelioScene != null), x =>
            {
                Assert.Equal(x.name, x.GaldelioScene.Name);
                Assert.Equal((Vector3)x.GaldelioScene.Position, x.transform.position);
            });

            // Flying into a streamed-in scene shows its entrance message ahead of the locomotive; on into its spectacle, the arch shows its
            // description and awards its experience and terror (the terror's own rise may add some). An arch the flight did not pass through.
            var arch = UnityEngine.Object.FindObjectsOfType<SceneBehaviour>().First(x => x.name == "Weeping Arch" && !x.GetComponentInChildren<SpectacleBehaviour>().IsDiscovered.Value);
            var spectacle = arch.GetComponentInChildren<SpectacleBehaviour>();
            var progression = container.Resolve<ICharacterProgressionService>();
            int experience = progression.CurrentExperience(), terror = Level(_qualities.Terror());
            _player.ResetPlayer();
            _player.transform.rotation = Quaternion.identity;
            _player.transform.position = arch.transform.position - new Vector3(0, 300);
            Fly(90);
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<TransientMessage>(), m => m.Text.text.Contains("Weeping Arch"));
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<TransientMessage>(), m => m.Text.text.Contains(spectacle.Description));
            Assert.Equal(experience + spectacle.ExperienceGained, progression.CurrentExperience());
            Assert.InRange(Level(_qualities.Terror()), terror + spectacle.TerrorChange, terror + spectacle.TerrorChange + 2);
        }

        [Fact]
        public void A_ring_whose_libraries_hold_no_scene_to_pick_is_generated_without_them()
        {
            // The core ring asks for two discoveries, spectacles and decorations each, of libraries with none in them.
            NewGame(config =>
            {
                var empty = ScriptableObject.CreateInstance<SceneLibrary>();
                empty.ScenesInLibrary = new List<SceneData>();
                var core = config.BaseGameRegions[0].Core;
                core.Discoveries = new SceneCollectionData { Library = empty, Count = 2 };
                core.Spectacles = new SceneCollectionData { Library = empty, Count = 2 };
                core.Decorations = new SceneCollectionData { Library = empty, Count = 2 };
            });
            Assert.Equal(new[] { "Port Ash" }, _captain.GeneratedWorld.GetCurrentSegment().GetAllScenes().Select(x => x.Name));
        }

        [Fact]
        public void Flying_into_a_neighbouring_region_unloads_the_old_regions_segments_and_links_the_new_ones()
        {
            // A second region east of the first, with its rings' libraries and no landmark of its own.
            var container = NewGame(config =>
            {
                var reach = config.BaseGameRegions[0];
                var east = ScriptableObject.CreateInstance<RegionData>();
                east.Id = "region-east";
                east.Name = "The East Reach";
                east.Available = true;
                east.Position = new Vector2(30000, 0);
                east.CombatTracks = reach.CombatTracks;
                RingData Ring(RingData r) => new RingData { EssentialLandmarks = new List<EssentialScene>(), Discoveries = r.Discoveries,
                    Spectacles = r.Spectacles, Decorations = r.Decorations, Music = r.Music, Ambience = r.Ambience };
                (east.Core, east.Inner, east.Outer) = (Ring(reach.Core), Ring(reach.Inner), Ring(reach.Outer));
                typeof(Configuration).GetField("_baseGameRegions", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(config, new[] { reach, east });
            });
            var world = _captain.GeneratedWorld;
            var reachScenes = world.GetCurrentRegion().Segments.Values.SelectMany(x => x.GetAllScenes()).ToList();
            Assert.Contains(reachScenes, x => x.ScriptInstance);

            _player.transform.position = new Vector3(30000, 0);
            Host.Execute("wait 180");
            Assert.Equal("region-east", world.CurrentRegionId);
            Assert.DoesNotContain(reachScenes, x => x.ScriptInstance);
            var segments = world.GetCurrentRegion().Segments;
            Assert.All(segments[SegmentPosition.Center].GetAllScenes(), x => Assert.True(x.ScriptInstance));
            // The segment north of the centre links its scenes' node graphs to the centre's.
            var graph = container.Resolve<MetaNodeGraph>();
            NodeGraph[] Graphs(SegmentPosition position) =>
                segments[position].GetAllScenes().Select(x => graph.GetSegment(segments[position]).GetGraphForScene(x)).ToArray();
            Assert.Contains(Graphs(SegmentPosition.InnerNorth), x => x.connectedNodes.Intersect(Graphs(SegmentPosition.Center)).Any());
        }

        [Fact]
        public void Striking_the_rocks_fast_damages_the_hull_once_per_cooldown()
        {
            NewGame();
            var rock = UnityEngine.Object.FindObjectsOfType<SceneBehaviour>().First(x => x.name == "Rocks").transform.Find("Obstacle");
            // Frame by frame, with no marauder to knock the locomotive off its course.
            void Wait(int frames)
            {
                for (var i = 0; i < frames; i++)
                {
                    foreach (var agent in UnityEngine.Object.FindObjectsOfType<AgentController>()) UnityEngine.Object.Destroy(agent.gameObject);
                    Host.Execute("wait 1");
                }
            }
            // A grazing strike keeps the speed along the rock. Flown on far past it, the locomotive may leave the rock's segment, which then unloads.
            _player.transform.position = rock.position - new Vector3(65, 800);
            _player.transform.rotation = Quaternion.identity;
            var hull = Level(_qualities.Hull());
            Host.Execute("hold Move_Vertical 1");
            for (var i = 0; i < 240 && Level(_qualities.Hull()) == hull; i++) Wait(1);
            // Base damage 5 x "lots" 4 at fast momentum.
            Assert.Equal(hull - 20, Level(_qualities.Hull()));

            void RamAgain()
            {
                _player.transform.position = rock.position - new Vector3(65, 80);
                _player.transform.rotation = Quaternion.identity;
                _player.ActorRb.velocity = new Vector2(0, 290);
                Wait(20);
            }
            // At once, within the cooldown; then, back below the rock, the cooldown runs out.
            RamAgain();
            Assert.Equal(hull - 20, Level(_qualities.Hull()));
            _player.transform.position = rock.position - new Vector3(65, 800);
            Wait(60);
            RamAgain();
            Assert.Equal(hull - 40, Level(_qualities.Hull()));
        }

        [Fact]
        public void A_launched_scout_uses_supplies_and_charts_the_landmarks_it_finds()
        {
            var container = NewGame();
            var chart = container.Resolve<IChartController>();
            var supply = _captain.PercentageThroughSupply;
            Host.Execute("press Scout");
            // The scouting kite costs one supply, taken off the partial supply, and flies off.
            Assert.Equal(supply - 1f, _captain.PercentageThroughSupply);
            Assert.True(container.Resolve<IScoutService>().ScoutIsScouting);
            Assert.True(UnityEngine.Object.FindObjectOfType<ScoutAnimation>().GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("FlyOff"));
            var screen = Host.Execute("wait 90");
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<TransientMessage>(), m => m.Text.text.Contains("The kite returns with news."));
            Assert.InRange(chart.LandmarksFound.Count, 1, 3);
            Assert.Contains("ChartButton [button]\nNotification: " + chart.LandmarksFound.Count + "\n", screen);

            // The chart opens and closes twice (its button, then its key), and clears the badge.
            var gameState = container.Resolve<IGameState>();
            foreach (var step in new[] { "click ChartButton", "click ChartButton", "press Chart", "press Chart" })
            {
                var open = !gameState.InChart;
                screen = Host.Execute(step);
                Assert.Equal(open, gameState.InChart);
                // A key pressed again is first released.
                Host.Execute("wait 1");
            }
            Assert.DoesNotContain("Notification:", screen);

            // A second scout goes out and comes back to scout again.
            Host.Execute("press Scout");
            Assert.True(container.Resolve<IScoutService>().ScoutIsScouting);
            Host.Execute("wait 90");
            Assert.False(container.Resolve<IScoutService>().ScoutIsScouting);
        }
    }
}
